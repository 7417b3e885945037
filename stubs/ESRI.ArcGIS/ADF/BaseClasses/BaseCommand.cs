// Stand-in for the host GIS application's API (ADF.BaseClasses): the base class of commands. A command sets the
// protected fields in its constructor; the application reads them through ICommand.
using System;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.ADF.BaseClasses
{
    public abstract class BaseCommand : ICommand
    {
        protected string m_caption;
        protected string m_category;
        protected string m_message;
        protected string m_name;
        protected string m_tooltip;
        protected string m_helpFile;
        protected int m_helpContextID;
        /// <summary>The bitmap handle (GetHbitmap()) of the small image, IntPtr.Zero for none.</summary>
        protected IntPtr m_bitmap;
        protected IntPtr m_largeBitmap;
        protected bool m_enabled = true;
        protected bool m_checked;

        protected BaseCommand()
        {
        }

        /// <summary>The small image's handle; 0 when there is none or the handle doesn't fit in an int (a 64-bit
        /// pointer under Mono, which a cut value would turn into a bad handle).</summary>
        public virtual int Bitmap
        {
            get
            {
                long handle = m_bitmap.ToInt64();
                return handle > int.MaxValue || handle < int.MinValue ? 0 : (int)handle;
            }
        }

        public virtual string Caption
        {
            get { return m_caption; }
        }

        public virtual string Category
        {
            get { return m_category; }
        }

        public virtual bool Checked
        {
            get { return m_checked; }
        }

        public virtual bool Enabled
        {
            get { return m_enabled; }
        }

        public virtual int HelpContextID
        {
            get { return m_helpContextID; }
        }

        public virtual string HelpFile
        {
            get { return m_helpFile; }
        }

        public virtual string Message
        {
            get { return m_message; }
        }

        public virtual string Name
        {
            get { return m_name; }
        }

        public virtual string Tooltip
        {
            get { return m_tooltip; }
        }

        public abstract void OnCreate(object hook);

        public virtual void OnClick()
        {
        }
    }
}
