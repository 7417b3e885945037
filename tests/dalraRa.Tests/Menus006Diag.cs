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
        public void DumpTree()
        {
            HostSession session = HostSession.Start();
            session.CreateDockableWindows();
            foreach (ESRI.ArcGIS.Framework.DockableWindow dw in session.Application.DockableWindows)
            {
                Control dc = dw.Definition as Control;
                if (dc != null) { m_out.WriteLine("BEFORE"); Dump(dc, 0); }
            }
            MainWindow w = new MainWindow(session);
            w.Show();
            for (int i = 0; i < 20; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
            Dump(w, 0);
            w.Close();
        }

        private static object XVis(Control c)
        {
            if (!c.IsHandleCreated) return "-";
            Type t = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI");
            var m = t.GetMethod("IsVisible", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
            return m.Invoke(null, new object[] { c.Handle });
        }

        private void Dump(Control c, int depth)
        {
            if (depth > 7) return;
            m_out.WriteLine(new string(' ', depth * 2) + c.GetType().Name + " '" + c.Name + "' vis=" + c.Visible + " h=" + c.IsHandleCreated + " b=" + c.Bounds + " n=" + c.Controls.Count + " xvis=" + XVis(c) + " bc=" + c.BackColor.Name);
            foreach (Control child in c.Controls) Dump(child, depth + 1);
        }
    }
}
