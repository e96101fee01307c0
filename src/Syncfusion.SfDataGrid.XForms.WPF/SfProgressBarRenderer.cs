/*
 * Adapts the platform ProgressBar renderer for SfProgressBar so its indeterminate state reaches
 * the native bar. The bar is also styled as a 5-unit-high strip with no border.
 */
using Xamarin.Forms.Platform.WPF;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.SfProgressBar), typeof(Syncfusion.SfDataGrid.XForms.WPF.SfProgressBarRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Represents the customized ProgressBarRenderer which is used to render the ProgressBar control in windows platform.
    /// </summary>
    internal class SfProgressBarRenderer : ProgressBarRenderer
    {
        #region Constructors
        public SfProgressBarRenderer()
        {
        }
        #endregion

        #region Methods    
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ProgressBar> e)
        {
            base.OnElementChanged(e);
        }

        /// <inheritdoc />
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Renderer is included so the indeterminate flag and the styling are applied at setup
            // as well as on each IsIndeterminate change.
            if (e.PropertyName == "IsIndeterminate" || e.PropertyName=="Renderer")
            {
                if (Control != null)
                {
                    // The cast relies on the element being an SfProgressBar, which is the only
                    // type this renderer is registered for.
                    Control.IsIndeterminate = (Element as SfProgressBar).IsIndeterminate;
                    Control.Height = 5;
                    Control.BorderThickness = new System.Windows.Thickness(0);
                }
            }
        }
        #endregion
    }
}
