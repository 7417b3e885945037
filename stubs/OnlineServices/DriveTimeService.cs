// Stand-in for the extension's online server's drive-time report (/rest/report/DriveTime): for each store
// (Stores: a JSON record set of points with the ID field StoreIDField) and radius (Radii: "1;3;5"), the area that
// is reached along straight lines: the circle of the radius in miles (DistanceUnits esriMiles ...) or of the distance
// a car at 30 mph covers in the radius in minutes (esriDriveTimeUnitsMinutes). Donut=True leaves the inner area out.
// The answer is a record set of polygons with the attributes STOREID and RING (1 = innermost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.Script.Serialization;

namespace OnlineServices
{
    public static class DriveTimeService
    {
        public const double DRIVING_SPEED_MPH = 30.0;
        private const double METERS_PER_MILE = 1609.344;
        private const double METERS_PER_DEGREE = 111319.49;
        private const int VERTICES = 72;

        public static string Answer(NameValueCollection form)
        {
            string units = form["DistanceUnits"] ?? "esriMiles";
            double milesPerUnit = MilesPerUnit(units);
            List<double> radii = new List<double>();
            foreach (string part in (form["Radii"] ?? "").Split(';'))
            {
                if (part.Trim().Length > 0)
                    radii.Add(double.Parse(part, NumberStyles.Float, CultureInfo.InvariantCulture));
            }
            if (radii.Count == 0)
                throw new ArgumentException("Radii are missing");
            radii.Sort();
            bool donut = string.Equals(form["Donut"], "true", StringComparison.OrdinalIgnoreCase);
            string idField = form["StoreIDField"] ?? "STOREID";

            JavaScriptSerializer json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
            Dictionary<string, object> stores = json.Deserialize<Dictionary<string, object>>(form["Stores"] ?? "");
            if (stores == null || !stores.ContainsKey("recordset"))
                throw new ArgumentException("Stores are missing");
            Dictionary<string, object> recordset = (Dictionary<string, object>)stores["recordset"];

            List<object> features = new List<object>();
            foreach (object item in (ArrayList)recordset["features"])
            {
                Dictionary<string, object> store = (Dictionary<string, object>)item;
                Dictionary<string, object> attributes = (Dictionary<string, object>)store["attributes"];
                Dictionary<string, object> point = (Dictionary<string, object>)store["geometry"];
                double x = Convert.ToDouble(point["x"], CultureInfo.InvariantCulture);
                double y = Convert.ToDouble(point["y"], CultureInfo.InvariantCulture);
                int wkid = Wkid(point, recordset);
                object storeId = attributes[idField];

                double[][] inner = null;
                for (int ring = 0; ring < radii.Count; ring++)
                {
                    double meters = radii[ring] * milesPerUnit * METERS_PER_MILE;
                    double[][] outer = Circle(x, y, meters, IsGeographic(wkid), true);
                    List<double[][]> rings = new List<double[][]> { outer };
                    if (donut && inner != null)
                        rings.Add(Reversed(inner));
                    inner = outer;

                    features.Add(new Dictionary<string, object>
                    {
                        { "attributes", new Dictionary<string, object> { { "STOREID", storeId }, { "RING", ring + 1 } } },
                        { "geometry", new Dictionary<string, object>
                            {
                                { "rings", rings },
                                { "spatialReference", new Dictionary<string, object> { { "wkid", wkid } } }
                            }
                        }
                    });
                }
            }

            return json.Serialize(new Dictionary<string, object>
            {
                { "RecordSet", new Dictionary<string, object>
                    {
                        { "geometryType", "esriGeometryPolygon" },
                        { "features", features }
                    }
                }
            });
        }

        private static double MilesPerUnit(string units)
        {
            switch (units)
            {
                case "esriDriveTimeUnitsMinutes": return DRIVING_SPEED_MPH / 60.0;
                case "esriDriveTimeUnitsHours": return DRIVING_SPEED_MPH;
                case "esriMiles": return 1.0;
                case "esriKilometers": return 1000.0 / METERS_PER_MILE;
                case "esriMeters": return 1.0 / METERS_PER_MILE;
                case "esriFeet": return 0.3048 / METERS_PER_MILE;
                default: throw new ArgumentException("Unknown DistanceUnits " + units);
            }
        }

        private static int Wkid(Dictionary<string, object> point, Dictionary<string, object> recordset)
        {
            foreach (Dictionary<string, object> owner in new[] { point, recordset })
            {
                object sr;
                if (owner.TryGetValue("spatialReference", out sr) && sr is Dictionary<string, object>)
                {
                    object wkid;
                    if (((Dictionary<string, object>)sr).TryGetValue("wkid", out wkid))
                        return Convert.ToInt32(wkid, CultureInfo.InvariantCulture);
                }
            }
            return 0;
        }

        /// <summary>Geographic coordinate systems have codes from 4000 to 4999.</summary>
        private static bool IsGeographic(int wkid)
        {
            return wkid >= 4000 && wkid < 5000;
        }

        /// <summary>A closed ring of the circle, clockwise (an outer ring).</summary>
        private static double[][] Circle(double x, double y, double meters, bool geographic, bool clockwise)
        {
            double rx = geographic ? meters / (METERS_PER_DEGREE * Math.Max(Math.Cos(y * Math.PI / 180.0), 1e-6)) : meters;
            double ry = geographic ? meters / METERS_PER_DEGREE : meters;
            double[][] ring = new double[VERTICES + 1][];
            for (int i = 0; i < VERTICES; i++)
            {
                double angle = (clockwise ? -1 : 1) * 2 * Math.PI * i / VERTICES;
                ring[i] = new double[] { x + rx * Math.Cos(angle), y + ry * Math.Sin(angle) };
            }
            ring[VERTICES] = ring[0];
            return ring;
        }

        private static double[][] Reversed(double[][] ring)
        {
            double[][] reversed = (double[][])ring.Clone();
            Array.Reverse(reversed);
            return reversed;
        }
    }
}
