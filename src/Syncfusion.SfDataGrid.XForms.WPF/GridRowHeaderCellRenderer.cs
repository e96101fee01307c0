/*
 * Renders a data grid's row header cell on WPF as a Border, colours it from the grid style, and
 * sets its edge widths from the grid-lines mode and the row's position. It also turns raw mouse
 * and touch input into tap, double-tap and long-press events. A press clears isReleased and starts
 * a 500 ms dispatcher timer. If the timer ticks while the press is still held and no drag or
 * scroll is running, it raises the long-press event, may start a row drag, and sets isLongPressed
 * so that the release skips tap handling. A release without a long press goes through
 * HandleSortAction, which uses a 250 ms gap to tell a tap from a double tap. Both release handlers
 * then reset the two flags for the next press.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Xamarin.Forms;
using Xamarin.Forms.Platform;
using Xamarin.Forms.Platform.WPF;
using Timer = System.Windows.Threading.DispatcherTimer;
using Syncfusion.Data;
using Syncfusion.Data.Extensions;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.GridRowHeaderCell), typeof(Syncfusion.SfDataGrid.XForms.WPF.GridRowHeaderCellRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Renderer that the assembly attribute above registers for GridRowHeaderCell; its native
    /// control is a Border created each time a new element is attached.
    /// </summary>
    internal class GridRowHeaderCellRenderer : ViewRenderer<GridRowHeaderCell, Border>
    {
        internal GridRowHeaderCell NativeRowHeaderCell
        {
            get { return base.Element; }
        }

        internal SfDataGrid DataGrid
        {
            // Reached through the cell's DataColumn and that column's renderer, so it can be used
            // only after Element and its DataColumn are set.
            get { return NativeRowHeaderCell.DataColumn.Renderer.DataGrid; }
        }

        private Border border;
        private Timer longPressTimer;
        /// <summary>
        /// Starts true, so a timer tick that arrives without a preceding press only resets state
        /// and raises nothing.
        /// </summary>
        bool isReleased = true;
        bool isLongPressed;
        /// <summary>
        /// Time in milliseconds of the last press accepted as a single tap; 0 means no tap has been
        /// seen yet.
        /// </summary>
        long previousClickTime;


        /// <summary>
        /// Does its work only when a new element arrives. It builds and installs the Border, hooks
        /// the four input handlers and creates a fresh long-press timer.
        /// </summary>
        protected override void OnElementChanged(Xamarin.Forms.Platform.WPF.ElementChangedEventArgs<GridRowHeaderCell> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                border = new System.Windows.Controls.Border();
                base.SetNativeControl(border);

                border.Background = new System.Windows.Media.SolidColorBrush(DataGrid.GridStyle.GetHeaderBackgroundColor().ToMediaColor());
                Control.MouseLeftButtonUp += Control_MouseLeftButtonUp;
                Control.MouseLeftButtonDown += OnRowHeaderCellRendererMouseLeftButtonDown;
                Control.TouchDown += OnRowHeaderCellRendererTouchDown;
                Control.TouchUp += OnRowHeaderCellRendererTouchUp;
                Control.IsManipulationEnabled = true;


                //timer for long press action
                if (this.longPressTimer != null)
                {
                    this.longPressTimer.Stop();
                    this.longPressTimer.Tick -= OnLongPressTimerTick;
                }
                this.longPressTimer = new Timer();
                // A press held for at least 500 ms without a release counts as a long press.
                this.longPressTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                this.longPressTimer.Tick += OnLongPressTimerTick;
            }
        }

        /// <summary>
        /// Runs on every element property change, whatever its name: background, border brush and
        /// edge widths are all recomputed each time, and only the visibility step depends on the
        /// property name.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            var headerBorderWidth = this.Element.DataColumn.Renderer.DataGrid.GridStyle.GetHeaderBorderWidth();
            border.Background = new System.Windows.Media.SolidColorBrush(DataGrid.GridStyle.GetHeaderBackgroundColor().ToMediaColor());
            border.BorderBrush = new System.Windows.Media.SolidColorBrush(RendererHelper.GetWindowsColor(DataGrid.GridStyle.GetHeaderBorderColor()));

            // Each DrawBorder call passes four edge widths. For example, in Horizontal mode with
            // the header at index 0, row 1 gets header width on its second and fourth edges, and
            // an ordinary middle row gets it on the fourth edge only.
            switch (this.Element.DataColumn.Renderer.DataGrid.GridStyle.GetGridLinesVisibility())
            {
                case GridLinesVisibility.Horizontal:
                    if (this.Element.DataColumn.RowIndex <= 0
                        || (this.Element.DataColumn.RowIndex == GridIndexResolver.GetHeaderIndex(this.Element.DataColumn.Renderer.DataGrid) + 1)
                        || this.Element.DataColumn.RowIndex == this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex)
                        RendererHelper.DrawBorder(border, 0, headerBorderWidth, 0, headerBorderWidth, this.Element.DataColumn.Renderer.DataGrid.FlowDirection);
                    else if (this.Element.DataColumn.RowIndex == this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex - 1)
                        RendererHelper.DrawBorder(border, 0, 0, 0, 0, this.Element.DataColumn.Renderer.DataGrid.FlowDirection);
                    else
                        RendererHelper.DrawBorder(border, 0, 0, 0, headerBorderWidth, this.Element.DataColumn.Renderer.DataGrid.FlowDirection);
                    break;
                case GridLinesVisibility.None:
                    // With no grid lines, rows at index 0 or below and the first footer line get
                    // all four edges, the first row after the header loses its second edge, and
                    // the row just before the footer keeps only the first and third edges when
                    // footer lines exist.
                    if (this.Element.DataColumn.RowIndex <= 0)
                        RendererHelper.DrawBorder(border, headerBorderWidth, headerBorderWidth, headerBorderWidth, headerBorderWidth, this.Element.DataColumn.Renderer.DataGrid.FlowDirection);
                    else if (this.Element.DataColumn.RowIndex == GridIndexResolver.GetHeaderIndex(this.Element.DataColumn.Renderer.DataGrid) + 1)
                        RendererHelper.DrawBorder(border, headerBorderWidth, 0, headerBorderWidth, headerBorderWidth, this.Element.DataColumn.Renderer.DataGrid.FlowDirection);
                    else if (this.Element.DataColumn.RowIndex == this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex)
                        RendererHelper.DrawBorder(border, headerBorderWidth, headerBorderWidth, headerBorderWidth, headerBorderWidth, this.Element.DataColumn.Renderer.DataGrid.FlowDirection);
                    else if (this.Element.DataColumn.RowIndex == this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex - 1 &&
                        this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FooterLineCount > 0)
                        RendererHelper.DrawBorder(border, headerBorderWidth, 0, headerBorderWidth, 0, this.Element.DataColumn.Renderer.DataGrid.FlowDirection);
                    else
                        RendererHelper.DrawBorder(border, headerBorderWidth, 0, headerBorderWidth, headerBorderWidth, this.Element.DataColumn.Renderer.DataGrid.FlowDirection);
                    break;
                case GridLinesVisibility.Vertical:
                    RendererHelper.DrawBorder(border, headerBorderWidth, 0, headerBorderWidth, 0, this.Element.DataColumn.Renderer.DataGrid.FlowDirection);
                    break;
                case GridLinesVisibility.Both:
                    RendererHelper.DrawBorder(border, 0, 0, 0, 0, this.Element.DataColumn.Renderer.DataGrid.FlowDirection);
                    break;
            }

            // Maps the element's boolean to WPF visibility; Collapsed also removes the cell from
            // layout space instead of only hiding it.
            if (e.PropertyName == "Visibility")
            {
                if (Element.Visibility)
                    base.Control.Visibility = Visibility.Visible;
                else
                    base.Control.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// A drag starts only when row dragging is allowed and the row index is below -1 or the row
        /// type is draggable. Because of short-circuiting, the row-generator lookup is skipped when
        /// the index is below -1.
        /// </summary>
        private void InitiateDragStarted()
        {
            if (DataGrid.AllowDraggingRow
                && (this.NativeRowHeaderCell.DataColumn.RowIndex < -1
                || IsDraggable(SfDataGridHelpers.GetRowGenerator(this.NativeRowHeaderCell.DataColumn.Renderer.DataGrid).Items.FirstOrDefault(rw => rw.RowIndex == this.NativeRowHeaderCell.DataColumn.RowIndex).RowType)))
            {

                // The controller is given this cell's DataColumn before OnDragStarted, so it knows
                // which row is moving; a drag that is already running is left alone.
                if (!this.DataGrid.GridRowDragDropController.IsDragging)
                {
                    this.DataGrid.GridRowDragDropController.DataColumn = this.NativeRowHeaderCell.DataColumn;
                    this.DataGrid.GridRowDragDropController.OnDragStarted();
                }
            }
        }

        /// <summary>
        /// Table summary, header and summary rows cannot be dragged; every other row type can.
        /// </summary>
        bool IsDraggable(RowType rowtype)
        {
            if (rowtype == RowType.TableSummaryRow || rowtype == RowType.HeaderRow || rowtype == RowType.SummaryRow)
                return false;
            return true;
        }

        /// <summary>
        /// While a scroll is in progress the timer is not started, but isReleased is still cleared,
        /// so the release still counts as a tap.
        /// </summary>
        private void StartLongPressTimer()
        {
            if (this.longPressTimer != null && !ExtendedScrollViewRenderer.IsScrolling)
            {
                this.longPressTimer.Start();
            }
            this.isReleased = false;
        }

        private void StopLongPressTimer()
        {
            if (this.longPressTimer != null)
                this.longPressTimer.Stop();
        }

        /// <summary>
        /// Fires at most once per press because the timer is stopped at the end in both branches. A
        /// press released earlier, or a running drag or scroll, only marks the state as released.
        /// </summary>
        private void OnLongPressTimerTick(object sender, Object e)
        {
            if (!this.isReleased
                && !this.DataGrid.GridRowDragDropController.IsDragging
                && !ExtendedScrollViewRenderer.IsScrolling)
            {
                this.NativeRowHeaderCell.DataColumn.RaiseLongPressedEvent();
                InitiateDragStarted();
                this.isLongPressed = true;
            }
            else
            {
                isReleased = true;
            }
            this.StopLongPressTimer();
        }

        /// <summary>
        /// Acts only if a press is pending, that is, when isReleased is false. Example: a tap at
        /// 10000 ms is recorded. A second tap at 10200 ms is 200 ms later, which is not over 250,
        /// so a double tap is raised and 10000 is kept. A third tap at 10400 ms is then 400 ms
        /// after the stored time and counts as a single tap.
        /// </summary>
        void HandleSortAction()
        {
            if (this.NativeRowHeaderCell.DataColumn != null && !ExtendedScrollViewRenderer.IsScrolling)
            {
                if (!isReleased)
                {
                    long time = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                    if (previousClickTime == 0 || (time - previousClickTime) > 250)
                    {
                        previousClickTime = time;
                        if (this.NativeRowHeaderCell.DataColumn != null && previousClickTime != 0)
                        {
                            this.NativeRowHeaderCell.DataColumn.RaisePointerTouchUp();
                        }
                    }
                    else if (this.NativeRowHeaderCell.DataColumn != null)
                        this.NativeRowHeaderCell.DataColumn.RaiseDoubleTappedEvent();
                    // Stops a pending long-press tick so it cannot fire after the finger or button
                    // has already been lifted.
                    this.StopLongPressTimer();
                }
            }
        }
        /// <summary>
        /// The flags are reset after HandleSortAction because that method reads isReleased;
        /// resetting them first would drop the tap.
        /// </summary>
        private void Control_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!this.isLongPressed)
            {
                this.HandleSortAction();
            }
            this.isReleased = true;
            this.isLongPressed = false;
        }

        /// <summary>
        /// The long-press timer starts here only when the event's device is a MouseDevice; touch
        /// presses start it through the TouchDown handler.
        /// </summary>
        void OnRowHeaderCellRendererMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Device is MouseDevice)
                this.StartLongPressTimer();
        }

        /// <summary>
        /// Touch counterpart of the mouse-up handler, with the same flag order and the same skip
        /// after a long press.
        /// </summary>
        void OnRowHeaderCellRendererTouchUp(object sender, TouchEventArgs e)
        {
            if (!this.isLongPressed)
            {
                this.HandleSortAction();
            }
            this.isReleased = true;
            this.isLongPressed = false;
        }

        void OnRowHeaderCellRendererTouchDown(object sender, TouchEventArgs e)
        {
            this.StartLongPressTimer();
        }
        /// <summary>
        /// Unloads the cell's views, removes every input handler and stops and drops the timer, so
        /// no tick can reach a disposed renderer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Element.DataColumn.Renderer.UnloadViews(this.Element.DataColumn);
                Control.MouseLeftButtonUp -= Control_MouseLeftButtonUp;
                Control.MouseLeftButtonDown -= OnRowHeaderCellRendererMouseLeftButtonDown;
                Control.TouchDown -= OnRowHeaderCellRendererTouchDown;
                Control.TouchUp -= OnRowHeaderCellRendererTouchUp;
                if (this.longPressTimer != null)
                {
                    this.longPressTimer.Stop();
                    this.longPressTimer.Interval = new TimeSpan(0);
                    this.longPressTimer.Tick -= OnLongPressTimerTick;
                    this.longPressTimer = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
