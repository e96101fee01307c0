/*
 * Draws a WPFBorderView as a native WPF Border with a black outline one unit thick, registered
 * through the assembly-level ExportRenderer attribute. On each element change a new Border becomes
 * the native control and holds the view's first child.
 */
using Xamarin.Forms.Platform.WPF;
using WMedia = System.Windows.Media;
using WControls = System.Windows.Controls;
using Xamarin.Forms;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.WPF.WPFBorderView), typeof(Syncfusion.SfDataGrid.XForms.WPF.WPFBorderViewRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    class WPFBorderViewRenderer : ViewRenderer<WPFBorderView, WControls.Border>
    {
        private WControls.Border border;

        protected override void OnElementChanged(Xamarin.Forms.Platform.WPF.ElementChangedEventArgs<WPFBorderView> e)
        {
            base.OnElementChanged(e);
            border = new WControls.Border();
            border.BorderBrush = new WMedia.SolidColorBrush(WMedia.Colors.Black);
            border.BorderThickness = new System.Windows.Thickness(1);
            this.SetNativeControl(border);
            // Only the first child is shown, and the element needs at least one child or the index
            // throws.
            RendererHelper.UpdateContent(this.Element.Children[0], border);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            border = null;
        }
    }
}
