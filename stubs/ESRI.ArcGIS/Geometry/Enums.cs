// Stand-in for the host GIS API (ESRI.ArcGIS.Geometry enums).
namespace ESRI.ArcGIS.Geometry
{
    /// <summary>
    /// This stub lacks the ArcObjects arc, curve, triangle, ray and sphere members.
    /// </summary>
    public enum esriGeometryType
    {
        esriGeometryNull = 0,
        esriGeometryPoint = 1,
        esriGeometryMultipoint = 2,
        esriGeometryPolyline = 3,
        esriGeometryPolygon = 4,
        esriGeometryEnvelope = 5,
        esriGeometryPath = 6,
        esriGeometryAny = 7,
        esriGeometryMultiPatch = 9,
        esriGeometryRing = 11,
        esriGeometryLine = 13,
        esriGeometryBag = 17
    }

    public enum esriGeometryDimension
    {
        esriGeometry0Dimension = 1,
        esriGeometry1Dimension = 2,
        esriGeometry2Dimension = 4,
        esriGeometry25Dimension = 5,
        esriGeometry3Dimension = 6,
        esriGeometryNoDimension = -1
    }
}
