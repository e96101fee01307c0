/*
 * Measures the width that a string takes in WPF for a given font family and size, and registers
 * this class with the Xamarin.Forms DependencyService so shared code can get it through the
 * IMeasureTextSize interface.
 */
using Syncfusion.XForms.Core;
using System.Windows.Controls;
using System.Windows.Media;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Syncfusion.XForms.WPF.Core.MeasureTextSize))]

namespace Syncfusion.XForms.WPF.Core
{
    /// <summary>
    /// Measure text size
    /// </summary>
    internal class MeasureTextSize : IMeasureTextSize
    {
        public double MeasureTextWidth(string text, string fontFamily, double size)
        {
            TextBlock textBlock = new TextBlock()
            {
                FontSize = size,
                Text = text,
                FontFamily = new System.Windows.Media.FontFamily(fontFamily.ToString()),
                TextWrapping = System.Windows.TextWrapping.Wrap
            };

            // Both limits are infinite, so wrapping never has a width to break at, and
            // DesiredSize.Width is the natural width of the text.
            textBlock.MaxHeight = double.PositiveInfinity;
            textBlock.MaxWidth = double.PositiveInfinity;
            textBlock.Measure(new System.Windows.Size(textBlock.MaxWidth, textBlock.MaxHeight));
            return textBlock.DesiredSize.Width;
        }
    }
}
