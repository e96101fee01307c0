/*
 * Hosts a grid header cell on WPF inside a Border, paints that border to match the grid-lines
 * mode, and turns mouse and touch input into tap, double-tap, long-press, resize and column-drag
 * actions. A press (mouse down or touch down) clears isReleased, starts a 500 ms one-shot timer
 * and hit-tests the resize controller at the pointer's x position. A release goes to
 * HandleSortAction, which compares the time against previousClickTime to choose the single-tap or
 * double-tap path. If the timer ticks before a touch release, it raises the long-press event and
 * sets isLongPressed, so the next touch-up skips the tap handling. Property changes redraw the
 * border, frozen indicator, clip, visibility and background, and Dispose unhooks every handler
 * that OnElementChanged attached.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Xamarin.Forms;
using Xamarin.Forms.Platform.WPF;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.GridHeaderCellControl), typeof(Syncfusion.SfDataGrid.XForms.WPF.GridHeaderCellControlRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    internal class GridHeaderCellControlRenderer : ViewRenderer<GridHeaderCellControl, FrameworkElement>
    {
        /// <summary>
        /// Border for rendering BorderColor and BorderThickness in DataGrid IQueryCellStyle.
        /// </summary>
        internal Border border;

        /// <summary>
        /// Holds the frozen-indicator border that DrawFrozenIndicator builds, placed as the Child
        /// of border.
        /// </summary>
        private Border childBorder;

        /// <summary>
        /// One-shot timer: every tick handler run stops it, so each press gets at most one
        /// long-press check.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer longPressTimer;

        /// <summary>
        /// False from a press until a touch release, a resize end or a tick that finds no valid
        /// press. HandleSortAction returns early on the single-tap path while this is true.
        /// </summary>
        private bool isReleased = true;

        /// <summary>
        /// Set by a successful long-press tick and cleared on touch up, so a long touch doesn't
        /// also count as a tap.
        /// </summary>
        private bool isLongPressed;

        /// <summary>
        /// Last Clicked Time is used for detecting Double Click.
        /// </summary>
        private long previousClickTime;
        /// <summary>
        /// Returns the Forms element itself; it is used alongside Element to reach the same header
        /// cell.
        /// </summary>
        internal GridHeaderCellControl NativeHeaderCell
        {
            get
            {
                return Element;
            }
        }

        /// <summary>
        /// Reached through the element's GridModel, so it needs Element and its GridModel to be
        /// set.
        /// </summary>
        internal SfDataGrid DataGrid
        {
            get
            {
                return NativeHeaderCell.GridModel.DataGrid;
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<GridHeaderCellControl> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                this.border = new Border();
                // The initial brushes come from the grid style; OnElementPropertyChanged later
                // replaces the brush and thickness.
                this.border.BorderBrush = new System.Windows.Media.SolidColorBrush(RendererHelper.GetWindowsColor(NativeHeaderCell.DataColumn.Renderer.DataGrid.GridStyle.GetHeaderBorderColor()));
                this.border.Background = new System.Windows.Media.SolidColorBrush(RendererHelper.GetWindowsColor(NativeHeaderCell.DataColumn.Renderer.DataGrid.GridStyle.GetHeaderBackgroundColor()));
                SetNativeControl(this.border);

                // Places the Forms content view inside the new border, so the border wraps the
                // cell's content.
                RendererHelper.UpdateContent(((ContentView)this.Element).Content, this.border);

                // The Dispose override removes each of these eight subscriptions.
                this.Control.MouseLeftButtonUp += OnHeaderCellRendererMouseLeftButtonUp;
                this.Control.MouseMove += OnHeaderCellRendererMouseMove;
                this.Control.MouseEnter += OnHeaderCellRendererMouseEnter;
                this.Control.MouseLeave += OnHeaderCellRendererMouseLeave;
                this.Control.MouseLeftButtonDown += OnHeaderCellRendererMouseLeftButtonDown;
                this.Control.TouchDown += OnHeaderCellRendererTouchDown;
                this.Control.TouchUp += OnHeaderCellRendererTouchUp;
                this.Control.KeyDown += OnHeaderCellRendererKeyDown;

                this.Control.IsManipulationEnabled = true;

                this.Control.UseLayoutRounding = false;

                // A renderer can get a new element more than once. Stopping and unhooking the old
                // timer keeps a stale timer from raising OnLongPressTimerTick as well.
                if (this.longPressTimer != null)
                {
                    this.longPressTimer.Stop();
                    this.longPressTimer.Tick -= OnLongPressTimerTick;
                }
                this.longPressTimer = new System.Windows.Threading.DispatcherTimer();
                // 500 ms is the hold time after which a press counts as a long press.
                this.longPressTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                this.longPressTimer.Tick += OnLongPressTimerTick;
            }
        }

        private void OnHeaderCellRendererTouchUp(object sender, TouchEventArgs e)
        {
            // A touch held past the timer's 500 ms has already raised the long-press event, so the
            // tap handling is skipped for that release.
            if (!this.isLongPressed)
            {
                this.HandleSortAction(); 
            }

            this.isLongPressed = false;
            this.isReleased = true;
        }

        /// <summary>
        /// Decides between single tap and double tap by comparing wall-clock milliseconds with the
        /// stored click time. For example, with previousClickTime at 10,000 a release at 10,180 is
        /// 180 ms later, which is not over 250, so it takes the double-tap branch. A release at
        /// 10,300 is 300 ms later, so it takes the single-tap branch and stores 10,300. The
        /// double-tap branch leaves previousClickTime unchanged, so a later release is still
        /// measured from the first click.
        /// </summary>
        private void HandleSortAction()
        {
            // A visible resizing indicator means this release ends a column resize. The resize is
            // finished and isReleased is set to true, so the single-tap path below returns before
            // it sorts or selects.
            if (this.DataGrid.ColumnResizingIndicatorView.Visibility)
            {
                this.DataGrid.ColumnResizingController.OnResizingEnded();
                this.isReleased = true;
            }

            // Converts DateTime ticks (100 ns units) to milliseconds, so the 250 threshold below
            // is in ms.
            var timeNow = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

            if (this.previousClickTime == 0 || timeNow - this.previousClickTime > 250)
            {
                this.previousClickTime = timeNow;
                // Records the click time even when it returns early here, so a following release
                // within 250 ms still counts as a double tap.
                if (this.isReleased)
                {
                    return;
                }

                if (this.NativeHeaderCell.DataColumn != null && this.previousClickTime != 0)
                {
                    this.NativeHeaderCell.DataColumn.RaisePointerTouchUp();

                    // With single-tap sorting, a single tap sorts instead of selecting. Otherwise,
                    // in single selection mode, a tap selects the column.
                    if (this.NativeHeaderCell.DataColumn.Renderer.DataGrid.AllowColumnSelection && 
                        this.NativeHeaderCell.DataColumn.Renderer.DataGrid.SelectionMode == SelectionMode.Single &&
                        this.NativeHeaderCell.DataColumn.Renderer.DataGrid.SortTapAction != SortTapAction.Tap)
                    {
                        SfDataGridHelpers.ColumnSelection(this.NativeHeaderCell.DataColumn);
                    }

                    // Sorts only on header-row cells, and not when the press landed on a resize
                    // hit area.
                    if (this.NativeHeaderCell.DataColumn.Renderer.DataGrid.SortTapAction == SortTapAction.Tap && this.Element.DataColumn.DataRow.RowType
                              == RowType.HeaderRow && !this.Element.DataColumn.Renderer.DataGrid.ColumnResizingController.IsHitTestPassed)
                        {
                            this.NativeHeaderCell.MakeSort();
                        }
                }
            }
            else if (this.NativeHeaderCell.DataColumn != null)
            {
                this.NativeHeaderCell.DataColumn.RaiseDoubleTappedEvent();


                // Mirrors the single-tap rule: the column is selected on double tap unless double
                // tap is the sort gesture.
                if (this.NativeHeaderCell.DataColumn.Renderer.DataGrid.AllowColumnSelection &&
                   this.NativeHeaderCell.DataColumn.Renderer.DataGrid.SelectionMode == SelectionMode.Single &&
                   this.NativeHeaderCell.DataColumn.Renderer.DataGrid.SortTapAction != SortTapAction.DoubleTap)
                {
                    SfDataGridHelpers.ColumnSelection(this.NativeHeaderCell.DataColumn);
                }

                if (this.NativeHeaderCell.DataColumn.Renderer.DataGrid.SortTapAction == SortTapAction.DoubleTap && this.Element.DataColumn.DataRow.RowType
                    == RowType.HeaderRow)
                {
                    this.NativeHeaderCell.MakeSort();
                }
            }

            // The release is over, so any pending long-press check is cancelled.
            this.StopLongPressTimer();
        }

        /// <summary>
        /// Matches the mouse-down handler, using the touch point instead of the mouse position.
        /// </summary>
        private void OnHeaderCellRendererTouchDown(object sender, TouchEventArgs e)
        {
            this.StartLongPressTimer();

            if (this.DataGrid.AllowResizingColumn)
            {
                // The x position is relative to the parent panel, so the resize controller can
                // compare it against column edges in row coordinates.
                double xPosition = e.GetTouchPoint(Control.Parent as FormsPanel).Position.X;
                // The controller's column has to be set before GetHitTest so the hit test applies
                // to this cell.
                this.Element.DataColumn.Renderer.DataGrid.ColumnResizingController.DataColumn = this.Element.DataColumn;
                this.Element.DataColumn.Renderer.DataGrid.ColumnResizingController.GetHitTest(xPosition, this.NativeHeaderCell.DataColumn.ColumnIndex, true);
            }
        }

        private void OnHeaderCellRendererMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.StartLongPressTimer();

            if (this.DataGrid.AllowResizingColumn)
            {
                double xPosition = e.GetPosition(Control.Parent as FormsPanel).X;
                this.Element.DataColumn.Renderer.DataGrid.ColumnResizingController.DataColumn = this.Element.DataColumn;
                this.Element.DataColumn.Renderer.DataGrid.ColumnResizingController.GetHitTest(xPosition, this.NativeHeaderCell.DataColumn.ColumnIndex, true);
            }
        }


        /// <summary>
        /// isReleased is cleared even when scrolling stops the timer from starting. A press during
        /// a scroll then gets no long press but still counts as pressed.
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
            {
                this.longPressTimer.Stop();
            }
        }

        /// <summary>
        /// Raises long press only when the press is still held, the cell has a column and no scroll
        /// is in progress. In every other case it marks the press as released. It always stops the
        /// timer, which makes the timer one-shot.
        /// </summary>
        private void OnLongPressTimerTick(object sender, object e)
        {
            if (!this.isReleased && 
                this.NativeHeaderCell.DataColumn != null && !ExtendedScrollViewRenderer.IsScrolling)
            {
                this.NativeHeaderCell.DataColumn.RaiseLongPressedEvent();

                this.isLongPressed = true;
            }
            else
            { 
                this.isReleased = true;
            }

            this.StopLongPressTimer();
        }

        /// <summary>
        /// Rebuilds the border thickness on every property change, then applies the updates tied to
        /// specific properties: Clip, Visibility and BackgroundColor.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                base.OnElementPropertyChanged(sender, e);

                if (this.Element.DataColumn == null)
                {
                    return;
                }

                double borderThickness = this.Element.DataColumn.Renderer.DataGrid.GridStyle.GetHeaderBorderWidth();

                GridColumn firstVisibleColumn = null;
                // Computed before the border is redrawn, but the indicator is drawn only after the
                // thickness has been set.
                bool canDrawIndicator = SfDataGridHelpers.CanDrawFrozenIndicator(this.Element.DataColumn);

                // The cell's own color and thickness are used only when the QueryCellStyle event
                // is hooked, styling was applied to this cell and a border color or thickness was
                // set on it. Otherwise the thickness follows the grid-lines mode.
                if (Element.DataColumn.DataRow != null
                    && Element.DataColumn.Renderer.DataGrid.IsQueryCellStyleEventHooked
                    && Element.IsCellStylingApplied
                    && (this.Element.IsBorderColorSetExternally || this.Element.IsBorderThicknessSetExternally))
                {
                    this.border.BorderBrush = new System.Windows.Media.SolidColorBrush(RendererHelper.GetWindowsColor(this.Element.GridHeaderCellBorderColor));
                    RendererHelper.DrawBorder(this.border, this.Element.GridHeaderCellBorderThickness.Left,
                        this.Element.GridHeaderCellBorderThickness.Top,
                        this.Element.GridHeaderCellBorderThickness.Right,
                        this.Element.GridHeaderCellBorderThickness.Bottom, this.Element.DataColumn.DataRow.DataGrid.FlowDirection);
                }
                else
                {
                    switch (this.NativeHeaderCell.DataColumn.Renderer.DataGrid.GridStyle.GetGridLinesVisibility())
                    {
                        case GridLinesVisibility.Horizontal:
                            // Top and bottom lines go on row index 0, or when the column's row
                            // index equals its row span. Any other header cell gets only a bottom
                            // line.
                            if (NativeHeaderCell.RowIndex == 0 || NativeHeaderCell.DataColumn.RowIndex == NativeHeaderCell.DataColumn.RowSpan)
                                RendererHelper.DrawBorder(this.border, 0, borderThickness, 0, borderThickness, Element.DataColumn.Renderer.DataGrid.FlowDirection);
                            else
                                RendererHelper.DrawBorder(this.border, 0, 0, 0, borderThickness, Element.DataColumn.Renderer.DataGrid.FlowDirection);
                            break;
                        case GridLinesVisibility.Vertical:
                            // Is null when the column has no DataRow. It is needed so the leading
                            // column is still found when column 0 is hidden.
                            firstVisibleColumn = this.Element.DataColumn.DataRow?.DataGrid.Columns.FirstOrDefault(x => !x.IsHidden);
                            // The leading column gets both left and right lines when there is no
                            // row header and at most one group description. Other cells get a left
                            // line only when CanDrawHeaderCellLeftBorder allows it, otherwise just
                            // a right line.
                            if (!this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader
                                && this.Element.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count <= 1
                                && (this.NativeHeaderCell.DataColumn.ColumnIndex == 0
                                || this.Element.DataColumn.GridColumn == firstVisibleColumn))
                                RendererHelper.DrawBorder(this.border, borderThickness, 0, borderThickness, 0, Element.DataColumn.Renderer.DataGrid.FlowDirection);

                            else if (this.NativeHeaderCell.DataColumn.ColumnIndex == 0 && this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader)
                                RendererHelper.DrawBorder(this.border, borderThickness, 0, borderThickness, 0, Element.DataColumn.Renderer.DataGrid.FlowDirection);

                            else
                            {
                                if (RendererHelper.CanDrawHeaderCellLeftBorder(this.Element))
                                    RendererHelper.DrawBorder(this.border, borderThickness, 0, borderThickness, 0, Element.DataColumn.Renderer.DataGrid.FlowDirection);
                                else
                                    RendererHelper.DrawBorder(this.border, 0, 0, borderThickness, 0, Element.DataColumn.Renderer.DataGrid.FlowDirection);
                            }

                            break;
                        case GridLinesVisibility.Default:
                            // Same leading-column test as the Vertical case, with top and bottom
                            // lines added.
                            firstVisibleColumn = this.Element.DataColumn.DataRow?.DataGrid.Columns.FirstOrDefault(x => !x.IsHidden);
                            if (!this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader
                                && this.NativeHeaderCell.DataColumn.Renderer.DataGrid.GroupColumnDescriptions.Count <= 1
                                && (this.NativeHeaderCell.DataColumn.ColumnIndex == 0
                                || this.Element.DataColumn.GridColumn == firstVisibleColumn))
                            {
                                if (NativeHeaderCell.RowIndex == 0 || NativeHeaderCell.DataColumn.RowIndex == NativeHeaderCell.DataColumn.RowSpan)
                                    RendererHelper.DrawBorder(this.border, borderThickness, borderThickness, borderThickness, borderThickness, Element.DataColumn.Renderer.DataGrid.FlowDirection);
                                else
                                    RendererHelper.DrawBorder(this.border, borderThickness, 0, borderThickness, borderThickness, Element.DataColumn.Renderer.DataGrid.FlowDirection);
                            }

                            else if (this.NativeHeaderCell.DataColumn.ColumnIndex == 0 && this.Element.DataColumn.Renderer.DataGrid.ShowRowHeader)
                                RendererHelper.DrawBorder(this.border, borderThickness, borderThickness, borderThickness, borderThickness, Element.DataColumn.Renderer.DataGrid.FlowDirection);

                            else
                            {
                                // Example with thickness 1: a cell that is neither leading nor in
                                // row 0 nor at its row span, and is refused a left line, gets
                                // (0,0,1,1), which is right and bottom only.
                                if (RendererHelper.CanDrawHeaderCellLeftBorder(this.Element))
                                {
                                    if (NativeHeaderCell.RowIndex == 0 || this.NativeHeaderCell.DataColumn.GridColumn == firstVisibleColumn)
                                        RendererHelper.DrawBorder(this.border, borderThickness, borderThickness, borderThickness, borderThickness, Element.DataColumn.Renderer.DataGrid.FlowDirection);
                                    else
                                        RendererHelper.DrawBorder(this.border, borderThickness, 0, borderThickness, borderThickness, Element.DataColumn.Renderer.DataGrid.FlowDirection);
                                }
                                else
                                {
                                    if (NativeHeaderCell.RowIndex == 0 || NativeHeaderCell.DataColumn.RowIndex == NativeHeaderCell.DataColumn.RowSpan)
                                        RendererHelper.DrawBorder(this.border, 0, borderThickness, borderThickness, borderThickness, Element.DataColumn.Renderer.DataGrid.FlowDirection);
                                    else
                                        RendererHelper.DrawBorder(this.border, 0, 0, borderThickness, borderThickness, Element.DataColumn.Renderer.DataGrid.FlowDirection);
                                }
                            }
                            break;
                        case GridLinesVisibility.Both:
                            // Sets zero thickness on every side.
                            RendererHelper.DrawBorder(this.border, 0, 0, 0, 0, Element.DataColumn.Renderer.DataGrid.FlowDirection);
                            break;
                    }
                }

                // Frozen Indicator - Start
                if (canDrawIndicator)
                {
                    // Replaces the border's Child, so it is drawn after the thickness above has
                    // been set.
                    this.DrawFrozenIndicator();
                }
                // Frozen Indicator - End

                if (!this.Element.DataColumn.Renderer.DataGrid.IsQueryCellStyleEventHooked || !(this.Element.IsCellStylingApplied)
                    || (!this.Element.IsBorderColorSetExternally && !this.Element.IsBorderThicknessSetExternally))
                    this.border.BorderBrush = new System.Windows.Media.SolidColorBrush(RendererHelper.GetWindowsColor(this.DataGrid.GridStyle.GetHeaderBorderColor()));
                // The brush reset above uses the same condition as the custom-style branch,
                // negated, but without the DataRow check. Removing the custom style therefore
                // brings back the grid's header border color.
                if (e.PropertyName == "Clip")
                {
                    // Rectangle.Zero clears the clip. Any other clip is stretched by the spanned
                    // row height above and below. For example, clip (0,10,100,40) with height 30
                    // becomes (0,-20,100,100), so spanned content outside the cell's own height is
                    // not cut off.
                    if (this.Element.Clip != Rectangle.Zero)
                    {
                        var height = SfDataGridHelpers.GetSpannedRowHeight(Element.DataColumn.Renderer.DataGrid, this.Element.DataColumn);
                        Control.Clip = new System.Windows.Media.RectangleGeometry()
                        {
                            Rect = new Rect(this.Element.Clip.Left, this.Element.Clip.Top - height, this.Element.Clip.Width, this.Element.Clip.Height + 2 * height)
                        };
                    }
                    else
                        base.Control.Clip = null;
                }

                if (e.PropertyName == "Visibility")
                {
                    // Hidden keeps the cell's layout slot in WPF, whereas Collapsed would remove
                    // it.
                    if (this.Element.Visibility)
                        Control.Visibility = System.Windows.Visibility.Visible;
                    else
                        Control.Visibility = System.Windows.Visibility.Hidden;
                }

                if (e.PropertyName == "BackgroundColor")
                {
                    // Uses the grid style's header background, not the element's own
                    // BackgroundColor value.
                    this.border.Background = new System.Windows.Media.SolidColorBrush(RendererHelper.GetWindowsColor(this.NativeHeaderCell.DataColumn.Renderer.DataGrid.GridStyle.GetHeaderBackgroundColor()));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a new child Border on each call. Its right edge, 1 unit thick, is drawn in the
        /// frozen-indicator color. Nothing is drawn when the column has no DataRow.
        /// </summary>
        void DrawFrozenIndicator()
        {
            if (this.Element.DataColumn.DataRow != null)
            {
                this.childBorder = new Border();
                this.childBorder.BorderBrush = new System.Windows.Media.SolidColorBrush(RendererHelper.GetWindowsColor(Element.DataColumn.DataRow.DataGrid.GridStyle.GetFrozenIndicatorColor()));
                this.border.Child = this.childBorder;

                RendererHelper.DrawBorder(this.childBorder, 0, 0, 1, 0,
                    Element.DataColumn.DataRow.DataGrid.FlowDirection);
            }
        }

        private void OnHeaderCellRendererMouseEnter(object sender, MouseEventArgs e)
        {
            // A null StylusDevice means the event came from a real mouse, not one promoted from
            // touch or stylus, so only mouse input changes the cursor.
            if (e.StylusDevice == null)
            {
                this.CursorUpdate(e);
            }
        }

        private void OnHeaderCellRendererMouseLeave(object sender, MouseEventArgs e)
        {
            // Mouse.OverrideCursor applies to the whole application, so it has to be cleared when
            // the pointer leaves this cell.
            Mouse.OverrideCursor = null;
        }

        private void OnHeaderCellRendererKeyDown(object sender, KeyEventArgs e)
        {
            if (Element.GridColumn.HeaderTemplate != null)
            {
                Element.DataColumn.DataRow.DataGrid.SelectionController.IsTemplateColumn = true;
            }
        }

        private void OnHeaderCellRendererMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed
                 && Mouse.OverrideCursor != Cursors.SizeWE && !this.DataGrid.ColumnResizingIndicatorView.Visibility)
            {
                // Dragging starts only while the left button is held, the resize cursor is not
                // showing and no resize is in progress. This keeps a resize drag from also moving
                // the column.
                this.DataGrid.GridColumnDragDropController.DataColumn = this.Element.DataColumn;
                this.DataGrid.GridColumnDragDropController.OnDragStarted();
            }

            if (e.StylusDevice == null)
            {
                this.CursorUpdate(e);
            }
        }

        /// <summary>
        /// Shows the east-west resize cursor when the pointer is over a resizable column edge and
        /// no resize is running. Otherwise it clears the override. Unlike the press handlers, the
        /// hit test here passes false and uses the cell's own ColumnIndex.
        /// </summary>
        private void CursorUpdate(MouseEventArgs e)
        {
            if (this.DataGrid.AllowResizingColumn)
            {
                double xPosition = e.GetPosition(Control.Parent as FormsPanel).X;
                if (this.Element.GridModel.DataGrid.ColumnResizingController.GetHitTest(xPosition, this.NativeHeaderCell.ColumnIndex, false) != null
                     && !this.Element.DataColumn.Renderer.DataGrid.ColumnResizingIndicatorView.Visibility
                     && this.Element.DataColumn.Renderer.DataGrid.ColumnResizingController.CanAllowResizing(xPosition, this.Element.DataColumn))
                {
                    Mouse.OverrideCursor = Cursors.SizeWE;
                }
                else
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }

        private void OnHeaderCellRendererMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Mouse release always runs the tap logic: the isLongPressed check applies only to
            // touch release.
            this.HandleSortAction();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Control.MouseLeftButtonUp -= OnHeaderCellRendererMouseLeftButtonUp;
                this.Control.MouseLeftButtonDown -= OnHeaderCellRendererMouseLeftButtonDown;
                this.Control.TouchDown -= OnHeaderCellRendererTouchDown;
                this.Control.TouchUp -= OnHeaderCellRendererTouchUp;
                this.Control.MouseMove -= OnHeaderCellRendererMouseMove;
                this.Control.MouseEnter -= OnHeaderCellRendererMouseEnter;
                this.Control.MouseLeave -= OnHeaderCellRendererMouseLeave;
                this.Control.KeyDown -= OnHeaderCellRendererKeyDown;

                // The timer is stopped and unhooked before the reference is dropped, so it cannot
                // raise OnLongPressTimerTick on a disposed renderer.
                if (this.longPressTimer != null)
                {
                    this.longPressTimer.Stop();
                    this.longPressTimer.Interval = TimeSpan.Zero;
                    this.longPressTimer.Tick -= OnLongPressTimerTick;
                    this.longPressTimer = null;
                }
                
                this.border = null;

                if (this.childBorder != null)
                {
                   this.childBorder = null;
                }
            }
            base.Dispose(disposing);
        }

    }
}
