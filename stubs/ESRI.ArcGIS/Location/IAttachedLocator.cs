// Stand-in for the host GIS application's API (Location): a locator attached to the feature class it geocoded.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Location
{
    public interface IAttachedLocator
    {
        ILocator Locator { get; }
        object InputTable { get; }
        string InputFieldNamesList { get; }
        string InputJoinFieldName { get; }
        object OutputTable { get; }
        string OutputFieldNamesList { get; }
        string OutputJoinFieldName { get; }
    }

    public class AttachedLocator : IAttachedLocator
    {
        public ILocator Locator { get; set; }
        public object InputTable { get; set; }
        public string InputFieldNamesList { get; set; }
        public string InputJoinFieldName { get; set; }
        public object OutputTable { get; set; }
        public string OutputFieldNamesList { get; set; }
        public string OutputJoinFieldName { get; set; }
    }
}
