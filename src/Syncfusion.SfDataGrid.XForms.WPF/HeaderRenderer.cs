/*
 * Renders the data pager's header as a WPF layout. It mirrors the header's boolean Visibility
 * property onto the native control each time that property changes.
 */
using System.Windows.Controls;


using Xamarin.Forms.Platform.WPF;
using Syncfusion.SfDataGrid.XForms;
using System.ComponentModel;
using System.Windows;
using SWOrientation = System.Windows.Controls.Orientation;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.DataPager.Header), typeof(Syncfusion.SfDataGrid.XForms.WPF.HeaderRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    class HeaderRenderer : LayoutRenderer
    {

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == "Visibility")
            {
                // True makes the control visible, and false collapses it so it takes no layout
                // room.
                if((this.Element as  XForms.DataPager.Header).Visibility)
                    this.Control.Visibility = Visibility.Visible;
                else
                    this.Control.Visibility = Visibility.Collapsed;
            }
        }
    }   
}
