[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.GridIndentCell), typeof(Syncfusion.SfDataGrid.XForms.WPF.GridIndentCellRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Syncfusion.Data;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.WPF;
    using SolidColorBrush = System.Windows.Media.SolidColorBrush;

    /// <summary>
    /// Class GridIndentCellRenderer
    /// </summary>
    internal class GridIndentCellRenderer : GridCellBaseRenderer
    {
        #region Private Members

        /// <summary>
        /// Used to draw a border for cell
        /// </summary>
        private Border border;

        #endregion

        #region Public Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GridIndentCellRenderer"/> class.
        /// </summary>
        public GridIndentCellRenderer()
        {
        }

        #endregion

        #region Protected/Public Methods

        /// <summary>
        /// Called when [control mouse left button up].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        internal override void OnControlMouseLeftButtonUp(
            object sender,
            System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnControlMouseLeftButtonUp(sender, e);
            if (this.Element.DataColumn.DataRow.RowType != RowType.GroupSummaryRow && this.Element.DataColumn.DataRow.RowType != RowType.CaptionSummaryRow)
            {
                return;
            }

            if (!this.Element.DataColumn.DataRow.DataGrid.AllowGroupExpandCollapse)
            {
                return;
            }

            (this.Element.Parent as CaptionSummaryRowControl).RaisePointerTouchUp();
        }

        /// <summary>
        /// Creates or sets the <see cref="T:Xamarin.Forms.Platform.WPF.FormsPanel">WPF NativeControl</see>
        /// based upon the current Forms control.
        /// </summary>
        /// <param name="e">Information about which Forms element is new for this control and which element
        /// was used to be considered in the control.</param>
        /// <remarks>This method is overriden from <see cref="T:Xamarin.Forms.Platform.WPF.FormsPanel" />.</remarks>
        protected override void OnElementChanged(ElementChangedEventArgs<GridCell> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                this.border = new Border();
                this.SetNativeControl(this.border);
                this.border.Background = new SolidColorBrush(((VisualElement)this.Element).BackgroundColor.ToMediaColor());
                this.Control.MouseLeftButtonUp += this.OnControlMouseLeftButtonUp;
            }
        }

        /// <summary>
        /// Called when [element property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (!(this.Element.Parent is VirtualizingCellsControl))
            {
                return;
            }

            GridDataRow dataRow = this.Element.DataColumn.DataRow;
            if (dataRow == null)
            {
                return;
            }

            var dataGrid = dataRow.DataGrid;
            if (e.PropertyName == "Renderer"
                || e.PropertyName == "NeedToInvalidate"
                || e.PropertyName == "BorderColor"
                || e.PropertyName == "BorderThickness"
                || e.PropertyName == "Visibility"
                || e.PropertyName == "Clip")
            {
                // WPF-32465 - Rendered the brush color and border width of the last column border on the new column while scrolling the SfDataGrid.
                bool isLeft = this.GetIsLeft();
                bool isTop = this.GetIsTop(dataRow);
                bool isBottom = this.GetIsBottom(dataRow);
                bool isRight = this.GetIsRight(dataRow);
                double borderWidth = this.Element.DataColumn.DataRow.DataGrid.GridStyle.GetBorderWidth();
                if (this.Element.DataColumn.RowIndex <= GridIndexResolver.GetHeaderIndex(this.Element.DataColumn.DataRow.DataGrid))
                {
                    this.border.BorderBrush = new SolidColorBrush(
                        RendererHelper.GetWindowsColor(dataGrid.GridStyle.GetHeaderBorderColor()));
                    borderWidth = this.Element.DataColumn.DataRow.DataGrid.GridStyle.GetHeaderBorderWidth();
                }
                else
                {
                    this.border.BorderBrush = new SolidColorBrush(
                        RendererHelper.GetWindowsColor(dataGrid.GridStyle.GetBorderColor()));
                }

                switch (dataGrid.GridStyle.GetGridLinesVisibility())
                {
                    case GridLinesVisibility.Horizontal:
                        if (this.Element.DataColumn.RowIndex <= 0 || this.Element.DataColumn.RowIndex == GridIndexResolver.GetHeaderIndex(this.Element.DataColumn.DataRow.DataGrid) + 1 || this.Element.DataColumn.RowIndex == this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex)
                        {
                            RendererHelper.DrawBorder(
                            this.border,
                            0,
                            borderWidth,
                            0,
                            borderWidth,
                            dataGrid.FlowDirection);
                        }
                        else if (this.Element.DataColumn.RowIndex == this.Element.DataColumn.DataRow.DataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex - 1)
                        {
                            RendererHelper.DrawBorder(
                                this.border,
                                0,
                                0,
                                0,
                                0,
                                dataGrid.FlowDirection);
                        }
                        else
                        {
                            RendererHelper.DrawBorder(
                            this.border,
                            0,
                            0,
                            0,
                            borderWidth,
                            dataGrid.FlowDirection);
                        }
                        
                        break;

                    case GridLinesVisibility.Vertical:
                        if (this.Element.DataColumn.ColumnIndex == 0
                            | isLeft
                            && !dataGrid.ShowRowHeader)
                        {
                            RendererHelper.DrawBorder(
                                this.border,
                                borderWidth,
                                0,
                                borderWidth,
                                0,
                                dataGrid.FlowDirection);
                        }
                        else if (isRight)
                        {
                            RendererHelper.DrawBorder(
                                this.border,
                                0,
                                0,
                                borderWidth,
                                0,
                                dataGrid.FlowDirection);
                        }

                        break;

                    case GridLinesVisibility.Both:
                        RendererHelper.DrawBorder(
                            this.border,
                            isLeft && !dataGrid.ShowRowHeader ? borderWidth : 0,
                            isTop ? borderWidth : 0,
                            isRight ? borderWidth : 0,
                            isBottom ? borderWidth : 0,
                            dataGrid.FlowDirection);
                        break;

                    case GridLinesVisibility.None:
                        RendererHelper.DrawBorder(
                            this.border,
                            0,
                            0,
                            0,
                            0,
                            dataGrid.FlowDirection);
                        break;
                }

                if (e.PropertyName == "Clip")
                {
                    if (this.Element.Clip != Rectangle.Zero)
                    {
                        this.Control.Clip = new RectangleGeometry()
                        {
                            Rect = new System.Windows.Rect(
                            this.Element.Clip.Left,
                            this.Element.Clip.Top,
                            this.Element.Clip.Width,
                            this.Element.Clip.Height),
                        };
                    }
                    else
                    {
                        this.Control.Clip = null;
                    }
                }
                else if (e.PropertyName == "Visibility")
                {
                    if (((BorderView)this.Element).Visibility)
                    {
                        this.Control.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        this.Control.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }

                dataGrid = null;
                dataRow = null;
            }
        }

        /// <summary>
        /// Releases the unmanaged resources and disposes the managed resources.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> if this method releases both managed and unmanaged resources; <see langword="false"/> if this method releases only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.border = null;
                this.Control.MouseLeftButtonUp -= this.OnControlMouseLeftButtonUp;
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the last visible group.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <returns>group</returns>
        private static Group GetLastVisibleGroup(Group group)
        {
            Group parent = group.Parent;
            for (int i = parent.Groups.Count - 1; i > 0; i--)
            {
                Group lastGroup = parent.Groups[i];
                if (lastGroup.ItemsCount > 0)
                {
                    return lastGroup;
                }
            }

            return group;
        }

        /// <summary>
        /// To get the border thickness for the left side of the cell.
        /// </summary>
        /// <returns>return whether it is true or false</returns>
        private bool GetIsLeft()
        {
            if (this.Element.DataColumn.ColumnIndex == 0 || (this.Element.DataColumn.ColumnIndex == 1 && this.Element.DataColumn.DataRow.DataGrid.ShowRowHeader))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// To get the border thickness for the right side of the cell.
        /// </summary>
        /// <param name="dataRow">The current index.</param>
        /// <returns>return whether it is true or false</returns>
        private bool GetIsRight(GridDataRow dataRow)
        {
            if (this.Element.DataColumn.DataRow.DataGrid.GroupColumnDescriptions.Count == 1 &&
            this.Element.DataColumn.DataRow.DataGrid.AllowMultiLevelGrouping && dataRow.RowType != RowType.DefaultRow)
            {
                return false;
            }

            if (dataRow.RowType == RowType.GroupSummaryRow
                || dataRow.RowType == RowType.CaptionSummaryRow)
            {
                return this.Element.DataColumn.ColumnIndex < (dataRow.RowLevel - 1) + System.Convert.ToInt16(dataRow.DataGrid.ShowRowHeader);
            }
            else
            {
                return !this.GetIsLeft() || dataRow.RowType != RowType.DefaultRow
                    || (dataRow.RowLevel > 1 && !(this.Element.DataColumn.ColumnIndex > dataRow.RowLevel - 1));
            }
        }

        /// <summary>
        /// To get the border thickness for the bottom side of the cell.
        /// </summary>
        /// <param name="dataRow">The current index.</param>
        /// <returns>return whether it is true or false</returns>
        private bool GetIsBottom(GridDataRow dataRow)
        {
            return dataRow.RowType == RowType.AddNewRow || dataRow.RowType == RowType.FilterRow || this.CheckBottomForIndentCell(dataRow, this.Element.DataColumn);
        }

        /// <summary>
        /// To get the border thickness for the top side of the cell.
        /// </summary>
        /// <param name="dataRow">The current index. </param>
        /// <returns>return whether it is true or false</returns>
        private bool GetIsTop(GridDataRow dataRow)
        {
            if (dataRow != null)
            {
                if (dataRow.RowType == RowType.StackedHeaderRow
                    || dataRow.RowType == RowType.HeaderRow)
                {
                    if (dataRow.DataGrid.VisualContainer.HorizontalOffset > 0)
                    {
                        return true;
                    }
                }

                if (this.Element.DataColumn.RowIndex <= 0 || this.Element.DataColumn.RowIndex == dataRow.DataGrid.VisualContainer.ScrollRows.FirstFooterLineIndex)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// To check whether to add bottom border for indent cell.
        /// </summary>
        /// <param name="dataRow">The data row.</param>
        /// <param name="column">The column.</param>
        /// <returns>return whether it is true or false</returns>
        private bool CheckBottomForIndentCell(GridDataRow dataRow, DataColumnBase column)
        {
            if ((dataRow.RowType == RowType.GroupSummaryRow || dataRow.RowType == RowType.CaptionSummaryRow) && (dataRow.RowData as Group).IsExpanded)
            {
                return this.Element.DataColumn.ColumnIndex > dataRow.RowLevel - 1 + System.Convert.ToInt16(dataRow.DataGrid.ShowRowHeader);
            }

            if (dataRow.RowType == RowType.DefaultRow)
            {
                return this.CheckBottomBorderForDefaultRow(dataRow, column);
            }

            if (dataRow.RowType == RowType.AutoCalculationRow || dataRow.RowType == RowType.BottomTotalSummaryRow)
            {
                return this.CheckBottomForGroupSummaryRow(dataRow, column);
            }

            return true;
        }

        /// <summary>
        /// To check whether to add bottom border for group summary row.
        /// </summary>
        /// <param name="dataRow">The data row.</param>
        /// <param name="column">The column.</param>
        /// <returns>return whether it is true or false</returns>
        private bool CheckBottomForGroupSummaryRow(GridDataRow dataRow, DataColumnBase column)
        {
            var summaryrecord = dataRow.RowData as SummaryRecordEntry;
            var recordsList = (summaryrecord.Parent as Group).Records;
            int index = dataRow.DataGrid.View.TopLevelGroup.DisplayElements.IndexOf(summaryrecord);
            var rowElement = dataRow.DataGrid.View.TopLevelGroup.DisplayElements[index + 1];

            // Last row in a group has been identified and based upon it, bottom border has been rendered.
            //// Bottom-100686, applying the border left for indent cell
            //// Bottom-128399, worked the bottom border alignment for group summary row based on the row level
            Group groupRow = rowElement as Group;
            int level = groupRow != null ? groupRow.Level : 0;
            if (rowElement != null && rowElement.GetType() == typeof(Group) && column.ColumnIndex >= (level - 1) + System.Convert.ToInt32(dataRow.DataGrid.ShowRowHeader))
            {
                summaryrecord = null;
                rowElement = null;
                groupRow = null;
                return true;
            }

            summaryrecord = null;
            rowElement = null;
            groupRow = null;
            return false;
        }

        /// <summary>
        /// To check whether to add bottom border for default row.
        /// </summary>
        /// <param name="dataRow">The data row.</param>
        /// <param name="column">The column.</param>
        /// <returns>return whether it is true or false</returns>
        private bool CheckBottomBorderForDefaultRow(GridDataRow dataRow, DataColumnBase column)
        {
            var data = dataRow.RowData;
            var record = dataRow.DataGrid.View.Records.GetRecord(data);
            if (record == null)
            {
                return true;
            }

            var parentList = (record.Parent as Group)?.Records;

            // Last row in a fixed number of item is added now, and based upon that, bottom border has been rendered.
            int? nextRecordIndex = parentList?.IndexOf(record);
            if (nextRecordIndex == -1)
            {
                return true;
            }

            // Last row is identified in a collection and based upon that, bottom border has been rendered. Here also top level group is checked for
            // records which are not in any group.
            int index = dataRow.DataGrid.View.TopLevelGroup.DisplayElements.IndexOf(record);
            var rowElement = dataRow.DataGrid.View.TopLevelGroup.DisplayElements[index + 1];
            
            // Bottom-100686, applying the border left for indent cell
            Group groupRow = rowElement as Group;
            int level = groupRow != null ? groupRow.Level : 0;
            data = null;
            if (nextRecordIndex == (parentList.Count - 1) && rowElement != null && !(rowElement.GetType() == typeof(SummaryRecordEntry)) && column.ColumnIndex >= level - 1 + System.Convert.ToInt32(dataRow.DataGrid.ShowRowHeader))
            {
                record = null;
                parentList = null;
                rowElement = null;
                groupRow = null;
                return true;
            }

            record = null;
            parentList = null;
            rowElement = null;
            groupRow = null;
            return false;
        }

        /// <summary>
        /// To check whether the current row is last row.
        /// </summary>
        /// <param name="dataGrid">The data grid.</param>
        /// <param name="nextRecordIndex">The current index.</param>
        /// <returns>return whether it is true or false</returns>
        private bool IsLastRow(SfDataGrid dataGrid, int nextRecordIndex)
        {
            var currentDataRow = nextRecordIndex < dataGrid.View.TopLevelGroup.DisplayElements.Count ? dataGrid.View.TopLevelGroup.DisplayElements[nextRecordIndex] : null;
            if (currentDataRow == null)
            {
                return true;
            }

            if (currentDataRow is Group && (((Group)currentDataRow).Parent is TopLevelGroup))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Let's you know is last range.
        /// </summary>
        /// <param name="dataGrid">The data grid.</param>
        /// <param name="record">The record.</param>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="level">The last row level.</param>
        /// <returns>returns <see langword="true"/> if last range, false if otherwise.</returns>
        private bool IsLastRow(SfDataGrid dataGrid, NodeEntry record, int rowIndex, ref int level)
        {
            bool isLastRow = false;

            Group group = (Group)record.Parent;
            if (group == null)
            {
                return isLastRow;
            }

            var recordEntry = record as RecordEntry;
            if (recordEntry != null)
            {
                isLastRow = group.Records[group.Records.Count - 1].Equals(recordEntry);
            }
            else
            {
                Group grp = record as Group;
                if (grp != null && group.Groups.Count != 0)
                {
                    // To get last node is Record or Group.
                    Group lastGroup = GetLastVisibleGroup(grp);
                    isLastRow = record == lastGroup;
                }
            }

            if (isLastRow)
            {
                if (!group.IsTopLevelGroup && !(group.Parent is TopLevelGroup))
                {
                    isLastRow = this.IsLastRow(dataGrid, group, rowIndex, ref level);
                }
            }

            if (level < 0)
            {
                level = group.Level;
            }

            return isLastRow;
        }

        /// <summary>
        /// The is last group.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <returns>The calculated value</returns>
        private bool IsLastGroup(Group group)
        {
            return group == GetLastVisibleGroup(group);
        }
        #endregion
    }
}
