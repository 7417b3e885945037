// Stand-in for the host GIS application's API (ArcMapUI): the application's table window, which shows a table's rows.
// The host shows the windows of TableWindow.Opened.
using System;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.ArcMapUI
{
    public interface ITableWindow
    {
        IApplication Application { get; set; }
        ITable Table { get; set; }
        bool IsVisible { get; }
        void Show(bool show);
    }

    public class TableWindow : ITableWindow
    {
        /// <summary>Raised when a table window is shown (the host opens a view of its Table).</summary>
        public static event Action<TableWindow> Opened;

        public IApplication Application { get; set; }
        public ITable Table { get; set; }
        public bool IsVisible { get; private set; }

        public void Show(bool show)
        {
            bool wasVisible = IsVisible;
            IsVisible = show;
            if (show && !wasVisible && Opened != null)
                Opened(this);
        }
    }

    public class TableWindowClass : TableWindow
    {
    }
}
