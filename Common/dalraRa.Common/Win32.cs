using System;
using System.Drawing;
using System.Windows.Forms;

namespace dalraRa.Common
{
    /// <summary>
    /// The window functions the product uses, with the Win32 constants and results, carried out
    /// through Windows Forms on the windows of this process (so they work where user32 can't be
    /// called). A handle of another process's window is left alone.
    /// </summary>
    public static class Win32
    {
        public const int MB_OK = 0x0;
        public const int MB_YESNO = 0x4;
        public const int MB_ICONERROR = 0x10;
        public const int MB_ICONQUESTION = 0x20;
        public const int MB_ICONWARNING = 0x30;
        public const int MB_ICONINFORMATION = 0x40;
        public const int IDOK = 1;
        public const int IDCANCEL = 2;
        public const int IDYES = 6;
        public const int IDNO = 7;

        private const int GW_OWNER = 4;

        /// <summary>
        /// A window's placement: its show state (showCmd) and whether a minimized window comes
        /// back maximized (flags).
        /// </summary>
        public struct WINDOWPLACEMENT
        {
            public const int SW_SHOWNORMAL = 1;
            public const int SW_RESTORE = 9;
            public const int SW_SHOWMINIMIZED = 2;
            public const int SW_MAXIMIZE = 3;
            public const int WPF_RESTORETOMAXIMIZED = 2;

            public int length;
            public int flags;
            public int showCmd;

            public static WINDOWPLACEMENT Default
            {
                get { return new WINDOWPLACEMENT { length = 44, showCmd = SW_SHOWNORMAL }; }
            }
        }

        /// <summary>A message box owned by the window; returns IDOK, IDYES, IDNO, ...</summary>
        public static int MessageBox(IntPtr hWnd, string text, string caption, int type)
        {
            IWin32Window owner = hWnd == IntPtr.Zero ? null : new WindowObject(hWnd);
            return (int)System.Windows.Forms.MessageBox.Show(owner, text, caption, (MessageBoxButtons)(type & 0x0F), (MessageBoxIcon)(type & 0xF0));
        }

        /// <summary>The active form of this process, or zero.</summary>
        public static IntPtr GetActiveWindow()
        {
            Form form = Form.ActiveForm;
            return form == null ? IntPtr.Zero : form.Handle;
        }

        /// <summary>With GW_OWNER (4): the owner of a form of this process; zero otherwise.</summary>
        public static IntPtr GetWindow(IntPtr hWnd, int command)
        {
            Form form = Control.FromHandle(hWnd) as Form;
            if (command == GW_OWNER && form != null && form.Owner != null)
                return form.Owner.Handle;
            return IntPtr.Zero;
        }

        /// <summary>
        /// The window a message should be owned by: the last visible form owned by the window,
        /// else the window itself.
        /// </summary>
        public static int GetTopmostWindow(int hWnd)
        {
            Form form = Control.FromHandle(new IntPtr(hWnd)) as Form;
            if (form != null)
                for (int i = form.OwnedForms.Length - 1; i >= 0; i--)
                    if (form.OwnedForms[i].Visible)
                        return form.OwnedForms[i].Handle.ToInt32();
            return hWnd;
        }

        public static bool ShowWindow(IntPtr hWnd, int command)
        {
            Form form = Control.FromHandle(hWnd) as Form;
            if (form == null)
                return false;
            switch (command)
            {
                case 0:
                    form.Hide();
                    break;
                case WINDOWPLACEMENT.SW_MAXIMIZE:
                    form.WindowState = FormWindowState.Maximized;
                    form.Show();
                    break;
                case WINDOWPLACEMENT.SW_SHOWMINIMIZED:
                    form.WindowState = FormWindowState.Minimized;
                    break;
                default:
                    form.WindowState = FormWindowState.Normal;
                    form.Show();
                    break;
            }
            return true;
        }

        public static bool UpdateWindow(int hWnd)
        {
            Control control = Control.FromHandle(new IntPtr(hWnd));
            if (control == null)
                return false;
            control.Update();
            return true;
        }

        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            Form form = Control.FromHandle(hWnd) as Form;
            if (form == null)
                return false;
            form.Activate();
            return true;
        }

        public static bool GetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT placement)
        {
            Form form = Control.FromHandle(hWnd) as Form;
            if (form == null)
                return false;
            placement.showCmd = form.WindowState == FormWindowState.Minimized ? WINDOWPLACEMENT.SW_SHOWMINIMIZED
                : form.WindowState == FormWindowState.Maximized ? WINDOWPLACEMENT.SW_MAXIMIZE : WINDOWPLACEMENT.SW_SHOWNORMAL;
            placement.flags = 0;
            return true;
        }

        /// <summary>The screen's resolution in dots per inch (X, Y).</summary>
        public static Point GetSystemDpi()
        {
            try
            {
                using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                    return new Point((int)graphics.DpiX, (int)graphics.DpiY);
            }
            catch (Exception)
            {
                return new Point(96, 96);
            }
        }
    }
}
