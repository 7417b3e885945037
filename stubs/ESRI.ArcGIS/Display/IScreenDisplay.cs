// Stand-in for the host GIS API: the display of a view; it holds the transformation and draws nothing.
namespace ESRI.ArcGIS.Display
{
    public interface IDisplay
    {
        IDisplayTransformation DisplayTransformation { get; set; }
    }

    public interface IScreenDisplay : IDisplay
    {
        bool SuppressEvents { get; set; }
    }

    public class ScreenDisplay : IScreenDisplay
    {
        public ScreenDisplay()
        {
            DisplayTransformation = new DisplayTransformationClass();
        }

        public IDisplayTransformation DisplayTransformation { get; set; }

        public bool SuppressEvents
        {
            get { return DisplayTransformation.SuppressEvents; }
            set { DisplayTransformation.SuppressEvents = value; }
        }
    }

    public class ScreenDisplayClass : ScreenDisplay
    {
    }
}
