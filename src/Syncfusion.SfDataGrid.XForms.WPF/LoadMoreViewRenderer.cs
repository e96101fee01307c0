using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using Xamarin.Forms.Platform.WPF;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.LoadMoreView), typeof(Syncfusion.SfDataGrid.XForms.WPF.LoadMoreViewRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Represents the customized LoadMoreViewRenderer which is used to render the FrameLayout control in windows platform.
    /// </summary>
    internal class LoadMoreViewRenderer : LayoutRenderer
    {
        /// <inheritdoc/>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == "BackgroundColor")
            {
                Control.Background = new SolidColorBrush(Element.BackgroundColor.ToMediaColor());
            }
        }
    }
}
