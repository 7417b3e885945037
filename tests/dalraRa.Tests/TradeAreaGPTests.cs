/*
 * Tests the trade-area geoprocessing functions directly, without the wizard. Each test builds
 * small point shapefiles in its own temporary folder and takes the function's ParameterInfo array.
 * It fills that array through the function's ParamsSupport setters, then passes the same array to
 * Validate and Execute. The output is read back as a shapefile from the same folder, so the output
 * name given to Execute must match the shapefile name set in the output parameter. One test starts
 * a local online server instead and points the global server URL property at it until the test
 * ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;
using dalraRa.GpFunctions;
using Xunit;
using static dalraRa.Tests.TestData;

namespace dalraRa.Tests
{
    /// <summary>
    /// Rules of the trade-area geoprocessing functions, run on store points made here.
    /// </summary>
    public class TradeAreaGPTests : IDisposable
    {
        /// <summary>
        /// Created for each test instance and disposed in Dispose, after the temporary folder is
        /// deleted.
        /// </summary>
        private readonly TestData.UserSettings m_settings = new TestData.UserSettings();
        private readonly string m_folder;

        public TradeAreaGPTests()
        {
            // xUnit makes a new instance for every test, and the GUID in "N" form (32 hex digits)
            // gives each one its own folder. Shapefiles from different tests therefore never
            // collide.
            m_folder = Path.Combine(Path.GetTempPath(), "tagp_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_folder);
        }

        public void Dispose()
        {
            // Deletion errors are swallowed, for example a shapefile still held open, so cleanup
            // cannot fail a test that passed. The settings are still disposed afterwards.
            try { Directory.Delete(m_folder, true); } catch { }
            m_settings.Dispose();
        }

        [Fact]
        public void ThresholdRingGrowsUntilThePopulationIsReached()
        {
            // 100 people every 1000 m along a line east of the store.
            List<double> coordinates = new List<double>();
            List<object> people = new List<object>();
            // i = 1..10 gives points at x = 1000, 2000 … 10000 on y = 0, each with POP 100. A ring
            // must reach the i-th point to hold 100·i people.
            for (int i = 1; i <= 10; i++)
            {
                coordinates.Add(i * 1000);
                coordinates.Add(0);
                people.Add(100.0);
            }
            // POP is a double field, because the default overload of MakePoints makes the value
            // field a double.
            IFeatureLayer population = MakePoints("blocks", coordinates.ToArray(), "BLOCK", "POP", people.ToArray());
            // One store at the origin, with STORE_ID "1" and no value field.
            IFeatureLayer stores = MakePoints("stores", new double[] { 0, 0 }, "STORE_ID", null, null);

            GPThresholdRing function = new GPThresholdRing();
            IArray parameters = function.ParameterInfo;
            BaseGPFunction.GPParametersSupport support = function.ParamsSupport;
            support.SetFeatureLayer("InputFeatureLayer", stores);
            support.SetFieldValue("IDField", "STORE_ID");
            support.SetSitesFilterValue("All_Sites", "");
            support.SetBoolValue("UseOnlineData", false);
            support.SetFeatureLayer("ThresholdFeatureLayer", population);
            support.SetFieldValue("ThresholdPopulationField", "POP");
            // Both thresholds are passed as text in a multivalue of doubles, giving one output
            // area per threshold.
            support.SetMultiValue("RingsCollection", new GPDoubleTypeClass(), new ArrayList { "250", "700" });
            support.SetBoolValue("Donut", false);
            support.SetDEFeatureClassValue("OutputFeatureClass", Path.Combine(m_folder, "threshold.shp"));
            IFeatureClass output = Execute(function, parameters, "threshold");

            IPoint store = StoreLocation(stores, "1");
            foreach (IFeature area in Features(output))
            {
                // RING is 1 for the 250 threshold and 2 for the 700 threshold.
                int ring = Convert.ToInt32(area.get_Value(output.FindField("RING")));
                // 250 people need the third block (3000 m), 700 the seventh (7000 m).
                double expected = ring == 1 ? 3000 : 7000;
                // The lower bound is the exact distance to the block that completes the
                // population. The upper bound gives 1 % of slack for the polygon outline.
                Assert.InRange(MaxDistance(area.Shape, store.X, store.Y), expected, expected * 1.01);
            }
            // One store times two thresholds gives two areas.
            Assert.Equal(2, output.FeatureCount(null));
        }

        [Fact]
        public void CustomerDerivedAreaHoldsTheNearestShareOfTheStoresCustomers()
        {
            // Stores 50 km apart, with STORE_ID "1" at the origin and "2" at x = 50000.
            IFeatureLayer stores = MakePoints("stores", new double[] { 0, 0, 50000, 0 }, "STORE_ID", null, null);
            // Store 1's customers at 1..10 km to the north; store 2's customer lies among them.
            List<double> xy = new List<double>();
            List<object> links = new List<object>();
            for (int i = 1; i <= 10; i++)
            {
                // Odd i puts the customer at x = -100 and even i at x = 100, so the hull has a
                // width of 200 m. y = i·1000 places the ten customers 1 to 10 km north.
                xy.Add(i % 2 == 0 ? 100 : -100);
                xy.Add(i * 1000);
                links.Add("1");
            }
            // Store 2's customer at (300, 2500) lies inside store 1's cloud. Had it been linked to
            // store 1, the hull's XMax would reach 300 instead of 100.
            xy.Add(300);
            xy.Add(2500);
            links.Add("2");
            // The link field is a string, holding the store IDs "1" and "2" as text.
            IFeatureLayer customers = MakePoints("customers", xy.ToArray(), "CUST_ID", "STORE", links.ToArray(), esriFieldType.esriFieldTypeString);

            GPSimpleAnalysis function = new GPSimpleAnalysis();
            IArray parameters = function.ParameterInfo;
            BaseGPFunction.GPParametersSupport support = function.ParamsSupport;
            support.SetFeatureLayer("InputFeatureLayer", stores);
            support.SetFieldValue("IDField", "STORE_ID");
            // Only store 1 is analysed, so the output holds its areas alone.
            support.SetSitesFilterValue("Single_Site", "1");
            support.SetFeatureLayer("CustomerLayer", customers);
            support.SetFieldValue("LinkField", "STORE");
            // 50 and 100 act as shares of the store's customers: the five nearest, then all ten.
            support.SetMultiValue("RingsCollection", new GPDoubleTypeClass(), new ArrayList { "50", "100" });
            support.SetValueAsText("OutputFeatureClass", Path.Combine(m_folder, "cda.shp"));
            IFeatureClass output = Execute(function, parameters, "cda");

            // One store times two shares gives two areas.
            Assert.Equal(2, output.FeatureCount(null));
            foreach (IFeature area in Features(output))
            {
                int ring = Convert.ToInt32(area.get_Value(output.FindField("RING")));
                IEnvelope extent = area.Shape.Envelope;
                // Half of the ten customers reach 5 km, all of them 10 km.
                Assert.InRange(extent.YMax, ring == 1 ? 4999 : 9999, ring == 1 ? 5001 : 10001);
                // The other store's customer doesn't widen the hull.
                Assert.InRange(extent.XMax, 99, 101);
            }
        }

        [Fact]
        public void EqualProbabilityGivesTheMoreAttractiveStoreTheLargerArea()
        {
            // SIZE is 4000 for store 1 and 1000 for store 2, so store 1 has four times the
            // attraction.
            IFeatureLayer stores = MakePoints("stores", new double[] { 0, 0, 10000, 0 }, "STORE_ID", "SIZE", new object[] { 4000.0, 1000.0 });

            GPEqualProbabilityContours function = new GPEqualProbabilityContours();
            IArray parameters = function.ParameterInfo;
            BaseGPFunction.GPParametersSupport support = function.ParamsSupport;
            support.SetFeatureLayer("StoreLayer", stores);
            support.SetFieldValue("StoreIDField", "STORE_ID");
            support.SetSitesFilterValue("All_Sites", "");
            // MANUALLY means the distance exponent and the attraction table are set here instead
            // of being derived.
            support.SetStringValue("WayToDefineParams", "MANUALLY");
            support.SetDoubleValue("DistanceCoefficient", -2);
            // One row of the attraction table: the field name SIZE and its exponent 1.
            IArray record = new ArrayClass();
            record.Add(new GPStringClass { Value = "SIZE" });
            record.Add(new GPDoubleClass { Value = 1 });
            ((IGPValueTable)support.UnpackGPValue("AttractionVariables")).AddRecord(record);
            support.SetDEFeatureClassValue("OutputFeatureClass", Path.Combine(m_folder, "huff.shp"));
            IFeatureClass output = Execute(function, parameters, "huff");

            // Keyed by STORE_ID text. A second area with the same ID would overwrite the first.
            Dictionary<string, IGeometry> areas = new Dictionary<string, IGeometry>();
            foreach (IFeature area in Features(output))
                areas[Convert.ToString(area.get_Value(output.FindField("STORE_ID")))] = area.Shape;
            // Four times the attraction with distance squared: the border lies where d1 = 2 d2,
            // at x = 6667 on the line between the stores.
            IPoint probe = new PointClass();
            // 6300 lies 367 m on store 1's side of the 6667 border, and 7000 lies 333 m on store
            // 2's side.
            probe.PutCoords(6300, 0);
            Assert.True(((IRelationalOperator)areas["1"]).Contains(probe));
            probe.PutCoords(7000, 0);
            Assert.True(((IRelationalOperator)areas["2"]).Contains(probe));
            // The border sits nearer store 2, so store 1's area is the larger.
            Assert.True(((IArea)areas["1"]).Area > ((IArea)areas["2"]).Area);
        }

        [Fact]
        public void DistanceDecayCountsEachRingsOwnCustomersAgainstItsMarket()
        {
            // Store 1 has an HH value of 200, which the function is given as its market total.
            IFeatureLayer stores = MakePoints("stores", new double[] { 0, 0 }, "STORE_ID", "HH", new object[] { 200.0 });
            // Store 1's customers are at 500, 800, 1200 and 2500 m. Store 2's customer is at 600
            // m. The 2500 m customer lies beyond both rings.
            IFeatureLayer customers = MakePoints("customers", new double[] { 500, 0, 800, 0, 1200, 0, 2500, 0, 600, 0 },
                "CUST_ID", "STORE", new object[] { "1", "1", "1", "1", "2" }, esriFieldType.esriFieldTypeString);

            GPDistanceDecayByRing function = new GPDistanceDecayByRing();
            IArray parameters = function.ParameterInfo;
            BaseGPFunction.GPParametersSupport support = function.ParamsSupport;
            support.SetFeatureLayer(Constants.c_FtrLayerStoresInputName, stores);
            support.SetFieldValue(Constants.c_FieldNameStoreId, "STORE_ID");
            support.SetSitesFilterValue("All_Sites", "");
            // Radii of 1 and 2 kilometres, with the unit set on the next parameter.
            support.SetMultiValue(Constants.c_GPrmRadii, new GPDoubleTypeClass(), new ArrayList { "1", "2" });
            support.SetMeasureUnitValue(Constants.c_GPrmMeasureUnits, esriUnits.esriKilometers);
            // With donut rings, ring 2 covers only 1–2 km, so the customers of ring 1 are not
            // counted again.
            support.SetBoolValue(Constants.c_GPrmDonut, true);
            // This parameter sets the shapefile for the generated ring areas. The result checked
            // below is the separate "decay" shapefile.
            support.SetDEFeatureClassValue(Constants.c_MarketPenetrGeneratedLayer, Path.Combine(m_folder, "decay_areas.shp"));
            support.SetFeatureLayer(Constants.c_FtrLayerCutomerInputName, customers);
            support.SetFieldValue(MarketPenetrationParamNames.c_customerInputStoreId, "STORE");
            support.SetStringValue(MarketPenetrationParamNames.c_GPrmTMCType, GPMarketPenetration.c_tmcCodeFieldEng);
            // The market total per store is read from the store layer's HH field.
            support.SetFieldValue(MarketPenetrationParamNames.c_GPrmTMCField, "HH");
            support.SetDEFeatureClassValue(MarketPenetrationParamNames.c_outputFeatClassName, Path.Combine(m_folder, "decay.shp"));
            IFeatureClass output = Execute(function, parameters, "decay");

            Assert.Equal(2, output.FeatureCount(null));
            foreach (IFeature area in Features(output))
            {
                int ring = Convert.ToInt32(area.get_Value(output.FindField("RING")));
                // Two of the store's customers within 1 km, one between 1 and 2 km; store 2's customer doesn't count.
                Assert.Equal(ring == 1 ? 2.0 : 1.0, Convert.ToDouble(area.get_Value(output.FindField("CUST_CNT"))));
                // The expected values equal the count over the store's HH of 200 times 100:
                // 2/200·100 = 1.0 and 1/200·100 = 0.5, compared to six decimal places.
                Assert.Equal(ring == 1 ? 1.0 : 0.5, Convert.ToDouble(area.get_Value(output.FindField("PENETR"))), 6);
            }
        }

        [Fact]
        public void NegativeRadiusIsRefused()
        {
            IFeatureLayer stores = MakePoints("stores", new double[] { 0, 0 }, "STORE_ID", null, null);
            GPSimpleRing function = new GPSimpleRing();
            IArray parameters = function.ParameterInfo;
            BaseGPFunction.GPParametersSupport support = function.ParamsSupport;
            support.SetFeatureLayer("InputFeatureLayer", stores);
            support.SetFieldValue("IDField", "STORE_ID");
            support.SetSitesFilterValue("All_Sites", "");
            // The second radius, -2, is what must be refused.
            support.SetMultiValue("RingsCollection", new GPDoubleTypeClass(), new ArrayList { "1", "-2" });
            support.SetMeasureUnitValue("MeasureUnits", esriUnits.esriMiles);
            support.SetDEFeatureClassValue("OutputFeatureClass", Path.Combine(m_folder, "rings.shp"));

            IGPMessages messages = function.Validate(parameters, false, null);
            // Validation alone has to raise an error.
            Assert.Equal(esriGPMessageSeverity.esriGPMessageSeverityError, messages.MaxSeverity);
            // Run anyway, the function refuses too and writes nothing.
            messages = new GPMessagesClass();
            function.Execute(parameters, null, null, messages);
            Assert.Equal(esriGPMessageSeverity.esriGPMessageSeverityError, messages.MaxSeverity);
            // Refusing must also mean that no output shapefile was written.
            Assert.False(File.Exists(Path.Combine(m_folder, "rings.shp")));
        }

        private IFeatureClass Execute(IGPFunction function, IArray parameters, string outputName)
        {
            // The run stops at the first assertion if validation reports any error, before Execute
            // is called.
            IGPMessages validation = function.Validate(parameters, false, null);
            Assert.NotEqual(esriGPMessageSeverity.esriGPMessageSeverityError, validation.MaxSeverity);
            IGPMessages messages = new GPMessagesClass();
            function.Execute(parameters, null, null, messages);
            // The failure message lists every message Execute wrote, so a failing run shows its
            // cause.
            Assert.True(messages.MaxSeverity != esriGPMessageSeverity.esriGPMessageSeverityError, Describe(messages));
            // The output is opened from the test folder by its shapefile name without extension.
            IFeatureWorkspace workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(m_folder, 0);
            return workspace.OpenFeatureClass(outputName);
        }

        private static string Describe(IGPMessages messages)
        {
            // Returns "" when there are no messages. Otherwise each description is followed by a
            // newline.
            string text = "";
            for (int i = 0; i < messages.Count; i++)
                text += messages.GetMessage(i).Description + "\n";
            return text;
        }

        /// <summary>A point layer (projected, meters) with an ID field numbered from 1 and an optional value field.</summary>
        private IFeatureLayer MakePoints(string name, double[] xy, string idField, string valueField, object[] values)
        {
            // Value fields are doubles unless the caller asks for another type.
            return MakePoints(name, xy, idField, valueField, values, esriFieldType.esriFieldTypeDouble);
        }

        private IFeatureLayer MakePoints(string name, double[] xy, string idField, string valueField, object[] values, esriFieldType valueType)
        {
            // The ID field is added by ShapefileFields. The optional value field is appended after
            // it.
            IFieldsEdit fields = ShapefileFields(esriGeometryType.esriGeometryPoint, idField);
            if (valueField != null)
            {
                IFieldEdit value = new FieldClass();
                value.Name_2 = valueField;
                value.Type_2 = valueType;
                // The length of 20 matters only for string value fields, such as the STORE link
                // fields.
                value.Length_2 = 20;
                fields.AddField(value);
            }

            IFeatureWorkspace workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(m_folder, 0);
            IFeatureClass featureClass = workspace.CreateFeatureClass(name, (IFields)fields, null, null, esriFeatureType.esriFTSimple, "Shape", "");
            // Coordinates are read in x,y pairs, and a trailing unpaired value is ignored.
            for (int i = 0; i + 1 < xy.Length; i += 2)
            {
                IFeature feature = featureClass.CreateFeature();
                IPoint point = new PointClass();
                point.PutCoords(xy[i], xy[i + 1]);
                feature.Shape = point;
                // IDs are text numbered from 1 by pair index. For example, i = 4 is the third
                // point and gets "3".
                feature.set_Value(featureClass.FindField(idField), (i / 2 + 1).ToString());
                if (valueField != null)
                    feature.set_Value(featureClass.FindField(valueField), values[i / 2]);
                feature.Store();
            }
            // The layer is named after the shapefile so that tests can refer to it by that name.
            IFeatureLayer layer = new FeatureLayerClass();
            layer.FeatureClass = featureClass;
            ((ILayer)layer).Name = name;
            return layer;
        }

        private static IPoint StoreLocation(IFeatureLayer stores, string id)
        {
            // Scans by STORE_ID text and returns the first match.
            foreach (IFeature feature in Features(stores.FeatureClass))
                if (Convert.ToString(feature.get_Value(stores.FeatureClass.FindField("STORE_ID"))) == id)
                    return (IPoint)feature.Shape;
            // Reaching this means no store has the ID asked for.
            throw new InvalidOperationException("no store " + id);
        }
        [Fact]
        public void OnlineSolverGetsItsDriveTimeAreasFromTheServer()
        {
            // The current URL is saved so that the finally block can restore it.
            object oldUrl = BARegistryUtilities.GetGlobalProperty(dalraRa.BAOClient.Bao.SERVER_URL_PROPERTY);
            // A local server on port 18471 is disposed when the using block ends.
            using (var server = new OnlineServices.OnlineServer(18471))
            {
                server.Start();
                // The solver reads its server address from this global property.
                BARegistryUtilities.SetGlobalProperty(dalraRa.BAOClient.Bao.SERVER_URL_PROPERTY, server.BaseUrl);
                try
                {
                    var solver = new dalraRa.TradeArea.BAOnlineDTEngine.BAOServiceAreaSolver();
                    // The distance-based method, with radii of 1 and 2 that the assertions below
                    // check as miles.
                    solver.CalcMethod = (int)BACommonInterfacesLib.esriBAServiceAreaCalcMethod.esriBASACM_DistanceBased;
                    solver.Radii = new double[] { 1, 2 };
                    // 3857 is the EPSG code of Web Mercator, whose coordinates are in metres.
                    ISpatialReference sr = new SpatialReferenceEnvironmentClass().CreateSpatialReference(3857);
                    // Two facilities 10 km apart, at (0, 0) and (10000, 0).
                    solver.Facilities = new object[] { new PointClass { X = 0, Y = 0, SpatialReference = sr }, new PointClass { X = 10000, Y = 0, SpatialReference = sr } };
                    solver.Solve();

                    var areas = (IGeometry[])solver.ResultServiceAreas;
                    // Two facilities times two radii gives four areas.
                    Assert.Equal(4, areas.Length);
                    // Sorted by store, innermost ring first: 1 and 2 miles around each store.
                    Assert.InRange(MaxDistance(areas[0], 0, 0), 1609.344 * 0.99, 1609.344 * 1.01);
                    Assert.InRange(MaxDistance(areas[1], 0, 0), 2 * 1609.344 * 0.99, 2 * 1609.344 * 1.01);
                    Assert.InRange(MaxDistance(areas[3], 10000, 0), 2 * 1609.344 * 0.99, 2 * 1609.344 * 1.01);
                }
                finally
                {
                    // Restores the saved URL, or an empty string if none had been set, even when
                    // an assertion fails.
                    BARegistryUtilities.SetGlobalProperty(dalraRa.BAOClient.Bao.SERVER_URL_PROPERTY, oldUrl ?? "");
                }
            }
        }
    }
}
