[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.CaptionSummaryRowControl), typeof(Syncfusion.SfDataGrid.XForms.WPF.CaptionSummaryRowRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Syncfusion.Data;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.WPF;
    using ScrollViewer = System.Windows.Controls.ScrollViewer;

    /// <summary>
    /// Renders the Forms view.
    /// </summary>
    internal class CaptionSummaryRowRenderer : LayoutRenderer
    {
        /// <summary>
        /// Gets the caption summary row control.
        /// </summary>
        /// <value>
        /// The caption summary row control.
        /// </value>
        internal CaptionSummaryRowControl CaptionSummaryRowControl
        {
            get
            {
                return this.Element as CaptionSummaryRowControl;
            }
        }
        
        /// <summary>
        /// Creates or sets the <see cref="T:Xamarin.Forms.Platform.WPF.FormsPanel">WPF NativeControl</see>
        /// based upon the current Forms control.
        /// </summary>
        /// <param name="e">Information about which Forms element is new for this control and which element
        /// was used to be considered in the control.</param>
        /// <remarks>This method is overriden from <see cref="T:Xamarin.Forms.Platform.WPF.FormsPanel" />.</remarks>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Layout> e)
        {
            base.OnElementChanged(e);
        }
        
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == "Clip")
            {
                if (this.CaptionSummaryRowControl.Clip != Rectangle.Zero)
                {
                    this.Control.Clip = new RectangleGeometry()
                    {
                        Rect = new System.Windows.Rect(
                            this.CaptionSummaryRowControl.Clip.X,
                            this.CaptionSummaryRowControl.Clip.Y,
                            this.CaptionSummaryRowControl.Clip.Width,
                            this.CaptionSummaryRowControl.Clip.Height),
                    };
                }
                else
                {
                    this.Control.Clip = null;
                }
            }
            else if (e.PropertyName == "Height")
            {
                if (this.Element.Height == 0)
                {
                    this.Control.Visibility = System.Windows.Visibility.Collapsed;
                }
                else if (this.Element.Height > 0 && this.Control.Visibility != System.Windows.Visibility.Visible)
                {
                    this.Control.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else if (e.PropertyName == "Visibility")
            {
                if (this.CaptionSummaryRowControl.Visibility)
                {
                    this.Control.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.Control.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }
        
        /// <summary>
        /// Releases the unmanaged resources and disposes the managed resources.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> if this method releases both managed and unmanaged resources; <see langword="false"/> if this method releases only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
