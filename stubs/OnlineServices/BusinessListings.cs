// Stand-in for the listings of the online business-search services: a small table of businesses with coordinates
// (businesses.csv beside the program, or a file given to the server) that both the web search (SOAP) and the online
// business-listings search (GeoEnrichment SelectBusinesses) answer from. A business matches a query when each of
// the query's words is in its name, category, city, state or ZIP code (the whole phrase in its name when matching
// exactly), and it lies in the place and extent asked for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace OnlineServices
{
    public class Business
    {
        public int Id;
        public string Name, Category, Address, City, State, Zip, Phone, Country;
        public double Longitude, Latitude;

        public string FormattedAddress
        {
            get { return Address + ", " + City + ", " + State + " " + Zip; }
        }
    }

    public static class BusinessListings
    {
        /// <summary>The businesses of the file (a header line, then ID,NAME,CATEGORY,ADDRESS,CITY,STATE,ZIP,PHONE,LONGITUDE,LATITUDE
        /// and, when the file has it, COUNTRY).</summary>
        public static List<Business> Load(string file)
        {
            return File.ReadAllLines(file).Skip(1).Where(l => l.Trim().Length > 0).Select(l =>
            {
                string[] v = l.Split(',');
                return new Business
                {
                    Id = int.Parse(v[0], CultureInfo.InvariantCulture), Name = v[1], Category = v[2], Address = v[3], City = v[4],
                    State = v[5], Zip = v[6], Phone = v[7], Country = v.Length > 10 ? v[10] : "",
                    Longitude = double.Parse(v[8], CultureInfo.InvariantCulture), Latitude = double.Parse(v[9], CultureInfo.InvariantCulture)
                };
            }).ToList();
        }

        /// <summary>
        /// The businesses matching the query's words (all of them when there are none), in the place
        /// (city, state or ZIP code; any when empty) and in the extent (xmin, ymin, xmax, ymax; any when null).
        /// </summary>
        public static List<Business> Find(IEnumerable<Business> businesses, string query, bool exactMatch, bool namesOnly, string place, double[] extent)
        {
            // "cafe in Elmstead": the words that join the business to its place are no words to find.
            string[] words = (query ?? "").ToLowerInvariant().Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(w => w != "in" && w != "near").ToArray();
            string[] placeWords = (place ?? "").ToLowerInvariant().Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            return businesses.Where(b =>
            {
                string name = b.Name.ToLowerInvariant();
                string[] own = (namesOnly ? name : name + " " + b.Category + " " + b.City + " " + b.State + " " + b.Zip).ToLowerInvariant()
                    .Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] where = (b.City + " " + b.State + " " + b.Zip).ToLowerInvariant().Split(' ');
                bool matches = exactMatch && words.Length > 0 ? (" " + name + " ").Contains(" " + string.Join(" ", words) + " ") : words.All(own.Contains);
                return matches && placeWords.All(where.Contains)
                    && (extent == null || b.Longitude >= extent[0] && b.Latitude >= extent[1] && b.Longitude <= extent[2] && b.Latitude <= extent[3]);
            }).ToList();
        }
    }
}
