using System;
using System.Windows.Forms;

namespace dalraRa.Common
{
    /// <summary>
    /// Shows the wait cursor until disposed (use it in a using block).
    /// </summary>
    public class WaitCursor : IDisposable
    {
        private readonly Cursor m_previous;

        public WaitCursor()
        {
            m_previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = m_previous;
        }
    }
}
