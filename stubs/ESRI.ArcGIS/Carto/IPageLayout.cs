// Stand-in for the host GIS API: the page layout view; it shows the document's focus map.
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public interface IPageLayout
    {
    }

    public class PageLayout : IPageLayout, IActiveView
    {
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
        /// <summary>
        /// Refresh and PartialRefresh draw nothing in this stub, unlike ArcObjects, which redraws
        /// the view.
        /// </summary>
        public void Refresh() { }
        public void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope) { }
    }

    public class PageLayoutClass : PageLayout
    {
    }
}
