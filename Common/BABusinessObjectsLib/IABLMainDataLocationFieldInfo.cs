using ESRI.ArcGIS.Geodatabase;

namespace BABusinessObjectsLib
{
    /// <summary>What places a location field of the businesses names.</summary>
    public enum esriBAABLLocationType
    {
        ablLocationTypeRegion,
        ablLocationTypeCity,
        ablLocationTypeZip
    }

    /// <summary>
    /// A business field naming places (states, cities or ZIP codes) that a search can be limited to;
    /// DescriptionsTable lists the places, with their state, city and ZIP code fields.
    /// </summary>
    public interface IABLMainDataLocationFieldInfo : IABLMainDataFieldInfo
    {
        esriBAABLLocationType LocationType { get; set; }
        ITable DescriptionsTable { get; set; }
        string StateField { get; set; }
        string CityField { get; set; }
        string ZipField { get; set; }
    }
}
