using System;
using System.Windows;
using ESRI.ArcGIS.Framework;

namespace dalraRa.Common
{
    /// <summary>
    /// Base of toolbar commands that show a WPF control in the toolbar instead of a button. The
    /// control and the icon are made once, on first use.
    /// </summary>
    public abstract class BaseWpfCommand : ESRI.ArcGIS.ADF.BaseClasses.BaseCommand
    {
        protected IApplication m_App;

        private UIElement m_control;

        protected BaseWpfCommand()
        {
            m_category = "Business Analyst";
        }

        /// <summary>Creates the control the toolbar shows.</summary>
        protected abstract UIElement CreateControl();

        /// <summary>Creates the icon (a bitmap handle) of the command in menus.</summary>
        protected abstract IntPtr CreateIcon();

        public UIElement Control
        {
            get
            {
                if (m_control == null)
                    m_control = CreateControl();
                return m_control;
            }
        }

        /// <summary>The bitmap handle, or 0 when it doesn't fit in an int (see BaseCommand.HandleToInt).</summary>
        public override int Bitmap
        {
            get { return BaseCommand.HandleToInt(m_bitmap); }
        }

        public override void OnCreate(object hook)
        {
            m_App = hook as IApplication;
            if (m_bitmap == IntPtr.Zero)
                m_bitmap = CreateIcon();
        }

        public override bool Enabled
        {
            get { return UtilitiesDesktop.IsBAExtensionEnabled(m_App); }
        }
    }
}
