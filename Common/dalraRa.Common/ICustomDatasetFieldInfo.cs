using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
    /// <summary>
    /// A field of a custom business dataset as the user set it up: whether it is imported,
    /// searched and filtered, and how the business index keeps its values.
    /// </summary>
    public interface ICustomDatasetFieldInfo
    {
        bool Import { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        bool AllowSearch { get; set; }
        bool AllowFilter { get; set; }
        esriFieldType Type { get; set; }
        KindOfFieldInABLIndex KindOfFieldForIndex { get; }
        ITable TypeTable { get; set; }
        string NameFieldInTypeTable { get; set; }
        string ValueFieldInTypeTable { get; set; }
    }
}
