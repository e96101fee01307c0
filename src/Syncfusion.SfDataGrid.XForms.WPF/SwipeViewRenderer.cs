using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Xamarin.Forms.Platform.WPF;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.SwipeView), typeof(Syncfusion.SfDataGrid.XForms.WPF.SwipeViewRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Represents the customized SwipeViewRenderer which is used to render the SwipeView control in windows platform.
    /// </summary>
    internal class SwipeViewRenderer : ViewRenderer<SwipeView, System.Windows.Controls.Border>
    {
        /// <inheritdoc/>
        protected override void OnElementChanged(ElementChangedEventArgs<SwipeView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                SetNativeControl(new System.Windows.Controls.Border());
                Control.BorderBrush = new SolidColorBrush(GetBorderColor((Element.Parent as VisualContainer).RowGenerator.Owner.GridStyle.GetBorderColor()));

                Control.BorderThickness = new Thickness(0, 0, 0, 0.5);
            }
        }


        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            
            if (e.PropertyName == "Visibility")
            {
                if (Element.Parent != null)
                {
                    var gridStyle = (Element.Parent as VisualContainer).RowGenerator.Owner.GridStyle;
                    if (gridStyle.GetGridLinesVisibility().Equals(GridLinesVisibility.Both) ||
                    gridStyle.GetGridLinesVisibility().Equals(GridLinesVisibility.Horizontal))
                        Control.BorderBrush = new SolidColorBrush(GetBorderColor((Element.Parent as VisualContainer).RowGenerator.Owner.GridStyle.GetBorderColor()));
                    else
                        Control.BorderBrush = new SolidColorBrush(Colors.White);
                }

                if (Element.Visibility)
                    Control.Visibility = Visibility.Visible;

                else
                    Control.Visibility = Visibility.Collapsed;
            }
           
        }

        public System.Windows.Media.Color GetBorderColor(Xamarin.Forms.Color color)
        {
            //color.R - red  value ranges from 0 to 1
            //color.G - green value ranges from 0 to 1
            //color.B - blue value ranges from 0 to 1
            //we multiply this with 255, so the converted range will be from 0 to 255 which is the accepted range in WPF
            return System.Windows.Media.Color.FromArgb((byte)(color.A * 255), (byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255));
        }
    }
}
