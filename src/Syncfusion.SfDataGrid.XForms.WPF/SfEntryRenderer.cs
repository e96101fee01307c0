/*
 * Adapts the platform Entry renderer for grid cell editors. When the entry gains focus with text,
 * or becomes enabled, it either selects all text or places the caret at one end. The choice
 * depends on the grid's EditorSelectionBehavior and on the control's flow direction. Every
 * non-null Text change is reported to the owning grid through RaiseValueChanged. The grid is
 * reached through the entry's parent GridCell, its DataColumn and that column's renderer.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.WPF;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.Renderers.SfEntry), typeof(Syncfusion.SfDataGrid.XForms.WPF.SfEntryRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Represents the customized EntryRenderer which is used to render the Entry control in windows platform.
    /// </summary>
    internal class SfEntryRenderer : EntryRenderer
    {
        /// <summary>
        /// The direct cast throws for any element that is not an SfEntry.
        /// </summary>
        internal Renderers.SfEntry FormsElement => (Renderers.SfEntry)Element;

        /// <summary>
        /// This is null when the entry has no parent or its parent is not a GridCell.
        /// </summary>
        private GridCell GridCell
        {
            get
            {
                if (Element.Parent == null)
                    return null;
                else
                    return (Element.Parent as GridCell);
            }
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
        }

        /// <inheritdoc />
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Control != null)
            {
                if (e.PropertyName == "IsFocused")
                {
                    // Focus changes are ignored when the entry loses focus or its text is null or
                    // empty.
                    if (Element.IsFocused && !string.IsNullOrEmpty(Control.Text))
                    {
                        if (GridCell.DataColumn.Renderer.DataGrid.EditorSelectionBehavior == EditorSelectionBehavior.SelectAll)
                        {
                            Control.SelectAll();
                        }
                        else
                        {
                            // Without select-all, SelectionStart is 0 for right-to-left flow and
                            // Text.Length otherwise; for text "abc" that is 3.
                            if (Control.FlowDirection == System.Windows.FlowDirection.RightToLeft)
                                Control.SelectionStart = 0;
                            else
                                Control.SelectionStart = Control.Text.Length;
                        }
                    }
                }
                else if (e.PropertyName == "IsEnabled")
                {
                    // The same selection rule as on focus runs each time the entry becomes
                    // enabled, with no check for empty text.
                    if (Element.IsEnabled)
                    {
                        if (GridCell.DataColumn.Renderer.DataGrid.EditorSelectionBehavior == EditorSelectionBehavior.SelectAll)
                        {
                            Control.SelectAll();
                        }
                        else
                        {
                            if (Control.FlowDirection == System.Windows.FlowDirection.RightToLeft)
                                Control.SelectionStart = 0;
                            else
                                Control.SelectionStart = Control.Text.Length;
                        }
                    }
                }
                else if (e.PropertyName == "Renderer")
                {
                    // The Renderer change removes the native TextBox border so the editor blends
                    // into the cell.
                    Control.BorderThickness = new System.Windows.Thickness(0);
                }
                else if (e.PropertyName == "Text")
                {
                    // Null text is skipped, as is an entry that is not inside a GridCell, so only
                    // cell editors notify the grid of edits.
                    if (Element.Text != null && GridCell != null)
                        GridCell.DataColumn.Renderer.DataGrid.RaiseValueChanged(GridCell.DataColumn, Element.Text);
                }
            }
        }

    }
}
