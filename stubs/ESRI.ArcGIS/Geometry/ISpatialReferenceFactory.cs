// Stand-in for the host GIS API: creates spatial references by factory code (WKID); a .prj file is read for its name and code.
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace ESRI.ArcGIS.Geometry
{
    public interface ISpatialReferenceFactory
    {
        IProjectedCoordinateSystem CreateProjectedCoordinateSystem(int pcsType);
        IGeographicCoordinateSystem CreateGeographicCoordinateSystem(int gcsType);
    }

    public interface ISpatialReferenceFactory2 : ISpatialReferenceFactory
    {
        ISpatialReference CreateSpatialReference(int srType);
    }

    public class SpatialReferenceEnvironment : ISpatialReferenceFactory2
    {
        /// <summary>Geographic codes known by name; any other code in the geographic range gets a generic name.</summary>
        private static string GeographicName(int code)
        {
            switch (code)
            {
                case 4326: return "GCS_WGS_1984";
                case 4269: return "GCS_North_American_1983";
                case 4267: return "GCS_North_American_1927";
                case 4258: return "GCS_ETRS_1989";
                default: return "GCS_" + code;
            }
        }

        private static string ProjectedName(int code)
        {
            switch (code)
            {
                case 3857:
                case 102100: return "WGS_1984_Web_Mercator_Auxiliary_Sphere";
                case 102003: return "USA_Contiguous_Albers_Equal_Area_Conic";
                case 102005: return "USA_Contiguous_Equidistant_Conic";
                case 54032: return "World_Azimuthal_Equidistant";
                default:
                    if (code >= 32601 && code <= 32660) return "WGS_1984_UTM_Zone_" + (code - 32600) + "N";
                    if (code >= 32701 && code <= 32760) return "WGS_1984_UTM_Zone_" + (code - 32700) + "S";
                    return "PCS_" + code;
            }
        }

        internal static bool IsGeographicCode(int code)
        {
            return (code >= 4000 && code < 5000) || (code >= 37001 && code <= 37260) || (code >= 104000 && code < 105000);
        }

        public IProjectedCoordinateSystem CreateProjectedCoordinateSystem(int pcsType)
        {
            // Any positive code outside the geographic ranges is accepted here, and an unlisted
            // one is named PCS_ plus the code. Any code inside the ranges is likewise accepted as
            // geographic. The host raises an error for a code it does not know.
            if (pcsType <= 0 || IsGeographicCode(pcsType))
                throw new ArgumentException("Unknown projected coordinate system code " + pcsType);
            // Every projected system is built on GCS_WGS_1984 whatever its code, while in the
            // host, for example, 102003 is based on NAD 1983.
            return new ProjectedCoordinateSystemClass(pcsType, ProjectedName(pcsType), CreateGeographicCoordinateSystem(4326));
        }

        public IGeographicCoordinateSystem CreateGeographicCoordinateSystem(int gcsType)
        {
            if (!IsGeographicCode(gcsType))
                throw new ArgumentException("Unknown geographic coordinate system code " + gcsType);
            return new GeographicCoordinateSystemClass(gcsType, GeographicName(gcsType));
        }

        public ISpatialReference CreateSpatialReference(int srType)
        {
            if (IsGeographicCode(srType))
                return CreateGeographicCoordinateSystem(srType);
            return CreateProjectedCoordinateSystem(srType);
        }

        /// <summary>Reads the name and, when present, the authority code of a WKT string.</summary>
        internal static ISpatialReference FromWkt(string wkt)
        {
            if (string.IsNullOrWhiteSpace(wkt))
                return new UnknownCoordinateSystemClass();
            Match m = Regex.Match(wkt, "^\\s*(PROJCS|GEOGCS)\\[\"([^\"]*)\"");
            if (!m.Success)
                return new UnknownCoordinateSystemClass();
            string name = m.Groups[2].Value;
            int code = 0;
            MatchCollection auth = Regex.Matches(wkt, "AUTHORITY\\[\"(?:EPSG|ESRI)\",\\s*\"?(\\d+)\"?\\]");
            if (auth.Count > 0)
                int.TryParse(auth[auth.Count - 1].Groups[1].Value, out code);
            if (code == 0 && name == "GCS_WGS_1984") code = 4326;
            if (code == 0 && name == "WGS_1984_Web_Mercator_Auxiliary_Sphere") code = 102100;
            if (m.Groups[1].Value == "GEOGCS")
                return new GeographicCoordinateSystemClass(code, name);
            return new ProjectedCoordinateSystemClass(code, name, new GeographicCoordinateSystemClass(4326, "GCS_WGS_1984"));
        }

        /// <summary>WKT written beside a shapefile (.prj).</summary>
        internal static string ToWkt(ISpatialReference sr)
        {
            if (sr == null || sr is IUnknownCoordinateSystem)
                return null;
            if (sr is IGeographicCoordinateSystem)
                return "GEOGCS[\"" + sr.Name + "\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433],AUTHORITY[\"EPSG\"," + sr.FactoryCode + "]]";
            return "PROJCS[\"" + sr.Name + "\",GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],UNIT[\"Meter\",1.0],AUTHORITY[\"ESRI\"," + sr.FactoryCode + "]]";
        }
    }

    public class SpatialReferenceEnvironmentClass : SpatialReferenceEnvironment
    {
    }
}
