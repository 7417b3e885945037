// Stand-in for the host GIS API: a view (map or page layout), its extent history and its events.
using System.Collections.Generic;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public interface IActiveView
    {
        IEnvelope Extent { get; set; }
        IEnvelope FullExtent { get; set; }
        IScreenDisplay ScreenDisplay { get; }
        IMap FocusMap { get; set; }
        IExtentStack ExtentStack { get; }
        IGraphicsContainer GraphicsContainer { get; }
        void Refresh();
        void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope);
        void ContentsChanged();
        bool IsActive();
        void Activate(int hWnd);
        void Deactivate();
    }

    public delegate void IActiveViewEvents_ItemAddedEventHandler(object Item);
    public delegate void IActiveViewEvents_ItemDeletedEventHandler(object Item);
    public delegate void IActiveViewEvents_ItemReorderedEventHandler(object Item, int toIndex);
    public delegate void IActiveViewEvents_ContentsChangedEventHandler();
    public delegate void IActiveViewEvents_ContentsClearedEventHandler();
    public delegate void IActiveViewEvents_SelectionChangedEventHandler();
    public delegate void IActiveViewEvents_SpatialReferenceChangedEventHandler();
    public delegate void IActiveViewEvents_FocusMapChangedEventHandler();
    public delegate void IActiveViewEvents_ViewRefreshedEventHandler(IActiveView view, esriViewDrawPhase phase, object data, IEnvelope envelope);
    public delegate void IActiveViewEvents_AfterDrawEventHandler(IDisplay display, esriViewDrawPhase phase);

    public interface IActiveViewEvents_Event
    {
        event IActiveViewEvents_ItemAddedEventHandler ItemAdded;
        event IActiveViewEvents_ItemDeletedEventHandler ItemDeleted;
        event IActiveViewEvents_ItemReorderedEventHandler ItemReordered;
        event IActiveViewEvents_ContentsChangedEventHandler ContentsChanged;
        event IActiveViewEvents_ContentsClearedEventHandler ContentsCleared;
        event IActiveViewEvents_SelectionChangedEventHandler SelectionChanged;
        event IActiveViewEvents_SpatialReferenceChangedEventHandler SpatialReferenceChanged;
        event IActiveViewEvents_FocusMapChangedEventHandler FocusMapChanged;
        event IActiveViewEvents_ViewRefreshedEventHandler ViewRefreshed;
        event IActiveViewEvents_AfterDrawEventHandler AfterDraw;
    }

    public interface IExtentStack
    {
        int Count { get; }
        bool CanUndo();
        bool CanRedo();
        void Do(IExtent extent);
        void Undo();
        void Redo();
        void Reset();
    }

    public interface IExtent
    {
    }

    public interface IExtentDefault : IExtent
    {
        IEnvelope Extent { get; }
    }

    /// <summary>The extent history of a view: Do() records the view's extent and moves to the given one.</summary>
    public class ExtentStack : IExtentStack
    {
        private readonly IActiveView m_view;
        private readonly List<IEnvelope> m_undo = new List<IEnvelope>();
        private readonly List<IEnvelope> m_redo = new List<IEnvelope>();

        public ExtentStack(IActiveView view)
        {
            m_view = view;
        }

        public int Count { get { return m_undo.Count + m_redo.Count; } }
        public bool CanUndo() { return m_undo.Count > 0; }
        public bool CanRedo() { return m_redo.Count > 0; }

        public void Do(IExtent extent)
        {
            IExtentDefault e = extent as IExtentDefault;
            IEnvelope env = e != null ? e.Extent : extent as IEnvelope;
            m_undo.Add(m_view.Extent);
            m_redo.Clear();
            if (env != null)
                m_view.Extent = env;
        }

        public void Undo()
        {
            if (m_undo.Count == 0)
                return;
            m_redo.Add(m_view.Extent);
            m_view.Extent = m_undo[m_undo.Count - 1];
            m_undo.RemoveAt(m_undo.Count - 1);
        }

        public void Redo()
        {
            if (m_redo.Count == 0)
                return;
            m_undo.Add(m_view.Extent);
            m_view.Extent = m_redo[m_redo.Count - 1];
            m_redo.RemoveAt(m_redo.Count - 1);
        }

        public void Reset()
        {
            m_undo.Clear();
            m_redo.Clear();
        }
    }
}
