// Stand-in for the host GIS application's start dialog (ProgID Map.Start): a small modal window where the user types
// or browses to a document's path, with OK and Cancel. FilePath is that path after OK, empty after Cancel.
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ESRI.ArcGIS.ArcMapUI
{
    [ProgId("Map.Start")]
    public class StartupDialogClass : IStartupDialog
    {
        public string FilePath { get; private set; } = "";

        public bool DoModal(int hWnd)
        {
            using (Form form = new Form { Text = "Start", FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ClientSize = new System.Drawing.Size(420, 90), StartPosition = FormStartPosition.CenterParent })
            {
                Label label = new Label { Text = "Open a document:", Location = new System.Drawing.Point(10, 10), AutoSize = true };
                TextBox path = new TextBox { Name = "txtPath", Location = new System.Drawing.Point(10, 30), Width = 310 };
                Button browse = new Button { Text = "Browse...", Location = new System.Drawing.Point(330, 28), Width = 80 };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(250, 60), Width = 75 };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(335, 60), Width = 75 };
                browse.Click += delegate
                {
                    using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Documents (*.mxd)|*.mxd|All files (*.*)|*.*" })
                    {
                        if (dialog.ShowDialog(form) == DialogResult.OK)
                            path.Text = dialog.FileName;
                    }
                };
                form.Controls.AddRange(new Control[] { label, path, browse, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                bool chosen = form.ShowDialog(Control.FromHandle(new System.IntPtr(hWnd))) == DialogResult.OK;
                FilePath = chosen ? path.Text : "";
                return chosen;
            }
        }
    }
}
