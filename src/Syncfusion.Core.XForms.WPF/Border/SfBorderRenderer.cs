using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Platform.WPF;
using WBrush = System.Windows.Media.Brush;
using WColor = System.Windows.Media.Color;
using WColors = System.Windows.Media.Colors;
using WLineCap = System.Windows.Media.PenLineCap;
using WPoint = System.Windows.Point;
using WRectangle = System.Windows.Shapes.Rectangle;
using WSize = System.Windows.Size;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.XForms.Border.SfBorder), typeof(Syncfusion.XForms.WPF.Border.SfBorderRenderer))]

namespace Syncfusion.XForms.WPF.Border
{
    /// <summary>
    /// Defines the class to render <see cref="SfBorder"/> for WPF platform.
    /// </summary>
    public class SfBorderRenderer : ViewRenderer<SfBorder, System.Windows.Controls.Border>
    {
        #region Fields

        /// <summary>
        /// Represents the <see cref="System.Windows.Controls.Border"/>
        /// </summary>
        private System.Windows.Controls.Border nativeBorder;

        /// <summary>
        /// Denotes whether the <see cref="SfBorder.BorderDashArray"/> property is empty or not.
        /// </summary>
        private bool isEmptyDashes;

        /// <summary>
        /// Denotes whether the <see cref="SfBorder.BorderThickness"/> property is set or not
        /// </summary>
        private bool isBorderThicknessUpdated;

        /// <summary>
        /// Represents the default color of the <see cref="SfBorder"/> shadow.
        /// </summary>
        private WColor shadowColor = WColors.Gray;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SfBorderRenderer" /> class. 
        /// </summary>
        public SfBorderRenderer()
        {
        }

        #region Methods

        /// <summary>
        /// Forces the use of your renderer, regardless of the registration made during startup.
        /// </summary>
        /// <remarks>
        /// The purpose of this method is to ensure that your custom renderer
        /// will be used when <see cref="Xamarin.Forms.View"/>Xamarin.Forms.View is rendered.
        /// The alternative to invoking this method is to register your renderer by
        /// using an ExportRendererAttribute
        /// attribute on your custom renderer class.</remarks>
        public static void Init()
        {
            new SfBorderRenderer();
        }

        /// <summary>
        /// This method gets called when a bindable property is changed on the element.
        /// </summary>
        /// <param name="sender">
        /// Parameter that contains the reference of the element where the property
        /// is been changed</param>
        /// <param name="e"><see cref="PropertyChangedEventArgs"/> that contains the event data.</param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Element == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case nameof(SfBorder.BorderColor):
                    if (isEmptyDashes || Xamarin.Forms.Device.RuntimePlatform == ("WPF"))
                    {
                        nativeBorder.BorderBrush = GetNativeBrush(Element.BorderColor);
                    }

                    break;
                case nameof(SfBorder.Content):
                    AddChild();
                    break;
                case nameof(SfBorder.BorderWidth):
                    isBorderThicknessUpdated = Element.IsBorderThicknessUpdated;
                    if (!isBorderThicknessUpdated)
                    {
                        nativeBorder.BorderThickness = GetBorderThickness(new Xamarin.Forms.Thickness(Element.BorderWidth));
                    }

                    break;
                case nameof(SfBorder.BorderThickness):
                    isBorderThicknessUpdated = Element.IsBorderThicknessUpdated;
                    if (isBorderThicknessUpdated)
                    {
                        nativeBorder.BorderThickness = GetBorderThickness(Element.BorderThickness);
                    }

                    break;
                case nameof(SfBorder.BackgroundColor):
                    if (isEmptyDashes || Xamarin.Forms.Device.RuntimePlatform == ("WPF"))
                    {
                        nativeBorder.Background = GetNativeBrush(Element.BackgroundColor);
                    }

                    break;
                case nameof(SfBorder.CornerRadius):
                    nativeBorder.CornerRadius = GetBorderCornerRadius(Element.CornerRadius);
                    break;
                case nameof(SfBorder.IsVisible):
                    nativeBorder.Visibility = Element.IsVisible ? Visibility.Visible : Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// This method gets called when the <see cref="Xamarin.Forms.Platform.WPF.ViewRenderer" /> element has been set.
        ///</summary>
        /// <param name="e">The arguments that contains the old and new elements.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<SfBorder> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                nativeBorder = new NativeClipBorder();
                AddChild();

                nativeBorder.Background = GetNativeBrush(Element.BackgroundColor);

                nativeBorder.BorderBrush = GetNativeBrush(Element.BorderColor);
                isBorderThicknessUpdated = Element.IsBorderThicknessUpdated;
                nativeBorder.BorderThickness = isBorderThicknessUpdated ? GetBorderThickness(Element.BorderThickness) : GetBorderThickness(new Xamarin.Forms.Thickness(Element.BorderWidth));

                nativeBorder.CornerRadius = GetBorderCornerRadius(Element.CornerRadius);
                SetNativeControl(nativeBorder);
            }
        }

        /// <summary>
        /// Called when VisualElementRenderer is no longer used and
        /// should clean up any resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && nativeBorder != null)
            {
                nativeBorder = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the native color from forms color
        /// </summary>
        /// <param name="color">Forms color value</param>
        /// <returns>Native color value</returns>
        private WBrush GetNativeBrush(Xamarin.Forms.Color color)
        {
            return new SolidColorBrush(WColor.FromArgb((byte)(color.A * 255), (byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255)));
        }

        /// <summary>
        /// Gets the thickness from forms thickness
        /// </summary>
        /// <param name="thickness">Forms thickness value</param>
        /// <returns>Native thickness value</returns>
        private System.Windows.Thickness GetBorderThickness(Xamarin.Forms.Thickness thickness)
        {
            return new System.Windows.Thickness()
            {
                Top = thickness.Top,
                Bottom = thickness.Bottom,
                Right = thickness.Right,
                Left = thickness.Left
            };
        }

        /// <summary>
        /// Gets the corner radius from forms corner radius
        /// </summary>
        /// <param name="thickness">Forms corner radius value</param>
        /// <returns>Native corner radius value</returns>
        private System.Windows.CornerRadius GetBorderCornerRadius(Xamarin.Forms.Thickness thickness)
        {
            return new System.Windows.CornerRadius(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
        }

        /// <summary>
        /// This method used to add the child of the <see cref="SfBorder"/>
        /// </summary>
        private void AddChild()
        {
            if (Element != null && nativeBorder != null)
            {
                if (Element.Content != null)
                {
                    View child = Element.Content;

                    IVisualElementRenderer oldRendererChild = Platform.GetRenderer(child);

                    if (oldRendererChild != null)
                    {
                        oldRendererChild.Dispose();
                        Platform.SetRenderer(child, null);
                    }

                    IVisualElementRenderer childRenderer = Platform.GetOrCreateRenderer(child);
                    nativeBorder.Child = childRenderer.GetNativeElement();
                }
                else
                {
                    nativeBorder.Child = null;
                }
            }
        }
        #endregion
    }
}
