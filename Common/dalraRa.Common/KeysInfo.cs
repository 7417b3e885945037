using System.Windows.Forms;

namespace dalraRa.Common
{
    /// <summary>
    /// The modifier keys held down now.
    /// </summary>
    public static class KeysInfo
    {
        public static bool IsCtrlPressed()
        {
            return (Control.ModifierKeys & Keys.Control) == Keys.Control;
        }

        public static bool IsShiftPressed()
        {
            return (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
        }
    }
}
