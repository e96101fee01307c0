/*
 * Adapts the platform Label renderer for SfLabel. On changes to text, styling, renderer or parent,
 * it copies the SfLabel text into the native control again and maps the forms text alignments onto
 * the control's alignment. It also resets the control's width and height to NaN so WPF sizes it
 * from content. A separate Width or Height change resets only that dimension. Everything runs
 * inside a catch-all, so exceptions raised while updating are swallowed.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Xamarin.Forms.Platform.WPF;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.SfLabel), typeof(Syncfusion.SfDataGrid.XForms.WPF.SfLableRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Represents the customized LabelRenderer which is used to render the Label control in windows platform.
    /// </summary>
    internal class SfLableRenderer : LabelRenderer
    {
        #region Constructors
        public SfLableRenderer()
        {
        }
        #endregion

        #region Methods        
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);            
        }

        /// <inheritdoc />
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            try
            {
                // Parent and Renderer are included so text and alignment are applied when the
                // label gets a parent or renderer, not only when its text changes.
                if (e.PropertyName == "Text" || e.PropertyName == "Renderer" || e.PropertyName == "Parent" || e.PropertyName == "TextColor" || e.PropertyName == "FontAttributes" || e.PropertyName == "Font")
                {
                    // Nothing is copied while the native control is missing or the label has no
                    // parent.
                    if (Control != null && Element.Parent != null)
                    {
                        string value;
                        value = (Element as SfLabel).Text;
                        // A null or empty SfLabel text becomes an empty string on the control.
                        Control.Text = string.IsNullOrEmpty(value) ? string.Empty : value;
                        CheckTextAlignment();
                        // NaN is WPF's auto size, so any fixed size from an earlier layout is
                        // dropped and the new text is measured freshly.
                        Control.Width = Double.NaN;
                        Control.Height = Double.NaN;
                    }
                }
                // These checks run outside the guard above, and they keep the native size on auto
                // whenever the forms size changes.
                if (e.PropertyName == "Width")
                    Control.Width = Double.NaN;
                else if (e.PropertyName == "Height")
                    Control.Height = Double.NaN;
                else if (e.PropertyName == "HorizontalTextAlignment" || e.PropertyName == "VerticalTextAlignment")
                {
                    CheckTextAlignment();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Start, Center and End map to Left, Center and Right horizontally. Each axis is mapped
        /// independently of the other.
        /// </summary>
        private void CheckTextAlignment()
        {
            if (Element.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.Start)
                Control.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            else if (Element.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.Center)
                Control.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            else if (Element.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.End)
                Control.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            // Vertically, Start, Center and End map to Top, Center and Bottom.
            if (Element.VerticalTextAlignment == Xamarin.Forms.TextAlignment.Start)
                Control.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            else if (Element.VerticalTextAlignment == Xamarin.Forms.TextAlignment.Center)
                Control.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            else if (Element.VerticalTextAlignment == Xamarin.Forms.TextAlignment.End)
                Control.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;

        }        
        #endregion
    }
}
