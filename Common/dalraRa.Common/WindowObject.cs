using System;
using System.Windows.Forms;

namespace dalraRa.Common
{
    /// <summary>
    /// A window handle as an IWin32Window, to own dialogs.
    /// </summary>
    public class WindowObject : IWin32Window
    {
        private readonly IntPtr m_handle;

        public WindowObject(IntPtr handle)
        {
            m_handle = handle;
        }

        public WindowObject(int handle) : this(new IntPtr(handle))
        {
        }

        public IntPtr Handle
        {
            get { return m_handle; }
        }
    }
}
