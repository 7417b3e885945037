/*
 * Runs the trade-area components end to end, the way their commands do. Each test adds shapefile
 * layers to the focus map of an AppRef document, creates a component and calls Init with a wizard
 * property set. It then walks a BAManagedWizardImpl page by page, setting controls found by name.
 * After the wizard is disposed, the test calls the component's Execute with the collected results.
 * The trade area is read back from the active project through the "ItemName" stored in those
 * results. The project repository is a global property pointing into a temporary folder, which is
 * why the tests share an xUnit collection that keeps them from running in parallel. Refusal tests
 * check that Next stays on the page and shows the expected message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.Controls.Controls;
using dalraRa.TradeArea;
using Xunit;
using static dalraRa.Tests.TestData;

namespace dalraRa.Tests
{
    /// <summary>
    /// The trade-area jobs as the program runs them (behind the licence check): the component is
    /// created and initialised as its command does, its wizard pages are gone through with the
    /// values a user would give, and the component is executed with what they collected.
    /// The stores and areas are made here, in a temporary project repository.
    /// </summary>
    [Collection("Repository")]
    public class TradeAreaTests : IDisposable
    {
        /// <summary>
        /// Created for each test instance and disposed in Dispose, after the temporary folder is
        /// deleted.
        /// </summary>
        private readonly TestData.UserSettings m_settings = new TestData.UserSettings();
        private readonly string m_folder;
        private readonly AppRef m_app;
        private readonly IMap m_map;

        public TradeAreaTests()
        {
            // A GUID folder per test instance keeps the shapefiles and repository of different
            // tests apart.
            m_folder = Path.Combine(Path.GetTempPath(), "tatest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_folder);
            // Set before the AppRef is created, so the project the components use lives under this
            // test's folder.
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(m_folder, "Repository"));
            m_app = new AppRef();
            // Layers that tests add go to this map, and components find their input layers here.
            m_map = ((IMxDocument)m_app.Document).FocusMap;
        }

        public void Dispose()
        {
            // Deletion errors are swallowed so cleanup cannot fail a test. The settings are still
            // disposed.
            try { Directory.Delete(m_folder, true); } catch { }
            m_settings.Dispose();
        }

        [Fact]
        public void SimpleRingsHaveTheRadiiAskedPerStoreAndRing()
        {
            // Four stores at the corners of a 20 km square, too far apart for 2 km rings to
            // overlap.
            double[] stores = { 0, 0, 20000, 0, 0, 20000, 20000, 20000 };
            AddLayer(MakePoints("stores", stores));

            // Radii of 1 and 2 km, with no overlap removal and no donut.
            IFeatureClass output = RunSimpleRings(new[] { "1", "2" }, esriUnits.esriKilometers, false, false);

            List<IFeature> areas = Features(output);
            // Four stores times two rings gives eight areas.
            Assert.Equal(8, areas.Count);
            foreach (IFeature area in areas)
            {
                string storeId = Convert.ToString(area.get_Value(output.FindField("STORE_ID")));
                int ring = Convert.ToInt32(area.get_Value(output.FindField("RING")));
                // AREA_ID is the store ID and ring joined by an underscore, for example "3_2".
                Assert.Equal(storeId + "_" + ring, area.get_Value(output.FindField("AREA_ID")));
                // STORE_ID "3" gives index 2, whose coordinates are stores[4] and stores[5], which
                // is (0, 20000).
                int store = int.Parse(storeId) - 1;
                // A full circle of the ring's radius around its own store.
                Assert.InRange(MaxDistance(area.Shape, stores[2 * store], stores[2 * store + 1]), ring * 1000 * 0.999, ring * 1000 * 1.001);
                // For ring 2 the exact circle is π·4e6 ≈ 12.57 km². The polygon may fall up to 2 %
                // short of it, but not exceed it by more than 0.1 %.
                Assert.InRange(((IArea)area.Shape).Area, Math.PI * ring * ring * 1e6 * 0.98, Math.PI * ring * ring * 1e6 * 1.001);
            }
            // The new trade area is on the map.
            Assert.Contains(MapLayerNames(), name => name == (string)m_lastResults.GetProperty("ItemName"));
        }

        [Fact]
        public void SimpleRingsHonourDonutAndOverlapOptions()
        {
            // Two stores 3 km apart: their 2 km rings overlap.
            double[] stores = { 0, 0, 3000, 0 };
            AddLayer(MakePoints("stores", stores));

            // Overlap removal and donut rings are both switched on.
            IFeatureClass output = RunSimpleRings(new[] { "1", "2" }, esriUnits.esriKilometers, true, true);

            List<IFeature> areas = Features(output);
            // Two stores times two rings gives four areas, even after overlaps are removed.
            Assert.Equal(4, areas.Count);
            for (int i = 0; i < areas.Count; i++)
                for (int j = i + 1; j < areas.Count; j++)
                {
                    // Donut rings of a store don't overlap each other, nor do rings of different stores.
                    IGeometry common = ((ITopologicalOperator)areas[i].Shape).Intersect(areas[j].Shape, esriGeometryDimension.esriGeometry2Dimension);
                    // Shared borders may produce slivers, so any common part under 1 m² counts as
                    // no overlap.
                    Assert.True(common.IsEmpty || ((IArea)common).Area < 1.0);
                }
            // (1400, 0) lies 1.4 km from store 1 and 1.6 km from store 2: in store 1's outer ring only.
            IPoint probe = new PointClass();
            probe.PutCoords(1400, 0);
            // Single fails if the probe lies in no area or in several.
            IFeature holder = areas.Single(a => ((IRelationalOperator)a.Shape).Contains(probe));
            Assert.Equal("1_2", holder.get_Value(output.FindField("AREA_ID")));
            // The centre of store 1 lies in its inner ring, not in the donut around it.
            probe.PutCoords(0, 0);
            holder = areas.Single(a => ((IRelationalOperator)a.Shape).Contains(probe));
            Assert.Equal("1_1", holder.get_Value(output.FindField("AREA_ID")));
        }

        [Fact]
        public void SimpleRingRadiusPageRefusesNoRadiusAndANegativeRadius()
        {
            AddLayer(MakePoints("stores", new double[] { 0, 0, 3000, 0 }));
            // Init must come before the wizard is built, because the wizard works on the same
            // property set.
            var component = new SimpleRingsComponent();
            IPropertySet wizardParams = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, new PropertySetClass()))
            {
                Assert.True(wizard.Start());
                // Leaves the store page for the radius page.
                Assert.True(wizard.Next());

                SetText(wizard, "txtRadius1", "");
                // An empty radius must keep the wizard on the page and show this message.
                AssertNextRefused(wizard, "Enter the radius of ring 1.");

                SetText(wizard, "txtRadius1", "-3");
                AssertNextRefused(wizard, "The radius of ring 1 must be greater than zero.");

                SetText(wizard, "txtRadius1", "3");
                // A valid radius clears the message before Next is tried.
                Assert.Equal("", PageText(wizard, "lblMessage"));
                Assert.True(wizard.Next());
            }
        }

        [Fact]
        public void RemoveOverlappingGivesEachSharedPartToTheNearestStore()
        {
            // Three stores with circles of 3000, 1500 and 1500 m: the circles of stores 1 and 2 overlap.
            double[] stores = { 0, 0, 2000, 0, 10000, 0 };
            AddLayer(MakePoints("stores", stores));
            // MakeCircles uses the last radius for the remaining points, so store 1 gets 3000 m
            // and stores 2 and 3 get 1500 m.
            AddLayer(MakeCircles("areas", stores, 3000, 1500));

            var component = new RemoveOverlappingComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                Assert.True(wizard.Next());   // stores: all, ID field STORE_ID
                Assert.True(wizard.Next());   // trade areas: "areas", STORE_ID
                Assert.True(wizard.Finish()); // name
            }
            // Execute runs after the wizard is disposed, using the results it collected.
            component.Execute(results, wizardParams);

            IFeatureClass output = ResultClass((string)results.GetProperty("ItemName"));
            List<IFeature> areas = Features(output);
            // One area per store remains, with the overlap split rather than duplicated.
            Assert.Equal(3, areas.Count);
            for (int i = 0; i < areas.Count; i++)
                for (int j = i + 1; j < areas.Count; j++)
                {
                    IGeometry common = ((ITopologicalOperator)areas[i].Shape).Intersect(areas[j].Shape, esriGeometryDimension.esriGeometry2Dimension);
                    // Shared borders may produce slivers, so any common part under 1 m² counts as
                    // no overlap.
                    Assert.True(common.IsEmpty || ((IArea)common).Area < 1.0);
                }
            // (900, 0) lies in both first circles and nearer store 1; (1100, 0) nearer store 2.
            Assert.Equal("1", StoreOfPoint(output, 900, 0));
            Assert.Equal("2", StoreOfPoint(output, 1100, 0));
            // (1500, 2000) is nearer store 2 but only store 1's circle covers it: store 1 keeps it.
            Assert.Equal("1", StoreOfPoint(output, 1500, 2000));
            // Store 3 overlaps nothing and keeps its whole circle.
            IFeature third = areas.Single(a => Convert.ToString(a.get_Value(output.FindField("STORE_ID"))) == "3");
            // The exact circle is π·1500² ≈ 7.07 km². The bounds allow 2 % below it and 1 % above
            // it.
            Assert.InRange(((IArea)third.Shape).Area, Math.PI * 1500 * 1500 * 0.98, Math.PI * 1500 * 1500 * 1.01);
        }

        [Fact]
        public void GridCoversTheLayerExtentWithCellsOfTheSizeAsked()
        {
            // The two points span an extent of 2500 m by 1000 m.
            AddLayer(MakePoints("stores", new double[] { 0, 0, 2500, 1000 }));

            var component = new GrigComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                // The cell size and its unit are set on the first page.
                SetText(wizard, "txtSize", "1");
                SetUnits(wizard, esriUnits.esriKilometers);
                Assert.True(wizard.Next());
                Assert.True(wizard.Finish());
            }
            component.Execute(results, wizardParams);

            IFeatureClass output = ResultClass((string)results.GetProperty("ItemName"));
            List<IFeature> cells = Features(output);
            // 2500 m x 1000 m in 1 km cells: 3 columns, 1 row.
            Assert.Equal(3, cells.Count);
            foreach (IFeature cell in cells)
            {
                IEnvelope envelope = cell.Shape.Envelope;
                // Every cell must be a 1 km square, to within 0.1 m.
                Assert.InRange(envelope.Width, 999.9, 1000.1);
                Assert.InRange(envelope.Height, 999.9, 1000.1);
            }
        }

        [Fact]
        public void GridRefusesANegativeCellSizeWithItsMessage()
        {
            AddLayer(MakePoints("stores", new double[] { 0, 0, 2500, 1000 }));

            var component = new GrigComponent();
            IPropertySet wizardParams = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, new PropertySetClass()))
            {
                Assert.True(wizard.Start());
                // A negative size must keep the wizard on the page and show the message below.
                SetText(wizard, "txtSize", "-2");
                AssertNextRefused(wizard, "The size of a cell must be greater than zero.");
            }
        }

        [Fact]
        public void SiteByCoordinatesGetsRingsOfTheRadiiAsked()
        {
            var component = new SiteCoordinatesComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                // Longitude 10° and latitude 20°. The site name is used in the AREA_ID values.
                SetText(wizard, "txtLongitude", "10");
                SetText(wizard, "txtLatitude", "20");
                SetText(wizard, "txtName", "Prospect");
                Assert.True(wizard.Next());
                // Three rings, whose radii are checked below as miles.
                SetText(wizard, "txtRadius1", "1");
                SetText(wizard, "txtRadius2", "2");
                SetText(wizard, "txtRadius3", "3");
                Assert.True(wizard.Next());
                Assert.True(wizard.Finish());
            }
            component.Execute(results, wizardParams);

            IFeatureClass output = ResultClass((string)results.GetProperty("ItemName"));
            List<IFeature> rings = Features(output);
            Assert.Equal(3, rings.Count);
            foreach (IFeature area in rings)
            {
                int ring = Convert.ToInt32(area.get_Value(output.FindField("RING")));
                // AREA_ID is the site name and ring joined by an underscore, for example
                // "Prospect_2".
                Assert.Equal("Prospect_" + ring, area.get_Value(output.FindField("AREA_ID")));
                // Miles on the ground in every direction: in degrees of latitude north-south, and
                // wider in degrees of longitude east-west, by the cosine of the latitude.
                double radius = ring * 1609.344 / 111319.49;
                IEnvelope extent = area.Shape.Envelope;
                Assert.InRange(extent.Height / 2, radius * 0.995, radius * 1.005);
                // Multiplying by cos 20° ≈ 0.940 turns the east-west half-width back into the same
                // ground distance.
                Assert.InRange(extent.Width / 2 * Math.Cos(20 * Math.PI / 180), radius * 0.995, radius * 1.005);
            }
        }

        [Fact]
        public void RingPageRefusesAMissingOrNegativeRadiusWithItsMessage()
        {
            var component = new SiteCoordinatesComponent();
            IPropertySet wizardParams = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, new PropertySetClass()))
            {
                Assert.True(wizard.Start());
                SetText(wizard, "txtLongitude", "10");
                SetText(wizard, "txtLatitude", "20");
                // Moves from the coordinates page to the rings page.
                Assert.True(wizard.Next());

                SetText(wizard, "txtRadius1", "");
                AssertNextRefused(wizard, "Enter the radius of ring 1.");

                SetText(wizard, "txtRadius1", "1");
                SetText(wizard, "txtRadius2", "-2");
                // A valid ring 1 with a negative ring 2 is refused, and the message names ring 2.
                AssertNextRefused(wizard, "The radius of ring 2 must be greater than zero.");

                SetText(wizard, "txtRadius2", "2");
                // Correct radii clear the message before Next is tried.
                Assert.Equal("", PageText(wizard, "lblMessage"));
                Assert.True(wizard.Next());
            }
        }

        [Fact]
        public void TradeAreaWizardListsItsComponentsAndRunsTheChosenOne()
        {
            AddLayer(MakePoints("stores", new double[] { 0, 0, 20000, 0 }));
            var component = new TradeAreaMainComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                // The component list is a tree view, and AllNodes flattens it so nested entries
                // are found as well.
                TreeView list = (TreeView)FindControl(wizard, "tvComponents");
                List<string> names = AllNodes(list.Nodes).Select(n => n.Text).ToList();
                Assert.Contains("Popular Trade Areas", names);
                Assert.Contains("Simple Rings", names);
                Assert.Contains("Drive Time", names);
                Assert.Contains("Threshold Rings", names);
                // Selecting a node chooses the component that the following pages belong to.
                list.SelectedNode = AllNodes(list.Nodes).First(n => n.Text == "Simple Rings");
                Assert.True(wizard.Next());   // the simple rings' store page follows
                Assert.True(wizard.Next());   // radii: one ring of 1 mile by default
                Assert.True(wizard.Next());   // name
                Assert.True(wizard.Finish());
            }
            component.Execute(results, wizardParams);

            IFeatureClass output = ResultClass((string)results.GetProperty("ItemName"));
            // Two stores times the single default ring gives two areas.
            Assert.Equal(2, output.FeatureCount(null));
        }

        [Fact]
        public void AnalysisWizardListsDistanceDecay()
        {
            // Only the listing is checked here. Nothing is run.
            var component = new dalraRa.Analysis.AnalysisMainComponent();
            IPropertySet wizardParams = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, new PropertySetClass()))
            {
                Assert.True(wizard.Start());
                TreeView list = (TreeView)FindControl(wizard, "tvComponents");
                List<string> names = AllNodes(list.Nodes).Select(n => n.Text).ToList();
                Assert.Contains("Site Analysis", names);
                Assert.Contains("Distance Decay Areas", names);
            }
        }

        [Fact]
        public void DriveTimeAreasReachTheCutOffsAskedAlongStraightLines()
        {
            double[] stores = { 0, 0, 50000, 0 };
            AddLayer(MakePoints("stores", stores));
            var component = new DriveTimeComponent();
            // Enabled is checked before Init.
            Assert.True(component.Enabled);
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                Assert.True(wizard.Next());
                ((RadioButton)FindControl(wizard, "optRings2")).Checked = true;
                SetText(wizard, "txtRadius1", "1");
                SetText(wizard, "txtRadius2", "2");
                ComboBox units = (ComboBox)FindControl(wizard, "cmbUnits");
                units.SelectedIndex = units.FindStringExact("Kilometers");
                Assert.True(wizard.Next());
                Assert.True(wizard.Finish());
            }
            component.Execute(results, wizardParams);

            IFeatureClass output = ResultClass((string)results.GetProperty("ItemName"));
            List<IFeature> areas = Features(output);
            // Two stores times two rings gives four areas.
            Assert.Equal(4, areas.Count);
            foreach (IFeature area in areas)
            {
                int ring = Convert.ToInt32(area.get_Value(output.FindField("RING")));
                int store = int.Parse(Convert.ToString(area.get_Value(output.FindField("STORE_ID")))) - 1;
                // The farthest point of each area must match its cut-off in metres, within 1 %.
                Assert.InRange(MaxDistance(area.Shape, stores[2 * store], stores[2 * store + 1]), ring * 1000 * 0.99, ring * 1000 * 1.01);
            }
        }

        [Fact]
        public void ThresholdRingsHoldThePopulationAsked()
        {
            AddLayer(MakePoints("stores", new double[] { 0, 0 }));
            // 100 people every 1000 m east of the store.
            List<double> xy = new List<double>();
            List<double> people = new List<double>();
            // Ten blocks of 100 people each, 1 km apart, so reaching the i-th block gathers 100·i
            // people.
            for (int i = 1; i <= 10; i++) { xy.Add(i * 1000); xy.Add(0); people.Add(100); }
            // The layer is named "Block Points", which the page recognises and proposes on its
            // own.
            AddLayer(MakePoints("Block Points", xy.ToArray(), "POP", people.ToArray()));

            var component = new ThresholdRingsComponent();
            // A first run: no layer saved, so the page proposes the block layer.
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                ComboBox storeLayers = (ComboBox)FindControl(wizard, "cmbLayer");
                // The store layer is picked explicitly, because the block points are also a point
                // layer on the map.
                storeLayers.SelectedIndex = storeLayers.FindStringExact("stores");
                Assert.True(wizard.Next());   // stores
                Assert.Equal("Block Points", ((LayersComboboxCtrl)FindControl(wizard, "thresholdLayerCombo")).SelectedName);
                ((dalraRa.Controls.GPControls.TVCombobox)FindControl(wizard, "thresholdPopulationField")).SelectedFieldName = "POP";
                Assert.True(wizard.Next());   // threshold layer "Block Points", field POP
                ((RadioButton)FindControl(wizard, "optRings2")).Checked = true;
                SetText(wizard, "txtRadius1", "250");
                SetText(wizard, "txtRadius2", "700");
                Assert.True(wizard.Next());
                Assert.True(wizard.Finish());
            }
            component.Execute(results, wizardParams);

            IFeatureClass output = ResultClass((string)results.GetProperty("ItemName"));
            List<IFeature> rings = Features(output);
            Assert.Equal(2, rings.Count);
            foreach (IFeature ring in rings)
            {
                // 250 people need the third block (3000 m), 700 the seventh (7000 m).
                double expected = Convert.ToInt32(ring.get_Value(output.FindField("RING"))) == 1 ? 3000 : 7000;
                Assert.InRange(MaxDistance(ring.Shape, 0, 0), expected, expected * 1.01);
            }
        }

        [Fact]
        public void ThresholdLayerChosenInTheListEnablesNext()
        {
            AddLayer(MakePoints("stores", new double[] { 0, 0 }));
            // A point layer with a POP field whose name does not match the block layer name.
            AddLayer(MakePoints("households", new double[] { 1000, 0, 2000, 0 }, "POP", new double[] { 5, 7 }));

            var component = new ThresholdRingsComponent();
            IPropertySet wizardParams = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, new PropertySetClass()))
            {
                Assert.True(wizard.Start());
                ComboBox storeLayers = (ComboBox)FindControl(wizard, "cmbLayer");
                storeLayers.SelectedIndex = storeLayers.FindStringExact("stores");
                Assert.True(wizard.Next());
                // No layer is named like a block layer: nothing is proposed and Next waits for a choice.
                Assert.False(wizard.CanGoNext);
                ((LayersComboboxCtrl)FindControl(wizard, "thresholdLayerCombo")).SelectedName = "households";
                // Choosing a layer from the list is enough for Next to become available.
                Assert.True(wizard.CanGoNext);
            }
        }

        [Fact]
        public void DataDrivenRingsTakeTheirRadiusFromTheStoreField()
        {
            // Store 1 has SIZE 2 and store 2 has SIZE 5.
            AddLayer(MakePoints("stores", new double[] { 0, 0, 50000, 0 }, "SIZE", new double[] { 2, 5 }));

            var component = new DataDrivenRingsComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                Assert.True(wizard.Next());   // stores
                ((dalraRa.Controls.GPControls.TVCombobox)FindControl(wizard, "fieldCombo")).SelectedFieldName = "SIZE";
                // Each unit of SIZE is worth 1 of the chosen unit.
                SetText(wizard, "propValueText", "1");
                ComboBox units = (ComboBox)FindControl(wizard, "unitsCombo");
                units.SelectedIndex = units.FindStringExact("Kilometers");
                // The label follows the unit chosen in the combo box.
                Assert.Contains("kilometer", PageText(wizard, "label2"));
                Assert.True(wizard.Next());   // field SIZE, 1 km per unit of it
                Assert.True(wizard.Finish());
            }
            component.Execute(results, wizardParams);

            IFeatureClass output = ResultClass((string)results.GetProperty("ItemName"));
            List<IFeature> rings = Features(output);
            Assert.Equal(2, rings.Count);
            double first = MaxDistance(rings.Single(r => Convert.ToString(r.get_Value(output.FindField("STORE_ID"))) == "1").Shape, 0, 0);
            double second = MaxDistance(rings.Single(r => Convert.ToString(r.get_Value(output.FindField("STORE_ID"))) == "2").Shape, 50000, 0);
            // 2 × 1 km gives 2000 m for store 1, and 5 × 1 km gives 5000 m for store 2, each
            // within 1 %.
            Assert.InRange(first, 2000 * 0.99, 2000 * 1.01);
            Assert.InRange(second, 5000 * 0.99, 5000 * 1.01);
        }

        [Fact]
        public void DataDrivenRingsWaitForAStoreLayerWithANumericField()
        {
            // The stores get only the STORE_ID field from MakeLayer.
            AddLayer(MakePoints("stores", new double[] { 0, 0, 50000, 0 }));

            var component = new DataDrivenRingsComponent();
            IPropertySet wizardParams = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, new PropertySetClass()))
            {
                Assert.True(wizard.Start());
                Assert.True(wizard.Next());   // stores
                // The stores have no numeric field to size the rings by: Next waits.
                Assert.Equal(0, ((dalraRa.Controls.GPControls.TVCombobox)FindControl(wizard, "fieldCombo")).FieldsCount);
                Assert.False(wizard.CanGoNext);
            }
        }

        [Fact]
        public void EqualCompetitionGivesEachPlaceToTheNearestStore()
        {
            // Stores at (0, 0), (4000, 0) and (0, 4000).
            AddLayer(MakePoints("stores", new double[] { 0, 0, 4000, 0, 0, 4000 }));

            var component = new EqualCompetitionComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                Assert.True(wizard.Next());
                Assert.True(wizard.Finish());
            }
            component.Execute(results, wizardParams);

            IFeatureClass output = ResultClass((string)results.GetProperty("ItemName"));
            Assert.Equal(3, output.FeatureCount(null));
            // (1900, 100) is 1903 m from store 1 and 2102 m from store 2. (2100, 100) is the other
            // way round.
            Assert.Equal("1", StoreOfPoint(output, 1900, 100));
            Assert.Equal("2", StoreOfPoint(output, 2100, 100));
            // (100, 2100) is 1903 m from store 3 and 2102 m from store 1.
            Assert.Equal("3", StoreOfPoint(output, 100, 2100));
        }

        [Fact]
        public void NonOverlappingRingsSplitTheSharedPartBetweenTheStores()
        {
            // Two stores 3 km apart, so their 2 km rings overlap between x = 1000 and x = 2000.
            AddLayer(MakePoints("stores", new double[] { 0, 0, 3000, 0 }));

            var component = new NonOverlappedRingsComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                Assert.True(wizard.Next());
                ((RadioButton)FindControl(wizard, "optFixedSize")).Checked = true;
                // A fixed ring size of 2, in the unit chosen below.
                SetText(wizard, "tbRingSize", "2");
                ComboBox units = (ComboBox)FindControl(wizard, "cmbUnits");
                units.SelectedIndex = units.FindStringExact("Kilometers");
                Assert.True(wizard.Next());
                Assert.True(wizard.Finish());
            }
            component.Execute(results, wizardParams);

            IFeatureClass output = ResultClass((string)results.GetProperty("ItemName"));
            List<IFeature> areas = Features(output);
            Assert.Equal(2, areas.Count);
            IGeometry common = ((ITopologicalOperator)areas[0].Shape).Intersect(areas[1].Shape, esriGeometryDimension.esriGeometry2Dimension);
            // Shared borders may produce slivers, so any common part under 1 m² counts as no
            // overlap.
            Assert.True(common.IsEmpty || ((IArea)common).Area < 1.0);
            // 1400 m from store 1 against 1600 m from store 2, and the reverse at x = 1600.
            Assert.Equal("1", StoreOfPoint(output, 1400, 0));
            Assert.Equal("2", StoreOfPoint(output, 1600, 0));
            // (-2100, 0) is 2100 m from store 1, beyond its 2 km ring, so no area holds it.
            Assert.Null(StoreOfPoint(output, -2100, 0));
        }

        [Fact]
        public void SiteByAddressIsFoundAndAnUnknownAddressKeepsThePage()
        {
            var component = new SiteAddressComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                // Kept so the next checks can prove the wizard did not move on.
                IBA9WizardPage addressPage = wizard.CurrentPage;
                SetText(wizard, "txtAddress", "1 Nowhere Lane");
                // An address that cannot be found makes Next return false and leaves the page in
                // place with the message below.
                Assert.False(wizard.Next());
                Assert.Same(addressPage, wizard.CurrentPage);
                Assert.Equal("The address was not found.", PageText(wizard, "lblMessage"));

                // With this address and postal code the page finds the site and moves on.
                SetText(wizard, "txtAddress", "12 Orchard Way");
                SetText(wizard, "txtPostal", "90999");
                Assert.True(wizard.Next());
                Assert.True(wizard.Next());   // the rings page's default radii 1, 3, 5 miles
                Assert.True(wizard.Finish());
            }
            component.Execute(results, wizardParams);

            IFeatureClass output = ResultClass((string)results.GetProperty("ItemName"));
            List<IFeature> rings = Features(output);
            Assert.Equal(3, rings.Count);
            // The outer ring reaches 5 miles north and south of the site, in degrees of latitude.
            double outer = rings.Max(r => r.Shape.Envelope.Height / 2);
            // 5 × 1609.344 / 111319.49 ≈ 0.0723° of latitude, within 0.5 %.
            Assert.InRange(outer, 5 * 1609.344 / 111319.49 * 0.995, 5 * 1609.344 / 111319.49 * 1.005);
        }

        [Fact]
        public void CustomerDerivedAreasHoldTheShareOfCustomersAsked()
        {
            AddLayer(MakePoints("stores", new double[] { 0, 0, 50000, 0 }));
            // Ten customers of store 1 (STORE_ID "1") at 1..10 km north of it.
            List<double> xy = new List<double>();
            // Odd i puts the customer at x = -100 and even i at x = 100, with y = i·1000.
            for (int i = 1; i <= 10; i++) { xy.Add(i % 2 == 0 ? 100 : -100); xy.Add(i * 1000); }
            IFeatureLayer customers = MakePoints("customers", xy.ToArray());
            foreach (IFeature customer in Features(customers.FeatureClass))
            {
                // MakePoints numbered the customers 1 to 10, and this overwrites every STORE_ID
                // with "1" so all ten belong to store 1.
                customer.set_Value(customers.FeatureClass.FindField("STORE_ID"), "1");
                customer.Store();
            }
            // The layer is added after the edits.
            AddLayer(customers);

            var component = new CustomerDerivedAreasComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                ComboBox storeLayers = (ComboBox)FindControl(wizard, "cmbLayer");
                storeLayers.SelectedIndex = storeLayers.FindStringExact("stores");
                // Each assertion message names the page being left, so a failure shows where the
                // wizard stopped.
                Assert.True(wizard.Next(), "stores");
                ComboBox customerLayers = (ComboBox)FindControl(wizard, "cmbCustomers");
                customerLayers.SelectedIndex = customerLayers.FindStringExact("customers");
                ComboBox field = (ComboBox)FindControl(wizard, "cmbField");
                field.SelectedIndex = field.FindStringExact("STORE_ID");
                Assert.True(wizard.Next(), "customers");
                Assert.True(wizard.Next(), "percentage way");
                ((RadioButton)FindControl(wizard, "optRings1")).Checked = true;
                // One ring holding 60 % of the customers.
                SetText(wizard, "txtRadius1", "60");
                Assert.True(wizard.Next(), "percentages");
                Assert.True(wizard.Next(), "hull");
                Assert.True(wizard.Finish(), "name");
            }
            component.Execute(results, wizardParams);

            IFeatureClass output = ResultClass((string)results.GetProperty("ItemName"));
            List<IFeature> areas = Features(output);
            Assert.NotEmpty(areas);
            IFeature area = areas.Single(a => Convert.ToString(a.get_Value(output.FindField("STORE_ID"))) == "1");
            int inside = 0;
            IFeatureCursor cursor = customers.FeatureClass.Search(null, false);
            for (IFeature customer = cursor.NextFeature(); customer != null; customer = cursor.NextFeature())
                if (((IRelationalOperator)area.Shape).Contains(customer.Shape) || ((IRelationalOperator)area.Shape).Touches(customer.Shape))
                    inside++;
            // The nearest 60 % of store 1's customers: six of ten.
            Assert.Equal(6, inside);
        }

        [Fact]
        public void HuffAreasGiveTheMoreAttractiveStoreTheLargerArea()
        {
            // Store 1 has SIZE 1 and store 2 has SIZE 4, so store 2 is the more attractive.
            AddLayer(MakePoints("stores", new double[] { 0, 0, 10000, 0 }, "SIZE", new double[] { 1, 4 }));

            var component = new EqualProbabilityContoursComponent();
            IPropertySet wizardParams = new PropertySetClass();
            // Attraction: the store's SIZE, exponent 1; distance exponent -2 (as saved by an earlier run).
            HuffModelVariables variables = new HuffModelVariables();
            variables.Distance.Exponent = -2;
            variables.Attractions.Add(new HuffModelVariables.AttractionVariable { Name = "SIZE", Exponent = 1 });
            // The page reads its saved variables from the key made of its full type name plus
            // ".HMVariablesAsText", so the variables page starts already filled.
            wizardParams.SetProperty(typeof(PredictorVariablesPage).FullName + ".HMVariablesAsText", variables.GetAsText());
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                Assert.True(wizard.Next(), "stores");
                Assert.True(wizard.Next(), "variables");
                Assert.True(wizard.Finish(), "name");
            }
            component.Execute(results, wizardParams);

            IFeatureClass output = ResultClass((string)results.GetProperty("ItemName"));
            // Equal probability where SIZE / d^2 is equal: 1/x^2 = 4/(10000-x)^2, x = 3333 m from store 1.
            Assert.Equal("1", StoreOfPoint(output, 3000, 0));
            Assert.Equal("2", StoreOfPoint(output, 3700, 0));
        }

        [Fact]
        public void SimpleRingsReportListsEveryArea()
        {
            AddLayer(MakePoints("stores", new double[] { 0, 0, 20000, 0 }));
            var component = new SimpleRingsComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                Assert.True(wizard.Next());
                ((RadioButton)FindControl(wizard, "optRings2")).Checked = true;
                // Two rings of 1 and 2 in the page's default unit.
                SetText(wizard, "txtRadius1", "1");
                SetText(wizard, "txtRadius2", "2");
                Assert.True(wizard.Next());
                ((CheckBox)FindControl(wizard, "chbCreateReport")).Checked = true;
                Assert.True(wizard.Finish());
            }
            component.Execute(results, wizardParams);

            string itemName = (string)results.GetProperty("ItemName");
            // The report sits in a folder named after the trade-area item, inside the project's
            // reports folder.
            string report = Path.Combine(Utilities.GetActiveProject(m_app).ReportsFolder.Path, itemName, dalraRa.Reports.TAReportsComponent.REPORT_FILE_NAME);
            string[] lines = File.ReadAllLines(report);
            // The title (the trade area's name), a header and one line per store and ring.
            Assert.Equal(6, lines.Length);
            Assert.Equal(itemName, lines[0]);
            // Store 2's outer ring starts with its AREA_ID "2_2" followed by the values 2 and 2.
            Assert.Contains(lines, line => line.StartsWith("2_2,2,2,"));
        }

        [Fact]
        public void DistanceDecayMeasuresThePenetrationOfEachRing()
        {
            // Store 1 (SID 1) with a market of 100 in each ring; three customers within 1 km, one between 1 and 2 km.
            AddLayer(MakePoints("stores", new double[] { 0, 0 }, "MARKET", new double[] { 100 }));
            // Three customers 500 m from the store and one at 1500 m.
            IFeatureLayer customers = MakePoints("customers", new double[] { 500, 0, 0, 500, -500, 0, 1500, 0 });
            AddLayer(customers);
            // SID is added as an integer field to both layers and set to 1 on every feature, so
            // the customers link to the store through it.
            foreach (IFeatureLayer layer in new[] { customers, FindLayer("stores") })
            {
                IFieldEdit sid = new FieldClass();
                sid.Name_2 = "SID";
                sid.Type_2 = esriFieldType.esriFieldTypeInteger;
                layer.FeatureClass.AddField(sid);
                foreach (IFeature feature in Features(layer.FeatureClass))
                {
                    feature.set_Value(layer.FeatureClass.FindField("SID"), 1);
                    feature.Store();
                }
            }

            var component = new DistanceDecayComponent();
            IPropertySet wizardParams = new PropertySetClass();
            // The customer layer is preselected under the key made of the page's full type name
            // plus ".SelectedCLName".
            wizardParams.SetProperty(typeof(MPCLPage).FullName + ".SelectedCLName", "customers");
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                ComboBox storeLayers = (ComboBox)FindControl(wizard, "cmbLayer");
                storeLayers.SelectedIndex = storeLayers.FindStringExact("stores");
                ComboBox idField = (ComboBox)FindControl(wizard, "cmbIDField");
                idField.SelectedIndex = idField.FindStringExact("SID");
                Assert.True(wizard.Next(), "stores");
                ((RadioButton)FindControl(wizard, "optSRing")).Checked = true;
                // Two rings of size 1 in the unit chosen below, here kilometres.
                SetText(wizard, "ringNumber", "2");
                SetText(wizard, "ringSize", "1");
                ComboBox units = (ComboBox)FindControl(wizard, "comboBox1");
                units.SelectedIndex = units.FindStringExact("Kilometers");
                Assert.True(wizard.Next(), "rings");
                Assert.True(wizard.Next(), "customers");
                ((RadioButton)FindControl(wizard, "fieldRbt")).Checked = true;
                var tmc = (dalraRa.Controls.Controls.FieldsCollectionCombobox)FindControl(wizard, "fieldsCollectionCombo");
                tmc.SelectedFieldName = "MARKET";
                Assert.True(wizard.Next(), "tmc");
                Assert.True(wizard.Finish(), "name");
            }
            component.Execute(results, wizardParams);

            IBAProject project = Utilities.GetActiveProject(m_app);
            // This result is an analysis item, so it is looked up in AnalysesFolder rather than
            // through ResultClass.
            IBAMultiLayerItem item = (IBAMultiLayerItem)project.AnalysesFolder.GetItem((string)results.GetProperty("ItemName"), "");
            IFeatureClass output = DBUtilities.OpenDataset(DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(item.MainLayerPath)) as IFeatureClass;
            Dictionary<int, double> penetration = new Dictionary<int, double>();
            foreach (IFeature ring in Features(output))
                penetration[Convert.ToInt32(ring.get_Value(output.FindField("RING")))] = Convert.ToDouble(ring.get_Value(output.FindField("PENETR")));
            // Three of the market's 100 in the first ring, one in the second.
            Assert.Equal(3.0, penetration[1], 3);
            Assert.Equal(1.0, penetration[2], 3);
        }

        #region Helpers

        /// <summary>
        /// Set by RunSimpleRings so that a test can reach the ItemName of the last run.
        /// </summary>
        private IPropertySet m_lastResults;

        /// <summary>
        /// Simple rings as the trade-area wizard runs them: all stores of the "stores" layer, the
        /// radii typed (as many rings as radii), then the name page and the component's Execute.
        /// </summary>
        private IFeatureClass RunSimpleRings(string[] radii, esriUnits units, bool removeOverlap, bool donut)
        {
            var component = new SimpleRingsComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                Assert.True(wizard.Next());
                ((RadioButton)FindControl(wizard, "optRings" + radii.Length)).Checked = true;
                for (int i = 0; i < radii.Length; i++)
                    SetText(wizard, "txtRadius" + (i + 1), radii[i]);
                // Sets the unit on the radius page, before Next leaves it.
                SetUnits(wizard, units);
                ((CheckBox)FindControl(wizard, "chkRemoveOverlap")).Checked = removeOverlap;
                ((CheckBox)FindControl(wizard, "chkDonut")).Checked = donut;
                Assert.True(wizard.Next());
                Assert.True(wizard.Finish());
            }
            component.Execute(results, wizardParams);
            // Saved before the class is opened, so the results are kept even if the lookup fails.
            m_lastResults = results;
            return ResultClass((string)results.GetProperty("ItemName"));
        }

        private IFeatureLayer FindLayer(string name)
        {
            // Searches top-level layers only and returns the first with the name. The cast throws
            // if that layer is not a feature layer.
            for (int i = 0; i < m_map.LayerCount; i++)
                if (m_map.get_Layer(i).Name == name)
                    return (IFeatureLayer)m_map.get_Layer(i);
            // Null means no top-level layer has that name.
            return null;
        }

        private List<string> MapLayerNames()
        {
            List<string> names = new List<string>();
            for (int i = 0; i < m_map.LayerCount; i++)
                CollectNames(m_map.get_Layer(i), names);
            return names;
        }

        private static void CollectNames(ILayer layer, List<string> names)
        {
            names.Add(layer.Name);
            // Layers that are not composite stop the recursion.
            ICompositeLayer group = layer as ICompositeLayer;
            for (int i = 0; group != null && i < group.Count; i++)
                CollectNames(group.get_Layer(i), names);
        }

        private void AddLayer(IFeatureLayer layer)
        {
            m_map.AddLayer(layer);
        }

        /// <summary>The feature class of the trade-area item the component made in the active project.</summary>
        private IFeatureClass ResultClass(string itemName)
        {
            IBAProject project = Utilities.GetActiveProject(m_app);
            // Trade-area items are looked up by name in the project's trade-areas folder.
            IBAMultiLayerItem item = (IBAMultiLayerItem)project.TradeAreasFolder.GetItem(itemName, "");
            // On failure the message lists the folder's items and every repository directory, so a
            // misplaced item can be located.
            Assert.True(item != null, "no trade area '" + itemName + "' among: " + string.Join(", ", ItemNames(project.TradeAreasFolder)) + " of " + project.TradeAreasFolder.Path
                + "; repository: " + string.Join(" | ", Directory.GetDirectories(Path.Combine(m_folder, "Repository"), "*", SearchOption.AllDirectories)));
            // The cast with as yields null if the dataset is not a feature class, which the next
            // assertion catches.
            IFeatureClass featureClass = DBUtilities.OpenDataset(DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(item.MainLayerPath)) as IFeatureClass;
            Assert.NotNull(featureClass);
            return featureClass;
        }

        private static IEnumerable<string> ItemNames(IBAFolder folder)
        {
            // Names are read when the caller enumerates them, which here happens only when the
            // assertion message is built.
            IArray names = folder.GetItemsNames("");
            for (int i = 0; i < names.Count; i++)
                yield return Convert.ToString(names.get_Element(i));
        }

        private static string PageText(BAManagedWizardImpl wizard, string name)
        {
            return FindControl(wizard, name).Text;
        }

        private static void SetUnits(BAManagedWizardImpl wizard, esriUnits units)
        {
            // Picks the first combo box on the current page whose ValueMember is "Value". First
            // throws if the page has none.
            ComboBox combo = Descendants(CurrentPage(wizard)).OfType<ComboBox>().First(c => c.ValueMember == "Value");
            // The value set is the integer value of the esriUnits member.
            combo.SelectedValue = (int)units;
        }

        private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in AllNodes(node.Nodes))
                    yield return child;
            }
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        private static string StoreOfPoint(IFeatureClass areas, double x, double y)
        {
            IPoint point = new PointClass();
            point.PutCoords(x, y);
            string store = null;
            foreach (IFeature area in Features(areas))
            {
                // A point on an area's outline is not contained by it, so probes are placed off
                // the borders.
                if (((IRelationalOperator)area.Shape).Contains(point))
                {
                    // Fails if a second area also contains the point, since areas must not overlap
                    // there.
                    Assert.Null(store);
                    store = Convert.ToString(area.get_Value(areas.FindField("STORE_ID")));
                }
            }
            // Null when no area contains the point.
            return store;
        }

        private IFeatureLayer MakePoints(string name, double[] xy)
        {
            List<IGeometry> shapes = new List<IGeometry>();
            // Coordinates are read in x,y pairs, and a trailing unpaired value is ignored.
            for (int i = 0; i + 1 < xy.Length; i += 2)
            {
                IPoint point = new PointClass();
                point.PutCoords(xy[i], xy[i + 1]);
                shapes.Add(point);
            }
            // MakeLayer adds the STORE_ID field and numbers the points from "1".
            return MakeLayer(name, esriGeometryType.esriGeometryPoint, shapes);
        }

        private IFeatureLayer MakePoints(string name, double[] xy, string valueField, double[] values)
        {
            IFeatureLayer layer = MakePoints(name, xy);
            IFeatureClass featureClass = layer.FeatureClass;
            IFieldEdit field = new FieldClass();
            field.Name_2 = valueField;
            field.Type_2 = esriFieldType.esriFieldTypeDouble;
            // The double field is added after the features exist, so it is filled in a second
            // pass.
            featureClass.AddField(field);
            int index = featureClass.FindField(valueField);
            int i = 0;
            foreach (IFeature feature in Features(featureClass))
            {
                // Values are assigned in the order Features returns the features, and values needs
                // one entry per point.
                feature.set_Value(index, values[i++]);
                feature.Store();
            }
            return layer;
        }

        /// <summary>Circles around the points, of the radii given in turn (the last for the rest).</summary>
        private IFeatureLayer MakeCircles(string name, double[] xy, params double[] radii)
        {
            List<IGeometry> shapes = new List<IGeometry>();
            for (int i = 0; i + 1 < xy.Length; i += 2)
            {
                IPoint point = new PointClass();
                point.PutCoords(xy[i], xy[i + 1]);
                // Math.Min(i / 2, radii.Length - 1) maps point 0 to radii[0] and every point past
                // the end to the last radius. With radii 3000 and 1500, point 2 gets 1500.
                shapes.Add(((ITopologicalOperator)point).Buffer(radii[Math.Min(i / 2, radii.Length - 1)]));
            }
            return MakeLayer(name, esriGeometryType.esriGeometryPolygon, shapes);
        }

        /// <summary>A shapefile layer (projected, meters) with STORE_ID numbered from 1.</summary>
        private IFeatureLayer MakeLayer(string name, esriGeometryType geometryType, List<IGeometry> shapes)
        {
            IFieldsEdit fields = ShapefileFields(geometryType, "STORE_ID");

            // Every layer is a shapefile in the test folder, so layer names must be unique within
            // a test.
            IFeatureWorkspace workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(m_folder, 0);
            IFeatureClass featureClass = workspace.CreateFeatureClass(name, (IFields)fields, null, null, esriFeatureType.esriFTSimple, "Shape", "");
            for (int i = 0; i < shapes.Count; i++)
            {
                IFeature feature = featureClass.CreateFeature();
                feature.Shape = shapes[i];
                // IDs are text numbered from 1 in the order of the shapes.
                feature.set_Value(featureClass.FindField("STORE_ID"), (i + 1).ToString());
                feature.Store();
            }
            IFeatureLayer layer = new FeatureLayerClass();
            layer.FeatureClass = featureClass;
            ((ILayer)layer).Name = name;
            return layer;
        }

        #endregion
    }
}
