using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Border = System.Windows.Controls.Border;

namespace Syncfusion.XForms.WPF.Border
{
    /// <summary>
    /// Represents the border support class to apply natural clip on it.
    /// </summary>
    internal class NativeClipBorder : System.Windows.Controls.Border
    {
        #region Methods

        /// <summary>
        /// Draws the contents of a <see cref="T:System.Windows.Controls.Border"/> object into a provided drawing context.
        /// </summary>
        /// <param name="dc">Represents the drawing content to be rendered.</param>
        protected override void OnRender(DrawingContext dc)
        {
            UIElement child = this.Child;
            if (child != null)
            {
                // The clip is in the child's own coordinates, so it is built at 0,0 from the
                // child's render size, not the border's.
                Geometry clip = this.GetGeometryClip(this.Child.RenderSize);
                child.Clip = clip;
            }

            base.OnRender(dc);
        }

        /// <summary>
        /// This method used to get the geometry of clipping path based on the shape bounds.
        /// </summary>
        /// <param name="renderSize">Represents the render size of the container.</param>
        /// <returns>Represents the geometry for the child element based on clip.</returns>
        private Geometry GetGeometryClip(Size renderSize)
        {
            Rect renderRect = new Rect(renderSize);
            // The largest corner radius rounds the whole rectangle; corners with a smaller radius
            // are restored below by union.
            var cornerRadius = this.GetMaximum();
            Geometry clipGeometry = new RectangleGeometry(new Rect(0, 0, renderRect.Width, renderRect.Height), cornerRadius, cornerRadius);
            // Half the width and height, so the four rectangles below split the area into
            // quadrants.
            var topX = (renderRect.Width / 2);
            var topY = (renderRect.Height / 2);

            double radiusTopLeft = this.CornerRadius.TopLeft;
            double radiusTopRight = this.CornerRadius.TopRight;
            double radiusBottomLeft = this.CornerRadius.BottomLeft;
            double radiusBottomRight = this.CornerRadius.BottomRight;

            // A union with a less rounded quadrant fills that corner out. For example, at 100x60
            // with TopLeft 10 and the rest 20, the base radius is 20, and the quadrant 0,0,50,30
            // with radius 10 makes the top-left corner radius 10.
            if (radiusTopLeft != cornerRadius)
            {
                clipGeometry = new CombinedGeometry(GeometryCombineMode.Union, clipGeometry, new RectangleGeometry(new Rect(0, 0, topX, topY), radiusTopLeft, radiusTopLeft));
            }

            if (radiusTopRight != cornerRadius)
            {
                clipGeometry = new CombinedGeometry(GeometryCombineMode.Union, clipGeometry, new RectangleGeometry(new Rect(topX, 0, topX, topY), radiusTopRight, radiusTopRight));
            }

            if (radiusBottomLeft != cornerRadius)
            {
                clipGeometry = new CombinedGeometry(GeometryCombineMode.Union, clipGeometry, new RectangleGeometry(new Rect(0, topY, topX, topY), radiusBottomLeft, radiusBottomLeft));
            }

            if (radiusBottomRight != cornerRadius)
            {
                clipGeometry = new CombinedGeometry(GeometryCombineMode.Union, clipGeometry, new RectangleGeometry(new Rect(topX, topY, topX, topY), radiusBottomRight, radiusBottomRight));
            }

            return clipGeometry;
        }

        /// <summary>
        /// This method used to get the maximum value from the available corners
        /// </summary>
        /// <returns>The maximum value of the corner value</returns>
        private double GetMaximum()
        {
            double maximumValue = System.Math.Max(this.CornerRadius.TopLeft, this.CornerRadius.TopRight);
            maximumValue = System.Math.Max(this.CornerRadius.BottomRight, maximumValue);
            maximumValue = System.Math.Max(this.CornerRadius.BottomLeft, maximumValue);
            // Clamped at 0, so all-negative radii never give the base rectangle a negative radius.
            return System.Math.Max(0, maximumValue);
        }
        #endregion
    }
}
