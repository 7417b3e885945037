// Stand-in for the host GIS application's API (ArcMapUI): the map document (its maps, the focus map, the active view,
// the page layout, the table of contents) and its events.
using ESRI.ArcGIS.Carto;

namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IMxDocument
    {
        IMap FocusMap { get; set; }
        IMaps Maps { get; }
        IActiveView ActiveView { get; set; }
        IActiveView ActivatedView { get; }
        IPageLayout PageLayout { get; }
        IContentsView CurrentContentsView { get; }
        int ContentsViewCount { get; }
        IContentsView get_ContentsView(int index);
        ILayer SelectedLayer { get; }
        object SelectedItem { get; }
        object ContextItem { get; }
        bool DelayUpdateContents { get; set; }
        void UpdateContents();
        void AddLayer(ILayer layer);
    }

    /// <summary>The table of contents.</summary>
    public interface IContentsView
    {
        string Name { get; }
        object SelectedItem { get; set; }
        void Refresh(object item);
    }

    public delegate void IDocumentEvents_NewDocumentEventHandler();
    public delegate void IDocumentEvents_OpenDocumentEventHandler();
    public delegate void IDocumentEvents_CloseDocumentEventHandler();
    public delegate bool IDocumentEvents_BeforeCloseDocumentEventHandler();
    public delegate void IDocumentEvents_ActiveViewChangedEventHandler();
    public delegate void IDocumentEvents_MapsChangedEventHandler();

    public interface IDocumentEvents_Event
    {
        event IDocumentEvents_NewDocumentEventHandler NewDocument;
        event IDocumentEvents_OpenDocumentEventHandler OpenDocument;
        event IDocumentEvents_CloseDocumentEventHandler CloseDocument;
        event IDocumentEvents_BeforeCloseDocumentEventHandler BeforeCloseDocument;
        event IDocumentEvents_ActiveViewChangedEventHandler ActiveViewChanged;
        event IDocumentEvents_MapsChangedEventHandler MapsChanged;
    }
}
