/*
 * Adapts the platform Picker renderer for GridPicker editors. Every property change centres the
 * native control vertically and TextAlignment and TextSize changes are copied across. The Renderer
 * change applies both and removes the native border.
 */
using Xamarin.Forms.Platform.WPF;
using TextAlignment = Xamarin.Forms.TextAlignment;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.Renderers.GridPicker), typeof(Syncfusion.SfDataGrid.XForms.WPF.SfPickerRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Represents the customized PickerRenderer which is used to render the Picker control in windows platform.
    /// </summary>
    internal class SfPickerRenderer : PickerRenderer
    {
        /// <summary>
        /// This is null when Element is not a GridPicker; the branches below expect it to be set.
        /// </summary>
        internal Renderers.GridPicker FormsElement => Element as Renderers.GridPicker;

        /// <inheritdoc />
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Control != null)
            {
                // Vertical centring is set on every notification, not only when one of the named
                // properties below changes.
                this.Control.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                this.Control.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                if (e.PropertyName == "TextAlignment")
                {
                    SetControlTextAlignment(FormsElement.TextAlignment);
                }
                else if (e.PropertyName == "TextSize")
                {
                    Control.FontSize = (float)FormsElement.TextSize;
                }
                else if (e.PropertyName == "Renderer")
                {
                    // Setting Renderer triggers the full setup in one step: alignment, font size
                    // and a zero-width border.
                    SetControlTextAlignment(FormsElement.TextAlignment);
                    Control.FontSize = (float)FormsElement.TextSize;
                    Control.BorderThickness = new System.Windows.Thickness(0);
                }
            }
        }

        private void SetControlTextAlignment(TextAlignment textAlignment)
        {
            if (Control == null || Element == null)
                return;

            // Center maps to Center and Start maps to Left; End, and any other value, falls
            // through to Right.
            if (textAlignment == TextAlignment.Center)
            {
                this.Control.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            }
            else if (textAlignment == TextAlignment.Start)
            {
                this.Control.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
            }
            else
            {
                this.Control.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
            }
        }
    }
}
