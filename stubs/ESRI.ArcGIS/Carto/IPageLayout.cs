// Stand-in for the host GIS API: the page layout view; it shows the document's focus map.
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public interface IPageLayout
    {
        void ZoomToWhole();
    }

    public class PageLayout : IPageLayout, IActiveView, IGraphicsContainer
    {
        private readonly GraphicsContainer m_graphics = new GraphicsContainer();
        private readonly ScreenDisplay m_display = new ScreenDisplayClass();
        private readonly ExtentStack m_extentStack;

        public PageLayout()
        {
            m_extentStack = new ExtentStack(this);
            var page = new EnvelopeClass();
            page.PutCoords(0, 0, 8.5, 11);
            m_display.DisplayTransformation.VisibleBounds = page;
        }

        public IMap FocusMap { get; set; }
        public IEnvelope Extent { get { return m_display.DisplayTransformation.VisibleBounds; } set { m_display.DisplayTransformation.VisibleBounds = value; } }
        public IEnvelope FullExtent { get { return Extent; } set { } }
        public IScreenDisplay ScreenDisplay { get { return m_display; } }
        public IExtentStack ExtentStack { get { return m_extentStack; } }
        public IGraphicsContainer GraphicsContainer { get { return this; } }
        public void Refresh() { }
        public void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope) { }
        public void ContentsChanged() { }
        public bool IsActive() { return true; }
        public void Activate(int hWnd) { }
        public void Deactivate() { }
        public void ZoomToWhole() { }
        public void AddElement(IElement element, int zorder) { m_graphics.AddElement(element, zorder); }
        public void DeleteElement(IElement element) { m_graphics.DeleteElement(element); }
        public void DeleteAllElements() { m_graphics.DeleteAllElements(); }
        public IElement Next() { return m_graphics.Next(); }
        public void Reset() { m_graphics.Reset(); }
    }

    public class PageLayoutClass : PageLayout
    {
    }
}
