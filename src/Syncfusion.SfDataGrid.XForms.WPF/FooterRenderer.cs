/*
 * Renders the data pager's footer as a WPF layout. It keeps the native control's visibility in
 * step with the footer's boolean Visibility property whenever that property changes.
 */
using Xamarin.Forms.Platform.WPF;
using System.ComponentModel;
using System.Windows.Automation;
using SWCStackPanel = System.Windows.Controls.StackPanel;
using SWOrientation = System.Windows.Controls.Orientation;
using System.Windows;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.DataPager.Footer), typeof(Syncfusion.SfDataGrid.XForms.WPF.FooterRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    class FooterRenderer : LayoutRenderer
    {
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == "Visibility")
            {
                // True shows the native control, and false collapses it so it takes no layout
                // space.
                if ((this.Element as  XForms.DataPager.Footer).Visibility)
                    this.Control.Visibility = Visibility.Visible;
                else
                    this.Control.Visibility = Visibility.Collapsed;
            }
        }
    }   
}
