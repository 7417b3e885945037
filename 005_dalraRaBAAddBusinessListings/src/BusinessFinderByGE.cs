/*
 * Queries the business search service's SelectBusinesses task with a search string and an optional
 * location filter, and reports export counts to its ExportBusinesses task. Both methods build
 * their query with RESTParam, join the name=value pairs with &, and pass the query and the task
 * address to GEC.getResponse. The search response is parsed as JSON and wrapped in GEFoundResults.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.Xml.XPath;
using dalraRa.Common;


namespace dalraRa.BAAddBusinessListings
{
    using Libs=dalraRa.Common;
    using GEC = dalraRa.Common.GEClient.ArcGISOnline;

    internal class BusinessFinderByGE : OnlineABLCommon
    {
        internal static GEFoundResults getBusinessesFromGE
            (string searchString, bool exactMatch, bool companyNameOnly, OnlineABLLocationFilter filter, string sourceCountry, int featuresLimit = -1)
        {
            // A null or blank country falls back to US before it is sent as sourcecountry.
            if (string.IsNullOrWhiteSpace(sourceCountry))
                sourceCountry = "US";

            // Negative values, such as the default -1, and values above 5000 both become 5000, so
            // 6000 is sent as 5000; values from 0 to 5000 pass unchanged.
            if (featuresLimit < 0 || featuresLimit > BusinessFinderByGE.GEBusinessSearchFeatureLimit)
                featuresLimit = BusinessFinderByGE.GEBusinessSearchFeatureLimit;

            // Results come back in the filter's spatial reference, or in WGS84 when there is no
            // filter; that reference's factory code is sent as the wkid in OutSR.
            ISpatialReference spatialReference = filter == null ? Libs.SRUtilities.CreateWGS84SR() : filter.SpatialReference;
            int outSR = spatialReference.FactoryCode;

            // The search string is URL encoded; the other values are added as they are.
            string parameters = StrExt.join("&",
                RESTParam("SearchString", System.Uri.EscapeDataString(searchString ?? string.Empty)),
                RESTParam("MatchExactly", exactMatch),
                RESTParam("UseSimpleSearch", companyNameOnly),
                RESTParam("SpatialFilter", filter == null ? string.Empty : filter.RESTParamValue),
                RESTParam("sourcecountry", sourceCountry),
                RESTParam("ReturnGeometry", true),
                RESTParam("OutSR", "{\"wkid\":" + outSR + "}"),
                RESTParam("FeaturesLimit", featuresLimit),
                RESTParam("f", "PJSON"));

            string response = GEC.getResponse(new GEC.ArcGISOnlineInfo().GEDomain + "/SelectBusinesses/execute", parameters);
            return new GEFoundResults(Utils.parseJson(response));
        }

        public static int GEBusinessSearchFeatureLimit { get { return 5000; } }

        public static string RESTParam(string name, object value)
            { return name + "=" + value; }

        internal static void InformToGENumberOfExportedBusinesses(string dataProviderName, int numberOfRecordsInResultFC)
        {
            // Nothing is sent when there are no records to report.
            if (numberOfRecordsInResultFC <= 0)
                return;

            string p2 = StrExt.join("&",
               RESTParam("provider", dataProviderName),
               RESTParam("numberRecords", numberOfRecordsInResultFC),
               RESTParam("f", "PJSON"));

            var response2 = GEC.getResponse(new GEC.ArcGISOnlineInfo().GEDomain + "/ExportBusinesses/execute", p2);
        }

    }
}
