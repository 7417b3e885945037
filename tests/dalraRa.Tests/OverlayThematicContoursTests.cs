/*
 * Drives three analysis components the way their commands do, then checks what they leave behind.
 * Each test builds polygon shapefiles in a per-test temporary folder and adds them to the focus
 * map of a fresh AppRef. It calls the component's Init, steps through the pages of a
 * BAManagedWizardImpl by setting control values, and then calls Execute with the same results and
 * wizardParams sets. The checks read the output item's feature class from the active project's
 * folders, or the renderer left on a layer. The temporary folder holds both the shapefiles and the
 * repository, so Dispose removes both.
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

using dalraRa.Analysis;
using dalraRa.BA9ThematicMapping;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.Controls.Controls;
using dalraRa.GpFunctions;
using dalraRa.Modeling;
using Xunit;
using static dalraRa.Tests.TestData;

namespace dalraRa.Tests
{
    /// <summary>
    /// Spatial overlay, thematic mapping and create contours as their commands run them (behind
    /// the licence check): the component with the command's result properties, its pages gone
    /// through with a user's values, then its Execute. The polygons are made here, 1 km squares.
    /// </summary>
    [Collection("Repository")]
    public class OverlayThematicContoursTests : IDisposable
    {
        private readonly TestData.UserSettings m_settings = new TestData.UserSettings();
        /// <summary>
        /// Unique per test instance. MakePolygons writes its shapefiles here, and the repository is
        /// placed under it, so no test sees another's data.
        /// </summary>
        private readonly string m_folder;
        private readonly AppRef m_app;
        private readonly IMap m_map;

        public OverlayThematicContoursTests()
        {
            m_folder = Path.Combine(Path.GetTempPath(), "otctest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_folder);
            // Set before the AppRef is made, so the project items the components create land
            // inside m_folder.
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(m_folder, "Repository"));
            m_app = new AppRef();
            // Layers added to this map are the ones the wizard pages offer in their lists.
            m_map = ((IMxDocument)m_app.Document).FocusMap;
        }

        public void Dispose()
        {
            // Errors are swallowed, for example when a shapefile is still open, so the settings
            // are still disposed.
            try { Directory.Delete(m_folder, true); } catch { }
            m_settings.Dispose();
        }

        [Fact]
        public void OverlayApportionsThePolygonsFieldsByTheShareOfTheirAreaInEachTradeArea()
        {
            // Blocks in a 2 x 2 grid; area 1 covers the left column and half the right one, area 2 the rest.
            m_map.AddLayer(MakeSquares("blocks", new double[] { 0, 0, 1000, 0, 0, 1000, 1000, 1000 },
                "POP", new double[] { 100, 200, 300, 400 }, "HH", new double[] { 10, 20, 30, 40 }));
            // The areas carry no fields of their own, so MakePolygons numbers them STORE_ID 1 and
            // 2. Area 1 is 1500 × 2000 m and area 2 is 500 × 2000 m, which together cover exactly
            // the 2000 × 2000 m block grid.
            m_map.AddLayer(MakePolygons("areas", new[] { Rect(0, 0, 1500, 2000), Rect(1500, 0, 2000, 2000) }, null, null, null, null));

            var component = new BA9SpatialOverlayComponent { FromWizard = false };
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            results.SetProperty("DefaultName", "Spatial");
            // Init runs before the wizard is built on the same wizardParams. Execute later reads
            // the values that the pages leave in results.
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                // The trade-area list is found by type, as the first ComboBox on the first page,
                // because no control name is used for it.
                ComboBox areaLayers = Descendants(CurrentPage(wizard)).OfType<ComboBox>().First();
                areaLayers.SelectedIndex = areaLayers.FindStringExact("areas");
                Assert.True(wizard.Next(), "trade areas");
                ((LayersComboboxCtrl)FindControl(wizard, "cmbLayer")).SelectedName = "blocks";
                ListBox fields = (ListBox)FindControl(wizard, "lstFields");
                // Both fields are selected at once, so the overlay apportions two fields in one
                // run.
                fields.SetSelected(fields.FindStringExact("POP"), true);
                fields.SetSelected(fields.FindStringExact("HH"), true);
                Assert.True(wizard.Next(), "fields");
                Assert.True(wizard.Finish(), "name");
            }
            component.Execute(results, wizardParams);

            Assert.Equal("Spatial", results.GetProperty("ItemName"));
            IBAProject project = Utilities.GetActiveProject(m_app);
            IFeatureClass output = ItemClass(project.AnalysesFolder, "Spatial");
            // Keys are the areas' STORE_ID strings. ToDictionary would throw on a duplicate ID, so
            // this also checks that each area appears once.
            Dictionary<string, IFeature> byArea = Features(output).ToDictionary(f => Convert.ToString(f.get_Value(output.FindField("STORE_ID"))));
            Assert.Equal(2, byArea.Count);
            // Area 1: blocks 1 and 3 whole, half of blocks 2 and 4; area 2 the other halves.
            Assert.Equal(100 + 300 + (200 + 400) / 2.0, Value(byArea["1"], "POP"), 3);
            // Area 2 gets the other halves of blocks 2 and 4: (200 + 400) / 2 = 300, against 700
            // for area 1.
            Assert.Equal((200 + 400) / 2.0, Value(byArea["2"], "POP"), 3);
            Assert.Equal(10 + 30 + (20 + 40) / 2.0, Value(byArea["1"], "HH"), 3);
            // The areas cover the blocks whole: together they hold the blocks' totals.
            Assert.Equal(1000, Value(byArea["1"], "POP") + Value(byArea["2"], "POP"), 3);
            Assert.Equal(100, Value(byArea["1"], "HH") + Value(byArea["2"], "HH"), 3);
            // MapLayerNames also looks one level into group layers, so the output is found even if
            // it was added inside a group.
            Assert.Contains("Spatial", MapLayerNames());
        }

        [Fact]
        public void ThematicRendererClassesCoverTheFieldsRange()
        {
            // The values are 20, 3, 12 and 7, so the expected range runs from 3 to 20.
            IFeatureLayer layer = MakeSquares("tracts", new double[] { 0, 0, 1000, 0, 2000, 0, 3000, 0 },
                "INCOME", new double[] { 20, 3, 12, 7 }, null, null);
            m_map.AddLayer(layer);

            var component = new ThematicMappingMainComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                ListBox fields = (ListBox)FindControl(wizard, "lstFields");
                fields.SelectedIndex = fields.FindStringExact("INCOME");
                ((NumericUpDown)FindControl(wizard, "numClasses")).Value = 3;
                Assert.True(wizard.Finish());
            }
            component.Execute(results, wizardParams);

            // The same layer object that was added to the map is inspected, so the renderer must
            // have been set on it directly.
            IClassBreaksRenderer renderer = ((IGeoFeatureLayer)layer).Renderer as IClassBreaksRenderer;
            Assert.NotNull(renderer);
            // The renderer must use the field chosen on the page, with the class count of 3 set
            // there.
            Assert.Equal("INCOME", renderer.Field);
            Assert.Equal(3, renderer.BreakCount);
            // From the smallest value to the largest, in rising breaks, each class with its symbol.
            Assert.Equal(3.0, renderer.MinimumBreak);
            // The last break equals the largest value, 20, and the minimum break equals the
            // smallest, 3.
            Assert.Equal(20.0, renderer.get_Break(2));
            Assert.True(renderer.MinimumBreak < renderer.get_Break(0) && renderer.get_Break(0) < renderer.get_Break(1)
                && renderer.get_Break(1) < renderer.get_Break(2));
            for (int i = 0; i < 3; i++)
                Assert.NotNull(renderer.get_Symbol(i));
        }

        [Fact]
        public void ContoursGiveOneAreaPerClass()
        {
            // Four squares in a row; with two classes the 1 and 2 squares (first and third) make one
            // class, the 9 and 10 squares the other.
            m_map.AddLayer(MakeSquares("surface", new double[] { 0, 0, 1000, 0, 2000, 0, 3000, 0 },
                "PROB", new double[] { 1, 9, 2, 10 }, null, null));

            var component = new BA9CreateContoursComponent { FromWizard = false };
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            // As in the overlay test, the item takes its name from this default because the name
            // page is left unchanged.
            results.SetProperty("DefaultName", "Dissolve by attribute");
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                ListBox fields = (ListBox)FindControl(wizard, "lstFields");
                fields.SelectedIndex = fields.FindStringExact("PROB");
                ((NumericUpDown)FindControl(wizard, "numClasses")).Value = 2;
                Assert.True(wizard.Next(), "field");
                Assert.True(wizard.Finish(), "name");
            }
            component.Execute(results, wizardParams);

            Assert.Equal("Dissolve by attribute", results.GetProperty("ItemName"));
            IFeatureClass output = ItemClass(Utilities.GetActiveProject(m_app).TradeAreasFolder, "Dissolve by attribute");
            List<IFeature> areas = Features(output);
            Assert.Equal(2, areas.Count);
            // CLASS 1 holds the low values and CLASS 2 the high ones. Single throws unless exactly
            // one area has each class.
            IFeature low = areas.Single(a => Convert.ToInt32(a.get_Value(output.FindField("CLASS"))) == 1);
            IFeature high = areas.Single(a => Convert.ToInt32(a.get_Value(output.FindField("CLASS"))) == 2);
            // Each class is two 1 km squares, so its area is 2 × 1000 × 1000 = 2e6 m², even though
            // its squares do not touch.
            Assert.Equal(2e6, ((IArea)low.Shape).Area, 0);
            Assert.Equal(2e6, ((IArea)high.Shape).Area, 0);
            // The points 500,500 and 2500,500 are the centres of the first and third squares,
            // which hold values 1 and 2. The points 1500,500 and 3500,500 are the centres of the
            // squares that hold 9 and 10.
            Assert.True(Contains(low, 2500, 500) && Contains(low, 500, 500));
            Assert.True(Contains(high, 1500, 500) && Contains(high, 3500, 500));
            // The low class's minimum is the 1 square, and the high class's maximum is the 10
            // square.
            Assert.Equal(1.0, Value(low, "MIN_VALUE"));
            Assert.Equal(10.0, Value(high, "MAX_VALUE"));
        }

        /// <summary>
        /// A contour run that fails (its field has no values) or an overlay run that fails (the
        /// trade areas have no such ID field) leaves no item behind.
        /// </summary>
        [Fact]
        public void AFailedContourOrOverlayRunLeavesNoItem()
        {
            IFeatureLayer blocks = MakeSquares("blocks", new double[] { 0, 0, 1000, 0 }, "PROB", new double[] { 1, 2 }, null, null);
            foreach (IFeature feature in Features(blocks.FeatureClass))
            {
                // Every PROB value is cleared to null, so the contour run has no values to
                // classify.
                feature.set_Value(feature.Fields.FindField("PROB"), DBNull.Value);
                feature.Store();
            }
            IPropertySet results = new PropertySetClass();
            // The wizard is skipped: results is filled directly with the keys Execute reads, and
            // both components use this one set.
            results.SetProperty("FieldsLayer", blocks);
            results.SetProperty("FieldNames", new[] { "PROB" });
            results.SetProperty("ClassCount", 2);
            results.SetProperty("TradeAreaLayer", blocks);
            // The blocks layer only has STORE_ID and PROB, so AREA_ID does not exist there and the
            // overlay fails.
            results.SetProperty("TradeAreaLayerIDField", "AREA_ID");
            results.SetProperty("ItemName", "Blank");

            var contours = new BA9CreateContoursComponent { FromWizard = false };
            contours.Init(m_app, new PropertySetClass());
            // The contour error is checked on the inner exception's message, but the overlay error
            // is checked on the BAException's own message.
            Assert.Contains("Field 'PROB' has no values.", Assert.Throws<BAException>(() => contours.Execute(results, new PropertySetClass())).InnerException.Message);
            var overlay = new BA9SpatialOverlayComponent { FromWizard = false };
            overlay.Init(m_app, new PropertySetClass());
            Assert.Contains("Field 'AREA_ID' is not found", Assert.Throws<BAException>(() => overlay.Execute(results, new PropertySetClass())).Message);

            IBAProject project = Utilities.GetActiveProject(m_app);
            // Neither folder may hold any item, including a partial one from either failed run.
            Assert.Empty(ItemNames(project.TradeAreasFolder));
            Assert.Empty(ItemNames(project.AnalysesFolder));
        }

        [Fact]
        public void PagesRefuseNoFieldAndAnEmptyNameWithTheirMessages()
        {
            m_map.AddLayer(MakeSquares("surface", new double[] { 0, 0, 1000, 0 }, "PROB", new double[] { 1, 2 }, null, null));

            var component = new BA9CreateContoursComponent { FromWizard = false };
            IPropertySet wizardParams = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, new PropertySetClass()))
            {
                Assert.True(wizard.Start());
                // No field is selected yet, so Next must show the page's no-field message exactly
                // once.
                AssertNextRefused(wizard, NumericFieldsPage.MSG_NO_FIELD);

                ListBox fields = (ListBox)FindControl(wizard, "lstFields");
                fields.SelectedIndex = fields.FindStringExact("PROB");
                Assert.True(wizard.Next());

                // The name page shows its message beside the box and keeps Next from going on.
                TextBox name = (TextBox)FindControl(wizard, "tbName");
                // Clearing the box removes the default name, so the page must refuse Next.
                name.Text = "";
                IBA9WizardPage page = wizard.CurrentPage;
                Assert.False(wizard.Next());
                Assert.Same(page, wizard.CurrentPage);
                // The error provider is a private instance field of BaseNamePage, so it is read by
                // reflection from the current page.
                ErrorProvider error = (ErrorProvider)typeof(BaseNamePage).GetField("errorProvider",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(CurrentPage(wizard));
                Assert.Equal("Please enter a name.", error.GetError(name));
            }
            // Only Next was used and Execute never ran, so no item may exist.
            Assert.Empty(ItemNames(Utilities.GetActiveProject(m_app).TradeAreasFolder));
        }

        #region Helpers

        /// <summary>Next shows the message once and keeps the wizard on the page.</summary>
        private static void AssertNextRefused(BAManagedWizardImpl wizard, string message)
        {
            // The page is captured before Next so the test can check that the very same page is
            // still current afterwards.
            IBA9WizardPage page = wizard.CurrentPage;
            // Starts true, so the assert fails if the lambda never ran and never assigned the
            // result of Next.
            bool moved = true;
            List<string> messages = CatchMessages(() => moved = wizard.Next());
            Assert.False(moved);
            Assert.Same(page, wizard.CurrentPage);
            // Exactly one message must have been shown, and it must equal the expected text.
            Assert.Equal(new[] { message }, messages);
        }

        /// <summary>
        /// Walks depth first, returning each child before its own descendants, at any depth.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        private static double Value(IFeature feature, string field)
        {
            return Convert.ToDouble(feature.get_Value(feature.Fields.FindField(field)));
        }

        private static bool Contains(IFeature feature, double x, double y)
        {
            IPoint point = new PointClass();
            point.PutCoords(x, y);
            // The point has no spatial reference, so its coordinates are read in the shape's own
            // units (metres here).
            return ((IRelationalOperator)feature.Shape).Contains(point);
        }

        private List<string> MapLayerNames()
        {
            List<string> names = new List<string>();
            for (int i = 0; i < m_map.LayerCount; i++)
            {
                // Each top-level layer is listed, followed by its children if it is a group.
                // Deeper nesting is not searched.
                names.Add(m_map.get_Layer(i).Name);
                ICompositeLayer group = m_map.get_Layer(i) as ICompositeLayer;
                for (int j = 0; group != null && j < group.Count; j++)
                    names.Add(group.get_Layer(j).Name);
            }
            return names;
        }

        /// <summary>The feature class of the item the component made in the folder.</summary>
        private static IFeatureClass ItemClass(IBAFolder folder, string itemName)
        {
            // A missing item gives null here, and the assert below reports it together with the
            // names the folder does hold.
            IBAMultiLayerItem item = (IBAMultiLayerItem)folder.GetItem(itemName, "");
            Assert.True(item != null, "no item '" + itemName + "' among: " + string.Join(", ", ItemNames(folder)));
            // The item stores a layer path, which is turned into its main feature class path and
            // opened as a dataset.
            IFeatureClass featureClass = DBUtilities.OpenDataset(DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(item.MainLayerPath)) as IFeatureClass;
            Assert.NotNull(featureClass);
            return featureClass;
        }

        private static IEnumerable<string> ItemNames(IBAFolder folder)
        {
            IArray names = folder.GetItemsNames("");
            for (int i = 0; i < names.Count; i++)
                yield return Convert.ToString(names.get_Element(i));
        }

        private static IGeometry Rect(double xMin, double yMin, double xMax, double yMax)
        {
            return TradeAreaFunctionUtilities.Rectangle(xMin, yMin, xMax, yMax, null);
        }

        /// <summary>1 km squares with their lower left corners at the given points.</summary>
        private IFeatureLayer MakeSquares(string name, double[] corners, string field1, double[] values1, string field2, double[] values2)
        {
            List<IGeometry> squares = new List<IGeometry>();
            // Reads the corners as x,y pairs, and an odd trailing value is ignored. For example, 8
            // values make 4 squares, from (x, y) to (x + 1000, y + 1000).
            for (int i = 0; i + 1 < corners.Length; i += 2)
                squares.Add(Rect(corners[i], corners[i + 1], corners[i] + 1000, corners[i + 1] + 1000));
            return MakePolygons(name, squares, field1, values1, field2, values2);
        }

        /// <summary>A polygon shapefile layer (projected, meters) with STORE_ID numbered from 1 and up to two numeric fields.</summary>
        private IFeatureLayer MakePolygons(string name, IList<IGeometry> shapes, string field1, double[] values1, string field2, double[] values2)
        {
            IFieldsEdit fields = ShapefileFields(esriGeometryType.esriGeometryPolygon, "STORE_ID");
            // Null field names are skipped, so a layer can have zero, one or two value fields.
            foreach (string fieldName in new[] { field1, field2 }.Where(f => f != null))
            {
                IFieldEdit field = new FieldClass();
                field.Name_2 = fieldName;
                field.Type_2 = esriFieldType.esriFieldTypeDouble;
                fields.AddField(field);
            }
            // The shapefile is created in m_folder and named after the layer, so names must differ
            // within one test.
            IFeatureWorkspace workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(m_folder, 0);
            IFeatureClass featureClass = workspace.CreateFeatureClass(name, (IFields)fields, null, null, esriFeatureType.esriFTSimple, "Shape", "");
            for (int i = 0; i < shapes.Count; i++)
            {
                IFeature feature = featureClass.CreateFeature();
                feature.Shape = shapes[i];
                // STORE_ID is written as text, starting at "1" for the first shape.
                feature.set_Value(featureClass.FindField("STORE_ID"), (i + 1).ToString());
                // The value arrays are indexed by shape, so each must have at least as many
                // entries as there are shapes.
                if (field1 != null)
                    feature.set_Value(featureClass.FindField(field1), values1[i]);
                if (field2 != null)
                    feature.set_Value(featureClass.FindField(field2), values2[i]);
                feature.Store();
            }
            // The layer's name is set to match, which is how the wizard lists and tests find it.
            IFeatureLayer layer = new FeatureLayerClass();
            layer.FeatureClass = featureClass;
            ((ILayer)layer).Name = name;
            return layer;
        }

        #endregion
    }
}
