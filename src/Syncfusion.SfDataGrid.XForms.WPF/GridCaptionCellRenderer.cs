/*
 * Renders a grouped grid's caption summary cell on WPF as a transparent Border that hosts the
 * cell's content, and decides which of the border's four edges get the grid's border width. That
 * decision is made again on every property change of the cell. It depends on the grid-lines
 * visibility, whether the row sits right below the header, whether the group's summary is shown in
 * the row or in columns, row header visibility, grouping depth, indent width and the cell's column
 * position. A left-button release first goes through the base class's tap handling. When the grid
 * allows expand and collapse, it then raises a touch-up on the caption row that owns the cell.
 * Dispose unhooks the release handler before the base renderer is disposed.
 */
using System;
using System.Linq;
using Xamarin.Forms.Platform.WPF;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Rectangle = Xamarin.Forms.Rectangle;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.GridCaptionSummaryCell), typeof(Syncfusion.SfDataGrid.XForms.WPF.GridCaptionCellRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Represents the class which is used to render the group caption cell.
    /// </summary>
    internal class GridCaptionCellRenderer : GridCellBaseRenderer
    {
        #region Fields & Properties

        /// <summary>
        /// The native control created in OnElementChanged. Every property change rewrites its brush
        /// and edge widths, and Dispose clears it.
        /// </summary>
        private Border border;

        /// <summary>
        /// The caption row that owns this cell, found by casting the element's parent. It is null
        /// when the parent is not a CaptionSummaryRowControl.
        /// </summary>
        internal CaptionSummaryRowControl CaptionSummaryRowControl
        {
            get
            {
                return Element.Parent as CaptionSummaryRowControl;
            }
        }
        #endregion

        #region OverrideMethods & EventHandlers
        /// <summary>
        /// Builds the native control only when a new element is attached. A detach, where
        /// NewElement is null, leaves the existing Border in place.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<GridCell> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                this.border = new Border();
                // A Transparent brush, unlike a null background, makes WPF hit-test the whole area
                // of the border. This lets the release handler fire anywhere inside the cell, not
                // only over its content.
                this.border.Background = new SolidColorBrush(Colors.Transparent);
                SetNativeControl(this.border);
                RendererHelper.UpdateContent(this.Element.Content, this.border);
                // Only the release is hooked here. The base class acts on a release only after one
                // of its own press handlers has recorded a press.
                this.Control.MouseLeftButtonUp += OnControlMouseLeftButtonUp;
                if (Element.DataColumn.HasTemplatedView())
                {
                    // Panel.ZIndex -1 draws the border behind sibling elements in the same panel
                    // when the column uses a templated view.
                    this.border.SetValue(Panel.ZIndexProperty, -1);
                }
            }
        }

        /// <summary>
        /// Runs for every property change whatever its name. It first recomputes the border brush
        /// and edge widths, and then applies the Clip or Visibility change if that is the property
        /// that changed.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Element == null)
            {
                return;
            }
            // Every step below reads through DataColumn. Without a column the border falls back to
            // a black brush and the method returns before the edge, clip and visibility logic.
            if (Element.DataColumn != null)
            {
                // A new brush is built from the grid style's border color on each change,
                // converted to a WPF color by RendererHelper.
                this.border.BorderBrush = new SolidColorBrush(RendererHelper.GetWindowsColor(Element.DataColumn.Renderer.DataGrid.GridStyle.GetBorderColor()));
            }
            else
            {
                this.border.BorderBrush = new SolidColorBrush(Colors.Black);
                return;
            }
            // Null when the row's data is not a Group. In that case the Vertical and Horizontal
            // cases draw nothing, and the border keeps whatever widths it last had.
            var rowData = this.Element.DataColumn.RowData as Syncfusion.Data.Group;
            SfDataGrid dataGrid = Element.DataColumn.Renderer.DataGrid;
            // The single width used for every nonzero edge below. Each DrawBorder call passes four
            // widths plus the grid's flow direction.
            float gridBorderWidth = Element.DataColumn.DataRow.DataGrid.GridStyle.GetBorderWidth();

            // Filled only in the Vertical and Horizontal cases. It holds the first column in
            // Columns order whose IsHidden is false, or null if every column is hidden.
            GridColumn firstVisibleColumn = null;
            switch (dataGrid.GridStyle.GetGridLinesVisibility())
            {
                // With both line sets on, every caption cell gets the fourth width. The cell also
                // gets the second width only in the row directly after the header. For example, if
                // the header index is 0, a caption in row 1 draws (0, w, 0, w) and one in row 5
                // draws (0, 0, 0, w).
                case GridLinesVisibility.Both:
                    if (this.Element.DataColumn.RowIndex == GridIndexResolver.GetHeaderIndex(this.Element.DataColumn.Renderer.DataGrid) + 1)
                    {
                        RendererHelper.DrawBorder(this.border, 0, gridBorderWidth, 0, gridBorderWidth, dataGrid.FlowDirection);
                    }
                    else
                        RendererHelper.DrawBorder(this.border, 0, 0, 0, gridBorderWidth, dataGrid.FlowDirection);
                    break;
                // Vertical lines: a null rowData skips all drawing. Otherwise the widths depend on
                // where the summary is shown and on the cell's position. Within each group of
                // conditions the first matching test wins.
                case GridLinesVisibility.Vertical:
                    firstVisibleColumn = this.Element.DataColumn.DataRow.DataGrid.Columns.Where(x => !x.IsHidden).FirstOrDefault();

                    if (rowData != null)
                    {
                        // A group with no summary details, or whose summary row shows its summary
                        // in the row, only needs to tell the first row below the header apart from
                        // the others.
                        if (rowData.SummaryDetails == null || rowData.SummaryDetails.SummaryRow.ShowSummaryInRow)
                        {
                            // The first row below the header also gets the second width, except in
                            // the level-column branch.
                            if (this.Element.DataColumn.RowIndex == GridIndexResolver.GetHeaderIndex(this.Element.DataColumn.Renderer.DataGrid) + 1)
                            {
                                // The leading cell is one where no row header is shown, at most
                                // one grouping is applied, and the cell is column 0 or the first
                                // visible column. That cell gets all four edges. With one grouping
                                // and no row header, a column 0 cell is matched here before the
                                // level test further down is reached.
                                if (!this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader && this.Element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count <= 1
                                    && (Element.DataColumn.ColumnIndex == 0 || Element.DataColumn.GridColumn == firstVisibleColumn))
                                {
                                    RendererHelper.DrawBorder(this.border, gridBorderWidth, gridBorderWidth, gridBorderWidth, gridBorderWidth, dataGrid.FlowDirection);
                                }
                                else if (Element.DataColumn.ColumnIndex == 0 && this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader)
                                {
                                    RendererHelper.DrawBorder(this.border, gridBorderWidth, gridBorderWidth, gridBorderWidth, gridBorderWidth, dataGrid.FlowDirection);
                                }
                                else if (!this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader && this.Element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count >= 1 && Element.DataColumn.DataRow.DataGrid.IndentColumnWidth == 0
                                    && Element.DataColumn.ColumnIndex == (Element.DataColumn.RowData as Syncfusion.Data.Group).Level)
                                {
                                    RendererHelper.DrawBorder(this.border, gridBorderWidth, 0, gridBorderWidth, gridBorderWidth, dataGrid.FlowDirection);
                                }
                                else
                                    RendererHelper.DrawBorder(this.border, 0, gridBorderWidth, gridBorderWidth, gridBorderWidth, dataGrid.FlowDirection);
                            }
                            else
                            {
                                // Same position tests for later rows, without the second width.
                                // Leading and level cells draw (w, 0, w, w) and the rest draw (0,
                                // 0, w, w).
                                if (!this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader && this.Element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count <= 1
                                    && (Element.DataColumn.ColumnIndex == 0 || Element.DataColumn.GridColumn == firstVisibleColumn))
                                {
                                    RendererHelper.DrawBorder(this.border, gridBorderWidth, 0, gridBorderWidth, gridBorderWidth, dataGrid.FlowDirection);
                                }
                                else if (Element.DataColumn.ColumnIndex == 0 && this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader)
                                {
                                    RendererHelper.DrawBorder(this.border, gridBorderWidth, 0, gridBorderWidth, gridBorderWidth, dataGrid.FlowDirection);
                                }
                                else if (!this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader && this.Element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count >= 1 && Element.DataColumn.DataRow.DataGrid.IndentColumnWidth == 0
                                    && Element.DataColumn.ColumnIndex == (Element.DataColumn.RowData as Syncfusion.Data.Group).Level)
                                {
                                    RendererHelper.DrawBorder(this.border, gridBorderWidth, 0, gridBorderWidth, gridBorderWidth, dataGrid.FlowDirection);
                                }
                                else
                                    RendererHelper.DrawBorder(this.border, 0, 0, gridBorderWidth, gridBorderWidth, dataGrid.FlowDirection);
                            }
                        }
                        else if (this.Element.DataColumn.RowIndex == GridIndexResolver.GetHeaderIndex(this.Element.DataColumn.Renderer.DataGrid) + 1
                            || this.Element.DataColumn.RowIndex == this.Element.DataColumn.Renderer.DataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex)
                        {
                            if (!this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader && this.Element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count <= 1
                                && (Element.DataColumn.ColumnIndex == 0 || Element.DataColumn.GridColumn == firstVisibleColumn))
                            {
                                // At a leading cell the third width follows the grid style's
                                // summary vertical line setting: (w, w, w, w) when it is on, (w,
                                // w, 0, w) when it is off.
                                if (Element.DataColumn.GridColumn.DataGrid.GridStyle.GetSummaryVerticalLineVisibility())
                                {
                                    RendererHelper.DrawBorder(this.border, gridBorderWidth, gridBorderWidth, gridBorderWidth, gridBorderWidth, dataGrid.FlowDirection);
                                }
                                else
                                    RendererHelper.DrawBorder(this.border, gridBorderWidth, gridBorderWidth, 0, gridBorderWidth, dataGrid.FlowDirection);
                            }
                            else if (Element.DataColumn.ColumnIndex == 0 && this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader)
                            {
                                if (Element.DataColumn.GridColumn.DataGrid.GridStyle.GetSummaryVerticalLineVisibility())
                                {
                                    RendererHelper.DrawBorder(this.border, gridBorderWidth, gridBorderWidth, gridBorderWidth, gridBorderWidth, dataGrid.FlowDirection);
                                }
                                else
                                    RendererHelper.DrawBorder(this.border, gridBorderWidth, gridBorderWidth, 0, gridBorderWidth, dataGrid.FlowDirection);
                            }
                            else if (Element.DataColumn.ColumnIndex == this.Element.DataColumn.Renderer.DataGrid.VisualContainer.ScrollColumns.FirstFooterLineIndex - 1)
                            {
                                RendererHelper.DrawBorder(this.border, 0, gridBorderWidth, gridBorderWidth, gridBorderWidth, dataGrid.FlowDirection);
                            }
                            else if (Element.DataColumn.GridColumn.DataGrid.GridStyle.GetSummaryVerticalLineVisibility())
                            {
                                RendererHelper.DrawBorder(this.border, 0, gridBorderWidth, gridBorderWidth, gridBorderWidth, dataGrid.FlowDirection);
                            }
                            else if (!this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader && this.Element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count >= 1 && Element.DataColumn.DataRow.DataGrid.IndentColumnWidth == 0
                                 && Element.DataColumn.ColumnIndex == (Element.DataColumn.RowData as Syncfusion.Data.Group).Level)
                            {
                                RendererHelper.DrawBorder(this.border, gridBorderWidth, 0, gridBorderWidth, gridBorderWidth, dataGrid.FlowDirection);
                            }
                            else
                                RendererHelper.DrawBorder(this.border, 0, gridBorderWidth, 0, gridBorderWidth, dataGrid.FlowDirection);
                        }
                        else
                        {
                            if (!this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader && this.Element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count <= 1
                                && (Element.DataColumn.ColumnIndex == 0 || Element.DataColumn.GridColumn == firstVisibleColumn))
                            {
                                if (Element.DataColumn.GridColumn.DataGrid.GridStyle.GetSummaryVerticalLineVisibility())
                                {
                                    RendererHelper.DrawBorder(this.border, gridBorderWidth, 0, gridBorderWidth, gridBorderWidth, dataGrid.FlowDirection);
                                }
                                else
                                    RendererHelper.DrawBorder(this.border, gridBorderWidth, 0, 0, gridBorderWidth, dataGrid.FlowDirection);
                            }
                            else if (Element.DataColumn.ColumnIndex == 0 && this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader)
                            {
                                if (Element.DataColumn.GridColumn.DataGrid.GridStyle.GetSummaryVerticalLineVisibility())
                                {
                                    RendererHelper.DrawBorder(this.border, gridBorderWidth, 0, gridBorderWidth, gridBorderWidth, dataGrid.FlowDirection);
                                }
                                else
                                    RendererHelper.DrawBorder(this.border, gridBorderWidth, 0, 0, gridBorderWidth, dataGrid.FlowDirection);
                            }
                            else if (Element.DataColumn.ColumnIndex == this.Element.DataColumn.Renderer.DataGrid.VisualContainer.ScrollColumns.FirstFooterLineIndex - 1)
                            {
                                RendererHelper.DrawBorder(this.border, 0, 0, gridBorderWidth, gridBorderWidth, dataGrid.FlowDirection);
                            }
                            else if (Element.DataColumn.GridColumn.DataGrid.GridStyle.GetSummaryVerticalLineVisibility())
                            {
                                RendererHelper.DrawBorder(this.border, 0, 0, gridBorderWidth, gridBorderWidth, dataGrid.FlowDirection);
                            }
                            else if (!this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader && this.Element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count >= 1 && Element.DataColumn.DataRow.DataGrid.IndentColumnWidth == 0
                                && Element.DataColumn.ColumnIndex == (Element.DataColumn.RowData as Syncfusion.Data.Group).Level)
                            {
                                RendererHelper.DrawBorder(this.border, gridBorderWidth, 0, gridBorderWidth, gridBorderWidth, dataGrid.FlowDirection);
                            }
                            else
                                RendererHelper.DrawBorder(this.border, 0, 0, 0, gridBorderWidth, dataGrid.FlowDirection);

                        }
                        firstVisibleColumn = null;

                    }

                    break;
                // Horizontal lines: no branch here sets the fourth width. As in the Vertical case,
                // a null rowData leaves the border unchanged.
                case GridLinesVisibility.Horizontal:
                    firstVisibleColumn = this.Element.DataColumn.DataRow.DataGrid.Columns.Where(x => !x.IsHidden).FirstOrDefault();
                    if (rowData != null)
                    {
                        // With the summary in the row or no summary details, leading and
                        // level-column cells draw (w, 0, w, 0) and every other cell draws (0, 0,
                        // w, 0).
                        if (rowData.SummaryDetails == null || rowData.SummaryDetails.SummaryRow.ShowSummaryInRow)
                        {
                            if (!this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader && this.Element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count <= 1
                                && (Element.DataColumn.ColumnIndex == 0 || Element.DataColumn.GridColumn == firstVisibleColumn))
                            {
                                RendererHelper.DrawBorder(this.border, gridBorderWidth, 0, gridBorderWidth, 0, dataGrid.FlowDirection);
                            }
                            else if (Element.DataColumn.ColumnIndex == 0 && this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader)
                            {
                                RendererHelper.DrawBorder(this.border, gridBorderWidth, 0, gridBorderWidth, 0, dataGrid.FlowDirection);
                            }
                            else if (!this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader && this.Element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count >= 1
                                && Element.DataColumn.DataRow.DataGrid.IndentColumnWidth == 0 && Element.DataColumn.ColumnIndex == (Element.DataColumn.RowData as Syncfusion.Data.Group).Level)
                            {
                                RendererHelper.DrawBorder(this.border, gridBorderWidth, 0, gridBorderWidth, 0, dataGrid.FlowDirection);
                            }
                            else
                                RendererHelper.DrawBorder(this.border, 0, 0, gridBorderWidth, 0, dataGrid.FlowDirection);
                        }
                        else
                        {
                            // Unlike the other leading-cell tests, this one does not limit
                            // GroupColumnDescriptions.Count. Any cell in column 0 or the first
                            // visible column counts as leading when no row header is shown.
                            if (!this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader
                                && (Element.DataColumn.ColumnIndex == 0 || Element.DataColumn.GridColumn == firstVisibleColumn))
                            {
                                if (Element.DataColumn.GridColumn.DataGrid.GridStyle.GetSummaryVerticalLineVisibility())
                                {
                                    RendererHelper.DrawBorder(this.border, gridBorderWidth, 0, gridBorderWidth, 0, dataGrid.FlowDirection);
                                }
                                else
                                    RendererHelper.DrawBorder(this.border, gridBorderWidth, 0, 0, 0, dataGrid.FlowDirection);
                            }
                            else if (Element.DataColumn.ColumnIndex == 0 && this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader)
                            {
                                if (Element.DataColumn.GridColumn.DataGrid.GridStyle.GetSummaryVerticalLineVisibility())
                                {
                                    RendererHelper.DrawBorder(this.border, gridBorderWidth, 0, gridBorderWidth, 0, dataGrid.FlowDirection);
                                }
                                else
                                    RendererHelper.DrawBorder(this.border, gridBorderWidth, 0, 0, 0, dataGrid.FlowDirection);
                            }
                            else if (!this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader && this.Element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count >= 1 && Element.DataColumn.DataRow.DataGrid.IndentColumnWidth == 0
                                && Element.DataColumn.ColumnIndex == (Element.DataColumn.RowData as Syncfusion.Data.Group).Level)
                            {
                                RendererHelper.DrawBorder(this.border, gridBorderWidth, 0, gridBorderWidth, 0, dataGrid.FlowDirection);
                            }
                            else if (Element.DataColumn.ColumnIndex == this.Element.DataColumn.Renderer.DataGrid.VisualContainer.ScrollColumns.FirstFooterLineIndex - 1)
                            {
                                RendererHelper.DrawBorder(this.border, 0, 0, gridBorderWidth, 0, dataGrid.FlowDirection);
                            }
                            else if (Element.DataColumn.GridColumn.DataGrid.GridStyle.GetSummaryVerticalLineVisibility())
                            {
                                RendererHelper.DrawBorder(this.border, 0, 0, gridBorderWidth, 0, dataGrid.FlowDirection);
                            }

                        }
                        firstVisibleColumn = null;
                    }
                    break;
                // No grid lines: all four widths are zero, regardless of the row or column.
                case GridLinesVisibility.None:
                    RendererHelper.DrawBorder(this.border, 0, 0, 0, 0, dataGrid.FlowDirection);
                    break;

            }
            rowData = null;
            dataGrid = null;
            if (e.PropertyName == "Clip")
            {
                // Rectangle.Zero means no clip. Setting Control.Clip to null removes clipping,
                // while any other rectangle becomes a RectangleGeometry with the same left, top,
                // width and height.
                if (Element.Clip != Rectangle.Zero)
                {
                    Control.Clip = new RectangleGeometry() { Rect = new Rect(Element.Clip.Left, Element.Clip.Top, Element.Clip.Width, Element.Clip.Height) };
                }
                else
                    Control.Clip = null;
            }
            else if (e.PropertyName == "Visibility")
            {
                // Collapsed, unlike Hidden, also removes the cell from WPF layout.
                if (this.Element.Visibility)
                {
                    Control.Visibility = Visibility.Visible;
                }
                else
                    Control.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// The base tap, double-tap and timer handling runs first. The caption row is notified only
        /// when the grid allows group expand and collapse, because it is that row's touch-up that
        /// acts on the group.
        /// </summary>
        internal override void OnControlMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnControlMouseLeftButtonUp(sender, e);
            if (this.Element.DataColumn.Renderer.DataGrid.AllowGroupExpandCollapse)
            {
                this.CaptionSummaryRowControl.RaisePointerTouchUp();
            }
        }
        /// <summary>
        /// Unhooks through Control, which still refers to the same Border after the field is
        /// cleared. This must happen before base.Dispose releases the native control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.border = null;
                this.Control.MouseLeftButtonUp -= OnControlMouseLeftButtonUp;
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
