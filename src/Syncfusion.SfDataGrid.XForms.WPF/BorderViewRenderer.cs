/*
 * Draws a WPF Border over the native panel of a BorderView and keeps it in step with the element's
 * BorderColor, BorderThickness and Visibility. OnElementChanged builds the Border from the current
 * values, adds it to the panel's children at the top z-order and re-arranges it on every panel
 * resize. OnElementPropertyChanged later rewrites the same values, and GetBorderColor converts the
 * colour for both paths.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.BorderView), typeof(Syncfusion.SfDataGrid.XForms.WPF.BorderViewRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    using System.ComponentModel;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.WPF;
    using Brush = System.Windows.Media.Brush;
    using SolidColorBrush = System.Windows.Media.SolidColorBrush;

    internal class BorderViewRenderer : LayoutRenderer
    {
        internal BorderView BorderView
        {
            get
            {
                return this.Element as BorderView;
            }
        }

        private Border nativeBorder;

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {            
            base.OnElementPropertyChanged(sender, e);

            // Visibility is a bool on the element: false collapses the panel so it takes no layout
            // space, and true shows it again.
            if(e.PropertyName == "Visibility")
            {
                 if (!this.BorderView.Visibility)
                    this.Control.Visibility = System.Windows.Visibility.Collapsed;
                else
                    this.Control.Visibility = System.Windows.Visibility.Visible;
            }
            else if(e.PropertyName == "BorderColor" || e.PropertyName == "BorderThickness")
            {
                // Both values are rewritten whichever of the two changed; nativeBorder is used
                // here without a null check, so OnElementChanged must have created it first.
                this.nativeBorder.BorderBrush = GetBorderColor(this.BorderView.BorderColor);
                this.nativeBorder.BorderThickness = new System.Windows.Thickness(this.BorderView.BorderThickness);
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Layout> e)
        {
            if (e.NewElement != null)
            {
                // The border starts from the element's current colour and thickness; later changes
                // reach it only through OnElementPropertyChanged.
                nativeBorder = new Border();
                nativeBorder.BorderBrush = GetBorderColor(this.BorderView.BorderColor);
                nativeBorder.BorderThickness = new System.Windows.Thickness(this.BorderView.BorderThickness);
            }
                       
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                // The layout's panel arranges only the children of the element, so the border is drawn over them at the panel's size.
                Panel.SetZIndex(nativeBorder, int.MaxValue);
                this.Control.Children.Add(nativeBorder);
                // Arranging the border at the full new size on each resize keeps it covering the
                // panel; the null-conditional skips this once Dispose has cleared the field.
                this.Control.SizeChanged += (s, args) => nativeBorder?.Arrange(new System.Windows.Rect(args.NewSize));
            }
        }

        public Brush GetBorderColor(Xamarin.Forms.Color color)
        {
            // Forms channels run from 0 to 1 and are scaled to bytes by truncation, so A = 1 gives
            // 255 and R = 0.5 gives 127.
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)(color.A * 255), (byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255)));
        }

        /// <summary>
        /// Releases the unmanaged resources and disposes the managed resources.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> if this method releases both managed and unmanaged resources; <see langword="false"/> if this method releases only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.nativeBorder = null;
            }

            base.Dispose(disposing);
        }
    }
}
