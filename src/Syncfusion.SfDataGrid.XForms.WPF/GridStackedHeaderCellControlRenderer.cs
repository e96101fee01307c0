/*
 * Renders stacked header cells by reusing the header cell renderer and then replacing the border
 * background with the stacked-header colour that the grid style returns for the cell's row index.
 * The colour is applied after the base setup when an element is attached, and again only when
 * BackgroundColor changes.
 */
using System.Windows;
using System.Windows.Media;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform;
using Xamarin.Forms.Platform.WPF;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.GridStackedHeaderCellControl), typeof(Syncfusion.SfDataGrid.XForms.WPF.GridStackedHeaderCellControlRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    internal class GridStackedHeaderCellControlRenderer : GridHeaderCellControlRenderer
    {
        public GridStackedHeaderCellControlRenderer()
            : base()
        {
        }
        protected override void OnElementChanged(Xamarin.Forms.Platform.WPF.ElementChangedEventArgs<GridHeaderCellControl> e)
        {
            base.OnElementChanged(e);
            border.Background = new System.Windows.Media.SolidColorBrush(RendererHelper.GetWindowsColor(NativeHeaderCell.DataColumn.Renderer.DataGrid.GridStyle.GetStackedHeaderBackgroundColor(this.Element.RowIndex)));
        }

        /// <summary>
        /// Calls the base handler first, so the stacked colour is written after the base renderer's
        /// own property handling.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == "BackgroundColor")
            {
                border.Background = new System.Windows.Media.SolidColorBrush(RendererHelper.GetWindowsColor(NativeHeaderCell.DataColumn.Renderer.DataGrid.GridStyle.GetStackedHeaderBackgroundColor(this.Element.RowIndex)));
            }
        }
    }
}
