// Stand-in for the report designer (BAReportEditor.exe), a program of its own that the extension starts: a window that
// opens the report file it is handed (its first argument) as text, or shows an empty designer.
using System;
using System.IO;
using System.Windows.Forms;

namespace BAReportEditor
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Form form = new Form { Text = "Report Designer", Width = 640, Height = 480 };
            TextBox report = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };
            if (args.Length > 0)
            {
                form.Text += " - " + Path.GetFileName(args[0]);
                if (File.Exists(args[0]))
                    report.Text = File.ReadAllText(args[0]);
            }
            form.Controls.Add(report);
            Application.Run(form);
        }
    }
}
