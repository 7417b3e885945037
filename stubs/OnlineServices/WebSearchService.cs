// Stand-in for the web search service (SOAP 1.1, one operation: Search): reads the request's query (or keyword and
// location), map view and paging, finds the businesses in the listings' table (BusinessListings) and answers one
// result set: the page asked for (StartingIndex, Count), EstimatedMatches = every business found, every array sent
// (empty where there is nothing); a page past the last one has no results. Each business's distance (km) is measured
// from the query's place, the centre of its map view (0 without one); one with its street address in the table is
// located well (match code Good, confidence High), one without only to its town (UpHierarchy, Medium); its country is
// the table's, or empty.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;

namespace OnlineServices
{
    public static class WebSearchService
    {
        public const string PATH = "/webservices/v1/searchservice/searchservice.svc";
        private const string COMMON = "http://dev.virtualearth.net/webservices/v1/common";
        private const string SEARCH = "http://dev.virtualearth.net/webservices/v1/search";

        public static string Answer(string soapRequest, IEnumerable<Business> businesses)
        {
            XmlDocument request = new XmlDocument();
            request.LoadXml(soapRequest);
            Func<string, string> text = path =>
            {
                XmlNode node = request.SelectSingleNode("//*[local-name()='request']/" + string.Join("/", path.Split('/').Select(p => "*[local-name()='" + p + "']")));
                return node == null ? null : node.InnerText;
            };
            string keyword = text("StructuredQuery/Keyword");
            string query = string.IsNullOrEmpty(keyword) ? text("Query") : keyword;
            double[] extent = null;
            if (text("UserProfile/MapView/Southwest/Latitude") != null)
            {
                extent = new[] { "Southwest/Longitude", "Southwest/Latitude", "Northeast/Longitude", "Northeast/Latitude" }
                    .Select(p => double.Parse(text("UserProfile/MapView/" + p), CultureInfo.InvariantCulture)).ToArray();
            }
            int start = int.Parse(text("SearchOptions/StartingIndex") ?? "0", CultureInfo.InvariantCulture);
            int count = int.Parse(text("SearchOptions/Count") ?? "10", CultureInfo.InvariantCulture);

            List<Business> found = BusinessListings.Find(businesses, query, false, false, text("StructuredQuery/Location"), extent);
            double[] place = extent == null ? null : new[] { (extent[0] + extent[2]) / 2, (extent[1] + extent[3]) / 2 };
            StringBuilder results = new StringBuilder();
            foreach (Business b in found.Skip(start).Take(count))
            {
                bool located = b.Address.Length > 0;
                results.Append("<s:SearchResultBase xsi:type=\"s:BusinessSearchResult\">")
                    .Append("<s:Distance>" + Number(place == null ? 0 : Kilometers(place, b)) + "</s:Distance><s:Id>" + b.Id + "</s:Id>")
                    .Append("<s:LocationData><s:Confidence>" + (located ? "High" : "Medium") + "</s:Confidence><s:Locations><s:GeocodeLocation>")
                    .Append(Element("Altitude", "0") + Element("Latitude", Number(b.Latitude)) + Element("Longitude", Number(b.Longitude)) + Element("CalculationMethod", "Rooftop"))
                    .Append("</s:GeocodeLocation></s:Locations><s:MatchCodes><r:string>" + (located ? "Good" : "UpHierarchy") + "</r:string></s:MatchCodes></s:LocationData>")
                    .Append("<s:Name>" + SecurityElement.Escape(b.Name) + "</s:Name>")
                    .Append("<s:Address>" + Address(b) + "</s:Address>")
                    .Append("<s:AdditionalProperties/>")
                    .Append("<s:Categories><s:Category><s:Id>" + (b.Category.GetHashCode() & 0xFFFF) + "</s:Id><s:Name>" + SecurityElement.Escape(b.Category) + "</s:Name></s:Category></s:Categories>")
                    .Append("<s:CategorySpecificProperties/><s:Neighborhoods/>")
                    .Append("<s:PhoneNumber>" + SecurityElement.Escape(b.Phone) + "</s:PhoneNumber><s:RatingCount>0</s:RatingCount><s:ReviewCount>0</s:ReviewCount>")
                    .Append("<s:UserRating>0</s:UserRating><s:Website/></s:SearchResultBase>");
            }
            string resultSet = "<s:SearchResultSet><s:AlternateSearchRegions/><s:EstimatedMatches>" + found.Count + "</s:EstimatedMatches>"
                + "<s:Parse><s:Keyword>" + SecurityElement.Escape(query ?? "") + "</s:Keyword><s:LocationSeparator/></s:Parse>"
                + "<s:Results>" + results + "</s:Results></s:SearchResultSet>";
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><soap:Body>"
                + "<SearchResponse xmlns=\"http://dev.virtualearth.net/webservices/v1/search/contracts\">"
                + "<SearchResult xmlns:c=\"" + COMMON + "\" xmlns:s=\"" + SEARCH + "\" xmlns:r=\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\">"
                + "<s:ResultSets>" + resultSet + "</s:ResultSets></SearchResult></SearchResponse></soap:Body></soap:Envelope>";
        }

        private static string Element(string name, string value)
        {
            return "<c:" + name + ">" + SecurityElement.Escape(value) + "</c:" + name + ">";
        }

        private static string Number(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>The great-circle distance in kilometres from the place (longitude, latitude) to the business.</summary>
        private static double Kilometers(double[] place, Business b)
        {
            double rad = Math.PI / 180, dLat = (b.Latitude - place[1]) * rad, dLon = (b.Longitude - place[0]) * rad;
            double h = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(place[1] * rad) * Math.Cos(b.Latitude * rad) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 2 * 6371 * Math.Asin(Math.Sqrt(h));
        }

        private static string Address(Business b)
        {
            return Element("AddressLine", b.Address) + Element("AdminDistrict", b.State) + Element("CountryRegion", b.Country)
                + Element("District", "") + Element("FormattedAddress", b.FormattedAddress) + Element("Locality", b.City)
                + Element("PostalCode", b.Zip) + Element("PostalTown", b.City);
        }
    }
}
