using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// A layout whose first child <see cref="WPFBorderViewRenderer"/> shows inside a WPF border.
    /// </summary>
    public class WPFBorderView : StackLayout
    {
    }
}
