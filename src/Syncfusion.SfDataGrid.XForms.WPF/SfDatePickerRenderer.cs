/*
 * Adapts the platform DatePicker renderer for SfDatePicker editors. After every property change,
 * the native content is stretched horizontally and centred vertically. TextAlignment and TextSize
 * are then copied from the forms element, and the Renderer change applies both and removes the
 * native border.
 */
using System.Windows;
using Xamarin.Forms.Platform.WPF;
using TextAlignment = Xamarin.Forms.TextAlignment;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.Renderers.SfDatePicker), typeof(Syncfusion.SfDataGrid.XForms.WPF.SfDatePickerRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Represents the customized DatePickerRenderer which is used to render the DatePicker control in windows platform.
    /// </summary>
    internal class SfDatePickerRenderer : DatePickerRenderer
    {
        /// <summary>
        /// This is null when Element is not an SfDatePicker; the branches below expect it to be
        /// set.
        /// </summary>
        internal Renderers.SfDatePicker FormsElement => Element as Renderers.SfDatePicker;

        /// <inheritdoc />
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Control != null)
            {
                // These alignments are reapplied on every notification, not only for the named
                // properties below.
                this.Control.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                this.Control.VerticalContentAlignment = VerticalAlignment.Center;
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
                    // Setting Renderer applies the full setup in one step: alignment, font size
                    // and a zero-width border.
                    SetControlTextAlignment(FormsElement.TextAlignment);
                    Control.FontSize = (float)FormsElement.TextSize;
                    Control.BorderThickness = new Thickness(0);
                }
            }
        }

        /// <summary>
        /// Returns early until both the native control and the element exist; after that, the
        /// content is stretched horizontally.
        /// </summary>
        private void SetControlTextAlignment(TextAlignment textAlignment)
        {
            if (Control == null || Element == null)
                return;
            this.Control.HorizontalContentAlignment = HorizontalAlignment.Stretch;
        }
    }
}
