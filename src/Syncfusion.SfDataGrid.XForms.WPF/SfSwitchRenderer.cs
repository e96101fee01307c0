/*
 * Renders SfSwitchControl as an SfCheckBox inside a left-padded WPF Border, keeping the box's
 * check state and the forms IsToggled value in step in both directions. Native Checked and
 * Unchecked events write IsToggled back and recolour the box with the grid style's switch-on and
 * switch-off colours. The forms Toggled event and IsToggled property changes push the value down
 * to the box. A user click also reports the new value to the owning grid through
 * RaiseValueChanged. Colours, alignment and value reporting all reach the grid through the parent
 * GridCell. Handlers are removed on dispose, and the Toggled handler is also removed when the
 * element is replaced.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xamarin.Forms.Platform.WPF;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.SfSwitchControl), typeof(Syncfusion.SfDataGrid.XForms.WPF.SfSwitchRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    using XForms = Xamarin.Forms;

    /// <summary>
    /// Represents the customized SwitchRenderer which is used to render the switch in windows platform.
    /// </summary>
    internal class SfSwitchRenderer : ViewRenderer<SfSwitchControl, Border>
    {
        /// <summary>
        /// This is the check box hosted inside the Border native control. It is set to null on
        /// dispose, which makes late Toggled events no-ops.
        /// </summary>
        SfCheckBox nativeView;
        /// <summary>
        /// This is null when the switch has no parent or its parent is not a GridCell.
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

        /// <inheritdoc />
        protected override void OnElementChanged(ElementChangedEventArgs<SfSwitchControl> e)
        {
            base.OnElementChanged(e);            
            // Detaching from the old element stops its Toggled events from updating this
            // renderer's box.
            if (e.OldElement != null)
            {
                e.OldElement.Toggled -= Element_Toggled;
            }

            if (e.NewElement != null)
            {
                var parent = new Border();
                // The 5-unit left padding offsets the box inside the cell. The Border itself has
                // zero thickness, so its gray brush is not drawn.
                parent.Padding = new Thickness(5,0,0,0);
                parent.BorderThickness = new Thickness(0);
                parent.BorderBrush = new SolidColorBrush(Colors.Gray);
                nativeView = new SfCheckBox();

                // The initial state is copied before the Checked and Unchecked handlers are
                // attached, so this assignment causes no write-back to IsToggled.
                nativeView.IsChecked = Element.IsToggled;
                Element.Toggled += Element_Toggled;
                parent.Child = nativeView;
                SetNativeControl(parent);
                
                nativeView.Checked += NativeView_Checked;
                nativeView.Unchecked += NativeView_Unchecked;
                AlignNativeView();
                // Click, rather than Checked, reports to the grid, so IsChecked changes pushed
                // from the forms side do not raise RaiseValueChanged.
                nativeView.Click += OnNativeViewClick;                
                // The initial colouring repeats what the Checked and Unchecked handlers do,
                // because those handlers were not attached when IsChecked was first set.
                if (Element.IsToggled)
                {
                    nativeView.Background = new SolidColorBrush(RendererHelper.GetWindowsColor(this.GridCell.DataColumn.Renderer.DataGrid.GridStyle.GetSwitchOnColor()));
                    // The text after the last '.' in the style's ToString is compared with
                    // "ThemeGridStyle"; on a match, the checked box drops its border brush.
                    if (this.GridCell.DataColumn.Renderer.DataGrid.GridStyle.ToString().Substring(this.GridCell.DataColumn.Renderer.DataGrid.GridStyle.ToString().LastIndexOf(".") + 1).Equals("ThemeGridStyle"))
                    {
                        nativeView.BorderBrush = null;
                    }
                }
                else
                    nativeView.BorderBrush = new SolidColorBrush(RendererHelper.GetWindowsColor(this.GridCell.DataColumn.Renderer.DataGrid.GridStyle.GetSwitchOffColor()));
            }
        }

        /// <inheritdoc />
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // The column alignment is applied again whenever the forms width changes.
            if (e.PropertyName == "Width")
                AlignNativeView();
            // Assigning IsChecked its current value raises neither Checked nor Unchecked, which
            // stops the echo between the box and IsToggled.
            if(e.PropertyName=="IsToggled")
                nativeView.IsChecked=Element.IsToggled;
            // When CanToggle is false, the box stops receiving mouse hits but still shows its
            // state.
            if (e.PropertyName == "CanToggle" || e.PropertyName=="Renderer")
                nativeView.IsHitTestVisible=Element.CanToggle;
            
        }

        /// <summary>
        /// Nothing is done until the switch sits inside a GridCell.
        /// </summary>
        private void AlignNativeView()
        {
            if (this.GridCell == null)
                return;
            
            // The column's Start, Center and End map to Left, Center and Right; vertical placement
            // is always centred.
            switch (this.GridCell.DataColumn.GridColumn.TextAlignment)
            {
                case XForms.TextAlignment.Center:  
                    nativeView.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    break;
                case XForms.TextAlignment.Start:                    
                    nativeView.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    break;
                case XForms.TextAlignment.End:                    
                    nativeView.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                    break;                
            }
            nativeView.VerticalAlignment = System.Windows.VerticalAlignment.Center;
        }

        /// <summary>
        /// Writes the checked value back to the forms element, then fills the box with the style's
        /// switch-on colour.
        /// </summary>
        private void NativeView_Checked(object sender, RoutedEventArgs e)
        {
            if (Element != null)
            {
                // Once IsChecked is true, the assignment raises no further change when IsToggled
                // already holds the same value.
                Element.IsToggled = (sender as CheckBox).IsChecked.Value;
                nativeView.Background = new SolidColorBrush(RendererHelper.GetWindowsColor(this.GridCell.DataColumn.Renderer.DataGrid.GridStyle.GetSwitchOnColor()));
                if (this.GridCell.DataColumn.Renderer.DataGrid.GridStyle.ToString().Substring(this.GridCell.DataColumn.Renderer.DataGrid.GridStyle.ToString().LastIndexOf(".") + 1).Equals("ThemeGridStyle"))
                {
                    nativeView.BorderBrush = null;
                }
            }

        }

        /// <summary>
        /// Pushes a forms-side toggle down to the box; this handler is ignored once the box
        /// reference has been cleared.
        /// </summary>
        private void Element_Toggled(object sender, XForms.ToggledEventArgs e)
        {
            if (nativeView != null)
                nativeView.IsChecked = (sender as SfSwitchControl).IsToggled;

        }

        /// <summary>
        /// Only user clicks reach here, and they report the box's new value to the grid for the
        /// switch's column.
        /// </summary>
        private void OnNativeViewClick(object sender, RoutedEventArgs e)
        {
            if (this.GridCell != null)
                this.GridCell.DataColumn.Renderer.DataGrid.RaiseValueChanged(this.GridCell.DataColumn, nativeView.IsChecked.Value);

        }

        /// <summary>
        /// Unchecking clears the fill and outlines the box with the style's switch-off colour
        /// instead.
        /// </summary>
        private void NativeView_Unchecked(object sender, RoutedEventArgs e)
        {
            if (Element != null)
            {
                Element.IsToggled = (sender as CheckBox).IsChecked.Value;                
                nativeView.Background = null;                
                nativeView.BorderBrush = new SolidColorBrush(RendererHelper.GetWindowsColor(this.GridCell.DataColumn.Renderer.DataGrid.GridStyle.GetSwitchOffColor()));
            }
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // Every handler attached in OnElementChanged is detached before the box reference is
            // dropped.
            if (disposing)
            {
                //Unsubscribes the events
                if (Element != null)
                {
                    Element.Toggled -= Element_Toggled;
                }

                if (nativeView != null)
                {
                    nativeView.Checked -= NativeView_Checked;
                    nativeView.Unchecked -= NativeView_Unchecked;
                    nativeView.Click -= OnNativeViewClick;
                    nativeView = null;
                }
            }

            base.Dispose(disposing);
        }
    }
}
