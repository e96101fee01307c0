/*
 * A base renderer for WPF grid cells that turns raw mouse and touch events into tap, double-tap,
 * long-press and row drag-start. A press clears isReleased and starts a 500 ms DispatcherTimer
 * unless the grid is scrolling. A touch up, a mouse up, or a mouse move with the left button held
 * sets isReleased back to true. If the timer ticks while the press is still held, it raises a long
 * press and may begin a row drag. A left-button release during a press is a double tap when it
 * comes within 450 ms of the last single tap, and a single tap otherwise.
 */
using Xamarin.Forms.Platform.WPF;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Represents the class which is used to render the grid cell.
    /// </summary>
    internal class GridCellBaseRenderer : ViewRenderer<GridCell, FrameworkElement>
    {
        #region Fields & Properties

        /// <summary>
        /// True when no press is in progress. It starts true so that a release with no recorded
        /// press is ignored.
        /// </summary>
        bool isReleased = true;

        private DispatcherTimer longPressTimer;

        /// <summary>
        /// Time in milliseconds of the last single tap. It is 0 until the first tap and is not
        /// updated by a double tap.
        /// </summary>
        private long previousClickTime;

        #endregion

        #region OverrideMethods & EventHandlers  
        internal virtual void OnControlMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Element.DataColumn != null && !ExtendedScrollViewRenderer.IsScrolling)
            {
                if (isReleased)
                {
                    return;
                }
                long cTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                // Example: a tap at 10000 ms is stored. A release at 10300 ms is 300 ms later, so
                // it raises a double tap. A release at 10400 ms also raises a double tap, because
                // it is compared with 10000 ms, not 10300 ms.
                if ((this.previousClickTime == 0) || (cTime - this.previousClickTime > 450))
                {
                    //Single tap simulation
                    previousClickTime = cTime;
                    if (Element.DataColumn != null && this.previousClickTime != 0)
                    {
                        Element.DataColumn.RaisePointerTouchUp();
                    }
                }
                else
                {
                    //Double tap simulation
                    Element.DataColumn.RaiseDoubleTappedEvent();
                }
                // Stopping the timer on release keeps a short tap from later raising a long press.
                StopLongPressTimer();
            }
        }
        private void OnLongPressTimerTick(object sender, object e)
        {
            // If the press ended or scrolling started before the 500 ms tick, no long press is
            // raised and the press is simply marked as released.
            if (!isReleased && !ExtendedScrollViewRenderer.IsScrolling)
            {
                Element.DataColumn.RaiseLongPressedEvent();
                InitiateDragStarted();
            }
            else
            {
                isReleased = true;
            }
            StopLongPressTimer();
        }

        protected override void OnElementChanged(ElementChangedEventArgs<GridCell> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                // Each new element gets its own timer. The old timer is stopped and unhooked so
                // its pending ticks do not fire for the previous element.
                if (this.longPressTimer != null)
                {
                    this.longPressTimer.Stop();
                    this.longPressTimer.Tick -= OnLongPressTimerTick;
                }
                this.longPressTimer = new System.Windows.Threading.DispatcherTimer();
                this.longPressTimer.Interval = new System.TimeSpan(0, 0, 0, 0, 500);
                this.longPressTimer.Tick += OnLongPressTimerTick;
            }
        }
        internal void OnControlMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Device is MouseDevice)
            {
                StartLongPressTimer();
            }
        }

        internal void OnControlTouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            StartLongPressTimer();
        }

        internal void OnControlTouchUp(object sender, System.Windows.Input.TouchEventArgs e)
        {
            isReleased = true;
        }

        internal void OnControlMouseMove(object sender, MouseEventArgs e)
        {
            // Moving with the left button held counts as a release, so a drag gesture neither
            // fires the long-press tick nor is treated as a tap.
            if (e.LeftButton == MouseButtonState.Pressed && (e.Device is MouseDevice))
            {
                isReleased = true;
            }
        }

        internal void OnControlMouseUp(object sender, MouseButtonEventArgs e)
        {
            isReleased = true;
        }

        private void InitiateDragStarted()
        {
            var grid = Element.DataColumn.DataRow.DataGrid;
            // A drag starts only when the grid allows row dragging, the cell is neither a table
            // summary nor an unbound row cell, and no drag is already in progress.
            if (!grid.AllowDraggingRow || this.Element is GridTableSummaryCell
                || this.Element is GridUnboundRowCell)
            {
                return;
            }
            if (!grid.GridRowDragDropController.IsDragging)
            {
                grid.GridRowDragDropController.DataColumn = this.Element.DataColumn;
                grid.GridRowDragDropController.OnDragStarted();
            }
            grid = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.longPressTimer != null)
            {
                this.longPressTimer.Stop();
                this.longPressTimer.Interval = TimeSpan.Zero;
                this.longPressTimer.Tick -= OnLongPressTimerTick;
                this.longPressTimer = null;
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Gesture Helper Methods

        private void StopLongPressTimer()
        {
            if (this.longPressTimer != null)
            {
                this.longPressTimer.Stop();
            }
        }

        /// <summary>
        /// During scrolling the timer is not started, but the press is still recorded. A later
        /// left-button release then depends only on whether the grid is still scrolling at that
        /// moment.
        /// </summary>
        private void StartLongPressTimer()
        {
            if (this.longPressTimer != null && !ExtendedScrollViewRenderer.IsScrolling)
            {
                this.longPressTimer.Start();
            }
            isReleased = false;
        }

        #endregion
    }
}
