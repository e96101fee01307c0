/*
 * Connects a Xamarin.Forms ExtendedScrollView that hosts the grid's VisualContainer to the WPF
 * ScrollViewer that renders it, and keeps their offsets and scroll bar settings in step.
 * OnElementChanged sets the starting scroll bar visibility and wires the ScrollViewer and content
 * events, and Dispose removes them. Touch drags arrive as WPF manipulation events. Started records
 * the starting offsets, delta sets the container's scroll state and drives the pull-to-refresh
 * view, and completed can snap to whole rows and columns before it resets the state. Every
 * ScrollViewer scroll is copied into the container's offsets, while element property changes flow
 * the other way into the ScrollViewer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Syncfusion.GridCommon.ScrollAxis;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.ExtendedScrollView), typeof(Syncfusion.SfDataGrid.XForms.WPF.ExtendedScrollViewRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// ExtendedScrollViewRenderer is used to
    /// provide renderer for SfDataGrid
    /// </summary>
    internal class ExtendedScrollViewRenderer : Xamarin.Forms.Platform.WPF.ScrollViewRenderer
    {
        /// <summary>
        /// Set by each manipulation delta and cleared on completion. Because it is static, every
        /// renderer instance shares it, so a touch scroll in one grid makes mouse wheel input in
        /// all of them be ignored until it ends.
        /// </summary>
        internal static bool IsScrolling;

        /// <summary>
        /// Set when a ScrollChanged event arrives while the grid's programmatic scrolling flag is
        /// raised, which records that the requested scroll has been applied.
        /// </summary>
        internal bool ProgrammaticScrollingOver = false;

        /// <summary>
        /// While this is set, inertial manipulation deltas end the manipulation at once, and the
        /// next non-inertial delta clears it.
        /// </summary>
        private bool needToStopScrolling;
        /// <summary>
        /// Offsets last copied from the ScrollViewer in OnScrollViewScrollChanged. ScrollTo
        /// compares them with the current offsets to tell whether a scroll is still pending.
        /// </summary>
        private double previousVerticalOffset;
        private double previousHorizontalOffset;
        /// <summary>
        /// The value of startY minus the cumulative vertical translation from the previous
        /// pull-to-refresh delta. A smaller new value means the pull has grown.
        /// </summary>
        private double previousOverScrollValue;

        /// <summary>
        /// Container offsets captured when a manipulation starts. startY minus the cumulative
        /// translation is negative once the drag pulls down by more than the starting offset: a
        /// start of 0 and a 30-pixel pull give -30.
        /// </summary>
        private double startY;
        private double startX;

        /// <summary>
        /// Time stamp taken when a manipulation starts.
        /// </summary>
        private DateTime starttime;

        /// <summary>
        /// Time stamp taken when inertia begins after the finger lifts.
        /// </summary>
        private DateTime endtime;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedScrollViewRenderer"/> class.
        /// </summary>
        public ExtendedScrollViewRenderer()
        {
        }

        /// <summary>
        /// Gets the container for SfDataGrid.
        /// </summary>
        internal VisualContainer Container
        {
            get
            {
                // This is a cast, so the element's content must be the grid's VisualContainer; any
                // other content throws InvalidCastException.
                return (VisualContainer)Element.Content;
            }
        }

        /// <summary>
        /// Gets the transformation matrix for the visible content.
        /// </summary>
        internal MatrixTransform ContentTransform
        {
            get
            {
                // TransformToVisual returns a GeneralTransform, so the cast to MatrixTransform
                // fails when the transform from the viewer to its content is not a plain matrix.
                return (MatrixTransform)this.ScrollView.TransformToVisual(this.ScrollView.Content as FrameworkElement);
            }
        }

        /// <summary>
        /// Gets the datagrid instance.
        /// </summary>
        internal SfDataGrid DataGrid
        {
            get
            {
                // Reaches the grid through the container's row generator owner, so Container must
                // already be set.
                return Container.RowGenerator.Owner;
            }
        }

        /// <summary>
        /// Gets the scrollviewer for datagrid.
        /// </summary>
        internal ScrollViewer ScrollView
        {
            get
            {
                // The native control created by the base renderer.
                return Control;
            }
        }

        /// <summary>
        /// Runs when the renderer is bound to a Forms element. All setup is skipped when NewElement
        /// is null.
        /// </summary>
        protected override void OnElementChanged(Xamarin.Forms.Platform.WPF.ElementChangedEventArgs<Xamarin.Forms.ScrollView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                (ScrollView.Content as FrameworkElement).IsManipulationEnabled = true;
                if (DataGrid.VerticalScrollBarVisibility)
                {
                    ScrollView.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                }
                else
                {
                    ScrollView.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                }

                // With star column sizing the horizontal bar visibility is left untouched here.
                if (DataGrid.ColumnSizer != ColumnSizer.Star)
                {
                    if (DataGrid.HorizontalScrollBarVisibility)
                    {
                        ScrollView.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                    }
                    else
                    {
                        ScrollView.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                    }
                }

                // Walks up the grid's ancestors and stops at the first ScrollView, CarouselPage or
                // element whose string form contains CarouselView, or at the root.
                CheckForParent();

                // Wiring happens after the bar settings above and only for a non-null new element;
                // Dispose unwires the same handlers.
                this.WireEvents();
            }
        }

        /// <summary>
        /// Pushes changes of the Forms element into the ScrollViewer. It does nothing unless the
        /// element's direct parent is an SfDataGrid.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (!(Element.Parent is SfDataGrid))
            {
                return;
            }

            // Offsets set on the element are applied to the ScrollViewer, whose ScrollChanged
            // handler then copies them back into the container.
            if (e.PropertyName == "ScrollYPosition")
            {
                this.ScrollView.ScrollToVerticalOffset((this.Element as ExtendedScrollView).ScrollYPosition);
            }

            if (e.PropertyName == "ScrollXPosition")
            {
                this.ScrollView.ScrollToHorizontalOffset((this.Element as ExtendedScrollView).ScrollXPosition);
            }

            // When the content is taller than the element, the container reserves the system
            // vertical bar width in its layout; otherwise it reserves no width.
            if (e.PropertyName == "ContentSize")
            {
                if (Element.ContentSize.Height > Element.Height)
                {
                    Container.ScrollBarWidth = SystemParameters.VerticalScrollBarWidth;
                    Container.ConsiderScrollBarWidthWhileLayout(true);
                }
                else
                {
                    Container.ScrollBarWidth = 0d;
                }

                // The horizontal bar is hidden for star sizing, when the grid disables it, or when
                // the columns are narrower than the grid, e.g. an extent width of 600 in an
                // 800-wide grid. Otherwise Auto lets the ScrollViewer decide.
                if ((Element.Parent as SfDataGrid).ColumnSizer == ColumnSizer.Star || 
                    !DataGrid.HorizontalScrollBarVisibility || Container.ExtentWidth < DataGrid.Width)
                {
                    ScrollView.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                }
                else
                {
                    ScrollView.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                }

                // The vertical bar is shown only when the rows overflow the grid height and the
                // grid allows the bar.
                if (Container.ExtentHeight > DataGrid.Height && DataGrid.VerticalScrollBarVisibility)
                {
                    ScrollView.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                }
                else
                {
                    ScrollView.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                }
            }

            // Changing the grid's setting shows the bar only if the rows overflow. With no
            // overflow the bar stays hidden whatever the setting.
            if (e.PropertyName == "VerticalScrollBarVisibility")
            {
                if (Container.ExtentHeight > DataGrid.Height)
                {
                    if (DataGrid.VerticalScrollBarVisibility)
                    {
                        ScrollView.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                    }
                    else
                    {
                        ScrollView.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                    }
                }
                else
                {
                    ScrollView.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                }
            }

            if (e.PropertyName == "HorizontalScrollBarVisibility")
            {
                // All four must hold: the grid allows the bar, the columns are not star sized, the
                // columns overflow the grid width, and the element's own flag is set.
                if (DataGrid.HorizontalScrollBarVisibility &&
                    DataGrid.ColumnSizer != ColumnSizer.Star &&
                    Container.ExtentWidth > DataGrid.Width &&
                    (Element as ExtendedScrollView).HorizontalScrollBarVisibility)
                {
                    ScrollView.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                }
                else
                {
                    ScrollView.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Ends a touch scroll. It clears the shared flag, snaps to whole lines in pixel-line mode,
        /// then resets the scroll state that the delta handler had set to Dragging or Fling.
        /// </summary>
        private void OnExtendedScrollViewRendererManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            IsScrolling = false;
            
            if (DataGrid.ScrollingMode == ScrollingMode.PixelLine)
            {
                this.UpdateOffsetForPixelLineScrolling();
            }
                
            Container.ScrollState = ScrollState.None;
        }

        private void OnExtendedScrollViewRendererManipulationInertiaStarting(object sender, ManipulationInertiaStartingEventArgs e)
        {
            endtime = DateTime.Now;
        }

        /// <summary>
        /// Records the starting offsets that the delta handler uses in its pull-to-refresh test.
        /// </summary>
        private void OnExtendedScrollViewRendererManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            startX = Container.HorizontalOffset;

            startY = Container.VerticalOffset;

            starttime = DateTime.Now;
        }

        /// <summary>
        /// Lifting a finger hides the refresh view and zeros its progress unless the view is in
        /// indeterminate mode.
        /// </summary>
        private void OnScrollViewTouchUp(object sender, TouchEventArgs e)
        {
            this.ResetOverscrollvalue();
        }

        /// <summary>
        /// Handles each touch movement. The ScrollViewer does the panning itself; this handler
        /// classifies the gesture and drives the pull-to-refresh view from the cumulative vertical
        /// translation.
        /// </summary>
        private void OnExtendedScrollViewRendererManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            var deltaX = e.DeltaManipulation.Translation.X;
            var deltaY = e.DeltaManipulation.Translation.Y;
            var linearvelocityX = e.Velocities.LinearVelocity.X;
            var cumulativeX = e.CumulativeManipulation.Translation.X;
            var cumulativeY = e.CumulativeManipulation.Translation.Y;

            IsScrolling = true;

            // Grid pulling, column or row drag-and-drop, and any mouse-driven manipulation end the
            // manipulation here, so none of them take the pull or scroll-state path below. Mouse
            // scrolling goes through the wheel handler instead.
            if (DataGrid.isPulling ||
                DataGrid.GridColumnDragDropController.IsDragging ||
                DataGrid.GridRowDragDropController.IsDragging ||
                e.Device is MouseDevice)
            {
                e.Complete();
                return;
            }

            // An inertial delta with horizontal speed above 0.2 marks a fling. Once Fling is set
            // it stays for the rest of the gesture, because Dragging only replaces other states,
            // and the completed handler resets it to None.
            if (e.IsInertial && Math.Abs(linearvelocityX) > 0.2)
            {
                Container.ScrollState = ScrollState.Fling;
            }
            else if (Container.ScrollState != ScrollState.Fling)
            {
                Container.ScrollState = ScrollState.Dragging;
            }

            if (needToStopScrolling)
            {
                if (!e.IsInertial)
                {
                    needToStopScrolling = false;
                }
                else
                {
                    e.Complete();
                    return;
                }
            }

            // Check whether the pull-to-refresh gesture should be handled
            // or whether the scroll view should be scrolled.
            if ((startY - cumulativeY < 0 && DataGrid.CanPullToRefresh() &&
                Math.Abs(cumulativeY) > Math.Abs(cumulativeX)) || Container.RefreshView.IsVisible)
            {
                // This branch is entered when the drag pulls down past the starting offset,
                // refresh is allowed and the motion is mostly vertical, or whenever the refresh
                // view is already visible. Example: startY 0, cumulativeY 30 and cumulativeX 5
                // give 0 - 30 < 0 and 30 > 5. Full progress of 100 hides the load-more view.
                if (Container.RefreshView.Progress == 100)
                {
                    DataGrid.LoadMoreView.IsVisible = false;
                }

                // Inertial movement after release never changes the refresh view; only
                // finger-driven deltas do.
                if (e.IsInertial)
                {
                    return;
                }

                if (DataGrid.AllowSwiping)
                {
                    DataGrid.ResetSwipeOffset();
                }

                // startY - cumulativeY falls as the pull grows, so a value at or below the
                // previous one means the pull is growing. Example: previous -30 and now -40 with a
                // mostly vertical delta show the view and, unless it is indeterminate or full, set
                // progress to 40 / 2 = 20.
                if (previousOverScrollValue >= startY - cumulativeY && Math.Abs(deltaY) > Math.Abs(deltaX))
                {
                    Container.RefreshView.IsVisible = true;

                    if (!Container.RefreshView.IsIndeterminate)
                    {
                        if (Container.RefreshView.Progress >= 100)
                        {
                            return;
                        }

                        // The cast binds before the division, so the fraction is dropped first and
                        // integer division follows: 91.7 becomes 91, then 45. Once progress is 100
                        // or more, the check above leaves it unchanged.
                        Container.RefreshView.Progress = (int)cumulativeY / 2;
                    }
                }
                else
                {
                    // When the pull shrinks with a mostly upward delta, progress drops by one per
                    // event rather than following the finger. It does not drop at all once
                    // progress is full.
                    if (Container.RefreshView.Progress < 100)
                    {
                        if (deltaY <= 0 && Math.Abs(deltaY) > Math.Abs(deltaX))
                        {
                            Container.RefreshView.Progress--;
                        }
                    }
                }

                // Stored for comparison on the next delta.
                previousOverScrollValue = startY - cumulativeY;
            }
            else
            {
                // Any drag outside the pull case hides the refresh view unless it is
                // indeterminate.
                ResetOverscrollvalue();
            }
        }

        /// <summary>
        /// Mouse wheel scrolling, ignored while a touch scroll is running in any renderer.
        /// </summary>
        private void OnContainerPointerWheelChanged(object sender, MouseWheelEventArgs e)
        {
            if (IsScrolling)
            {
                return;
            }

            Container.ScrollState = ScrollState.Fling;

            // Wheel up gives a positive Delta, so the offset decreases: from 300, one notch of 120
            // moves to 180. Marking the event handled keeps the ScrollViewer from applying its own
            // wheel scroll as well.
            ScrollView.ScrollToVerticalOffset(ScrollView.VerticalOffset - e.Delta);

            e.Handled = true;
        }

        /// <summary>
        /// Runs for every ScrollViewer offset change, whether it comes from touch, the wheel, the
        /// scroll bars or the ScrollToOffset calls in this class.
        /// </summary>
        private void OnScrollViewScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Turns the grid's one-shot request flag into this renderer's
            // ProgrammaticScrollingOver and consumes it, so later scrolls are not counted.
            if (DataGrid.programmaticScrollingTriggered)
            {
                ProgrammaticScrollingOver = true;
                DataGrid.programmaticScrollingTriggered = false;
            }

            // Chained assignment: the ScrollViewer offset is written to the container, and the
            // same value is recorded as the previous offset.
            previousHorizontalOffset = Container.HorizontalOffset = ScrollView.HorizontalOffset;
            previousVerticalOffset = Container.VerticalOffset = ScrollView.VerticalOffset;
        }

        /// <summary>
        /// Collects ScrollBar elements from the visual tree under depObj into scrollBars, depth
        /// first. A child that is itself a ScrollBar is added without searching inside it; other
        /// children are searched recursively.
        /// </summary>
        private void GetScrollBarElements(DependencyObject depObj, List<ScrollBar> scrollBars)
        {
            if (depObj == null)
            {
                return;
            }

            if (depObj is ScrollBar)
            {
                scrollBars.Add(depObj as ScrollBar);
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                if (child is ScrollBar)
                {
                    scrollBars.Add(child as ScrollBar);
                }
                else if (child != null)
                {
                    GetScrollBarElements(child, scrollBars);
                }
            }
        }

        /// <summary>
        /// When the ScrollViewer loads while the container already holds non-zero offsets, those
        /// offsets are applied so the view matches the container.
        /// </summary>
        private void OnScrollViewLoaded(object sender, RoutedEventArgs e)
        {
            if (Container.VerticalOffset != 0 || Container.HorizontalOffset != 0)
            {
                ScrollView.ScrollToVerticalOffset(Container.VerticalOffset);
                ScrollView.ScrollToHorizontalOffset(Container.HorizontalOffset);
            }
        }

        private void CheckForParent()
        {           
            var parent = this.DataGrid.Parent;

            while (parent != null)
            {
                if (parent is Xamarin.Forms.ScrollView || 
                    parent is Xamarin.Forms.CarouselPage ||
                    parent.ToString().Contains("Xamarin.Forms.CarouselView"))
                {
                    parent = null;
                }
                else
                {
                    parent = parent.Parent;
                }
            }
        }

        /// <summary>
        /// Ends whichever drag is active. The column drag is checked first, and at most one
        /// OnDragEnded is called.
        /// </summary>
        private void EndDragging()
        {
            if (DataGrid.GridColumnDragDropController.IsDragging)
            {
                DataGrid.GridColumnDragDropController.OnDragEnded();
            }
            else if (DataGrid.GridRowDragDropController.IsDragging)
            {
                DataGrid.GridRowDragDropController.OnDragEnded();
            }
        }

        /// <summary>
        /// An indeterminate refresh view is left as it is.
        /// </summary>
        private void ResetOverscrollvalue()
        {
            if (!Container.RefreshView.IsIndeterminate)
            {
                Container.RefreshView.Progress = 0;
                Container.RefreshView.IsVisible = false;
            }
        }

        /// <summary>
        /// Scrolls the grid to a target pushed further along the direction of travel, but only when
        /// no ScrollViewer scroll is pending. Each axis adds scrollFactor times its distance from
        /// the container offset. With the container at 100, a target of 110 and the default factor
        /// 7, the new target is 110 + 7 * 10 = 180; a target of 90 gives 90 - 70 = 20.
        /// </summary>
        private void ScrollTo(double horizontalOffset, double verticalOffset, int scrollFactor = 7)
        {
            // Equal offsets to those stored by OnScrollViewScrollChanged mean the container has
            // caught up with the last scroll.
            if (ScrollView.VerticalOffset == previousVerticalOffset &&
                ScrollView.HorizontalOffset == previousHorizontalOffset)
            {
                if (Container.HorizontalOffset != horizontalOffset)
                {
                    if (Container.HorizontalOffset > horizontalOffset)
                    {
                        horizontalOffset -= scrollFactor * (Container.HorizontalOffset - horizontalOffset);
                    }
                    else
                    {
                        horizontalOffset += scrollFactor * (horizontalOffset - Container.HorizontalOffset);
                    }
                }

                if (Container.VerticalOffset != verticalOffset)
                {
                    if (Container.VerticalOffset > verticalOffset)
                    {
                        verticalOffset -= scrollFactor * (Container.VerticalOffset - verticalOffset);
                    }
                    else
                    {
                        verticalOffset += scrollFactor * (verticalOffset - Container.VerticalOffset);
                    }
                }

                // When the column extent equals the grid width after rounding, the current
                // horizontal offset is kept and only the vertical target is used.
                if (Math.Round(Container.ExtentWidth) != Math.Round(DataGrid.Width))
                {
                    DataGrid.ScrollToPosition(horizontalOffset, verticalOffset, 0, true);
                }
                else
                {
                    DataGrid.ScrollToPosition(Container.HorizontalOffset, verticalOffset, 0, true);
                }
            }
        }

        /// <summary>
        /// Snaps the offsets after a touch scroll so the view starts on a whole row and column. A
        /// partly hidden first line moves back by its ScrollOffset when at most half of it is
        /// scrolled away; otherwise it moves forward by its clipped size. For example, a 40-pixel
        /// row scrolled 15 in moves back by 15. Near the end, a last body line before the footer
        /// that is at least half shown is brought in by its ClippedCornerExtent.
        /// </summary>
        private void UpdateOffsetForPixelLineScrolling()
        {
            var rowVisibleLineInfo = Container.ScrollRows.GetVisibleLineAtLineIndex(Container.ScrollRows.ScrollLineIndex);
            var columnVisibleLineInfo = Container.ScrollColumns.GetVisibleLineAtLineIndex(Container.ScrollColumns.ScrollLineIndex);
            var lastVisibleRowInfo = Container.ScrollRows.LastBodyVisibleLine;
            var lastVisibleColumnInfo = Container.ScrollColumns.LastBodyVisibleLine;

            // && binds tighter than ||, so this is true when either the last row or the last
            // column before the footer is at least half visible. The inner branches then handle
            // both, only the column, or only the row.
            if (lastVisibleRowInfo.LineIndex == Container.ScrollRows.FirstFooterLineIndex - 1 &&
                lastVisibleRowInfo.ClippedSize >= lastVisibleRowInfo.Size / 2 ||
                lastVisibleColumnInfo.LineIndex == Container.ScrollColumns.FirstFooterLineIndex - 1 &&
                lastVisibleColumnInfo.ClippedSize >= lastVisibleColumnInfo.Size / 2)
            {
                if (lastVisibleRowInfo.LineIndex == Container.ScrollRows.FirstFooterLineIndex - 1 &&
                lastVisibleRowInfo.ClippedSize >= lastVisibleRowInfo.Size / 2 &&
                lastVisibleColumnInfo.LineIndex == Container.ScrollColumns.FirstFooterLineIndex - 1 &&
                lastVisibleColumnInfo.ClippedSize >= lastVisibleColumnInfo.Size / 2)
                {
                    Container.HorizontalOffset += lastVisibleColumnInfo.ClippedCornerExtent;
                    Container.VerticalOffset += lastVisibleRowInfo.ClippedCornerExtent;
                }
                else if (lastVisibleColumnInfo.LineIndex == Container.ScrollColumns.FirstFooterLineIndex - 1 &&
                     lastVisibleColumnInfo.ClippedSize >= lastVisibleColumnInfo.Size / 2)
                {
                    Container.HorizontalOffset += lastVisibleColumnInfo.ClippedCornerExtent;
                    // The column axis is aligned to its end, and the rows snap by the first-line
                    // rule.
                    if (rowVisibleLineInfo.ScrollOffset <= rowVisibleLineInfo.Size / 2)
                    {
                        Container.VerticalOffset -= rowVisibleLineInfo.ScrollOffset;
                    }
                    else if (rowVisibleLineInfo.ScrollOffset > rowVisibleLineInfo.Size / 2)
                    {
                        Container.VerticalOffset += rowVisibleLineInfo.ClippedSize;
                    }
                }
                else if (lastVisibleRowInfo.LineIndex == Container.ScrollRows.FirstFooterLineIndex - 1 &&
                             lastVisibleRowInfo.ClippedSize >= lastVisibleRowInfo.Size / 2)
                {
                    Container.VerticalOffset += lastVisibleRowInfo.ClippedCornerExtent;
                    // The row axis is aligned to its end, and the columns snap by the first-line
                    // rule.
                    if (columnVisibleLineInfo.ScrollOffset <= columnVisibleLineInfo.Size / 2)
                    {
                        Container.HorizontalOffset -= columnVisibleLineInfo.ScrollOffset;
                    }
                    else if (columnVisibleLineInfo.ScrollOffset > columnVisibleLineInfo.Size / 2)
                    {
                        Container.HorizontalOffset += columnVisibleLineInfo.ClippedSize;
                    }
                }
            }
            else if (rowVisibleLineInfo.ScrollOffset >= rowVisibleLineInfo.Size / 2 &&
                    columnVisibleLineInfo.ScrollOffset >= columnVisibleLineInfo.Size / 2)
            {
                // Both first lines are at least half scrolled away, so both axes advance. A line
                // scrolled exactly half way matches both >= and <=, and this earlier branch takes
                // it.
                Container.HorizontalOffset += columnVisibleLineInfo.ClippedSize;
                Container.VerticalOffset += rowVisibleLineInfo.ClippedSize;
            }
            else if (rowVisibleLineInfo.ScrollOffset <= rowVisibleLineInfo.Size / 2 &&
                     columnVisibleLineInfo.ScrollOffset >= columnVisibleLineInfo.Size / 2)
            {
                Container.HorizontalOffset += columnVisibleLineInfo.ClippedSize;
                Container.VerticalOffset -= rowVisibleLineInfo.ScrollOffset;
            }
            else if (rowVisibleLineInfo.ScrollOffset >= rowVisibleLineInfo.Size / 2 &&
                     columnVisibleLineInfo.ScrollOffset <= columnVisibleLineInfo.Size / 2)
            {
                Container.HorizontalOffset -= columnVisibleLineInfo.ScrollOffset;
                Container.VerticalOffset += rowVisibleLineInfo.ClippedSize;
            }
            else if (rowVisibleLineInfo.ScrollOffset <= rowVisibleLineInfo.Size / 2 &&
                    columnVisibleLineInfo.ScrollOffset <= columnVisibleLineInfo.Size / 2)
            {
                Container.HorizontalOffset -= columnVisibleLineInfo.ScrollOffset;
                Container.VerticalOffset -= rowVisibleLineInfo.ScrollOffset;
            }

            // The new container offsets are sent back to the ScrollViewer, whose ScrollChanged
            // handler copies them into the container and the previous offsets again.
            ScrollView.ScrollToVerticalOffset(Container.VerticalOffset);
            ScrollView.ScrollToHorizontalOffset(Container.HorizontalOffset);
        }

        /// <summary>
        /// Mirrors WireEvents. It reads the ScrollViewer's current content, so that content must be
        /// the same element the handlers were attached to.
        /// </summary>
        private void UnWireEvents()
        {
            this.ScrollView.ScrollChanged -= this.OnScrollViewScrollChanged;           
            this.ScrollView.Loaded -= this.OnScrollViewLoaded;
            var panel = this.ScrollView.Content as FrameworkElement;
            panel.MouseWheel -= this.OnContainerPointerWheelChanged;
            panel.ManipulationDelta -= this.OnExtendedScrollViewRendererManipulationDelta;
            panel.TouchUp -= this.OnScrollViewTouchUp;
            panel.ManipulationStarted -= this.OnExtendedScrollViewRendererManipulationStarted;
            panel.ManipulationInertiaStarting -= this.OnExtendedScrollViewRendererManipulationInertiaStarting;
            panel.ManipulationCompleted -= this.OnExtendedScrollViewRendererManipulationCompleted;
        }

        private void WireEvents()
        {
            // Nothing is wired when the native control is missing.
            if (this.ScrollView == null)
            {
                return;
            }

            this.ScrollView.Loaded += this.OnScrollViewLoaded;
            this.ScrollView.ScrollChanged += this.OnScrollViewScrollChanged;
            // Loaded and ScrollChanged come from the ScrollViewer, while the wheel, touch and
            // manipulation events come from its content element, which OnElementChanged enabled
            // for manipulation.
            var panel = this.ScrollView.Content as FrameworkElement;
            panel.MouseWheel += this.OnContainerPointerWheelChanged;
            panel.ManipulationDelta += this.OnExtendedScrollViewRendererManipulationDelta;
            panel.TouchUp += this.OnScrollViewTouchUp;
            panel.ManipulationStarted += this.OnExtendedScrollViewRendererManipulationStarted;
            panel.ManipulationInertiaStarting += this.OnExtendedScrollViewRendererManipulationInertiaStarting;
            panel.ManipulationCompleted += this.OnExtendedScrollViewRendererManipulationCompleted;
        }

        /// <summary>
        /// Handlers are removed only on explicit disposal, before the base renderer disposes its
        /// own state.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                UnWireEvents();
            }

            base.Dispose(disposing);
        }
    }
}
