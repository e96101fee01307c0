/*
 * Renders PullToRefreshView as a WPF ProgressBar. The bar is created when an element attaches and
 * is kept in a field so later property changes can reach it. IsIndeterminate, Progress and
 * IsVisible changes on the forms element are mirrored onto the bar. Turning indeterminate off also
 * resets Progress to 0 and hides the element. Those two writes raise their own change
 * notifications when the values differ, so the Progress and IsVisible branches below then update
 * the bar as well.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xamarin.Forms.Platform.WPF;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.PullToRefreshView), typeof(Syncfusion.SfDataGrid.XForms.WPF.PullToRefreshViewRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Custom renderer for pull to refresh.
    /// </summary>

    internal class PullToRefreshViewRenderer : ViewRenderer<PullToRefreshView, ProgressBar>
    {
        /// <summary>
        /// This is the same instance passed to SetNativeControl, so it is also Control. It is set
        /// to null on dispose.
        /// </summary>
        ProgressBar progressbar;

        /// <inheritdoc/>
        protected override void OnElementChanged(ElementChangedEventArgs<PullToRefreshView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                // A new bar is built only for a non-null new element, and it is filled deep sky
                // blue.
                progressbar = new ProgressBar();
                progressbar.Foreground = new SolidColorBrush(Colors.DeepSkyBlue);
                SetNativeControl(progressbar);
            }
        }

        /// <inheritdoc/>
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Leaving indeterminate mode clears progress and hides the view. Entering it only
            // starts the bar's animation.
            if (e.PropertyName == "IsIndeterminate")
            {
                if (!Element.IsIndeterminate)
                {
                    Control.IsIndeterminate = false;
                    Element.Progress = 0;
                    Element.IsVisible = false;
                }
                else
                {
                    Control.IsIndeterminate = true;
                }
            }
            // Any progress update fixes both the forms view and the bar at 5 units high with no
            // border. Values below 100 show determinate progress. A value of 100 or more fills the
            // bar and switches it to indeterminate: Progress 40 gives Value 40, while Progress 100
            // gives Value 100 with the animation running.
            if (e.PropertyName == "Progress")
            {
                Element.HeightRequest = 5;
                progressbar.Height = 5;
                progressbar.BorderThickness = new Thickness(0);
                if (Element.Progress < 100)
                {
                    Control.Value = Convert.ToDouble(Element.Progress);
                    Control.IsIndeterminate = false;

                }
                else
                {
                    Control.Value = 100;
                    Control.IsIndeterminate = true;
                }
            }
            // A hidden element collapses the bar, so it takes no layout space, instead of leaving
            // it invisible.
            if (e.PropertyName == "IsVisible")
            {
                if (Element.IsVisible)
                {
                    progressbar.Visibility = Visibility.Visible;
                }
                else
                {
                    progressbar.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <inheritdoc/>
        public override Xamarin.Forms.SizeRequest GetDesiredSize(double widthConstraint, double heightConstraint)
        {
            return base.GetDesiredSize(widthConstraint, heightConstraint);
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // Only the managed reference is dropped here; the base renderer handles the rest of
            // the teardown.
            if (disposing)
            {
                progressbar = null;
            }

            base.Dispose(disposing);
        }
    }
}
