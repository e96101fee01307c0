/*
 * Draws a data pager button as a WPF Grid that holds two children: the native control of the Forms
 * button's content, and a shape behind it. The shape is an Ellipse when the pager's ButtonShape is
 * Circle and a Border otherwise. Colors come from the pager's AppearanceManager as Forms colors
 * and are converted to WPF colors. SetControlColor only stores a color in BackGroundColor, so it
 * must run before the shape's fill is assigned. Mouse handlers tint pressed page buttons, move the
 * pager and play a fade. Property changes rebuild the shape and refresh its opacity, colors,
 * border and visibility, and Dispose detaches the mouse handlers.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfDataGrid.XForms.DataPager;
using Xamarin.Forms.Platform.WPF;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using ContentView = Xamarin.Forms.ContentView;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.DataPager.NumericButton), typeof(Syncfusion.SfDataGrid.XForms.WPF.NumericButtonRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Represents a class that used to render the <see cref="NumericButton"/> for <see cref="SfDataPager"/>.
    /// </summary>
    internal class NumericButtonRenderer: ViewRenderer<NumericButton, Grid>
    {
        #region Fields

        /// <summary>
        /// A <see cref="Color"/> that sets the background color of ButtonShape.  
        /// </summary>
        internal Color BackGroundColor;

        /// <summary>
        /// Defines the <see cref="Ellipse"/> object.
        /// </summary>
        private Ellipse circle;

        /// <summary>
        /// Defines the <see cref="Border"/> object.
        /// </summary>
        private Border rectangle;

        /// <summary>
        /// Defines the <see cref="Grid"/> object.
        /// </summary>
        private Grid grid;

        #endregion
        #region Constructor

        /// <summary>
        /// Initializes new instance of <see cref="NumericButtonRenderer"/> class.
        /// </summary>
        public NumericButtonRenderer()
        {
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the <see cref="Syncfusion.SfDataGrid.XForms.DataPager.NumericButton"/> for the SfDataGrid.
        /// </summary>
        private NumericButton NumericButton
        {
            // Element typed as the button; all pager settings and appearance lookups are reached
            // through its DataPager.
            get { return this.Element; }
        }

        /// <summary>
        /// Gets the children of the native <see cref="Grid"/>.
        /// </summary>
        private UIElementCollection Children
        {
            // Children of the native Grid; this is valid only after SetNativeControl has run in
            // OnElementChanged.
            get { return this.Control.Children; }
        }

        #endregion

        #region OverrideMethods

        /// <summary>
        /// Called when <see cref="NumericButton"/> changed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnElementChanged(ElementChangedEventArgs<NumericButton> e)
        {
            // When the element is detached, the method returns before calling the base, so nothing
            // else in it runs.
            if (e.NewElement == null)
            {
                return;
            }

            base.OnElementChanged(e);

            // The native tree is built only on the first attach; replacing an existing element
            // leaves the current grid, shape and handlers in place.
            if (e.OldElement == null)
            {
                grid = new Grid();

                this.SetNativeControl(grid);

                // The content is added first, so it sits at index 0; SetLabelAlignment relies on
                // that index.
                var view = ((ContentView)this.Element).Content.GetOrCreateRenderer().GetNativeElement();

                grid.Children.Add(view);

                var element = Children.Count > 0 ? Children[0] : null;
                if (element != null)
                {
                    // A ZIndex of 1 keeps the content above the shape, which is added after it
                    // with the default ZIndex of 0.
                    Panel.SetZIndex(element, 1);

                    // Only the field for the current shape is created here, so the other shape
                    // field stays null until a ButtonShape change builds it.
                    if (NumericButton.DataPager.ButtonShape == ButtonShape.Circle)
                    {
                        circle = new Ellipse();
                        Children.Add(circle);
                    }
                    else
                    {
                        DrawRectangle();
                        Children.Add(rectangle);
                    }
                }

                // Whenever the grid resizes, its Height and Width are copied onto the shape so the
                // shape fills the button, and the label is centered again.
                this.Control.SizeChanged += (s, args) =>
                {
                    if (NumericButton.DataPager.ButtonShape == ButtonShape.Circle)
                    {
                        circle.Height = this.Control.Height;
                        circle.Width = this.Control.Width;
                        SetLabelAlignment();
                    }
                    else
                    {
                        rectangle.Height = this.Control.Height;
                        rectangle.Width = this.Control.Width;
                        SetLabelAlignment();
                    }
                };
                
                // The border color depends on the shape and is converted from the Forms color to a
                // WPF color.
                var strokeColor = ConvertToNativeColor(NumericButton.DataPager.AppearanceManager
                        .GetPagerButtonBorderColor(NumericButton.DataPager.ButtonShape));

                if (NumericButton.DataPager.ButtonShape == ButtonShape.Circle)
                {
                    circle.Stroke = new SolidColorBrush(strokeColor);
                    // A circle's stroke is 0.5 thick without a pager theme and 1 thick with one; a
                    // rectangle always gets a 0.5 border.
                    if (!NumericButton.DataPager.isThemeApplied)
                    {
                        circle.StrokeThickness = 0.5;
                    }
                    else
                    {
                        circle.StrokeThickness = 1;
                    }
                }
                else
                {
                    rectangle.BorderBrush = new SolidColorBrush(strokeColor);
                    rectangle.BorderThickness = new Thickness(0.5);             
                }

                // Navigation buttons use the navigation background. A page button uses the
                // selection background when it is the current page and the numeric background
                // otherwise. Each result is only stored in BackGroundColor at this point.
                if (NumericButton.NavigationButtons != NavigationButtons.Page)
                    this.SetControlColor(NumericButton.DataPager.AppearanceManager
                                     .GetNavigationButtonBackgroundColor(NumericButton.DataPager.ButtonShape));
                else if (NumericButton.IsCurrentPage)
                    this.SetControlColor(NumericButton.DataPager.AppearanceManager.GetNumericButtonSelectionBackgroundColor());
                else
                    this.SetControlColor(NumericButton.DataPager.AppearanceManager
                                     .GetNumericButtonBackgroundColor(NumericButton.DataPager.ButtonShape));

                // The stored BackGroundColor is applied here, so this step must follow the
                // SetControlColor call above.
                if (NumericButton.DataPager.ButtonShape == ButtonShape.Circle)
                {
                    circle.Fill = new SolidColorBrush(BackGroundColor);
                }
                else
                {
                    rectangle.Background = new SolidColorBrush(BackGroundColor);
                }

                // These three handlers are removed again in Dispose.
                this.Control.MouseLeftButtonUp += OnPagerButtonMouseLeftButtonUp;
                this.Control.PreviewMouseLeftButtonUp += OnPagerButtonPreviewMouseLeftButtonUp;
                this.Control.PreviewMouseLeftButtonDown += OnPagerButtonPreviewMouseLeftButtonDown;
            }
        }

        /// <summary>
        /// Creates the <see cref="Border"/> of the button and sets its corner radius.
        /// </summary>
        private void DrawRectangle()
        {
            // A new Border is created on every call, and callers must add it to Children
            // themselves.
            rectangle = new Border();

            // When ButtonSpacing is above 0, every button rounds all four corners. When there is
            // no spacing, the buttons touch, so only the outer ends are rounded. CornerRadius
            // takes topLeft, topRight, bottomRight and bottomLeft. With a radius of 4, Last gets
            // (0,4,4,0), which rounds its right side, and First gets (4,0,0,4). Every other button
            // keeps square corners.
            if (NumericButton.DataPager.ButtonSpacing > 0)
            {
                rectangle.CornerRadius = new CornerRadius(NumericButton.DataPager.ButtonCornerRadius);
            }
            else if (NumericButton.NavigationButtons == NavigationButtons.Last)
            {
                rectangle.CornerRadius = new CornerRadius(0,
                    NumericButton.DataPager.ButtonCornerRadius,
                    NumericButton.DataPager.ButtonCornerRadius, 0);
            }
            else if (NumericButton.NavigationButtons == NavigationButtons.First)
            {
                rectangle.CornerRadius = new CornerRadius(NumericButton.DataPager.ButtonCornerRadius, 0,
                    0, NumericButton.DataPager.ButtonCornerRadius);
            }
        }

        /// <summary>
        /// Invoked when the left mouse button is released over the button.
        /// </summary>
        /// <param name="sender">An object that triggers the event.</param>
        /// <param name="e"><see cref="MouseButtonEventArgs"/> that contains the event data.</param>
        private void OnPagerButtonPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Runs on the preview event, so the color is restored before the bubbling
            // MouseLeftButtonUp handler moves the pager.
            ResetBackgroundColor("Released");
        }

        /// <summary>
        /// Invoked when the left mouse button is pressed over the button.
        /// </summary>
        /// <param name="sender">An object that triggers the event.</param>
        /// <param name="e"><see cref="MouseButtonEventArgs"/> that contains the event data</param>
        private void OnPagerButtonPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Tints the button as soon as the mouse is pressed.
            ResetBackgroundColor("Pressed");
        }

        /// <summary>
        /// Set the label alignment for shape.
        /// </summary>
        private void SetLabelAlignment()
        {
            // Only a TextBlock content is centered; any other content at index 0 is left as it is.
            var label = this.Control.Children[0] as TextBlock;
            if (label != null)
            {
                label.VerticalAlignment = VerticalAlignment.Center;
                label.HorizontalAlignment = HorizontalAlignment.Center;
            }
        }

        /// <summary>
        /// Sets the background color while a page button is pressed and released.
        /// </summary>
        /// <param name="state"></param>
        private void ResetBackgroundColor(string state)
        {    
            // Only a rectangular page button that is not the current page changes color. Circles,
            // navigation buttons and the current page keep their fill. A press sets a fixed hex
            // color, and a release sets the navigation button background color.
            if (NumericButton.NavigationButtons == NavigationButtons.Page && NumericButton.DataPager.ButtonShape == ButtonShape.Rectangle && !NumericButton.IsCurrentPage)
            {
                if (state == "Pressed")
                    rectangle.Background = new SolidColorBrush(ConvertToNativeColor(Xamarin.Forms.Color.FromHex("DFDFDF")));
                else
                    rectangle.Background = new SolidColorBrush(ConvertToNativeColor(NumericButton.DataPager.AppearanceManager.GetNavigationButtonBackgroundColor(NumericButton.DataPager.ButtonShape)));
            }
        }

        /// <summary>
        /// Conversion from Forms to WPF color.
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        private Color ConvertToNativeColor(Xamarin.Forms.Color color)
        {
            // Forms channels run from 0 to 1 and are scaled to bytes, and the cast truncates. For
            // example, 0.5 becomes 127.5 and then 127, and 1 becomes 255.
            return System.Windows.Media.Color.FromArgb((byte)(color.A * 255), (byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255));
        }

        /// <summary>
        /// Invoked when the left mouse button is released on the button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPagerButtonMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Each navigation kind calls the matching pager move, and a page button makes itself
            // the current page.
            if (NumericButton.NavigationButtons == NavigationButtons.Next)
                NumericButton.DataPager.MoveToNextPage();
            else if (NumericButton.NavigationButtons == NavigationButtons.Previous)
                NumericButton.DataPager.MoveToPreviousPage();
            else if (NumericButton.NavigationButtons == NavigationButtons.First)
                NumericButton.DataPager.MoveToFirstPage();
            else if (NumericButton.NavigationButtons == NavigationButtons.Last)
                NumericButton.DataPager.MoveToLastPage();
            else if (NumericButton.NavigationButtons == NavigationButtons.Page)
                NumericButton.SetAsCurrentPage();

            // The tap animation runs after the navigation call for every kind of button.
            AnimateTap();
        }
        
        /// <summary>
        /// Handles fade animation.
        /// </summary>
        private void AnimateTap()
        {
            // Opacity drops to 0.4 and then fades back to 1 over 200 ms with linear easing, which
            // gives visible tap feedback.
            this.Element.Opacity = 0.4;
            Xamarin.Forms.ViewExtensions.FadeTo(this.Element, 1, 200, Xamarin.Forms.Easing.Linear);
        }

        /// <summary>
        /// Sets opacity to the button shape.
        /// </summary>
        /// <param name="value"></param>
        private void SetOpacity(float value)
        {
            // Changes only the shape's opacity; callers set the content's opacity separately.
            if (NumericButton.DataPager.ButtonShape == ButtonShape.Circle)
                circle.Opacity = value;
            else
                rectangle.Opacity = value;
        }

        /// <summary>
        /// Called when a property get changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler runs first, so the platform's own updates are applied before this
            // shape-specific work.
            base.OnElementPropertyChanged(sender, e);

            // A ButtonShape change swaps the shape. For Rectangle, any circle and any existing
            // rectangle are removed, and a fresh Border is built so the corner radius is worked
            // out again. For Circle, any rectangle is removed and a new Ellipse is added with an
            // empty brush.
            if (e.PropertyName == "ButtonShape")
            {
                if (NumericButton.DataPager.ButtonShape == ButtonShape.Rectangle)
                {
                    if (circle != null)
                    {
                        Children.Remove(circle);
                    }

                    if (Children.Contains(rectangle))
                    {
                        Children.Remove(rectangle);
                    }

                    this.DrawRectangle();

                    Children.Add(rectangle);
                }
                else if (NumericButton.DataPager.ButtonShape == ButtonShape.Circle)
                {
                    if (rectangle != null)
                    {
                        Children.Remove(rectangle);
                    }

                    circle = new Ellipse();
                    circle.Fill = new SolidColorBrush();

                    Children.Add(circle);
                }
            }

            // Enablement changes set opacity on both the shape and the content. An AutomationId
            // change passes this test but skips the inner block.
            if (e.PropertyName == "IsButtonEnabled" || e.PropertyName == "Renderer" || e.PropertyName == "AutomationId")
            {
                if (e.PropertyName != "AutomationId")
                {
                    // An enabled button is fully opaque. A disabled button is half transparent
                    // without a theme and stays fully opaque when a theme is applied.
                    if (NumericButton.IsButtonEnabled)
                    {
                        SetOpacity(1);
                        ((ContentView) NumericButton).Content.Opacity = 1;
                    }
                    else if (!this.Element.DataPager.isThemeApplied)
                    {
                        SetOpacity(0.5f);
                        ((ContentView) NumericButton).Content.Opacity = 0.5;
                    }
                    else
                    {
                        SetOpacity(1);
                        ((ContentView) NumericButton).Content.Opacity = 1;
                    }
                }
            }

            else if (e.PropertyName == "IsCurrentPage" || e.PropertyName == "Renderer" || e.PropertyName == "Height" || e.PropertyName == "Width" || e.PropertyName == "HighlightingBackgroundColor")
            {
                // The current page gets the selection background and foreground. Other buttons get
                // the navigation or numeric background, and a page button also gets the numeric
                // foreground.
                if (NumericButton.IsCurrentPage)
                {
                    {
                        this.SetControlColor(NumericButton.DataPager.AppearanceManager.GetNumericButtonSelectionBackgroundColor());
                        (((ContentView)NumericButton).Content as SfPagerLabel).TextColor = NumericButton.DataPager.AppearanceManager.GetNumericButtonSelectionForegroundColor();
                    }
                }
                else
                {
                    if (NumericButton.NavigationButtons != NavigationButtons.Page)
                    {
                        this.SetControlColor(NumericButton.DataPager.AppearanceManager
                                     .GetNavigationButtonBackgroundColor(NumericButton.DataPager.ButtonShape));
                    }
                    else
                    {
                        this.SetControlColor(NumericButton.DataPager.AppearanceManager
                                     .GetNumericButtonBackgroundColor(NumericButton.DataPager.ButtonShape));
                        (((ContentView)NumericButton).Content as SfPagerLabel).TextColor = NumericButton.DataPager.AppearanceManager.GetNumericButtonForegroundColor();
                    }
                }
                {
                    // Applies the newly stored BackGroundColor to whichever shape is active.
                    if (NumericButton.DataPager.ButtonShape == ButtonShape.Circle)
                    {
                        circle.Fill = new SolidColorBrush(BackGroundColor);
                    }
                    else
                    {
                        rectangle.Background = new SolidColorBrush(BackGroundColor);
                    }                    
                }
            }

            else if (e.PropertyName == "BorderColor")
            {
                // Recolors the border with the same shape-dependent rule that is used when the
                // element is first attached.
                var strokeColor = ConvertToNativeColor(NumericButton.DataPager.AppearanceManager
                        .GetPagerButtonBorderColor(NumericButton.DataPager.ButtonShape));

                if (NumericButton.DataPager.ButtonShape == ButtonShape.Circle)
                {
                    circle.Stroke = new SolidColorBrush(strokeColor);
                    if (!NumericButton.DataPager.isThemeApplied)
                    {
                        circle.StrokeThickness = 0.5;
                    }
                    else
                    {
                        circle.StrokeThickness = 1;
                    }
                }
                else
                {
                    rectangle.BorderBrush = new SolidColorBrush(strokeColor);
                    rectangle.BorderThickness = new Thickness(0.5);
                }
            }
            else if (e.PropertyName == "Visibility")
            {
                // The Forms boolean maps to Visible or Collapsed, and a collapsed button takes no
                // layout space.
                if (Element.Visibility)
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

        /// <summary>
        /// Sets the background color from the given color.
        /// </summary>
        /// <param name="color"></param>
        public void SetControlColor(Xamarin.Forms.Color color)
        {
            // Uses the same byte scaling as ConvertToNativeColor. The color is only stored, and
            // callers must then apply BackGroundColor to the shape.
            this.BackGroundColor = Color.FromArgb((byte)(color.A * 255), (byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255));
        }

        /// <summary>
        /// Disposes the resources consumed by the renderer
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // When disposing, the shape references are cleared and the three mouse handlers added
            // in OnElementChanged are detached from the grid.
            if (disposing)
            {
                if (circle != null)
                {
                    circle = null;
                }

                if (rectangle != null)
                {
                    rectangle = null;
                }

                this.Control.MouseLeftButtonUp -= OnPagerButtonMouseLeftButtonUp;
                this.Control.PreviewMouseLeftButtonUp -= OnPagerButtonPreviewMouseLeftButtonUp;
                this.Control.PreviewMouseLeftButtonDown -= OnPagerButtonPreviewMouseLeftButtonDown;
            }

            // The base dispose runs in both cases.
            base.Dispose(disposing);
        }

        #endregion

        #endregion
    }
}
