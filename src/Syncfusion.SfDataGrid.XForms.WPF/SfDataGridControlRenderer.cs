/*
 * Routes WPF keyboard, mouse and touch input on the grid's native control to the SfDataGrid's
 * selection, editing, column-resizing and drag-drop controllers. OnElementChanged attaches the
 * input handlers and Dispose removes them. Press positions recorded on mouse or touch down are
 * shared state: the move handlers subtract them to get the offsets passed to dragging or resizing.
 * Touch up, mouse up and manipulation completion all end the active operation through one helper.
 * Key handling first asks whether a cell is being edited; if so, the editor type decides whether
 * the grid takes the key, and otherwise each navigation key goes to its matching selection
 * controller method.
 */
using System.ComponentModel;
using System.Windows;
using SWCIInputElement = System.Windows.IInputElement;
using SWCFlowDirection = System.Windows.FlowDirection;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.SfDataGrid.XForms.Renderers;
using Xamarin.Forms.Platform.WPF;
using SWInputTouchEventArgs = System.Windows.Input.TouchEventArgs;
using SWInputTouchPoint = System.Windows.Input.TouchPoint;
using SWInputManipulationCompletedEventArgs = System.Windows.Input.ManipulationCompletedEventArgs;
using SWInputManipulationBoundaryFeedbackEventArgs = System.Windows.Input.ManipulationBoundaryFeedbackEventArgs;
using SWInputStylus = System.Windows.Input.Stylus;
using SWINPUTKey = System.Windows.Input.Key;
using SWInputMouseEventArgs = System.Windows.Input.MouseEventArgs;
using XLayout = Xamarin.Forms.Layout;
using XView = Xamarin.Forms.View;
using XGrid = Xamarin.Forms.Grid;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.SfDataGrid), typeof(Syncfusion.SfDataGrid.XForms.WPF.SfDataGridControlRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    class SfDataGridControlRenderer : LayoutRenderer
    {
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<XLayout> e)
        {
            // Handlers are attached only after the base call, so they go onto the native Control
            // it sets up. Dispose detaches the same nine.
            base.OnElementChanged(e);
            this.Control.PreviewKeyDown += SfDataGridControlRendererKeyDown;
            this.Control.ManipulationBoundaryFeedback += SfDataGridControlRendererManipulationBoundaryFeedback;
            this.Control.MouseMove += SfDataGridControlRendererMouseMove;
            this.Control.ManipulationCompleted += SfDataGridControlRendererManipulationCompleted;
            this.Control.MouseLeftButtonUp += SfDataGridControlRendererMouseLeftButtonUp;
            this.Control.PreviewMouseLeftButtonDown += SfDataGridControlRendererPreviewMouseLeftButtonDown;
            this.Control.PreviewTouchUp += SfDataGridControlRendererPreviewTouchUp;
            this.Control.PreviewTouchDown += SfDataGridControlRendererPreviewTouchDown;
            this.Control.PreviewTouchMove += SfDataGridControlRendererPreviewTouchMove;
            // Turns off WPF press-and-hold on the control, so a held touch or stylus does not wait
            // for the right-click emulation while a drag or resize starts.
            SWInputStylus.SetIsPressAndHoldEnabled(this.Control,false);
        }

        /// <summary>
        /// Touch position relative to Control at touch down, used as the origin for touch-move
        /// offsets.
        /// </summary>
        SWInputTouchPoint touchPoint;

        void SfDataGridControlRendererPreviewTouchDown(object sender,SWInputTouchEventArgs e)
        {
            touchPoint = e.GetTouchPoint(Control);
        }

        void SfDataGridControlRendererPreviewTouchUp(object sender,SWInputTouchEventArgs e)
        {
            EndDraggingAndResizing();
        }

        /// <summary>
        /// Offsets are the total distance from the touch-down point, not the step since the last
        /// move. For example, down at (50,20) and now at (80,26) gives x=30, y=6. Column dragging
        /// is checked before row dragging, which is checked before resizing.
        /// </summary>
        void SfDataGridControlRendererPreviewTouchMove(object sender,SWInputTouchEventArgs e)
        {
            double x = e.GetTouchPoint(Control).Position.X - touchPoint.Position.X;
            double y = e.GetTouchPoint(Control).Position.Y - touchPoint.Position.Y;
            if (DataGrid.GridColumnDragDropController.IsDragging)
            {
                DataGrid.GridColumnDragDropController.OnDragging(x, y);
            }
            else if (DataGrid.GridRowDragDropController.IsDragging)
                DataGrid.GridRowDragDropController.OnDragging(x, y);
            else if (DataGrid.ColumnResizingIndicatorView.Visibility)
            {
                // In right-to-left layout the horizontal offset is negated, so a 30-unit move to
                // the right reaches the resizer as -30.
                if (Control.FlowDirection != SWCFlowDirection.RightToLeft)
                    DataGrid.ColumnResizingController.OnResizing(x);
                else
                    DataGrid.ColumnResizingController.OnResizing(-x);
            }
        }

        /// <summary>
        /// Mouse position at left-button down, relative to the parent FormsPanel, used as the
        /// origin for mouse-move offsets.
        /// </summary>
        double downX, downY;

        private void SfDataGridControlRendererPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            downX = e.GetPosition((Control.Parent as FormsPanel)).X;
            downY = e.GetPosition((Control.Parent as FormsPanel)).Y;
        }

        /// <summary>
        /// Does anything only while the left button is held, so hovering changes nothing. Unlike
        /// the touch path, resizing is checked before column and row dragging, no right-to-left
        /// negation is applied, and positions are measured against the parent panel instead of
        /// Control.
        /// </summary>
        void SfDataGridControlRendererMouseMove(object sender, SWInputMouseEventArgs e)
        {
            double x = e.GetPosition((Control.Parent as FormsPanel)).X - downX;
            double y = e.GetPosition((Control.Parent as FormsPanel)).Y - downY;
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                if (DataGrid.ColumnResizingIndicatorView.Visibility)
                    DataGrid.ColumnResizingController.OnResizing(x);
                else if (DataGrid.GridColumnDragDropController.IsDragging)
                {
                    DataGrid.GridColumnDragDropController.OnDragging(x, y);
                }
                else if (DataGrid.GridRowDragDropController.IsDragging)
                    DataGrid.GridRowDragDropController.OnDragging(x, y);
            }
        }

        void SfDataGridControlRendererKeyDown(object sender, KeyEventArgs e)
        {
            // Keys pass through untouched when keyboard navigation is off or the element is
            // disabled.
            if (!DataGrid.AllowKeyboardNavigation || !Element.IsEnabled)
                return;
            // The Ctrl and Shift checks run against the grid before any key is processed by either
            // branch below.
            KeyNavigationHelper.CheckControlKeyPressed(DataGrid);
            KeyNavigationHelper.CheckShiftKeyPressed(DataGrid);
            // In edit mode, handled decides whether the grid takes the key away from the editor.
            // While it stays false, including for any key not listed below, the key is left to the
            // native editor.
            if (DataGrid.SelectionController.CheckIsEditing(DataGrid))
            {
                var handled = false;
                var view = DataGrid.CurrentCellManager.DataColumn.ColumnElement.Content;
                if (view is Xamarin.Forms.Entry)
                {
                    // The editor's native WPF control is fetched through its Forms renderer, so
                    // its caret, text and drop-down state can be read.
                    var entry = Xamarin.Forms.Platform.WPF.Platform.GetOrCreateRenderer(view).GetNativeElement() as TextBox;
                    switch (e.Key)
                    {
                        case SWINPUTKey.ImeConvert:
                        case SWINPUTKey.ImeNonConvert:
                        case SWINPUTKey.ImeAccept:
                        case SWINPUTKey.ImeModeChange:
                        case SWINPUTKey.Space:
                            // IME keys and Space stay with the text box.
                            break;
                        case SWINPUTKey.Left:
                            // The grid takes Left only when SelectionStart equals SelectionLength.
                            // For example, a caret at 0 with nothing selected gives 0 == 0, while
                            // a caret at 3 leaves the key to move the caret.
                            handled = entry.SelectionStart == entry.SelectionLength;
                            break;
                        case SWINPUTKey.Right:
                            // The grid takes Right only once the caret is at or past the end. With
                            // text "abc", a caret at 3 passes and a caret at 2 does not.
                            handled = entry.CaretIndex >= entry.Text.Length;
                            break;
                        case SWINPUTKey.Home:
                            handled = entry.SelectionStart == entry.SelectionLength;
                            break;
                        case SWINPUTKey.End:
                            handled = entry.CaretIndex == entry.Text.Length;
                            break;
                        case SWINPUTKey.Tab:
                        case SWINPUTKey.Return:
                        case SWINPUTKey.Escape:
                        case SWINPUTKey.Prior:
                        case SWINPUTKey.Next:
                        case SWINPUTKey.Up:
                        case SWINPUTKey.Down:
                            // These keys go to the grid whatever the caret position or text.
                            handled = true;
                            break;
                    }
                }
                else if (view is Syncfusion.SfDataGrid.XForms.Renderers.GridPicker)
                {
                    var cmb = Xamarin.Forms.Platform.WPF.Platform.GetOrCreateRenderer(view).GetNativeElement() as ComboBox;
                    switch (e.Key)
                    {
                        case SWINPUTKey.Return:
                        case SWINPUTKey.Escape:
                            // Return and Escape reach the grid only when the drop-down is closed;
                            // while it is open they stay with the combo box.
                            if (!cmb.IsDropDownOpen)
                                handled = true;
                            break;
                    }
                }
                else if (view is Syncfusion.SfDataGrid.XForms.Renderers.SfDatePicker)
                {
                    var datepicker = Xamarin.Forms.Platform.WPF.Platform.GetOrCreateRenderer(view).GetNativeElement() as DatePicker;
                    switch (e.Key)
                    {
                        case SWINPUTKey.Return:
                        case SWINPUTKey.Escape:
                            // As with the combo box, Return and Escape pass to the grid only when
                            // the calendar drop-down is closed.
                            if (!datepicker.IsDropDownOpen)
                                handled = true;
                            break;
                    }
                }
                else
                    handled = true;
                if (handled)
                {
                    // The key's name, for example "Tab", is passed with the current column, and
                    // e.Handled takes whatever the controller returns.
                    e.Handled = DataGrid.SelectionController.ProcessKeyNavigation(e.Key.ToString(), DataGrid.CurrentCellManager.DataColumn);
                    // Focus then moves to the native element of the grid's first child, taking it
                    // away from the editor.
                    Xamarin.Forms.Platform.WPF.Platform.GetOrCreateRenderer(DataGrid.Children[0]).GetNativeElement().Focus();
                }
            }
            else
            {
                // Outside edit mode, each key is compared with every case in turn, and a match
                // sets e.Handled from its controller method. A key with no match leaves e.Handled
                // as it was.
                if (e.Key == SWINPUTKey.Down)
                    e.Handled = DataGrid.SelectionController.ProcessDownKey();
                if (e.Key == SWINPUTKey.Up)
                    e.Handled = DataGrid.SelectionController.ProcessUpKey();
                if (e.Key == SWINPUTKey.Right)
                    e.Handled = DataGrid.SelectionController.ProcessRightKey();
                if (e.Key == SWINPUTKey.Left)
                    e.Handled = DataGrid.SelectionController.ProcessLeftKey();
                if (e.Key == SWINPUTKey.Next)
                    e.Handled = DataGrid.SelectionController.ProcessPageDownKey();
                if (e.Key == SWINPUTKey.Prior)
                    e.Handled = DataGrid.SelectionController.ProcessPageUpKey();
                if (e.Key == SWINPUTKey.Home)
                    e.Handled = DataGrid.SelectionController.ProcessHomeKey();
                if (e.Key == SWINPUTKey.End)
                    e.Handled = DataGrid.SelectionController.ProcessEndKey();
                if (e.Key == SWINPUTKey.Tab)
                    e.Handled = DataGrid.SelectionController.ProcessTabKey();
                if (e.Key == SWINPUTKey.Return)
                    e.Handled = DataGrid.SelectionController.ProcessEnterKey();
                if (e.Key == SWINPUTKey.Space)
                    e.Handled = DataGrid.SelectionController.ProcessSpaceKey();
                if (e.Key == SWINPUTKey.Delete)
                {
                    // When deleting is not allowed the handler returns at once, which also skips
                    // the IsTemplateColumn reset below.
                    if (!DataGrid.AllowDeleting)
                        return;
                    e.Handled = DataGrid.SelectionController.ProcessDeleteKey();
                }
                if (e.Key == SWINPUTKey.F2)
                    e.Handled = DataGrid.SelectionController.ProcessF2Key();
                // Cleared after every non-editing key except a blocked Delete.
                DataGrid.SelectionController.IsTemplateColumn = false;
            }
        }

        void SfDataGridControlRendererManipulationCompleted(object sender, SWInputManipulationCompletedEventArgs e)
        {
            EndDraggingAndResizing();
        }

        void SfDataGridControlRendererManipulationBoundaryFeedback(object sender, SWInputManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking boundary feedback handled keeps WPF from shifting the window when a touch
            // manipulation reaches its limits.
            e.Handled = true;
        }

        void SfDataGridControlRendererMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Focus goes to the Forms element before any active drag or resize ends. Editing is
            // then ended only if a current cell exists, the event's Source is a FormsPanel and
            // editing is allowed.
            this.Element.Focus();
            EndDraggingAndResizing();
            if (DataGrid.CurrentCellManager.HasCurrentCell &&
                e.Source is FormsPanel && DataGrid.AllowEditing)
                DataGrid.EditingController.EndEdit(true, false);
        }

        /// <summary>
        /// Shared by touch up, mouse up and manipulation completion. Only one operation is ended,
        /// checked in the order resizing, column drag, row drag.
        /// </summary>
        void EndDraggingAndResizing()
        {
            if (DataGrid.ColumnResizingIndicatorView.Visibility)
                DataGrid.ColumnResizingController.OnResizingEnded();
            else if (DataGrid.GridColumnDragDropController.IsDragging)
            {
                DataGrid.GridColumnDragDropController.OnDragEnded();
            }
            else if (DataGrid.GridRowDragDropController.IsDragging)
                DataGrid.GridRowDragDropController.OnDragEnded();
        }



        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches the nine handlers added in OnElementChanged before the base Dispose
                // runs.
                this.Control.PreviewKeyDown -= SfDataGridControlRendererKeyDown;
                this.Control.ManipulationBoundaryFeedback -= SfDataGridControlRendererManipulationBoundaryFeedback;
                this.Control.ManipulationCompleted -= SfDataGridControlRendererManipulationCompleted;
                this.Control.MouseMove -= SfDataGridControlRendererMouseMove;
                this.Control.MouseLeftButtonUp -= SfDataGridControlRendererMouseLeftButtonUp;
                this.Control.PreviewMouseLeftButtonDown -= SfDataGridControlRendererPreviewMouseLeftButtonDown;
                this.Control.PreviewTouchUp -= SfDataGridControlRendererPreviewTouchUp;
                this.Control.PreviewTouchDown -= SfDataGridControlRendererPreviewTouchDown;
                this.Control.PreviewTouchMove -= SfDataGridControlRendererPreviewTouchMove;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Cache for Element typed as SfDataGrid, filled on first access.
        /// </summary>
        SfDataGrid dataGrid;

		/// <summary>
		/// Casts Element on first use and keeps the result. A null result is retried on each
		/// access, and once a grid is found it is returned from then on.
		/// </summary>
		SfDataGrid DataGrid
		{
            get
            {
                if (dataGrid == null)
                    dataGrid = this.Element as SfDataGrid;
                return dataGrid;
            }
		}
	}
}
