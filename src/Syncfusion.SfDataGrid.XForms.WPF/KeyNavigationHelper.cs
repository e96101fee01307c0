using System.Windows.Input;
using Syncfusion.SfDataGrid.XForms;

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Provides helper methods that read the state of the modifier keys.
    /// </summary>
    internal static class KeyNavigationHelper
    {
        #region Methods

        #region Internal Methods

        /// <summary>
        /// Method which checks whether shift key is pressed or not.
        /// </summary>
        internal static void CheckShiftKeyPressed(SfDataGrid dataGrid)
        {
            // Either physical Shift key counts. The flag is also cleared when neither key is down,
            // so it always matches the keyboard at the moment of the call.
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                dataGrid.SelectionController.ShiftKeyPressed = true;
            }
            else
            {
                dataGrid.SelectionController.ShiftKeyPressed = false;
            }
        }

        /// <summary>
        /// Method which checks whether control key is pressed or not.
        /// </summary>
        internal static void CheckControlKeyPressed(SfDataGrid dataGrid)
        {
            // On WPF, either Ctrl key is what sets the command-key flag.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                dataGrid.SelectionController.CommandKeyPressed = true;
            }
            else
            {
                dataGrid.SelectionController.CommandKeyPressed = false;
            }
        }

        #endregion

        #endregion
    }
}
