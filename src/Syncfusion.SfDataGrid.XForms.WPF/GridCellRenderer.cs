/*
 * Renders a grid cell on WPF as a Border whose background, padding, content, visibility, clip and
 * edge thicknesses follow the cell element. OnElementChanged builds the Border for each new
 * element, hosts the element's content in it and subscribes six pointer and touch handlers, which
 * Dispose removes again. OnElementPropertyChanged reacts by property name. For rows with a
 * non-negative index it chooses which border edges to draw from the grid-lines setting, the row's
 * place relative to the header and footer lines, and the column's place. It may then add a frozen
 * indicator and a current-cell border on top. Every path writes to the shared border field, so
 * property changes depend on OnElementChanged having run for a non-null element.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xamarin.Forms.Platform.WPF;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.GridCell), typeof(Syncfusion.SfDataGrid.XForms.WPF.GridCellRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Represents the grid cell renderer class.
    /// </summary>
    internal class GridCellRenderer : GridCellBaseRenderer
    {
        #region Fields

        /// <summary>
        /// Native control for the cell. It is created anew in OnElementChanged, and every later
        /// background, padding, content and edge update writes to it.
        /// </summary>
        Border border; // Defines the grid cell border
        /// <summary>
        /// Created only by DrawFrozenIndicator, where it becomes the Child of border.
        /// </summary>
        Border childBorder; // Defines the grid cell child border
        #endregion

        #region Overriding Methods

        /// <summary>
        /// Called when [control changed].
        /// </summary>
        /// <param name="e">The instance containing the event data.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<XForms.GridCell> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                // After SetNativeControl, Control and border are the same object, so the handlers
                // and Clip and Visibility updates on Control act on this Border.
                border = new Border();
                this.SetNativeControl(border);
                border.Background = new SolidColorBrush(this.Element.BackgroundColor.ToMediaColor());
                // Padding is read through the Layout cast and copied edge by edge into a WPF
                // Thickness. The same copy is repeated when Padding changes.
                border.Padding = new Thickness(((Xamarin.Forms.Layout)this.Element).Padding.Left, ((Xamarin.Forms.Layout)this.Element).Padding.Top, ((Xamarin.Forms.Layout)this.Element).Padding.Right, ((Xamarin.Forms.Layout)this.Element).Padding.Bottom);
                // The element's ContentView.Content is placed inside the Border through the shared
                // helper. The Content branch below uses the same helper when the content is
                // replaced.
                RendererHelper.UpdateContent(((Xamarin.Forms.ContentView)this.Element).Content, border);
                // Turning off layout rounding lets WPF place this border at fractional pixel
                // positions instead of snapping it to whole pixels.
                this.Control.UseLayoutRounding = false;

                //Subscribing the events
                this.Control.MouseLeftButtonUp += OnControlMouseLeftButtonUp;
                // Dispose unsubscribes each handler subscribed here. A handler added here without
                // a matching removal there would keep the handler attached to the control.
                this.Control.MouseLeftButtonDown += OnControlMouseLeftButtonDown;
                this.Control.MouseMove += OnControlMouseMove;
                this.Control.TouchDown += OnControlTouchDown;
                this.Control.MouseUp += OnControlMouseUp;
                this.Control.TouchUp += OnControlTouchUp;
            }
        }
        /// <summary>
        /// Called when [element property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Read on every property change, before the property name is checked, and used as the
            // edge width in all DrawBorder calls below.
            var borderWidth = this.Element.DataColumn.DataRow.DataGrid.GridStyle.GetBorderWidth();

            // Template cells have their border moved behind sibling elements in z-order. This runs
            // for every property change, not only for one named property.
            if (this.Element.DataColumn.GridColumn.CellType == "Template")
{
                border.SetValue(Canvas.ZIndexProperty, -1);
            }
            // A zero rectangle removes clipping. Any other value becomes a RectangleGeometry with
            // the same Left, Top, Width and Height. For example, a Clip of (0, 0, 50, 20) limits
            // drawing to a 50 by 20 area at the cell's origin.
            if (e.PropertyName == "Clip")
            {
                if (this.Element.Clip != Xamarin.Forms.Rectangle.Zero)
                {
                    this.Control.Clip = new System.Windows.Media.RectangleGeometry { Rect = new Rect(this.Element.Clip.Left, this.Element.Clip.Top, this.Element.Clip.Width, this.Element.Clip.Height) };
                }
                else
                {
                    this.Control.Clip = null;
                }
            }
            else if (e.PropertyName == "Visibility" || e.PropertyName == "Renderer")
            {
                // A Renderer change also refreshes visibility. Renderer continues into the border
                // logic further down as well.
                this.SetVisiblity();
            }
            else if (e.PropertyName == "NeedToInvalidate" && this.Element.NeedToInvalidate)
            {
                // Handled only while the flag is true. A selected row shows the grid's selection
                // color at half opacity when cell styling comes from the DataGridSettings
                // preference, either through the styling event or through a column CellStyle that
                // has setters. In every other case the element's own background is restored at
                // full opacity.
                if (this.Element.DataColumn.DataRow.IsSelectedRow && ((this.Element.IsCellStylingApplied && this.Element.EventCellStylingPreference == StylePreference.DataGridSettings) ||
                    (this.Element.DataColumn.GridColumn.CellStyle.Setters.Count > 0 && this.Element.CellStylingPreference == StylePreference.DataGridSettings)))
                {
                    border.Background = new SolidColorBrush(this.Element.DataColumn.DataRow.DataGrid.GridStyle.GetSelectionBackgroundColor().GetWindowsColor());
                    border.Opacity = 0.5;
                }
                else
                {
                    border.Background = new SolidColorBrush(this.Element.BackgroundColor.ToMediaColor());
                    border.Opacity = 1;
                }
                // Clearing the flag means the next change that sets it true runs this branch
                // again.
                this.Element.NeedToInvalidate = false;
            }

            if (e.PropertyName == "Content")
            {
                // The old child is detached first, so a null Content leaves the border empty
                // instead of keeping the previous content.
                border.Child = null;
                if (this.Element.Content != null)
                {
                    RendererHelper.UpdateContent(this.Element.Content, border);
                }
            }

            if (e.PropertyName == "BackgroundColor")
            {
                // Replaces the brush, which also undoes a selection background set in the
                // NeedToInvalidate branch. Opacity is left unchanged.
                border.Background = new SolidColorBrush(this.Element.BackgroundColor.ToMediaColor());
            }

            if (e.PropertyName == "Padding")
            {
                border.Padding = new Thickness(((Xamarin.Forms.Layout)this.Element).Padding.Left, ((Xamarin.Forms.Layout)this.Element).Padding.Top, ((Xamarin.Forms.Layout)this.Element).Padding.Right, ((Xamarin.Forms.Layout)this.Element).Padding.Bottom);
            }

            // Cells with a negative row index stop here. They keep the background, padding, clip
            // and content updates above but never receive edge drawing.
            if (this.Element.DataColumn.RowIndex < 0)
                return;
            // AutomationId passes this test but is excluded by the inner check, so for that name
            // nothing below runs.
            if (e.PropertyName == "Renderer" || e.PropertyName == "NeedToInvalidate" || e.PropertyName == "BorderColor" || e.PropertyName == "BorderThickness" || e.PropertyName == "AutomationId")
            {
                if (e.PropertyName != "AutomationId")
                {
                    // The default edge color comes from the grid style. Black is used when the
                    // cell has no column.
                    if (this.Element.DataColumn != null)
                        //#EJ2-32618-Rowpadding -Start
                        border.BorderBrush = new SolidColorBrush(this.Element.DataColumn.DataRow.DataGrid.GridStyle.GetBorderColor().GetWindowsColor());
                    else
                        border.BorderBrush = new SolidColorBrush(Colors.Black);
                    //#EJ2-32618-Rowpadding -End
                    GridColumn firstVisibleColumn = null; // Defines the first visible column
                    // Evaluated before the edges are drawn, but the indicator itself is added only
                    // after the edge thicknesses are set.
                    bool canDrawFrozenIndicator = SfDataGridHelpers.CanDrawFrozenIndicator(this.Element.DataColumn);
                    // When set to true, the grid-lines switch below is skipped entirely.
                    bool isCellBorderDrawn = false; // Skips the grid lines drawing, while enabled GridCell border drawing


                    //#EJ2-31669-Draw the individual column border color -Start
                    if (this.Element.DataColumn.Renderer.DataGrid.IsQueryCellStyleEventHooked && this.Element.IsCellStylingApplied)
                    {
                        // When query cell styling applied an external border color or thickness,
                        // that color and its four thickness values replace the grid-line rules for
                        // this cell.
                        if (this.Element.IsBorderColorSetExternally || this.Element.IsBorderThicknessSetExternally)
                        {
                            border.BorderBrush = new SolidColorBrush(this.Element.GridCellBorderColor.GetWindowsColor());
                            RendererHelper.DrawBorder(border, this.Element.GridCellBorderThickness.Left, this.Element.GridCellBorderThickness.Top, this.Element.GridCellBorderThickness.Right, this.Element.GridCellBorderThickness.Bottom, (this.Element.DataColumn.DataRow.DataGrid).FlowDirection);
                            isCellBorderDrawn = true;
                        }
                    }
                    //#EJ2-31669-Draw the individual column border color -End

                    if (!isCellBorderDrawn)
                    {
                        // DrawBorder takes left, top, right and bottom widths followed by the flow
                        // direction, matching the Left, Top, Right and Bottom order passed above.
                        switch (this.Element.DataColumn.DataRow.DataGrid.GridStyle.GetGridLinesVisibility())
                        {
                            case GridLinesVisibility.Both:
                                // For Both: the row right after the header index gets top and
                                // bottom edges. The first footer line gets only a top edge when
                                // bottom unbound rows exist. The row just before the first footer
                                // line gets no edges when there are footer rows. Every other row
                                // gets only a bottom edge. For example, with header index 0, row 1
                                // draws top and bottom and row 2 draws bottom only, so each
                                // horizontal line between rows is drawn once.
                                if (this.Element.DataColumn.RowIndex == GridIndexResolver.GetHeaderIndex(this.Element.DataColumn.DataRow.DataGrid) + 1)
                                {
                                    //#EJ2-28699-Top border missing-start
                                    RendererHelper.DrawBorder(border, 0, borderWidth, 0, borderWidth, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                    //#EJ2-28699-Top border missing-End

                                }
                                //#EJ2-34415-Add row header support for Table summary rows & TableSummary Border drawing issue-start
                                else if (GridIndexResolver.GetUnboundRowsCount(this.Element.DataColumn.DataRow.DataGrid, UnboundRowsPosition.Bottom, true) > 0 && this.Element.DataColumn.RowIndex == this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex)
                                {
                                    RendererHelper.DrawBorder(border, 0, borderWidth, 0, 0, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                }
                                else if (this.Element.DataColumn.DataRow.DataGrid.VisualContainer.FooterRowsCount > 0 && this.Element.DataColumn.RowIndex == this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex - 1)
                                {
                                    RendererHelper.DrawBorder(border, 0, 0, 0, 0, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                }

                                //#EJ2-34415-End
                                else
                                {
                                    RendererHelper.DrawBorder(border, 0, 0, 0, borderWidth, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                }

                                break;
                            case GridLinesVisibility.Horizontal:
                                // First column whose IsHidden is false, or null when every column
                                // is hidden.
                                firstVisibleColumn = this.Element.DataColumn.DataRow.DataGrid.Columns.FirstOrDefault(x => x.IsHidden == false);
                                // Without a row header and with at most one group description, the
                                // column at index 0 or the first visible column gets left and
                                // right edges. Other columns get both edges only when
                                // CanDrawLeftBorder allows it, and otherwise only the right edge.
                                // No branch in this case sets a top or bottom width.
                                if (!this.Element.DataColumn.DataRow.DataGrid.ShowRowHeader && this.Element.DataColumn.DataRow.DataGrid.GroupColumnDescriptions.Count <= 1)
                                {
                                    //#EJ2-31669-Cell level border color-start
                                    if (this.Element.DataColumn.ColumnIndex == 0 || this.Element.DataColumn.GridColumn == firstVisibleColumn)
                                    {
                                        RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, 0, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                    }

                                    //#EJ2-31669-Cell level border color-End
                                    else if (RendererHelper.CanDrawLeftBorder(this.Element))
                                        RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, 0, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                    else
                                        RendererHelper.DrawBorder(border, 0, 0, borderWidth, 0, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                }
                                else
                                {
                                    // With a row header or more than one group description, index
                                    // 0 gets left and right edges only when a row header is shown.
                                    // Otherwise the left edge depends on CanDrawLeftBorder.
                                    if (this.Element.DataColumn.ColumnIndex == 0 && this.Element.DataColumn.DataRow.DataGrid.ShowRowHeader)
                                        RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, 0, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                    else if (RendererHelper.CanDrawLeftBorder(this.Element))
                                    {
                                        RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, 0, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                    }
                                    else
                                        RendererHelper.DrawBorder(border, 0, 0, borderWidth, 0, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                }

                                firstVisibleColumn = null;
                                break;
                            case GridLinesVisibility.Vertical:
                                firstVisibleColumn = this.Element.DataColumn.DataRow.DataGrid.Columns.FirstOrDefault(x => x.IsHidden == false);
                                // For Vertical: the first row after the header, with no row header
                                // shown, gets all four edges in the first column. Its other
                                // columns get every edge except the left one, which avoids
                                // doubling the line shared with the neighbouring cell.
                                if (this.Element.DataColumn.RowIndex == (GridIndexResolver.GetHeaderIndex(this.Element.DataColumn.DataRow.DataGrid) + 1) && !this.Element.DataColumn.DataRow.DataGrid.ShowRowHeader)
                                {
                                    //#EJ2-31669-Cell level border color-start
                                    if (this.Element.DataColumn.ColumnIndex == 0 || this.Element.DataColumn.GridColumn == firstVisibleColumn)
                                        RendererHelper.DrawBorder(border, borderWidth, borderWidth, borderWidth, borderWidth, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                    else //#EJ2-31669-Cell level border color-End
                                        RendererHelper.DrawBorder(border, 0, borderWidth, borderWidth, borderWidth, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                }
                                else if (this.Element.DataColumn.RowIndex == (GridIndexResolver.GetHeaderIndex(this.Element.DataColumn.DataRow.DataGrid) + 1))
                                {
                                    // The same first row when a row header is shown gets every
                                    // edge except the left one, in every column.
                                    RendererHelper.DrawBorder(border, 0, borderWidth, borderWidth, borderWidth, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                }
                                else if (this.Element.DataColumn.ColumnIndex == 0 && this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FooterLineCount > 0 &&
                                   this.Element.DataColumn.RowIndex == this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex - 1)
                                {
                                    // Column 0 in the row just before the first footer line gets
                                    // only left and right edges, so no bottom line is drawn above
                                    // the footer.
                                    RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, 0, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                }
                                //#EJ2-34415-Appeared the unwanted border in the Table summary rows-Start
                                else if (!this.Element.DataColumn.DataRow.DataGrid.ShowRowHeader && this.Element.DataColumn.GridColumn == firstVisibleColumn && GridIndexResolver.GetUnboundRowsCount(this.Element.DataColumn.DataRow.DataGrid, UnboundRowsPosition.Bottom, true) > 0 && this.Element.DataColumn.RowIndex == this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex)
                                {
                                    // In the first footer line with bottom unbound rows and no row
                                    // header, the first visible column gets all four edges.
                                    RendererHelper.DrawBorder(border, borderWidth, borderWidth, borderWidth, borderWidth, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                }
                                else if (GridIndexResolver.GetUnboundRowsCount(this.Element.DataColumn.DataRow.DataGrid, UnboundRowsPosition.Bottom, true) > 0 && this.Element.DataColumn.RowIndex == this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex)
                                {
                                    // The other columns of that footer line get every edge except
                                    // the left one.
                                    RendererHelper.DrawBorder(border, 0, borderWidth, borderWidth, borderWidth, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                }
                                //#EJ2-34415-Appeared the unwanted border in the Table summary rows-End
                                else
                                {
                                    // Remaining rows without a row header and with at most one
                                    // group description: the first column gets left, right and
                                    // bottom edges, and drops the bottom edge in the row just
                                    // before the first footer line. The other columns follow
                                    // CanDrawLeftBorder for the left edge.
                                    if (!this.Element.DataColumn.DataRow.DataGrid.ShowRowHeader && this.Element.DataColumn.DataRow.DataGrid.GroupColumnDescriptions.Count <= 1)
                                    {
                                        //#EJ2-31669-Cell level border color-start
                                        if (this.Element.DataColumn.ColumnIndex == 0 || this.Element.DataColumn.GridColumn == firstVisibleColumn)
                                        {
                                            if (this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FooterLineCount > 0 &&
                                    this.Element.DataColumn.RowIndex == this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex - 1)
                                            {
                                                RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, 0, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                            }
                                            else
                                                RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, borderWidth, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                        }
                                        //#EJ2-31669-Cell level border color-End
                                        else if (RendererHelper.CanDrawLeftBorder(this.Element))
                                            RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, borderWidth, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                        else if (this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FooterLineCount > 0 && this.Element.DataColumn.RowIndex == this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex - 1)
                                            RendererHelper.DrawBorder(border, 0, 0, borderWidth, 0, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                        else
                                            RendererHelper.DrawBorder(border, 0, 0, borderWidth, borderWidth, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                    }
                                    else
                                    {
                                        // With a row header or grouping, the left edge comes from
                                        // CanDrawLeftBorder, or from being column 0 next to a row
                                        // header. Otherwise only right and bottom edges are drawn,
                                        // and the bottom edge is dropped just before the footer.
                                        if (RendererHelper.CanDrawLeftBorder(this.Element))
                                        {
                                            RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, borderWidth, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                        }
                                        else if (this.Element.DataColumn.ColumnIndex == 0 && this.Element.DataColumn.DataRow.DataGrid.ShowRowHeader)
                                            RendererHelper.DrawBorder(border, borderWidth, 0, borderWidth, borderWidth, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                        else if (this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FooterLineCount > 0 && this.Element.DataColumn.RowIndex == this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex - 1)
                                        {
                                            RendererHelper.DrawBorder(border, 0, 0, borderWidth, 0, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                        }
                                        else
                                            RendererHelper.DrawBorder(border, 0, 0, borderWidth, borderWidth, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                    }
                                }
                                firstVisibleColumn = null;
                                break;
                            case GridLinesVisibility.None:
                                // All four widths are zero, so no edges show.
                                RendererHelper.DrawBorder(border, 0, 0, 0, 0, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                                break;
                        }
                    }

                    if (canDrawFrozenIndicator)
                    {
                        // DrawFrozenIndicator sets a new child on border, so any content hosted
                        // there earlier is no longer its child.
                        DrawFrozenIndicator();
                    }

                    // For the current cell with external styling, the current-cell color is paired
                    // with the styling thickness. The return skips the general current-cell step
                    // below.
                    if (this.Element.DataColumn.IsCurrentCell && this.Element.DataColumn.Renderer.DataGrid.IsQueryCellStyleEventHooked && this.Element.IsCellStylingApplied)
                    {
                        if (this.Element.IsBorderColorSetExternally || this.Element.IsBorderThicknessSetExternally)
                        {
                            border.BorderBrush = new SolidColorBrush(this.Element.DataColumn.DataRow.DataGrid.GridStyle.GetCurrentCellBorderColor().GetWindowsColor());
                            border.BorderThickness = new Thickness(this.Element.GridCellBorderThickness.Left, this.Element.GridCellBorderThickness.Top, this.Element.GridCellBorderThickness.Right, this.Element.GridCellBorderThickness.Bottom);
                            return;
                        }
                    }

                    // Any other current cell with a non-transparent current-cell color gets one
                    // uniform thickness that overrides the edges chosen above. For example, a
                    // BorderThickness of 2 gives 2 on all four sides.
                    if (this.Element.DataColumn.IsCurrentCell && this.Element.DataColumn.DataRow.DataGrid.GridStyle.GetCurrentCellBorderColor() != Xamarin.Forms.Color.Transparent)
                    {
                        border.BorderBrush = new SolidColorBrush(this.Element.DataColumn.DataRow.DataGrid.GridStyle.GetCurrentCellBorderColor().GetWindowsColor());
                        border.BorderThickness = new Thickness(this.Element.BorderThickness);
                    }

                }
            }

        }
        #endregion

        #region Rendering Frozen Indicator
        /// <summary>
        /// Draws the frozen indicator.
        /// </summary>
        private void DrawFrozenIndicator()
        {
            // A new Border is created on each call and replaces the previous indicator.
            childBorder = new Border();
            childBorder.BorderBrush = new SolidColorBrush(this.Element.DataColumn.DataRow.DataGrid.GridStyle.GetFrozenIndicatorColor().GetWindowsColor());
            border.Child = childBorder;
            // A fixed 1-unit right edge in the frozen-indicator color. Its width does not follow
            // borderWidth.
            RendererHelper.DrawBorder(childBorder, 0, 0, 1, 0, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
        }
        /// <summary>
        /// Checks the if selected row.
        /// </summary>
        /// <param name="dataColumn">The data column.</param>
        /// <returns></returns>
        private bool CheckIfSelectedRow(XForms.DataColumnBase dataColumn)
        {
            // Scans the selected rows in order and returns true at the first one whose RowData
            // equals the column's RowData under ==. It returns false when no rows are selected.
            var SelectedRows = dataColumn.DataRow.DataGrid.SelectionController.SelectedRows;

            if (SelectedRows.Count > 0)
            {
                for (int i = 0; i < SelectedRows.Count; i++)
                {
                    if (SelectedRows[i].RowData == dataColumn.RowData)
                        return true;
                }

            }
            return false;
        }
        private void SetVisiblity()
        {
            // Collapsed takes no layout space, unlike Hidden.
            if (this.Element.Visibility)
                this.Control.Visibility = System.Windows.Visibility.Visible;
            else
                this.Control.Visibility = System.Windows.Visibility.Collapsed;
        }

        #endregion

        #region Invalidate

        /// <summary>
        /// Cleanup all the objects that are being used by GridCellRenderer.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Handlers are removed only when disposing is true. Both borders are then dropped
            // before the base renderer disposes.
            if (disposing)
            {
                this.Control.MouseLeftButtonUp -= OnControlMouseLeftButtonUp;
                this.Control.MouseMove -= OnControlMouseMove;
                this.Control.TouchDown -= OnControlTouchDown;
                this.Control.MouseUp -= OnControlMouseUp;
                this.Control.TouchUp -= OnControlTouchUp;
                this.Control.MouseLeftButtonDown -= this.OnControlMouseLeftButtonDown;
                border = null;
                if (childBorder != null)
                    childBorder = null;
            }
            base.Dispose(disposing);
        }



        #endregion
    }
}
