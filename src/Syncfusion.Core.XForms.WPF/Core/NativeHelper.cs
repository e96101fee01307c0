/*
 * Converts Xamarin.Forms colors and font attributes into their WPF equivalents, and strips the
 * default template parts from a WPF TextBox so that only its text area stays visible.
 * RemoveTextBoxDefaultStyle reads the TextBox's visual children, so it finds nothing and returns
 * false until the control's template has been applied.
 */
using System.Windows.Controls;
using System.Windows.Media;
using Xamarin.Forms;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;

namespace Syncfusion.XForms.WPF.Core
{
    internal static class NativeHelper
    {
        internal static SolidColorBrush ToNativeColor(this Xamarin.Forms.Color color)
        {
            // Each Xamarin.Forms channel lies in 0 to 1 and is scaled to a byte, with the cast
            // truncating. For example, 0.5 × 255 = 127.5 becomes 127.
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)(color.A * 255), (byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255)));
        }

        internal static System.Windows.FontStyle ConvertToNativeStyle(this FontAttributes fontAttributes, float fontSize = 0)
        {
            // Italic alone maps to Italic. Italic combined with another flag, such as Bold|Italic,
            // still has the flag but is not equal to Italic, so it maps to Oblique. Any value
            // without Italic maps to Normal.
            if (!fontAttributes.HasFlag(FontAttributes.Italic))
                return System.Windows.FontStyles.Normal;
            else if (fontAttributes == FontAttributes.Italic)
                return System.Windows.FontStyles.Italic;
            else
                return System.Windows.FontStyles.Oblique;
        }

        #region SfMaskedEdit helper methods

        /// <summary>
        /// Returns true once it has found and processed a Grid or Border child, even if none of the
        /// named parts exist inside it. Returns false if there is no such child.
        /// </summary>
        internal static bool RemoveTextBoxDefaultStyle( ref System.Windows.Controls.TextBox nativeTextBox, bool isEntry = false)
        {
            // Used as the minimum height both for the buttons taken out of the template and for
            // the TextBox itself.
            int defaultHeight = 18;
            int count = VisualTreeHelper.GetChildrenCount(nativeTextBox);

            // Only direct visual children are checked. The method returns on the first Grid or
            // Border it finds, so only one template root is changed.
            for (int j = 0; j < count; j++)
            {
                System.Windows.FrameworkElement border = null;
                var childElement = VisualTreeHelper.GetChild(nativeTextBox, j);
                if (childElement is System.Windows.Controls.Grid)
                {
                    border = childElement as System.Windows.Controls.Grid;
                }
                else if (childElement is System.Windows.Controls.Border)
                {
                    border = childElement as System.Windows.Controls.Border;
                }

                if (border != null)
                {
                    // Each named part is looked up separately. A name that is missing gives null
                    // and that part is left alone.
                    System.Windows.Controls.Button DropDown = border.FindName("PART_DropDownButton") as System.Windows.Controls.Button;
                    System.Windows.Controls.Grid DropDownGrid = border.FindName("DropDownGrid") as System.Windows.Controls.Grid;
                    System.Windows.Controls.Button DeleteButton = border.FindName("DeleteButton") as System.Windows.Controls.Button;

                    // The delete button is removed only when there is no drop-down button or
                    // drop-down grid and the caller is not an entry.
                    if (DeleteButton != null && DropDown == null && DropDownGrid == null && !isEntry)
                    {
                        // The button is hidden and given a fixed minimum height before it is
                        // detached. Detaching only happens when its parent is a Panel.
                        DeleteButton.Visibility = System.Windows.Visibility.Hidden;
                        DeleteButton.Style = null;
                        DeleteButton.MinHeight = defaultHeight;
                        (DeleteButton.Parent as System.Windows.Controls.Panel)?.Children.Remove(DeleteButton);
                    }
                    if (DropDown != null)
                    {
                        DropDown.Visibility = System.Windows.Visibility.Hidden;
                        DropDown.Style = null;
                        DropDown.MinHeight = defaultHeight;
                        (DropDown.Parent as System.Windows.Controls.Panel)?.Children.Remove(DropDown);
                    }
                    // The template's border and background layers are hidden and their margins and
                    // padding cleared, so they take no space around the text.
                    System.Windows.Controls.Border BorderElement = border.FindName("BorderElement") as System.Windows.Controls.Border;
                    if (BorderElement != null)
                    {
                        BorderElement.Margin = new System.Windows.Thickness(0);
                        BorderElement.Padding = new System.Windows.Thickness(0);
                        BorderElement.Visibility = System.Windows.Visibility.Hidden;
                    }

                    System.Windows.Controls.Border BackgroundElement = border.FindName("BackgroundElement") as System.Windows.Controls.Border;
                    if (BackgroundElement != null)
                    {
                        BackgroundElement.Margin = new System.Windows.Thickness(0);
                        BackgroundElement.Padding = new System.Windows.Thickness(0);
                        BackgroundElement.Visibility = System.Windows.Visibility.Hidden;
                    }

                    System.Windows.Controls.ContentPresenter HeaderContentPresenter = border.FindName("HeaderContentPresenter") as System.Windows.Controls.ContentPresenter;
                    if (HeaderContentPresenter != null)
                    {
                        HeaderContentPresenter.Margin = new System.Windows.Thickness(0);
                        HeaderContentPresenter.Visibility = System.Windows.Visibility.Hidden;
                    }

                    ScrollViewer ContentElement = border.FindName("ContentElement") as ScrollViewer;
                    if (ContentElement != null)
                    {
                        ContentElement.Margin = new System.Windows.Thickness(0);
                        ContentElement.Padding = new System.Windows.Thickness(0);
                    }

                    // The same variable is reused for the content host. Only the margin of the
                    // host's content is cleared here.
                    ContentElement = border.FindName("PART_ContentHost") as ScrollViewer;
                    if (ContentElement != null)
                    {
                        System.Windows.FrameworkElement PART_ContentHost = ContentElement.Content as System.Windows.FrameworkElement;
                        if (PART_ContentHost != null)
                        {
                            PART_ContentHost.Margin = new System.Windows.Thickness(0);
                        }
                    }

                    // The TextBox's minimum height is lowered to the same 18 as the removed
                    // buttons.
                    nativeTextBox.MinHeight = defaultHeight;
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
