/*
 * Static helpers shared by the grid's WPF renderers. DrawBorder sets a cell border's thickness and
 * mirrors it for right-to-left layout. The other helpers decide whether a cell needs a left
 * border, convert Forms colors to WPF colors and place a Forms view's native control inside a
 * Border.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xamarin.Forms;
using Xamarin.Forms.Platform.WPF;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    internal static class RendererHelper
    {
        #region Fields Declaration

        /// <summary>
        /// Defines the <see cref="System.Windows.Thickness"/> object.
        /// </summary>
        static System.Windows.Thickness thickness;
        #endregion

        #region Methods

        #region Internal Methods
        /// <summary>
        /// Draws the <see cref="Border"/> around a child control.
        /// </summary>
        /// <param name="left">Left border width of a cell.</param>
        /// <param name="top">Top border width of a cell.</param>
        /// <param name="right">Right border width of a cell.</param>
        /// <param name="bottom">Bottom border width of a cell.</param>
        internal static void DrawBorder(Border border,double left,double top,double right,double bottom,Xamarin.Forms.FlowDirection layoutDirection)
        {
            // In right-to-left layout, the left and right widths are swapped. For example, left 1
            // and right 0 give a Thickness with Left 0 and Right 1.
            if(layoutDirection == Xamarin.Forms.FlowDirection.RightToLeft)
            {
                thickness.Left = right;
                thickness.Right = left;
            }
            else
            {
                thickness.Left = left;
                thickness.Right = right;
            }
            thickness.Top = top;
            thickness.Bottom = bottom;
            // Thickness is a struct, so the border receives a copy, and later calls that reuse the
            // static field do not change borders that were already set.
            border.BorderThickness = thickness;
        }

        /// <summary>
        /// Returns true only when there is no row header, at least one group column, an indent
        /// width of 0, and a column index equal to the group count. For example, with two groups,
        /// only column index 2 qualifies.
        /// </summary>
        internal static bool CanDrawLeftBorder(GridCell element)
        {
            return element.DataColumn.Renderer.DataGrid.ShowRowHeader == false && element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count >=
                1 && element.DataColumn.DataRow.DataGrid.IndentColumnWidth == 0 && element.DataColumn.ColumnIndex == element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count;
        }

        internal static bool CanDrawHeaderCellLeftBorder(GridHeaderCellControl element)
        {
            return element.DataColumn.Renderer.DataGrid.ShowRowHeader == false && element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count >=
                1 && element.DataColumn.DataRow.DataGrid.IndentColumnWidth == 0 && element.DataColumn.ColumnIndex == element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count;
        }

        /// <summary>
        /// Scales each 0 to 1 Forms channel to a byte, and the cast truncates; for example, 0.5
        /// becomes 127.
        /// </summary>
        internal static Color GetWindowsColor(this Xamarin.Forms.Color xColor)
        {
            return Color.FromArgb((byte)(xColor.A * 255), (byte)(xColor.R * 255), (byte)(xColor.G * 255), (byte)(xColor.B * 255));
        }
        
        internal static IVisualElementRenderer GetOrCreateRenderer(this VisualElement view)
        {
            return Xamarin.Forms.Platform.WPF.Platform.GetOrCreateRenderer(view);
        }

        /// <summary>
        /// A null content leaves the border's current child unchanged.
        /// </summary>
        internal static void UpdateContent(View content, Border border)
        {
            if (content != null)
                border.Child = content.GetOrCreateRenderer().GetNativeElement();
        }
        #endregion

        #endregion
    }
}
