/*
 * Applies the left-border rule for group summary cells on WPF and takes the rest of the summary
 * cell rendering from its base class. Column index 0, the first visible column, and column index 1
 * when a row header is shown always get a left border.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.WPF;
using XGrid = Syncfusion.SfDataGrid.XForms;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.GridGroupSummaryCell), typeof(Syncfusion.SfDataGrid.XForms.WPF.GridGroupSummaryCellRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{ 
    /// <summary>
    /// GridGroupSummaryCellRenderer
    /// </summary>
    internal class GridGroupSummaryCellRenderer : GridSummaryCellRenderer
    {

        #region Overrides

        /// <summary>
        /// Determines whether this instance [can drawleft border].
        /// </summary>
        /// <returns></returns>
        protected override bool CanDrawLeftBorder(XGrid.SfDataGrid dataGrid)
        {
            if (this.Element.DataColumn.ColumnIndex != 0)
            {
                var firstVisibleColumn = this.Element.DataColumn.DataRow.DataGrid.Columns.FirstOrDefault(x => x.IsHidden == false);
                if (firstVisibleColumn != this.Element.DataColumn.GridColumn)
                {
                    if (this.Element.DataColumn.ColumnIndex != 1 || !dataGrid.ShowRowHeader)
                    {
                        // Any other column gets a left border only when its index equals the
                        // grouping offset. For example, multi-level grouping with 2 group
                        // descriptions and a row header gives an offset of 3. Without multi-level
                        // grouping the target is 0, which was already excluded, so the result is
                        // false.
                        return this.Element.DataColumn.ColumnIndex == (dataGrid.AllowMultiLevelGrouping ? dataGrid.GroupColumnDescriptions.Count + (dataGrid.ShowRowHeader ? 1 : 0) : 0);
                    }
                }
            }
            return true;
        }
        #endregion
    }
}
