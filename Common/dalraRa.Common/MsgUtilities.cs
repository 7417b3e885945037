using System;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Framework;

namespace dalraRa.Common
{
    /// <summary>
    /// Message boxes of the product, owned by the given window (or the application's main
    /// window). Flags combine a MessageBoxButtons and a MessageBoxIcon value, as in Win32
    /// MessageBox; the result is the DialogResult as an int.
    /// </summary>
    public static class MsgUtilities
    {
        public const string Caption = "BA";

        private static IWin32Window Owner(IntPtr hWnd)
        {
            return hWnd == IntPtr.Zero ? ArcGIS.Window : new WindowObject(hWnd);
        }

        private static IWin32Window Owner(IApplication application)
        {
            return application == null ? ArcGIS.Window : new WindowObject(new IntPtr(application.hWnd));
        }

        private static int Show(IWin32Window owner, string text, string caption, int flags)
        {
            MessageBoxButtons buttons = (MessageBoxButtons)(flags & 0x0F);
            MessageBoxIcon icon = (MessageBoxIcon)(flags & 0xF0);
            // No owner window (no application, or one without a window): the box has no owner.
            if (owner == null || owner.Handle == IntPtr.Zero)
                return (int)MessageBox.Show(text, caption, buttons, icon);
            return (int)MessageBox.Show(owner, text, caption, buttons, icon);
        }

        public static void ShowMessage(string text)
        {
            Show(ArcGIS.Window, text, Caption, (int)MessageBoxIcon.Information);
        }

        public static int ShowMessage(IApplication application, string text, int flags)
        {
            return Show(Owner(application), text, Caption, flags);
        }

        public static int ShowMessage(IApplication application, string text, MessageBoxIcon icon)
        {
            return Show(Owner(application), text, Caption, (int)icon);
        }

        /// <summary>
        /// The same with the icon of another kind of enumeration whose numbers are the message box
        /// flags (WPF's MessageBoxImage). Typed Enum so that no WPF type is in the signature: under
        /// Mono, resolving any ShowMessage call would otherwise load WPF.
        /// </summary>
        public static int ShowMessage(IApplication application, string text, Enum icon)
        {
            return Show(Owner(application), text, Caption, Convert.ToInt32(icon));
        }

        public static int ShowMessage(IntPtr hWnd, string text, MessageBoxIcon icon)
        {
            return Show(Owner(hWnd), text, Caption, (int)icon);
        }

        public static int ShowMessage(IntPtr hWnd, string text, string caption, int flags)
        {
            return Show(Owner(hWnd), text, caption, flags);
        }

        public static void ShowErrorMessage(IApplication application, string text)
        {
            Show(Owner(application), text, Caption, (int)MessageBoxIcon.Error);
        }

        public static void ShowErrorMessage(IntPtr hWnd, string text)
        {
            Show(Owner(hWnd), text, Caption, (int)MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows an error: a user information exception with its message as a warning, any other
        /// with its message and the messages of its inner exceptions.
        /// </summary>
        public static void ShowErrorDlg(Exception exception)
        {
            ShowErrorDlg(IntPtr.Zero, exception);
        }

        public static void ShowErrorDlg(int hWnd, Exception exception)
        {
            ShowErrorDlg(new IntPtr(hWnd), exception);
        }

        public static void ShowErrorDlg(IntPtr hWnd, Exception exception)
        {
            if (exception is BAUserInfoException)
            {
                ShowUserInfoExceptionMessage(hWnd, (BAUserInfoException)exception);
                return;
            }
            Show(Owner(hWnd), UtilitiesDesktop.GetErrorMessage(exception), Caption, (int)MessageBoxIcon.Error);
        }

        public static void ShowUserInfoExceptionMessage(IntPtr hWnd, BAUserInfoException exception)
        {
            Show(Owner(hWnd), exception.Message, Caption, (int)MessageBoxIcon.Warning);
        }

        /// <summary>
        /// A message too long for a message box: a header line above a scrollable text.
        /// </summary>
        public static DialogResult ShowLargeMessage(string text, string caption, string header)
        {
            return ShowLargeMessage(text, caption, header, MessageBoxButtons.OK);
        }

        public static DialogResult ShowLargeMessage(string text, string caption, string header, MessageBoxButtons buttons)
        {
            using (Form form = new Form())
            {
                form.Text = caption;
                form.StartPosition = FormStartPosition.CenterParent;
                form.Size = new Size(520, 400);
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;

                Label headerLabel = new Label { Text = header, Dock = DockStyle.Top, AutoSize = false, Height = 40, Padding = new Padding(6) };
                TextBox textBox = new TextBox { Text = text, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, WordWrap = false };
                FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };

                if (buttons == MessageBoxButtons.YesNo)
                {
                    buttonPanel.Controls.Add(new Button { Text = "No", DialogResult = DialogResult.No });
                    buttonPanel.Controls.Add(new Button { Text = "Yes", DialogResult = DialogResult.Yes });
                }
                else if (buttons == MessageBoxButtons.OKCancel)
                {
                    buttonPanel.Controls.Add(new Button { Text = "Cancel", DialogResult = DialogResult.Cancel });
                    buttonPanel.Controls.Add(new Button { Text = "OK", DialogResult = DialogResult.OK });
                }
                else
                {
                    buttonPanel.Controls.Add(new Button { Text = "OK", DialogResult = DialogResult.OK });
                }

                form.Controls.Add(textBox);
                form.Controls.Add(headerLabel);
                form.Controls.Add(buttonPanel);
                return form.ShowDialog(ArcGIS.Window);
            }
        }
    }
}
