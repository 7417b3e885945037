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
        void Refresh();
        void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope);
    }

    public delegate void IActiveViewEvents_ItemAddedEventHandler(object Item);
    public delegate void IActiveViewEvents_ItemDeletedEventHandler(object Item);
    public delegate void IActiveViewEvents_SelectionChangedEventHandler();

    public interface IActiveViewEvents_Event
    {
        event IActiveViewEvents_ItemAddedEventHandler ItemAdded;
        event IActiveViewEvents_ItemDeletedEventHandler ItemDeleted;
        event IActiveViewEvents_SelectionChangedEventHandler SelectionChanged;
    }

    /// <summary>The extents a view has shown, oldest first; the current one is at the position that Undo/Redo move.</summary>
    public interface IExtentStack
    {
        int Count { get; }
        IEnvelope this[int index] { get; }
        bool CanUndo();
        bool CanRedo();
        void Do(IEnvelope extent);
        void Undo();
        void Redo();
        void Reset();
    }

    /// <summary>The extent history of a view: Do() drops the extents after the current one, adds the given one and shows it;
    /// Undo/Redo show the previous/next one.</summary>
    public class ExtentStack : IExtentStack
    {
        private readonly IActiveView m_view;
        private readonly List<IEnvelope> m_extents = new List<IEnvelope>();
        private int m_current = -1;

        public ExtentStack(IActiveView view)
        {
            m_view = view;
        }

        public int Count { get { return m_extents.Count; } }

        public IEnvelope this[int index] { get { return m_extents[index]; } }

        public bool CanUndo() { return m_current > 0; }
        public bool CanRedo() { return m_current < m_extents.Count - 1; }

        public void Do(IEnvelope extent)
        {
            if (extent == null)
                return;
            m_extents.RemoveRange(m_current + 1, m_extents.Count - m_current - 1);
            m_extents.Add(extent);
            m_current = m_extents.Count - 1;
            m_view.Extent = extent;
        }

        public void Undo()
        {
            if (!CanUndo())
                return;
            m_current--;
            m_view.Extent = m_extents[m_current];
        }

        public void Redo()
        {
            if (!CanRedo())
                return;
            m_current++;
            m_view.Extent = m_extents[m_current];
        }

        public void Reset()
        {
            m_extents.Clear();
            m_current = -1;
        }
    }
}
