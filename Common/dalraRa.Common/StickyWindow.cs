using System;
using System.Drawing;
using System.Windows.Forms;

namespace dalraRa.Common
{
    /// <summary>
    /// Keeps a form beside its owner window: StickToRight places the form along the owner's right
    /// edge, and it follows when the owner (a form of this process) moves or changes size.
    /// </summary>
    public class StickyWindow
    {
        private readonly Form m_form;
        private readonly Control m_owner;

        public StickyWindow(Form form, IWin32Window owner)
        {
            m_form = form;
            m_owner = owner == null ? null : Control.FromHandle(owner.Handle);
        }

        public void StickToRight()
        {
            if (m_owner == null)
                return;
            Place();
            m_owner.Move += delegate { Place(); };
            m_owner.Resize += delegate { Place(); };
        }

        private void Place()
        {
            Rectangle owner = m_owner.RectangleToScreen(m_owner.ClientRectangle);
            m_form.StartPosition = FormStartPosition.Manual;
            m_form.Location = new Point(owner.Right, owner.Top);
            m_form.Height = Math.Max(m_form.MinimumSize.Height, owner.Height);
        }
    }
}
