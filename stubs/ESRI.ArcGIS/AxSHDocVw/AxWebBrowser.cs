// Stand-in for the system's ActiveX web browser (AxSHDocVw), which Mono can't host: a plain WinForms control that
// keeps the pages navigated to (BeforeNavigate2 may cancel a navigation), goes back and forth among them and
// shows the current address.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace AxSHDocVw
{
    public class DWebBrowserEvents2_BeforeNavigate2Event
    {
        public object uRL;
        public bool cancel;

        public DWebBrowserEvents2_BeforeNavigate2Event(object url)
        {
            uRL = url;
        }
    }

    public delegate void DWebBrowserEvents2_BeforeNavigate2EventHandler(object sender, DWebBrowserEvents2_BeforeNavigate2Event e);

    public class AxWebBrowser : Control, ISupportInitialize
    {
        private readonly List<string> m_history = new List<string>();
        private int m_current = -1;

        public event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;

        /// <summary>The ActiveX control's saved state; nothing to keep here.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AxHost.State OcxState { get; set; }

        /// <summary>The address shown.</summary>
        public string LocationURL
        {
            get { return m_current >= 0 ? m_history[m_current] : ""; }
        }

        /// <summary>
        /// The flags, target frame, post data and headers are ignored, and the address becomes
        /// current at once, unlike the ActiveX browser, which uses them and navigates
        /// asynchronously.
        /// </summary>
        public void Navigate(string url, ref object flags, ref object targetFrameName, ref object postData, ref object headers)
        {
            DWebBrowserEvents2_BeforeNavigate2Event e = new DWebBrowserEvents2_BeforeNavigate2Event(url);
            if (BeforeNavigate2 != null)
                BeforeNavigate2(this, e);
            if (e.cancel)
                return;
            m_history.RemoveRange(m_current + 1, m_history.Count - m_current - 1);
            m_history.Add(url);
            Show(m_history.Count - 1);
        }

        public void GoBack()
        {
            if (m_current <= 0)
                throw new InvalidOperationException("No page to go back to.");
            Show(m_current - 1);
        }

        public void GoForward()
        {
            if (m_current >= m_history.Count - 1)
                throw new InvalidOperationException("No page to go forward to.");
            Show(m_current + 1);
        }

        private void Show(int index)
        {
            m_current = index;
            Text = m_history[index];
            Invalidate();
        }

        /// <summary>
        /// Draws only the address text, where the ActiveX browser renders the page itself.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
