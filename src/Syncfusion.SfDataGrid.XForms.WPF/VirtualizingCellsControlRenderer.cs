/*
 * Renders a VirtualizingCellsControl through the platform layout renderer and turns on
 * manipulation input for the native panel. A non-zero forms Clip rectangle becomes a
 * RectangleGeometry clip of the same position and size, while Rectangle.Zero removes clipping.
 * Height and Visibility changes both drive the native control's Visibility. The element is cached
 * on first access, and the DataGrid and Container helpers reach the grid and the parent
 * VisualContainer through it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Xamarin.Forms.Platform.WPF;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.VirtualizingCellsControl), typeof(Syncfusion.SfDataGrid.XForms.WPF.VirtualizingCellsControlRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    using XForms = Xamarin.Forms;

    /// <summary>
    /// Represents the customized FrameLayoutRenderer which is used to render the VirtualizingCellsControlRenderer control in windows platform.
    /// </summary>
    internal class VirtualizingCellsControlRenderer : LayoutRenderer
    {

        #region Fields

        /// <summary>
        /// This is filled lazily from Element on first read of VirtualizingCellsControl and is not
        /// cleared afterwards.
        /// </summary>
        private VirtualizingCellsControl virtualizingCellsControl;
        #endregion

        #region Properties
     
        /// <summary>
        /// Gets the DataGrid.
        /// </summary>
        internal SfDataGrid DataGrid => this.VirtualizingCellsControl.DataGrid;

        /// <summary>
        /// Gets VirtualizingCellsControl.
        /// </summary>
        internal VirtualizingCellsControl VirtualizingCellsControl => virtualizingCellsControl ?? (virtualizingCellsControl = Element as VirtualizingCellsControl);

        /// <summary>
        /// Gets VisualContainer.
        /// </summary>
        internal VisualContainer Container => VirtualizingCellsControl.Parent as VisualContainer;
        #endregion

        #region Methods

        /// <inheritdoc/>
        protected override void OnElementChanged(ElementChangedEventArgs<XForms.Layout> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                // Enabling manipulation lets the native panel raise WPF manipulation events for
                // touch input.
                this.Control.IsManipulationEnabled = true;
            }
        }

        /// <inheritdoc />
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == "Clip")
            {                
                    // Rectangle.Zero means no clipping. For any other value, for example Clip (0,
                    // 10, 200, 40), the panel is clipped to a 200 by 40 rectangle that starts 10
                    // units down.
                    if (this.VirtualizingCellsControl.Clip != XForms.Rectangle.Zero)
                    {
                        this.Control.Clip = new RectangleGeometry() { Rect = new Rect(this.VirtualizingCellsControl.Clip.X, this.VirtualizingCellsControl.Clip.Y, this.VirtualizingCellsControl.Clip.Width, this.VirtualizingCellsControl.Clip.Height) };
                    }
                    else
                    {
                        this.Control.Clip = null;
                    }
               
            }
            else if (e.PropertyName == "Height")
            {
               
                // A zero height collapses the panel so it takes no layout space. A positive height
                // shows it again. A negative height, such as the value before the first layout,
                // leaves visibility unchanged.
                if (this.Element.Height == 0)
                {
                    this.Control.Visibility = Visibility.Collapsed;
                }

                else if (this.Element.Height > 0 && this.Control.Visibility != Visibility.Visible)
                {
                    this.Control.Visibility = Visibility.Visible;
                }
                               
            }

            else if (e.PropertyName == "Visibility")
            {
                // The element's Visibility flag directly sets Visible or Collapsed on the native
                // panel, independent of the height rule above.
                if (this.VirtualizingCellsControl.Visibility)
                    Control.Visibility = Visibility.Visible;

                else
                    Control.Visibility = Visibility.Collapsed;
            }
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion
    }
}
