// Stand-in for the host GIS application's API (Framework): dockable windows. An extension defines one
// (IDockableWindowDef, a control); the host registers it with the application (RegisterDockableWindow) and shows it
// when the window's VisibleChanged says so.
using System;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Framework
{
    public interface IDockableWindowDef
    {
        string Caption { get; }
        int ChildHWND { get; }
        string Name { get; }
        object UserData { get; }
        void OnCreate(object hook);
        void OnDestroy();
    }

    public interface IDockableWindowImageDef
    {
        int Bitmap { get; }
    }

    public interface IDockableWindowInitialPlacement
    {
        esriDockFlags DockPosition { get; }
        int Height { get; }
        int Width { get; }
        UID Neighbor { get; }
    }

    public interface IDockableWindow
    {
        string Caption { get; set; }
        UID ID { get; }
        string Name { get; }
        object UserData { get; }
        bool IsVisible();
        void Show(bool show);
        void Dock(esriDockFlags dockFlags);
    }

    public interface IDockableWindowManager
    {
        IDockableWindow GetDockableWindow(UID identifier);
    }

    public interface IWindowPosition
    {
        int Left { get; set; }
        int Top { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        esriWindowState State { get; set; }
    }

    /// <summary>The application's side of a dockable window: its definition, where it sits and whether it shows.</summary>
    public class DockableWindow : IDockableWindow, IWindowPosition
    {
        private bool m_visible;
        private string m_caption;

        public DockableWindow(UID id, IDockableWindowDef definition)
        {
            ID = id;
            Definition = definition;
            // Only the size and dock position of the initial placement are used here; Neighbor,
            // which the application uses to place the window beside another window, is ignored.
            IDockableWindowInitialPlacement placement = definition as IDockableWindowInitialPlacement;
            if (placement != null)
            {
                Width = placement.Width;
                Height = placement.Height;
                DockFlags = placement.DockPosition;
            }
        }

        public IDockableWindowDef Definition { get; private set; }

        /// <summary>Raised when Show or Dock changes whether the window shows (the host shows or hides it).</summary>
        public event EventHandler VisibleChanged;

        public UID ID { get; private set; }

        public string Caption
        {
            get { return m_caption ?? Definition.Caption; }
            set { m_caption = value; }
        }

        public string Name
        {
            get { return Definition.Name; }
        }

        public object UserData
        {
            get { return Definition.UserData; }
        }

        public esriDockFlags DockFlags { get; private set; }

        public bool IsVisible()
        {
            return m_visible;
        }

        public void Show(bool show)
        {
            if (show == m_visible)
                return;
            m_visible = show;
            if (VisibleChanged != null)
                VisibleChanged(this, EventArgs.Empty);
        }

        public void Dock(esriDockFlags dockFlags)
        {
            if ((dockFlags & esriDockFlags.esriDockHide) != 0)
                Show(false);
            else
            {
                if ((dockFlags & ~esriDockFlags.esriDockShow) != 0)
                    DockFlags = dockFlags & ~esriDockFlags.esriDockShow;
                if (dockFlags != esriDockFlags.esriDockNoChange)
                    Show(true);
            }
        }

        /// <summary>
        /// In this stub these only store values; in the application, setting them moves or resizes
        /// the window itself.
        /// </summary>
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public esriWindowState State { get; set; }
    }
}
