/*
 * Renders a summary cell on WPF as a transparent Border that holds the cell's content and draws
 * grid lines around it. When an element is attached, it builds the Border, moves it behind its
 * siblings if the column has a templated view, and hands the content over. On a property change it
 * first applies the clip and visibility for any row. Then, for rows with a non-negative index and
 * one of four property names, it zeroes all edges and picks new widths. The widths depend on the
 * grid-lines mode, the row's place relative to the header and footer, the column's place,
 * row-header and grouping settings, and whether the summary is shown in a row.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Data;
using Syncfusion.Data.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform;
using Xamarin.Forms.Platform.WPF;

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Summary-cell renderer built on the shared cell base renderer. It keeps its own reference to
    /// the native Border, and the border logic uses that reference.
    /// </summary>
    internal class GridSummaryCellRenderer : GridCellBaseRenderer
    {
        /// <summary>
        /// Set when a new element is attached and cleared in Dispose.
        /// </summary>
        private Border border;

        protected override void OnElementChanged(Xamarin.Forms.Platform.WPF.ElementChangedEventArgs<GridCell> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                border = new Border();
                // A transparent background lets whatever lies behind the cell show through.
                border.Background = (new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent));
                base.SetNativeControl(border);
                // A ZIndex of -1 places the Border below sibling elements in the same panel that
                // keep the default of 0.
                if (Element.DataColumn.HasTemplatedView())
                    border.SetValue(Panel.ZIndexProperty, -1);

                RendererHelper.UpdateContent(this.Element.Content, border);

            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // A zero rectangle means no clipping. Otherwise the element's rectangle becomes a WPF
            // geometry with the same values: for example, a clip of (10, 0, 80, 30) shows only an
            // 80 by 30 area starting 10 units in from the cell's left.
            if (e.PropertyName == "Clip")
            {
                if (this.Element.Clip != Rectangle.Zero)
                    this.Control.Clip = new System.Windows.Media.RectangleGeometry()
                    {
                        Rect = new Rect(this.Element.Clip.Left, this.Element.Clip.Top, this.Element.Clip.Width, this.Element.Clip.Height)
                    };
                else
                    this.Control.Clip = null;

            }
            else if (e.PropertyName == "Visibility")
            {
                // The cast reaches the Visibility flag on the BorderView type. A false value
                // collapses the native control, so it takes no layout space.
                if (((BorderView)Element).Visibility)
                    base.Control.Visibility = Visibility.Visible;
                else
                    base.Control.Visibility = Visibility.Collapsed;
            }
           
            // Rows with a negative index stop here, after the clip and visibility updates but
            // before any border drawing.
            if (this.Element.DataColumn.RowIndex < 0)
                return;
            // Border drawing reruns only for these four property names; other changes leave the
            // current edges in place.
            if (e.PropertyName == "Renderer" || e.PropertyName == "NeedToInvalidate" || e.PropertyName=="BorderColor" || e.PropertyName=="BorderThickness")
            {
                var dataGrid = this.Element.DataColumn.DataRow.DataGrid;
                var borderWidth = this.Element.DataColumn.DataRow.DataGrid.GridStyle.GetBorderWidth();
                // Every edge is zeroed first, so a path that draws nothing afterwards leaves the
                // cell without borders.
                RendererHelper.DrawBorder(border, 0, 0, 0, 0, dataGrid.FlowDirection);
                if (this.Element.DataColumn != null)
                    this.border.BorderBrush = new System.Windows.Media.SolidColorBrush(RendererHelper.GetWindowsColor(dataGrid.GridStyle.GetBorderColor()));
                else
                    this.border.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);

                var record = this.Element.DataColumn.RowData as SummaryRecordEntry;
                GridColumn firstVisibleColumn = null;
                // Each DrawBorder call passes four edge widths in a fixed order; the branches
                // below decide which of the four get borderWidth.
                switch (dataGrid.GridStyle.GetGridLinesVisibility())
                {
                    // The first row, the row right after the header and the first footer line get
                    // the second and fourth edges. For example, with the header at index 0, row 1
                    // qualifies, and row 2 gets only the fourth edge.
                    case GridLinesVisibility.Horizontal:
                        if (this.Element.DataColumn.RowIndex <= 0
                            || this.Element.DataColumn.RowIndex == GridIndexResolver.GetHeaderIndex(dataGrid) + 1
                           || this.Element.DataColumn.RowIndex == dataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex)
                            RendererHelper.DrawBorder(border, 0, borderWidth, 0, borderWidth, dataGrid.FlowDirection);
                        else
                            RendererHelper.DrawBorder(border, 0, 0, 0, borderWidth, dataGrid.FlowDirection);
                        break;
                    case GridLinesVisibility.None:
                        // The first column in Columns that is not hidden. When a leading column is
                        // hidden, the next visible column is treated as the leftmost when choosing
                        // outer edges.
                        firstVisibleColumn = this.Element.DataColumn.DataRow.DataGrid.Columns.FirstOrDefault(x => !x.IsHidden);
                        // Summary shown in a row: the header-adjacent row and the first footer
                        // line get a fourth edge only in Table grouping mode without a row header.
                        // The block after that runs for every row and calls DrawBorder again.
                        if (record.SummaryRow.ShowSummaryInRow)
                        {
                            if (this.Element.DataColumn.RowIndex == GridIndexResolver.GetHeaderIndex(dataGrid) + 1)
                            {
                                if ((this.Element.DataColumn.Renderer.DataGrid.GroupingMode == GroupingMode.Table)
                                    && this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader == false)
                                    RendererHelper.DrawBorder(border, borderWidth, borderWidth, borderWidth, borderWidth, dataGrid.FlowDirection);
                                else
                                    RendererHelper.DrawBorder(border, 0, borderWidth, borderWidth, borderWidth, dataGrid.FlowDirection);
                            }
                            else if (this.Element.DataColumn.RowIndex == dataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex)
                            {
                                if ((this.Element.DataColumn.Renderer.DataGrid.GroupingMode == GroupingMode.Table)
                                    && this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader == false)
                                    RendererHelper.DrawBorder(border, borderWidth, borderWidth, borderWidth, borderWidth, dataGrid.FlowDirection);
                                else
                                    RendererHelper.DrawBorder(border, 0, borderWidth, borderWidth, borderWidth, dataGrid.FlowDirection);
                            }
                            if (RendererHelper.CanDrawLeftBorder(this.Element))
                            {
                                if (this.Element.DataColumn.RowIndex <= 0)
                                    RendererHelper.DrawBorder(border, borderWidth, borderWidth, borderWidth, borderWidth, dataGrid.FlowDirection);
                                else
                                    RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, borderWidth, dataGrid.FlowDirection);
                            }
                            else
                            {
                                // When footer lines exist, the row just before the first footer
                                // line gets only its third edge, provided a row header is shown or
                                // any grouping is applied.
                                if (this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FooterLineCount > 0 &&
                                    this.Element.DataColumn.DataRow.RowIndex == this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex - 1
                                    && (this.Element.DataColumn.DataRow.DataGrid.ShowRowHeader || this.Element.DataColumn.DataRow.DataGrid.GroupColumnDescriptions.Count > 0))
                                    RendererHelper.DrawBorder(border, 0, 0, borderWidth, 0, dataGrid.FlowDirection);
                                else
                                {
                                    // In Table grouping mode without a row header, the first edge
                                    // is drawn, because nothing else sits to that side of the
                                    // cell.
                                    if ((this.Element.DataColumn.Renderer.DataGrid.GroupingMode == GroupingMode.Table)
                                        && this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader == false)
                                    {
                                        if (this.Element.DataColumn.RowIndex <= 0)
                                            RendererHelper.DrawBorder(border, borderWidth, borderWidth, borderWidth, borderWidth, dataGrid.FlowDirection);
                                        else
                                            RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, borderWidth, dataGrid.FlowDirection);
                                    }
                                    else if (this.Element.DataColumn.RowIndex <= 0)
                                        RendererHelper.DrawBorder(border, 0, borderWidth, borderWidth, borderWidth, dataGrid.FlowDirection);
                                    else
                                        RendererHelper.DrawBorder(border, 0, 0, borderWidth, borderWidth, dataGrid.FlowDirection);
                                }
                            }
                        }
                        else
                        {
                            // Summary not shown in a row: a cell counts as outermost only when
                            // there is at most one group description, no row header, and the
                            // column is index 0 or the first visible column.
                            if (this.Element.DataColumn.RowIndex == GridIndexResolver.GetHeaderIndex(dataGrid) + 1)
                            {
                                if (this.Element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count <= 1
                                    && !this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader
                                    && (this.Element.DataColumn.ColumnIndex == 0 || this.Element.DataColumn.GridColumn == firstVisibleColumn))
                                {
                                    // The summary vertical-line setting turns the third edge on or
                                    // off for the outermost cell.
                                    if (this.Element.DataColumn.GridColumn.DataGrid.GridStyle.GetSummaryVerticalLineVisibility())
                                        RendererHelper.DrawBorder(border, borderWidth, borderWidth, borderWidth, borderWidth, dataGrid.FlowDirection);
                                    else
                                        RendererHelper.DrawBorder(border, borderWidth, borderWidth, 0, borderWidth, dataGrid.FlowDirection);
                                }
                                else
                                {
                                    // The column just before the first frozen footer column always
                                    // gets its third edge. For example, if the footer columns
                                    // start at index 5, column 4 gets it.
                                    if (this.Element.DataColumn.ColumnIndex == dataGrid.VisualContainer.ScrollColumns.FirstFooterLineIndex - 1)
                                        RendererHelper.DrawBorder(border, 0, borderWidth, borderWidth, borderWidth, dataGrid.FlowDirection);
                                    else
                                        if (this.Element.DataColumn.GridColumn.DataGrid.GridStyle.GetSummaryVerticalLineVisibility())
                                            RendererHelper.DrawBorder(border, 0, borderWidth, borderWidth, borderWidth, dataGrid.FlowDirection);
                                        else
                                            RendererHelper.DrawBorder(border, 0, borderWidth, 0, borderWidth, dataGrid.FlowDirection);
                                }
                            }
                            else if (this.Element.DataColumn.RowIndex == dataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex)
                            {
                                if (this.Element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count <= 1
                                    && !this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader
                                    && (this.Element.DataColumn.ColumnIndex == 0 || this.Element.DataColumn.GridColumn == firstVisibleColumn))
                                {
                                    if (this.Element.DataColumn.GridColumn.DataGrid.GridStyle.GetSummaryVerticalLineVisibility())
                                        RendererHelper.DrawBorder(border, borderWidth, borderWidth, borderWidth, borderWidth, dataGrid.FlowDirection);
                                    else
                                        RendererHelper.DrawBorder(border, borderWidth, borderWidth, 0, borderWidth, dataGrid.FlowDirection);
                                }
                                else
                                {
                                    if (this.Element.DataColumn.ColumnIndex == dataGrid.VisualContainer.ScrollColumns.FirstFooterLineIndex - 1)
                                        RendererHelper.DrawBorder(border, 0, borderWidth, borderWidth, borderWidth, dataGrid.FlowDirection);
                                    else
                                        if (this.Element.DataColumn.GridColumn.DataGrid.GridStyle.GetSummaryVerticalLineVisibility())
                                            RendererHelper.DrawBorder(border, 0, borderWidth, borderWidth, borderWidth, dataGrid.FlowDirection);
                                        else
                                            RendererHelper.DrawBorder(border, 0, borderWidth, 0, borderWidth, dataGrid.FlowDirection);
                                }
                            }
                            // This block runs after the header/footer checks for every row, and
                            // the same row and column rules as above pick its edges.
                            if (RendererHelper.CanDrawLeftBorder(this.Element))
                            {
                                if (this.Element.DataColumn.RowIndex <= 0)
                                    RendererHelper.DrawBorder(border, borderWidth, borderWidth, borderWidth, borderWidth, dataGrid.FlowDirection);
                                else
                                    RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, borderWidth, dataGrid.FlowDirection);
                            }
                            else
                            {
                                if (this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FooterLineCount > 0 && this.Element.DataColumn.DataRow.RowIndex == this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex - 1
                                    && (this.Element.DataColumn.DataRow.DataGrid.ShowRowHeader || this.Element.DataColumn.DataRow.DataGrid.GroupColumnDescriptions.Count > 0))
                                    RendererHelper.DrawBorder(border, 0, 0, borderWidth, 0, dataGrid.FlowDirection);
                                else
                                {

                                    // For an outermost cell, the first and fourth edges are always
                                    // drawn, and the summary vertical-line setting adds the third.
                                    if (this.Element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count <= 1
                                        && !this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader
                                        && (this.Element.DataColumn.ColumnIndex == 0 || this.Element.DataColumn.GridColumn == firstVisibleColumn))
                                    {
                                        if (this.Element.DataColumn.GridColumn.DataGrid.GridStyle.GetSummaryVerticalLineVisibility())
                                            RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, borderWidth, dataGrid.FlowDirection);
                                        else
                                            RendererHelper.DrawBorder(border, borderWidth, 0, 0, borderWidth, dataGrid.FlowDirection);
                                    }
                                    else
                                    {
                                        if (this.Element.DataColumn.ColumnIndex == dataGrid.VisualContainer.ScrollColumns.FirstFooterLineIndex - 1)
                                            RendererHelper.DrawBorder(border, 0, 0, borderWidth, borderWidth, dataGrid.FlowDirection);
                                        else
                                            if (this.Element.DataColumn.GridColumn.DataGrid.GridStyle.GetSummaryVerticalLineVisibility())
                                                if (this.Element.DataColumn.GridColumn == firstVisibleColumn)
                                                {
                                                    RendererHelper.DrawBorder(border, 0, 0, borderWidth, borderWidth, dataGrid.FlowDirection);
                                                }
                                                else
                                                    RendererHelper.DrawBorder(border, 0, 0, borderWidth, borderWidth, dataGrid.FlowDirection);
                                            else
                                                RendererHelper.DrawBorder(border, 0, 0, 0, borderWidth, dataGrid.FlowDirection);
                                    }
                                }
                            }
                        }
                        firstVisibleColumn = null;
                        break;
                    // Vertical mode draws only the first and third edges. Cells where left borders
                    // can be drawn get both edges at any row index. Otherwise the first edge is
                    // added only in Table mode without a row header, for column 0 or the row after
                    // the header.
                    case GridLinesVisibility.Vertical:
                        if (record.SummaryRow.ShowSummaryInRow)
                        {
                            if (RendererHelper.CanDrawLeftBorder(this.Element))
                            {
                                if (this.Element.DataColumn.RowIndex <= 0)
                                    RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, 0, dataGrid.FlowDirection);
                                else
                                    RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, 0, dataGrid.FlowDirection);
                            }
                            else
                            {
                                if (this.Element.ColumnIndex == 0 || this.Element.DataColumn.RowIndex == GridIndexResolver.GetHeaderIndex(this.Element.DataColumn.Renderer.DataGrid) + 1)
                                    if (!this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader && this.Element.DataColumn.Renderer.DataGrid.GroupingMode == GroupingMode.Table)
                                        RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, 0, dataGrid.FlowDirection);
                                    else
                                        RendererHelper.DrawBorder(border, 0, 0, borderWidth, 0, dataGrid.FlowDirection);
                                else
                                    RendererHelper.DrawBorder(border, 0, 0, borderWidth, 0, dataGrid.FlowDirection);
                            }
                        }
                        else
                        {
                            // Because && binds tighter than ||, this reads as column 0, or column
                            // 1 when ShowRowHeader is on. Those cells always get the first edge,
                            // and the third edge is added only when summary vertical lines are
                            // visible.
                            if (this.Element.DataColumn.ColumnIndex == 0 || this.Element.DataColumn.ColumnIndex == 1 && this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader)
                            {
                                if (this.Element.DataColumn.GridColumn.DataGrid.GridStyle.GetSummaryVerticalLineVisibility())
                                    RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, 0, dataGrid.FlowDirection);
                                else
                                    RendererHelper.DrawBorder(border, borderWidth, 0, 0, 0, dataGrid.FlowDirection);
                            }
                            else
                                if (RendererHelper.CanDrawLeftBorder(this.Element))
                            {
                                if (this.Element.DataColumn.RowIndex <= 0)
                                    RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, 0, dataGrid.FlowDirection);
                                else
                                    RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, borderWidth, dataGrid.FlowDirection);
                            }
                            else
                                if (this.Element.DataColumn.ColumnIndex == dataGrid.VisualContainer.ScrollColumns.FirstFooterLineIndex - 1)
                                RendererHelper.DrawBorder(border, 0, 0, borderWidth, 0, dataGrid.FlowDirection);
                            else if (this.Element.DataColumn.GridColumn.DataGrid.GridStyle.GetSummaryVerticalLineVisibility())
                                RendererHelper.DrawBorder(border, 0, 0, borderWidth, 0, dataGrid.FlowDirection);
                        }
                        break;
                    // With lines in both directions, the summary cell draws no edges of its own.
                    case GridLinesVisibility.Both:
                        RendererHelper.DrawBorder(border, 0, 0, 0, 0, dataGrid.FlowDirection);
                        break;
                }
                record = null;
                dataGrid = null;
            }
        }

        protected virtual bool CanDrawLeftBorder(SfDataGrid dataGrid)
        {
            return true;
        }

        /// <summary>
        /// The border reference is dropped before base disposal; later property handling has no
        /// Border to draw on.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.border = null;
            }
            base.Dispose(disposing);
        }
    }
}
