// Stand-in for the host GIS application's API (Framework): the running object table, the list of the applications
// that run on this machine (here: those of this process).
namespace ESRI.ArcGIS.Framework
{
    public interface IAppROT
    {
        int Count { get; }
        IApplication this[int index] { get; }
    }

    public class AppROTClass : IAppROT
    {
        public int Count
        {
            get { return AppRef.Applications.Count; }
        }

        public IApplication this[int index]
        {
            get { return AppRef.Applications[index]; }
        }
    }
}
