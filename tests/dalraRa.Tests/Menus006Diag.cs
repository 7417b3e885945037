using System;
using System.Windows.Forms;
using Host;
using Xunit;
using Xunit.Abstractions;

namespace dalraRa.Tests
{
    public class Menus006Diag
    {
        private readonly ITestOutputHelper m_out;
        public Menus006Diag(ITestOutputHelper o) { m_out = o; }

        [Fact]
        public void Dump()
        {
            HostSession session = HostSession.Start();
            session.CreateDockableWindows();
            MainWindow w = new MainWindow(session);
            w.Show();
            for (int i = 0; i < 20; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
            Dump(w, 0);
            w.Close();
        }

        private void Dump(Control c, int depth)
        {
            if (depth > 7) return;
            m_out.WriteLine(new string(' ', depth * 2) + c.GetType().Name + " '" + c.Name + "' vis=" + c.Visible + " h=" + c.IsHandleCreated + " b=" + c.Bounds + " n=" + c.Controls.Count);
            foreach (Control child in c.Controls) Dump(child, depth + 1);
        }
    }
}
