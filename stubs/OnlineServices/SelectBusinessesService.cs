// Stand-in for the online business-listings search (GeoEnrichment SelectBusinesses/execute): finds the businesses of
// the listings' table (BusinessListings) for SearchString (MatchExactly, UseSimpleSearch = company names only), in the
// SpatialFilter's extent when it has one, at most FeaturesLimit of them, and answers them as features with WGS84
// points and the fields OBJECTID, CONAME, CATEGORY, ADDR, CITY, STATE, ZIP, PHONE.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace OnlineServices
{
    public static class SelectBusinessesService
    {
        public const string PROVIDER = "Listings stand-in";

        public static string Answer(NameValueCollection form, IEnumerable<Business> businesses)
        {
            Func<string, bool> flag = name => string.Equals(form[name], "true", StringComparison.OrdinalIgnoreCase);
            double[] extent = null;
            string filter = form["SpatialFilter"] ?? "";
            if (filter.Contains("xmin"))
                extent = new[] { "xmin", "ymin", "xmax", "ymax" }.Select(k => double.Parse(Regex.Match(filter, "\"" + k + "\":\\s*([-0-9.eE]+)").Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
            int limit;
            if (!int.TryParse(form["FeaturesLimit"], out limit) || limit < 0)
                limit = int.MaxValue;
            List<Business> found = BusinessListings.Find(businesses, form["SearchString"], flag("MatchExactly"), flag("UseSimpleSearch"), null, extent).Take(limit).ToList();

            string[] names = { "OBJECTID", "CONAME", "CATEGORY", "ADDR", "CITY", "STATE", "ZIP", "PHONE" };
            var fields = names.Select(n => new Dictionary<string, object>
            {
                { "name", n }, { "type", n == "OBJECTID" ? "esriFieldTypeOID" : "esriFieldTypeString" }, { "alias", n }, { "length", n == "OBJECTID" ? 4 : 60 }
            }).ToList();
            var features = found.Select(b => new Dictionary<string, object>
            {
                { "attributes", new Dictionary<string, object> { { "OBJECTID", b.Id }, { "CONAME", b.Name }, { "CATEGORY", b.Category }, { "ADDR", b.Address }, { "CITY", b.City }, { "STATE", b.State }, { "ZIP", b.Zip }, { "PHONE", b.Phone } } },
                { "geometry", new Dictionary<string, object> { { "x", b.Longitude }, { "y", b.Latitude } } }
            }).ToList();
            var value = new Dictionary<string, object>
            {
                { "features", features }, { "fields", fields }, { "fieldAliases", names.ToDictionary(n => n, n => (object)n) },
                { "spatialReference", new Dictionary<string, object> { { "wkid", 4326 } } }
            };
            var answer = new Dictionary<string, object>
            {
                { "results", new[] { new Dictionary<string, object> { { "paramName", "Businesses" }, { "value", value } } } },
                { "messages", new[] { new Dictionary<string, object> { { "provider", PROVIDER } } } }
            };
            return new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(answer);
        }
    }
}
