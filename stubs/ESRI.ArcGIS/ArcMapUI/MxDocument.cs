// Stand-in for the host GIS application's API (ArcMapUI): the application's map document, in memory. It starts with
// one empty map ("Layers", the focus map and the active view) and a page layout. The host raises the document
// events through the Raise* methods.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;

namespace ESRI.ArcGIS.ArcMapUI
{
    public class MxDocument : IDocument, IMxDocument, IDocumentDirty2, IDocumentEvents_Event
    {
        private readonly AppRef m_application;
        private readonly AcceleratorTable m_accelerators = new AcceleratorTable();
        private readonly ContentsView m_contentsView = new ContentsView();
        private Maps m_maps;
        private IMap m_focusMap;
        private IActiveView m_activeView;
        private IPageLayout m_pageLayout;
        private bool m_dirty;

        public MxDocument(AppRef application)
        {
            m_application = application;
            ResetContents();
        }

        /// <summary>Empties the document: one new empty map, a new page layout, clean.</summary>
        public void ResetContents()
        {
            m_maps = new Maps();
            MapClass map = new MapClass();
            map.Name = "Layers";
            m_maps.Add(map);
            m_focusMap = map;
            m_activeView = map;
            m_pageLayout = new PageLayoutClass();
            SelectedLayer = null;
            SelectedItem = null;
            ContextItem = null;
            m_dirty = false;
        }

        #region IDocument

        public string Title { get; set; }

        public IApplication Parent
        {
            get { return m_application; }
        }

        public ICommandBars CommandBars
        {
            get { return m_application.CommandBars; }
        }

        public IAcceleratorTable Accelerators
        {
            get { return m_accelerators; }
        }

        #endregion

        #region IMxDocument

        /// <summary>Setting a map that the document lacks adds it to the maps.</summary>
        public IMap FocusMap
        {
            get { return m_focusMap; }
            set
            {
                if (value == null || value == m_focusMap)
                    return;
                if (!Contains(value))
                {
                    m_maps.Add(value);
                    RaiseMapsChanged();
                }
                bool mapIsActive = m_activeView == m_focusMap;
                m_focusMap = value;
                if (mapIsActive)
                    ActiveView = value as IActiveView;
            }
        }

        private bool Contains(IMap map)
        {
            for (int i = 0; i < m_maps.Count; i++)
                if (m_maps[i] == map)
                    return true;
            return false;
        }

        public IMaps Maps
        {
            get { return m_maps; }
        }

        /// <summary>The focus map (data view) or the page layout (layout view).</summary>
        public IActiveView ActiveView
        {
            get { return m_activeView; }
            set
            {
                if (value == null || value == m_activeView)
                    return;
                m_activeView = value;
                if (ActiveViewChanged != null)
                    ActiveViewChanged();
            }
        }

        public IActiveView ActivatedView
        {
            get { return m_activeView; }
        }

        public IPageLayout PageLayout
        {
            get { return m_pageLayout; }
        }

        public IContentsView CurrentContentsView
        {
            get { return m_contentsView; }
        }

        /// <summary>One contents view: the table of contents.</summary>
        public int ContentsViewCount
        {
            get { return 1; }
        }

        public IContentsView get_ContentsView(int index)
        {
            if (index != 0)
                throw new System.ArgumentOutOfRangeException("index");
            return m_contentsView;
        }

        /// <summary>The layer selected in the table of contents (the host sets it).</summary>
        public ILayer SelectedLayer { get; set; }

        public object SelectedItem { get; set; }

        /// <summary>What the context menu was opened on (the host sets it before showing a context menu).</summary>
        public object ContextItem { get; set; }

        public bool DelayUpdateContents { get; set; }

        /// <summary>Refreshes the table of contents unless updates are delayed.</summary>
        public void UpdateContents()
        {
            if (!DelayUpdateContents)
                m_contentsView.Refresh(null);
        }

        public void AddLayer(ILayer layer)
        {
            m_focusMap.AddLayer(layer);
            SetDirty();
            UpdateContents();
        }

        #endregion

        #region IDocumentDirty2

        public bool IsDirty()
        {
            return m_dirty;
        }

        public void SetDirty()
        {
            m_dirty = true;
        }

        public void SetClean()
        {
            m_dirty = false;
        }

        #endregion

        #region Document events

        public event IDocumentEvents_NewDocumentEventHandler NewDocument;
        public event IDocumentEvents_OpenDocumentEventHandler OpenDocument;
        public event IDocumentEvents_CloseDocumentEventHandler CloseDocument;
        public event IDocumentEvents_BeforeCloseDocumentEventHandler BeforeCloseDocument;
        public event IDocumentEvents_ActiveViewChangedEventHandler ActiveViewChanged;
        public event IDocumentEvents_MapsChangedEventHandler MapsChanged;

        public void RaiseNewDocument()
        {
            if (NewDocument != null)
                NewDocument();
        }

        public void RaiseOpenDocument()
        {
            if (OpenDocument != null)
                OpenDocument();
        }

        /// <summary>Asks the handlers first: false when one of them refuses to close (then CloseDocument is not raised).</summary>
        public bool RaiseCloseDocument()
        {
            if (BeforeCloseDocument != null)
                foreach (IDocumentEvents_BeforeCloseDocumentEventHandler h in BeforeCloseDocument.GetInvocationList())
                    if (h())
                        return false;
            if (CloseDocument != null)
                CloseDocument();
            return true;
        }

        public void RaiseMapsChanged()
        {
            if (MapsChanged != null)
                MapsChanged();
        }

        #endregion

        /// <summary>The table of contents: Refresh tells the host (Refreshed) to redraw it.</summary>
        private class ContentsView : IContentsView
        {
            public string Name
            {
                get { return "Display"; }
            }

            public object SelectedItem { get; set; }

            public event System.EventHandler Refreshed;

            public void Refresh(object item)
            {
                if (Refreshed != null)
                    Refreshed(this, System.EventArgs.Empty);
            }
        }

        /// <summary>Raised when the table of contents should be redrawn.</summary>
        public event System.EventHandler ContentsRefreshed
        {
            add { m_contentsView.Refreshed += value; }
            remove { m_contentsView.Refreshed -= value; }
        }
    }
}
