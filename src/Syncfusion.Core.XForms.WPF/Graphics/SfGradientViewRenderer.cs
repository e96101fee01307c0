/*
 * Draws the Grid background from the shared SfGradientView's linear or radial gradient brush.
 * UpdateProperties copies the points, center and radius into fields and builds a WPF stop
 * collection from the source brush. SetBackground then builds a native brush from those fields, so
 * UpdateProperties must run first. After that, change handlers on the source brush and on each of
 * its stops edit the live native brush in place instead of rebuilding it. The gradientBrush and
 * subscribedStops fields record what those handlers are attached to, so they can be removed when
 * the brush or its stops are replaced.
 */
using System.ComponentModel;
using Syncfusion.XForms.Graphics;
using Xamarin.Forms.Platform.WPF;
using WColor = System.Windows.Media.Color;
using WGradientStop = System.Windows.Media.GradientStop;
using WGradientStopCollection = System.Windows.Media.GradientStopCollection;
using WLinearGradientBrush = System.Windows.Media.LinearGradientBrush;
using WRadialGradientBrush = System.Windows.Media.RadialGradientBrush;
using WPoint = System.Windows.Point;
using System.Windows.Controls;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.XForms.Graphics.SfGradientView), typeof(Syncfusion.XForms.WPF.Graphics.SfGradientViewRenderer))]

namespace Syncfusion.XForms.WPF.Graphics
{
    public class SfGradientViewRenderer : ViewRenderer<SfGradientView, Panel>
    {
        #region Private fields

        /// <summary>
        /// Start and end of the linear gradient, copied by UpdateProperties and read only when
        /// SetBackground builds a new native brush.
        /// </summary>
        private WPoint startPoint;
        private WPoint endPoint;
        /// <summary>
        /// Source brush that has Brush_PropertyChanged attached; UpdateProperties detaches the old
        /// one before replacing it.
        /// </summary>
        private SfGradientBrush gradientBrush;
        /// <summary>
        /// Native stops, kept in the same order as the source brush's stops. The native brush holds
        /// this same collection, so Gradient_PropertyChanged can edit an entry by index and the
        /// change shows at once.
        /// </summary>
        private WGradientStopCollection gradientStops;
        /// <summary>
        /// Collection whose stops carry Gradient_PropertyChanged, kept so those handlers can still
        /// be removed after the brush's collection is replaced.
        /// </summary>
        private System.Collections.IEnumerable subscribedStops;
        /// <summary>
        /// Center and radius of the radial gradient; SetBackground uses the one radius for both
        /// axes, which gives a circle.
        /// </summary>
        private WPoint center;
        private double radius;

        #endregion

        #region Public Methods

        public static void Init()
        {
        }

        #endregion

        #region Overrides

        protected override void OnElementChanged(ElementChangedEventArgs<SfGradientView> e)
        {
            if (e.NewElement != null)
            {
                // The fields must be filled before the native control exists, because
                // SetBackground reads them right after SetNativeControl.
                this.UpdateProperties();

                if (Control == null)
                {
                    Grid grid = new Grid();
                    SetNativeControl(grid);
                    this.SetBackground();
                }
            }

            base.OnElementChanged(e);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only a change of the whole brush is handled here. Changes inside the brush arrive
            // through Brush_PropertyChanged and Gradient_PropertyChanged.
            if (e.PropertyName == SfGradientView.BackgroundBrushProperty.PropertyName)
            {
                UpdateProperties();
                this.SetBackground();
            }
        }

        protected override void UpdateBackground()
        {
            base.UpdateBackground();
            // Running SetBackground after the base call makes the gradient the last value written
            // to the Grid's Background.
            this.SetBackground();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            //Need to unsubscribe event to avoid leak because gradientBrush is not UI element
            if (gradientBrush != null)
            {
                this.gradientBrush.PropertyChanged -= Brush_PropertyChanged;
                foreach (SfGradientStop gradientStop in this.gradientBrush.GradientStops)
                {
                    gradientStop.PropertyChanged -= Gradient_PropertyChanged;
                }
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Forms color channels run from 0 to 1; each is scaled to 0–255 and truncated by the byte
        /// cast, so 0.5 gives 127.5, which becomes 127.
        /// </summary>
        private static WColor GetWindowsColor(Xamarin.Forms.Color formsColor)
        {
            return WColor.FromArgb
                (
                    (byte)(formsColor.A * 255),
                    (byte)(formsColor.R * 255),
                    (byte)(formsColor.G * 255),
                    (byte)(formsColor.B * 255)
                );
        }

        private void UpdateProperties()
        {
            if (Element != null)
            {
                if (this.gradientBrush != null)
                {
                    // Detach from the previous brush so it can no longer change this renderer's
                    // native brush.
                    this.gradientBrush.PropertyChanged -= Brush_PropertyChanged;
                }

                this.gradientBrush = Element.BackgroundBrush;
                if (this.gradientBrush != null)
                {
                    var linearGradient = this.gradientBrush as SfLinearGradientBrush;
                    // Any brush that is not a linear one is read as radial.
                    if (linearGradient != null)
                    {
                        this.startPoint = new WPoint(linearGradient.StartPoint.X, linearGradient.StartPoint.Y);
                        this.endPoint = new WPoint(linearGradient.EndPoint.X, linearGradient.EndPoint.Y);
                    }
                    else
                    {
                        var radialGradient = this.gradientBrush as SfRadialGradientBrush;
                        this.center = new WPoint(radialGradient.Center.X, radialGradient.Center.Y);
                        this.radius = radialGradient.Radius;
                    }

                    this.SetGradientStops();

                    // Subscribed only after the fields and stops are filled, so a handler never
                    // sees a half-built state.
                    this.gradientBrush.PropertyChanged += Brush_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Patches the live native Background for a point, center, radius or stop-list change. If
        /// the Background is not the same kind of brush as the sender, the change is dropped. A
        /// switch between linear and radial comes only through BackgroundBrushProperty, which
        /// rebuilds the brush.
        /// </summary>
        private void Brush_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SfLinearGradientBrush linearGradient = sender as SfLinearGradientBrush;

            WLinearGradientBrush linearBrush = Control.Background as WLinearGradientBrush;

            if (linearGradient != null)
            {
                if (linearBrush != null)
                {
                    if (e.PropertyName == SfLinearGradientBrush.StartPointProperty.PropertyName)
                    {
                        linearBrush.StartPoint = new WPoint(linearGradient.StartPoint.X, linearGradient.StartPoint.Y);
                    }
                    else if (e.PropertyName == SfLinearGradientBrush.EndPointProperty.PropertyName)
                    {
                        linearBrush.EndPoint = new WPoint(linearGradient.EndPoint.X, linearGradient.EndPoint.Y);
                    }
                    else if (e.PropertyName == SfGradientBrush.GradientStopsProperty.PropertyName)
                    {
                        // A replaced stop list rebuilds and resubscribes the native stops, and the
                        // new collection is then set on the brush.
                        this.SetGradientStops();
                        linearBrush.GradientStops = this.gradientStops;
                    }
                }
            }
            else
            {
                WRadialGradientBrush radialBrush = Control.Background as WRadialGradientBrush;
                SfRadialGradientBrush radialGradient = sender as SfRadialGradientBrush;
                if (radialBrush != null)
                {
                    if (e.PropertyName == SfRadialGradientBrush.CenterProperty.PropertyName)
                    {
                        radialBrush.Center = new WPoint(radialGradient.Center.X, radialGradient.Center.Y);
                    }
                    else if (e.PropertyName == SfRadialGradientBrush.RadiusProperty.PropertyName)
                    {
                        radialBrush.RadiusX = radialBrush.RadiusY = radialGradient.Radius;
                    }
                    else if (e.PropertyName == SfGradientBrush.GradientStopsProperty.PropertyName)
                    {
                        this.SetGradientStops();
                        radialBrush.GradientStops = this.gradientStops;
                    }
                }
            }
        }

        private void SetBackground()
        {
            System.Windows.Media.Brush gradientBrush = null;
            // A null brush clears the Grid's background.
            if (Element.BackgroundBrush == null)
            {
                this.SetBackgroundBrush(null);
                return;
            }

            if (Element.BackgroundBrush is SfLinearGradientBrush)
            {
                // The brush takes the cached stop collection itself, not a copy, so later per-stop
                // edits appear without a rebuild.
                gradientBrush = new WLinearGradientBrush
                {
                    StartPoint = new WPoint(this.startPoint.X, this.startPoint.Y),
                    EndPoint = new WPoint(this.endPoint.X, this.endPoint.Y),
                    GradientStops = this.gradientStops
                };
            }
            else
            {
                gradientBrush = new WRadialGradientBrush
                {
                    Center = new WPoint(this.center.X, this.center.Y),
                    RadiusX = radius,
                    RadiusY = radius,
                    GradientStops = this.gradientStops
                };
            }
            this.SetBackgroundBrush(gradientBrush);
        }

        private void SetBackgroundBrush(System.Windows.Media.Brush gradientBrush)
        {
            this.Control.Background = gradientBrush;
        }

        private void SetGradientStops()
        {
            // Unhook the stops of the previous collection so removed stops no longer edit the
            // native one.
            if (this.subscribedStops != null)
            {
                foreach (SfGradientStop stop in this.subscribedStops)
                {
                    stop.PropertyChanged -= Gradient_PropertyChanged;
                }
            }

            this.subscribedStops = gradientBrush.GradientStops;
            // An empty source list gives an empty native collection, never null, so the native
            // brush always has a collection.
            if (gradientBrush.GradientStops.Count > 0)
            {
                this.AddGradientStops(gradientBrush);
            }
            else
            {
                this.gradientStops = new WGradientStopCollection();
            }
        }

        private void AddGradientStops(SfGradientBrush gradientBrush)
        {
            this.gradientStops = new WGradientStopCollection();
            foreach (SfGradientStop stop in gradientBrush.GradientStops)
            {
                this.gradientStops.Add
                   (
                       new WGradientStop
                       {
                           Color = GetWindowsColor(stop.Color),
                           Offset = stop.Offset
                       }
                   );

                // Removing the handler before adding it keeps one handler per stop when the same
                // stop is met again during a rebuild.
                stop.PropertyChanged -= Gradient_PropertyChanged;
                stop.PropertyChanged += Gradient_PropertyChanged;
            }
        }

        /// <summary>
        /// Finds the changed stop by its position in the source brush and patches the native stop
        /// at the same index. This depends on AddGradientStops keeping both lists in one order. For
        /// example, changing the color of the third source stop (index 2) rewrites the Color of
        /// this.gradientStops[2].
        /// </summary>
        private void Gradient_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This local holds the source stops; this.gradientStops is the native collection.
            var gradientStops = this.gradientBrush.GradientStops;
            int index = gradientStops.IndexOf(sender as SfGradientStop);

            // IndexOf returns -1 for a stop that is no longer in the brush, and the update is then
            // skipped.
            if (index >= 0 && index < gradientStops.Count)
            {
                if (e.PropertyName == SfGradientStop.ColorProperty.PropertyName)
                {
                    this.gradientStops[index].Color = GetWindowsColor(gradientStops[index].Color);
                }

                if (e.PropertyName == SfGradientStop.OffsetProperty.PropertyName)
                {
                    this.gradientStops[index].Offset = gradientStops[index].Offset;
                }
            }
        }

        #endregion
    }
}
