/*
 * Registers the table-summary cell renderer. Its only change from the summary-cell base is the
 * rule for when a cell draws its left border.
 */
using System.Linq;
using Xamarin.Forms.Platform.WPF;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.GridTableSummaryCell), typeof(Syncfusion.SfDataGrid.XForms.WPF.GridTableCellRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    internal class GridTableCellRenderer : GridSummaryCellRenderer
    {
        public GridTableCellRenderer()
        {

        }

        protected override bool CanDrawLeftBorder(SfDataGrid dataGrid)
        {
            // Column 0 always draws a left border, and so does column 1 when the row header is
            // hidden. Any other column draws one only if it is the first non-hidden grid column
            // and there is at most one group description.
            if (Element.DataColumn.ColumnIndex != 0 && !(Element.DataColumn.ColumnIndex == 1 && !Element.DataColumn.Renderer.DataGrid.ShowRowHeader))
            {
                return Element.DataColumn.DataRow.DataGrid.Columns.FirstOrDefault(x => !x.IsHidden) == Element.DataColumn.GridColumn && !(Element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count > 1);
            }

            return true;
        }
    }
}
