// Stand-in for the host GIS API: the display of a view; it holds the transformation and draws nothing.
namespace ESRI.ArcGIS.Display
{
    public interface IDisplay
    {
        IDisplayTransformation DisplayTransformation { get; set; }
        int hDC { get; }
    }

    public interface IScreenDisplay : IDisplay
    {
        int hWnd { get; }
        bool SuppressEvents { get; set; }
        void Invalidate(ESRI.ArcGIS.Geometry.IEnvelope rect, bool erase, short cacheIndex);
        void UpdateWindow();
    }

    public class ScreenDisplay : IScreenDisplay
    {
        public ScreenDisplay()
        {
            DisplayTransformation = new DisplayTransformationClass();
        }

        public IDisplayTransformation DisplayTransformation { get; set; }
        public int hDC { get { return 0; } }
        public int hWnd { get { return 0; } }

        public bool SuppressEvents
        {
            get { return DisplayTransformation.SuppressEvents; }
            set { DisplayTransformation.SuppressEvents = value; }
        }

        public void Invalidate(ESRI.ArcGIS.Geometry.IEnvelope rect, bool erase, short cacheIndex)
        {
        }

        public void UpdateWindow()
        {
        }
    }

    public class ScreenDisplayClass : ScreenDisplay
    {
    }
}
