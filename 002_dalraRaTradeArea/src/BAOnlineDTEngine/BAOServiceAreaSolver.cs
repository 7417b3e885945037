/*
 * Computes service areas by sending the request to a remote drive-time service rather than solving
 * on a local network. Callers fill private fields through the interface setters (CalcMethod,
 * Radii, Donut, Facilities). Solve then builds a form-style parameter string from those fields and
 * passes it to Bao.GetResponse. It deserializes the JSON reply into the nested json* classes,
 * sorts the returned features by store and ring, and turns each feature's rings into one polygon
 * in m_resultServiceAreas. Radii and Facilities must both hold at least one entry before Solve,
 * since the request reads their first elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.Geodatabase;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geometry;

using dalraRa.BAOClient;
using dalraRa.Common;
using System.Collections;
using System.Globalization;

namespace dalraRa.TradeArea.BAOnlineDTEngine
{
    /// <summary>
    /// The class identity that RegisterFunction and UnregisterFunction use to find this class's
    /// registry key.
    /// </summary>
    [Guid("17EF160B-9D60-4221-808E-652514BCA94E")]
    public class BAOServiceAreaSolver : BACommonInterfacesLib.IBAServiceAreaSolver3
    {
        /// <summary>
        /// Sent as DistanceUnits and stays at miles unless CalcMethod selects the time-based
        /// method.
        /// </summary>
        private string m_distanceUnit = "esriMiles";
        /// <summary>
        /// Facility points in the order they were given; each point's index here becomes its
        /// STOREID in the request.
        /// </summary>
        private List<IPoint> m_facilities = new List<IPoint>();
        private BACommonInterfacesLib.esriBAServiceAreaCalcMethod m_calcMethod;
        private bool m_donut;
        private double[] m_radii;
        /// <summary>
        /// One polygon per returned feature, in sorted order; null until Solve has run.
        /// </summary>
        private IGeometry[] m_resultServiceAreas;

        #region IBAServiceAreaSolver3 interface members

        /// <summary>
        /// IBAServiceAreaSolver3: Are there any additional traversed street attributes - no
        /// </summary>
        public bool SupportAdditionalTraversedAttributes { get { return false; } }

        /// <summary>
        /// IBAServiceAreaSolver3: Detailed borders - no
        /// </summary>
        public bool SupportDetailedBorders { get { return false; } }

        /// <summary>
        /// IBAServiceAreaSolver3: Donuts - yes
        /// </summary>
        public bool SupportDonuts { get { return true; } }

        /// <summary>
        /// IBAServiceAreaSolver3: Non-overlapped areas - no
        /// </summary>
        public bool SupportNonOverlappedAreas { get { return false; } }

        /// <summary>
        /// IBAServiceAreaSolver3: Traversed streets - no
        /// </summary>
        public bool SupportTraversedStreets { get { return false; } }

        public string Name { get { return RMW.GetStr("IDS_BAOSERVICEAREASOLVERDESCRIPTION", this); } }

        public string SolverID { get { return "BAOnlineDTEngineUS"; } }

        public bool BuildNonOverlappedAreas { set { /* not supported */ } }

        public bool BuildTraversedStreets { set { /* not supported */ } }

        public int CalcMethod
        {
            set
            {
                // Only the distance-based and time-based values change the unit; any other value
                // is stored but keeps the previous unit. Example: the time-based method makes the
                // request carry DistanceUnits=esriDriveTimeUnitsMinutes.
                m_calcMethod = (BACommonInterfacesLib.esriBAServiceAreaCalcMethod)value;

                if (m_calcMethod == BACommonInterfacesLib.esriBAServiceAreaCalcMethod.esriBASACM_DistanceBased)
                {
                    m_distanceUnit = "esriMiles";
                }
                else if (m_calcMethod == BACommonInterfacesLib.esriBAServiceAreaCalcMethod.esriBASACM_TimeBased)
                {
                    m_distanceUnit = "esriDriveTimeUnitsMinutes";
                }
            }
        }

        // BAO does not support network analysis
        public string CostFieldName { get { throw new NotSupportedException(); } }

        public bool CreateDetailedBorder { set { throw new NotSupportedException(); } }

        public bool Donut { set { m_donut = value; } }

        public object Facilities
        {
            set
            {
                // Earlier facilities are dropped, so setting the property twice does not
                // accumulate points.
                m_facilities.Clear();
                // The value must be an object array; any other type makes this cast throw
                // InvalidCastException.
                var geometryArray = (object[])value;
                foreach (object point in geometryArray)
                {
                    IPoint pt = point as IPoint;

                    // Entries that are not IPoint, null included, are skipped silently, so indices
                    // and STOREIDs count only the kept points.
                    if (pt != null)
                    {
                        m_facilities.Add(pt);
                    }
                }
            }
        }

        public object FacilitiesIDs { set { /* not supported */ } }

        public bool IsSupportedDatasetType(esriNetworkDatasetType eDsType) { return false; /* not supported */ }
        public bool JoinTraversedStreetsAttributes { set { /* not supported */ } }

        public object Radii
        {
            set
            {
                // The value must be a double array, or this cast throws.
                var radiiToSet = (double[])value;
                m_radii = new double[radiiToSet.Length];

                for (int i = 0; i < radiiToSet.Length; i++)
                {
                    m_radii = radiiToSet;
                }
            }
        }

        /// <summary>
        /// Returns the IGeometry array boxed as object, or null before the first Solve.
        /// </summary>
        public object ResultServiceAreas { get { return m_resultServiceAreas; } }
        public IFields TraversedStreetsFields { get { return null; } }
        public object ResultTraversedStreets { get { return null; } }

        public void Solve()
        {
            // Throws if no radius or no facility has been set, because the parameter builder reads
            // index 0 of both.
            var requestParameters = CreateParameters();
            string response = Bao.GetResponse(s_driveTimeServiceURL, requestParameters);
            // The features in the reply must carry polygon rings plus STOREID and RING attributes,
            // which the sort below reads.
            var results = Json.Deserialize<jsonResultServiceAreas>(response);

            // We do have to sort the results to get the innermost area in the first place: sorting order: first by storeID, then by RING order (result)
            Array.Sort(results.RecordSet.features, new FeatureComparerClass());

            // Polygons are created in sorted order, so result indices run by store first, then by
            // ring.
            CreateServiceAreas(results);
        }

        #endregion IBAServiceAreaSolver3 interface members

        // helper class
        public class FeatureComparerClass : IComparer
        {
            /// <summary>
            /// Orders features by STOREID ascending, then by RING ascending. Example: (STOREID,
            /// RING) pairs (1,2), (0,1), (1,1) sort to (0,1), (1,1), (1,2). Both attributes must
            /// hold boxed ints, or the unboxing casts throw.
            /// </summary>
            int IComparer.Compare(Object x, Object y)
            {
                var feature1 = x as jsonFeature<jsonPolygonGeometry>;
                var feature2 = y as jsonFeature<jsonPolygonGeometry>;
                int storeID1 = (int)feature1.attributes["STOREID"];
                int storeID2 = (int)feature2.attributes["STOREID"];

                if (storeID1 > storeID2) { return 1; }
                else if (storeID1 < storeID2) { return -1; }

                // Same STOREID
                int ring1 = (int)feature1.attributes["RING"];
                int ring2 = (int)feature2.attributes["RING"];
                // For non-string values such as these boxed ints, CaseInsensitiveComparer falls
                // back to the ordinary default comparison, so rings sort numerically.
                return new CaseInsensitiveComparer().Compare(ring1, ring2);
            }
        }

        /// <summary>
        /// Joins units, output format, radii, serialized stores, the store ID field name, the donut
        /// flag and the output type into one ampersand-separated string.
        /// </summary>
        private string CreateParameters()
        {
            var requestParameters = new StringBuilder();
            requestParameters.Append("DistanceUnits="); requestParameters.Append(m_distanceUnit);
            requestParameters.Append("&f=PJSON");
            // Example: radii {1, 3, 5} give Radii=1;3;5. The invariant culture always writes 1.5
            // with a period, never as 1,5.
            requestParameters.Append("&Radii=");  requestParameters.Append(Convert.ToString(m_radii[0], CultureInfo.InvariantCulture));

            int i;
            for (i = 1; i < m_radii.Length; i++)
            {
                requestParameters.Append(";");
                requestParameters.Append(Convert.ToString(m_radii[i], CultureInfo.InvariantCulture));
            }

            var facilities = new jsonFacilitiesClass();
            facilities.recordset.features = new jsonFeature<jsonPointGeometry>[m_facilities.Count];
            facilities.recordset.geometryType = "esriGeometryPoint";
            for (i = 0; i < facilities.recordset.features.Length; i++)
            {
                IPoint facility = m_facilities[i];
                var feature = new jsonFeature<jsonPointGeometry> ();
                // STOREID is the facility's list index, the same field named by StoreIDField below
                // and read by the comparer.
                feature.attributes.Add("STOREID", i);
                feature.geometry.x = facility.X;
                feature.geometry.y = facility.Y;
                // FactoryCode gives the well-known ID of this point's spatial reference.
                feature.geometry.spatialReference.wkid = facility.SpatialReference.FactoryCode;
                facilities.recordset.features[i] = feature;
            }
            // Both the record set and the outer object take the first facility's spatial
            // reference; each point still carries its own in its geometry.
            facilities.recordset.spatialReference.wkid = m_facilities[0].SpatialReference.FactoryCode;
            facilities.spatialReference.wkid = m_facilities[0].SpatialReference.FactoryCode;

            // The whole facility set is serialized to JSON and embedded directly in the parameter
            // string.
            requestParameters.Append("&Stores="); requestParameters.Append(Json.Serialize(facilities));
            requestParameters.Append("&StoreIDField=STOREID");
            // bool.ToString writes True or False.
            requestParameters.Append("&Donut=" + m_donut.ToString());
            requestParameters.Append("&TaskOutputType=GetFeatureClass");

            return requestParameters.ToString();
        }


        /// <summary>
        /// Builds the polygons of the service areas from the rings returned by the service.
        /// </summary>
        /// <param name="jsonResults">Deserialized service response.</param>
        private void CreateServiceAreas(jsonResultServiceAreas jsonResults)
        {
            // The factory turns each result's wkid into an ISpatialReference.
            var sperf = new SpatialReferenceEnvironmentClass() as ISpatialReferenceFactory2;
            // Passing Type.Missing by ref fills the optional before/after arguments, so every
            // point and ring is appended at the end.
            object missing = Type.Missing;
            m_resultServiceAreas = new IGeometry[jsonResults.RecordSet.features.Length];
            for (int i = 0; i < m_resultServiceAreas.Length; i++)
            {
                jsonPolygonGeometry geometry = jsonResults.RecordSet.features[i].geometry;
                // Each feature uses the spatial reference declared in its own geometry, not the
                // facilities' reference.
                ISpatialReference sr = sperf.CreateSpatialReference(geometry.spatialReference.wkid);
                IGeometryCollection polygon = new PolygonClass { SpatialReference = sr };

                // All rings of one feature become parts of a single polygon, in the order they
                // arrive.
                for (int j = 0; j < geometry.rings.Length; j++)
                {
                    var ring = new RingClass() as IPointCollection;
                    for (int k = 0; k < geometry.rings[j].Length; k++)
                    {
                        // Each vertex is an array whose first two values are x and y; any further
                        // values are ignored.
                        double x = geometry.rings[j][k][0];
                        double y = geometry.rings[j][k][1];
                        // Points are created without a spatial reference; only the polygon is
                        // given one.
                        var point = new PointClass { X = x, Y = y };
                        ring.AddPoint(point, ref missing, ref missing);
                    }

                    polygon.AddGeometry(ring as IGeometry, ref missing, ref missing);
                }

                m_resultServiceAreas[i] = polygon as IGeometry;
            }
        }

        #region COM registration functions

        /// <summary>
        /// Runs during COM registration and adds the fixed category GUID as a subkey under this
        /// class's Implemented Categories key; nothing is written if that key is absent.
        /// </summary>
        [ComRegisterFunction()]
        [ComVisible(false)]
        static public void RegisterFunction(Type t)
        {
            //Add the component category.
            string catId = "CLSID\\{" + t.GUID.ToString() + "}\\Implemented Categories";
            Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(catId, true);
            if (registryKey != null)
            {
                registryKey.CreateSubKey("{284ACAAB-2B4D-4B20-B2E1-0CF199860C92}");
            }
        }

        /// <summary>
        /// Undoes RegisterFunction. DeleteSubKey throws if the parent key exists but the category
        /// subkey does not.
        /// </summary>
        [ComUnregisterFunction()]
        [ComVisible(false)]
        static public void UnregisterFunction(Type t)
        {
            //Remove the component category.
            string catId = "CLSID\\{" + t.GUID.ToString() + "}\\Implemented Categories";
            Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(catId, true);
            if (registryKey != null)
            {
                registryKey.DeleteSubKey("{284ACAAB-2B4D-4B20-B2E1-0CF199860C92}");
            }
        }

        #endregion COM registration functions

        // OnlineDriveTime service URL
        public static string s_driveTimeServiceURL = "/rest/report/DriveTime";

        [ComVisibleAttribute(false)]
        public class jsonFeature<T>
        {
            public T geometry;

            /// <summary>
            /// Attribute values keyed by name, such as STOREID and RING.
            /// </summary>
            public Hashtable attributes = new Hashtable();

            /// <summary>
            /// Creates an empty T through its parameterless constructor, so every feature has a
            /// non-null geometry to fill.
            /// </summary>
            public jsonFeature()
            {
                Type jsonType = typeof(T);
                geometry = (T)Activator.CreateInstance(jsonType);
            }
        }

        [ComVisibleAttribute(false)]
        public class jsonRecordSet<T>
        {
            public jsonFeature<T>[] features;
            /// <summary>
            /// Stays as this default unless set, as CreateParameters does for points.
            /// </summary>
            public string geometryType = "esriGeometryNull";
            public jsonSpatialReference spatialReference = new jsonSpatialReference();
        }

        [ComVisibleAttribute(false)]
        public class jsonPointGeometry
        {
            public double x;
            public double y;
            public jsonSpatialReference spatialReference = new jsonSpatialReference();
        }

        [ComVisibleAttribute(false)]
        public class jsonPolygonGeometry
        {
            /// <summary>
            /// Indexed as rings[ring][vertex][coordinate].
            /// </summary>
            public double[][][] rings;
            public jsonSpatialReference spatialReference = new jsonSpatialReference();
        }

        [ComVisibleAttribute(false)]
        class jsonFacilitiesClass
        {
            public jsonRecordSet<jsonPointGeometry> recordset = new jsonRecordSet<jsonPointGeometry>();
            public jsonSpatialReference spatialReference = new jsonSpatialReference();
        }

        [ComVisibleAttribute(false)]
        public class jsonSpatialReference
        {
            /// <summary>
            /// Filled from FactoryCode when sending and read back by CreateServiceAreas when
            /// building polygons.
            /// </summary>
            public int wkid;
        }

        [ComVisibleAttribute(false)]
        class jsonResultServiceAreas
        {
            public jsonRecordSet<jsonPolygonGeometry> RecordSet = new jsonRecordSet<jsonPolygonGeometry>();
        }
    }
}
