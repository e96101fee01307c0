using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfDataGrid.XForms.DataPager;
using Xamarin.Forms;
using Xamarin.Forms.Platform.WPF;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.DataPager.PagerScrollView), typeof(Syncfusion.SfDataGrid.XForms.WPF.PagerScrollViewRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Represents a class that used to render the <see cref="Xamarin.Forms.ScrollView"/> for <see cref="SfDataPager"/>.
    /// </summary>
    internal class PagerScrollViewRenderer : ScrollViewRenderer
    {
        #region Property

        /// <summary>
        /// Gets the <see cref="Xamarin.Forms.ScrollView"/> for the SfDataGrid.
        /// </summary>
        private PagerScrollView FormsElement
        {
            get
            {
                return (Element as PagerScrollView);
            }
        }

        #endregion

        #region Override method

        /// <summary>
        /// Called when <see cref="PagerScrollView"/> changed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnElementChanged(ElementChangedEventArgs<ScrollView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
            {
                return;
            }
            if (this.Control != null)
            {
                this.Control.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                this.Control.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
            }
            this.Control.ManipulationBoundaryFeedback += PagerScrollViewManipulationBoundaryFeedback;

        }

        /// <summary>
        /// Marks the manipulation boundary feedback as handled so the window does not bounce.
        /// </summary>
        /// <param name="sender">An object that triggers the event.</param>
        /// <param name="e"><see cref="ManipulationBoundaryFeedbackEventArgs"/> that contains the event data.</param>
        private void PagerScrollViewManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName  == "Visibility")
            {
                if (FormsElement.Visibility)
                {
                    this.Control.Visibility = Visibility.Visible;
                }
                else
                {
                    this.Control.Visibility = Visibility.Collapsed;
                }
            }
        }
        #region Public methods

        #region Dispose Method

        /// <summary>
        /// Disposes the resources consumed by the renderer
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {                
                this.Control.ManipulationBoundaryFeedback -= PagerScrollViewManipulationBoundaryFeedback;
            }

            base.Dispose(disposing);
        }

        #endregion End

        #endregion
        #endregion End
    }
}
