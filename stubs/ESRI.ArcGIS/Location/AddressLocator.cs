// Stand-in for the host GIS application's API (Location): the one address locator the stand-in has. It geocodes
// from a small table of addresses with coordinates that ships with it (Location/addresses.csv, embedded).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Location
{
    public class AddressLocator : ILocator, IAddressInputs, IAddressGeocoding
    {
        /// <summary>The name (and path) under which the locator manager hands this locator out.</summary>
        public const string DefaultName = "Local Addresses";

        /// <summary>The address fields, in the order a caller lists them.</summary>
        public static readonly string[] InputFieldNames = { "Address", "City", "Region", "Postal" };

        private class Entry
        {
            public string Address, City, Region, Postal, Label;
            public double X, Y;
        }

        private static List<Entry> s_entries;

        public AddressLocator()
        {
            Name = DefaultName;
            Description = "Addresses of the stand-in's address table";
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public object UserInterface { get { return null; } }

        public IFields AddressFields
        {
            get
            {
                IFieldsEdit fields = new FieldsClass();
                foreach (string name in InputFieldNames)
                {
                    IFieldEdit fieldEdit = new FieldClass();
                    fieldEdit.Name_2 = name;
                    fieldEdit.Type_2 = esriFieldType.esriFieldTypeString;
                    fieldEdit.Length_2 = name == "Address" ? 100 : 50;
                    fields.AddField(fieldEdit);
                }
                return fields;
            }
        }

        public IFields MatchFields
        {
            get
            {
                IFieldsEdit fields = new FieldsClass();
                foreach (var f in new[] { Tuple.Create("Status", esriFieldType.esriFieldTypeString), Tuple.Create("Score", esriFieldType.esriFieldTypeDouble), Tuple.Create("Match_addr", esriFieldType.esriFieldTypeString) })
                {
                    IFieldEdit fieldEdit = new FieldClass();
                    fieldEdit.Name_2 = f.Item1;
                    fieldEdit.Type_2 = f.Item2;
                    if (f.Item2 == esriFieldType.esriFieldTypeString)
                        fieldEdit.Length_2 = f.Item1 == "Status" ? 1 : 120;
                    fields.AddField(fieldEdit);
                }
                return fields;
            }
        }

        /// <summary>
        /// Matches the address (property names as in AddressFields) against the table: the street address must be
        /// equal once abbreviated and upper-cased, and the postal code or else the city must be equal when given.
        /// Returns Shape (a point in WGS 84 degrees), Status ("M" matched, "U" unmatched), Score and Match_addr.
        /// </summary>
        public IPropertySet MatchAddress(IPropertySet address)
        {
            string street = Normalize(Read(address, "Address"));
            string city = Normalize(Read(address, "City"));
            string postal = Normalize(Read(address, "Postal"));
            Entry best = null;
            double bestScore = 0;
            if (street.Length > 0)
            {
                foreach (Entry e in Entries())
                {
                    // Only an exact match on the normalized street counts here, and the score is
                    // fixed for each case (100 by postal code, 90 by city, 80 by street alone),
                    // whereas a real locator also scores near matches by how closely the spelling
                    // agrees.
                    if (e.Address != street)
                        continue;
                    double score;
                    if (postal.Length > 0)
                        score = e.Postal == postal ? 100 : 0;
                    else if (city.Length > 0)
                        score = e.City == city ? 90 : 0;
                    else
                        score = 80;
                    if (score > bestScore)
                    {
                        best = e;
                        bestScore = score;
                    }
                }
            }

            IPropertySet result = new PropertySetClass();
            if (best == null)
            {
                result.SetProperty("Shape", null);
                result.SetProperty("Status", "U");
                result.SetProperty("Score", 0.0);
                result.SetProperty("Match_addr", "");
            }
            else
            {
                IPoint point = new PointClass();
                point.PutCoords(best.X, best.Y);
                result.SetProperty("Shape", point);
                result.SetProperty("Status", "M");
                result.SetProperty("Score", bestScore);
                result.SetProperty("Match_addr", best.Label);
            }
            return result;
        }

        private static string Read(IPropertySet address, string name)
        {
            try
            {
                object value = address.GetProperty(name);
                return value == null || value is DBNull ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                return "";
            }
        }

        private static readonly Dictionary<string, string> s_abbreviations = new Dictionary<string, string>
        {
            { "STREET", "ST" }, { "AVENUE", "AVE" }, { "DRIVE", "DR" }, { "PLACE", "PL" }, { "ROAD", "RD" },
            { "BOULEVARD", "BLVD" }, { "LANE", "LN" }, { "COURT", "CT" }, { "NORTH", "N" }, { "SOUTH", "S" },
            { "EAST", "E" }, { "WEST", "W" }, { "NORTHWEST", "NW" }, { "NORTHEAST", "NE" }, { "SOUTHWEST", "SW" },
            { "SOUTHEAST", "SE" }, { "DOCTOR", "DR" }, { "SAINT", "ST" }
        };

        private static string Normalize(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in (text ?? "").ToUpperInvariant())
                sb.Append(char.IsLetterOrDigit(c) ? c : ' ');
            var words = sb.ToString().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(w => s_abbreviations.TryGetValue(w, out string a) ? a : w);
            return string.Join(" ", words);
        }

        private static List<Entry> Entries()
        {
            if (s_entries != null)
                return s_entries;
            var entries = new List<Entry>();
            using (Stream s = typeof(AddressLocator).Assembly.GetManifestResourceStream("ESRI.ArcGIS.Location.addresses.csv"))
            using (StreamReader reader = new StreamReader(s))
            {
                reader.ReadLine();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] parts = line.Split(',');
                    if (parts.Length < 6)
                        continue;
                    entries.Add(new Entry
                    {
                        Address = Normalize(parts[0]),
                        City = Normalize(parts[1]),
                        Region = Normalize(parts[2]),
                        Postal = Normalize(parts[3]),
                        X = double.Parse(parts[4], CultureInfo.InvariantCulture),
                        Y = double.Parse(parts[5], CultureInfo.InvariantCulture),
                        Label = parts[0] + ", " + parts[1] + ", " + parts[2] + " " + parts[3]
                    });
                }
            }
            s_entries = entries;
            return entries;
        }
    }
}
