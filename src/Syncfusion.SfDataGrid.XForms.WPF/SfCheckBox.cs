using System.Windows;
using System.Windows.Controls;

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Represents the SfCheckbox control.
    /// </summary>
    public class SfCheckBox : CheckBox
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SfCheckBox"></see> class.
        /// </summary>
        public SfCheckBox()
        {
            // These are local values overriding the registered 0.0 defaults, so in WPF precedence
            // they outrank style setters and stay until set again locally or by a binding.
            this.BorderWidth = 1;
            this.ControlSize = 8;
        }

        /// <summary>
        /// Gets the border width used when rendering the check box.
        /// </summary>
        internal double BorderWidth
        {
            // The cast relies on the registration using typeof(double) with a double default of
            // 0.0; an integer default such as 0 would make Register throw.
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        /// <summary>
        /// Gets the size of the check box.
        /// </summary>
        internal double ControlSize
        {
            get { return (double)GetValue(ControlSizeProperty); }
            set { SetValue(ControlSizeProperty, value); }
        }

        /// <summary>
        /// Dependency property for BorderWidth.
        /// </summary>
        internal static readonly DependencyProperty BorderWidthProperty =
            DependencyProperty.Register("BorderWidth", typeof(double), typeof(SfCheckBox), new PropertyMetadata(0.0));

        /// <summary>
        /// Dependency property for ControlSize.
        /// </summary>
        internal static readonly DependencyProperty ControlSizeProperty =
            DependencyProperty.Register("ControlSize", typeof(double), typeof(SfCheckBox), new PropertyMetadata(0.0));
    }
}
