/*
 * Exercises the customer and store setup commands end to end against ArcObjects. Each test builds
 * a private repository folder and an application, writes its input data (CSV, dBASE or point
 * shapefiles), and then either drives a setup component's wizard page by page or fills its results
 * property set directly. It then calls the component's Execute with the same results and wizard
 * parameter sets and checks the resulting feature class, its fields and values, the project folder
 * item and the map layer. Refusal tests stop on a page and check that the wizard stays there with
 * the page's message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.Controls.Controls;
using dalraRa.CustomerStoreSetup;
using dalraRa.Locators;
using Xunit;
using static dalraRa.Tests.TestData;

namespace dalraRa.Tests
{
    /// <summary>
    /// Customer and store setup (part 004) as the main menu's commands run them: the command's
    /// component through its wizard pages, then its Execute (the licence check in front of the
    /// commands stays in force, so the tests start behind it).
    /// </summary>
    [Collection("Repository")]
    public class CustomerStoreSetupTests : IDisposable
    {
        /// <summary>
        /// Per-test user settings, released in Dispose; xUnit builds a new instance of this class
        /// for every test and disposes it afterwards.
        /// </summary>
        private readonly TestData.UserSettings m_settings = new TestData.UserSettings();

        public void Dispose()
        {
            m_settings.Dispose();
        }

        #region Helpers

        private static string NewFolder()
        {
            // The "N" format gives 32 hex digits without hyphens, so each call returns a new,
            // unique folder under the temp path.
            string folder = Path.Combine(Path.GetTempPath(), "cssetup_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>A new application over a repository of its own.</summary>
        private static IApplication NewApplication(string folder)
        {
            // This is a global property, not a per-application one; the Repository collection
            // keeps these tests from running in parallel and overwriting each other's folder.
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(folder, "Repository"));
            return new AppRef();
        }

        /// <summary>Goes on to the next page, which must be of the type given.</summary>
        private static T Next<T>(BAManagedWizardImpl wizard) where T : class
        {
            // The message names the page that refused to move on, so a failure points at the page
            // whose validation stopped the walk.
            Assert.True(wizard.Next(), "Next from " + wizard.CurrentPage.GetType().Name);
            // Checking the type before the cast turns a wrong page sequence into an assertion
            // failure instead of an InvalidCastException.
            Assert.IsType<T>(wizard.CurrentPage);
            return (T)wizard.CurrentPage;
        }

        /// <summary>Types the name into the name page's box.</summary>
        private static void TypeName(Control namePage, string name)
        {
            ((TextBox)namePage.Controls.Find("tbName", true)[0]).Text = name;
        }

        private static IFeatureClass ItemFeatureClass(IApplication app, IBAFolder folder, string itemName)
        {
            // The item must exist and be a multi-layer item; a missing item or one of another kind
            // gives null and fails here.
            IBAMultiLayerItem item = folder.GetItem(itemName) as IBAMultiLayerItem;
            Assert.NotNull(item);
            // The item stores only its main layer path, so the path is first mapped to the feature
            // class path and then opened as a dataset.
            string path = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(item.MainLayerPath);
            IFeatureClass featureClass = DBUtilities.OpenDataset(path) as IFeatureClass;
            Assert.NotNull(featureClass);
            return featureClass;
        }

        private static object Value(IFeature feature, string field)
        {
            // FindField returns -1 for a name the fields don't contain, so the assertion names the
            // missing field instead of failing inside get_Value.
            int index = feature.Fields.FindField(field);
            Assert.True(index >= 0, "no field " + field);
            return feature.get_Value(index);
        }

        /// <summary>customers.csv: three customers with their store (number and name) and position.</summary>
        private static string WriteCustomersCsv(string folder)
        {
            string path = Path.Combine(folder, "customers.csv");
            // STORE_ID holds the numeric store link and STORE its name; the first and third rows
            // share store 1 and the name Main. LAT comes before LON, and the tests expect LON as X
            // and LAT as Y.
            File.WriteAllLines(path, new[]
            {
                "NAME,STORE_ID,LAT,LON,SALES,STORE",
                "Ann,1,34.0564,-117.1956,120.5,Main",
                "Bob,2,40.7081,-74.0113,80,Harbor",
                "Cid,1,41.8789,-87.6359,55.25,Main"
            });
            return path;
        }

        /// <summary>stores.dbf: three stores at addresses of the locator's table, one it can't find.</summary>
        private static string WriteStoresDbf(string folder)
        {
            // A shapefile workspace is just the folder, and a table created in it without a
            // geometry field is written as stores.dbf, the path returned at the end.
            IFeatureWorkspace workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(folder, 0);
            IFieldsEdit fields = new FieldsClass();
            foreach (string name in new[] { "STORENAME", "ADDR", "CITY", "ZIP" })
            {
                IFieldEdit field = new FieldClass();
                field.Name_2 = name;
                field.Type_2 = esriFieldType.esriFieldTypeString;
                // Every column, including ZIP, is a 60-character string, so values such as "00000"
                // keep their leading zeros.
                field.Length_2 = 60;
                fields.AddField(field);
            }
            ITable table = workspace.CreateTable("stores", (IFields)fields, null, null, "");
            // Rows are written in this order, and the tests rely on it: the features are expected
            // to come back in the same order and to be numbered 1, 2, 3. The third row is the one
            // the locator is expected not to find.
            string[][] rows =
            {
                new[] { "Downtown", "233 South Wacker Drive", "Chicago", "60606" },
                new[] { "Harbor", "600 4th Avenue", "Seattle", "98104" },
                new[] { "Nowhere", "1 Unknown Road", "Springfield", "00000" }
            };
            foreach (string[] values in rows)
            {
                IRow row = table.CreateRow();
                // The field names are repeated in the same order as the columns of each row, so
                // index i of the values matches index i of the names.
                for (int i = 0; i < values.Length; i++)
                    row.set_Value(table.FindField(new[] { "STORENAME", "ADDR", "CITY", "ZIP" }[i]), values[i]);
                row.Store();
            }
            return Path.Combine(folder, "stores.dbf");
        }

        /// <summary>
        /// Goes from the store wizard's source type page to Finish: a store layer of the shops
        /// point layer (the shapefile's path typed on the file page), named on the name page.
        /// </summary>
        private static void StoreLayerOfShops(BAManagedWizardImpl wizard, string shops, string layerName)
        {
            // Must be called just after Start, or from a page whose Next leads to the source type
            // page, because the first Next must land on that page. The location type page is
            // passed with its defaults.
            Next<StoreSetupSourceTypePage>(wizard).SourceType = (int)LayerCreationBaseDataSource.Layer;
            Next<DatasetLocationTypePage>(wizard);
            ((OpenDatasetCtrl)Next<DatasetFilePage>(wizard).Controls.Find("openDatasetCtrl", true)[0]).OpenPath(shops);
            // SHOP becomes the name field. STORE_ID is a new field, so it does not clash with the
            // shapefile's own SHOP_ID.
            StoreSetupLayerFieldsPage fieldsPage = Next<StoreSetupLayerFieldsPage>(wizard);
            fieldsPage.NameField = "SHOP";
            fieldsPage.CreateNewIDField = true;
            fieldsPage.NewIDField = "STORE_ID";
            TypeName(Next<StoreLayerNamePage>(wizard), layerName);
            Assert.True(wizard.Finish());
        }

        /// <summary>shops.shp: two shop points with a name and an ID.</summary>
        private static string WriteShopsShapefile(string folder)
        {
            IFeatureWorkspace workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(folder, 0);
            IFieldsEdit fields = new FieldsClass();
            IGeometryDefEdit geometryDef = new GeometryDefClass();
            // Only the geometry type is set on the geometry definition; the shapefile gets point
            // shapes.
            geometryDef.GeometryType_2 = esriGeometryType.esriGeometryPoint;
            IFieldEdit shape = new FieldClass();
            shape.Name_2 = "Shape";
            shape.Type_2 = esriFieldType.esriFieldTypeGeometry;
            shape.GeometryDef_2 = geometryDef;
            fields.AddField(shape);
            IFieldEdit name = new FieldClass();
            name.Name_2 = "SHOP";
            name.Type_2 = esriFieldType.esriFieldTypeString;
            name.Length_2 = 30;
            fields.AddField(name);
            IFieldEdit id = new FieldClass();
            id.Name_2 = "SHOP_ID";
            id.Type_2 = esriFieldType.esriFieldTypeInteger;
            fields.AddField(id);
            IFeatureClass shops = workspace.CreateFeatureClass("shops", (IFields)fields, null, null, esriFeatureType.esriFTSimple, "Shape", "");
            // Each row is name, SHOP_ID, X, Y: North is ID 10 at (5, 50) and South is ID 20 at (6,
            // 45). The assign test's expected IDs depend on these positions.
            object[][] rows = { new object[] { "North", 10, 5.0, 50.0 }, new object[] { "South", 20, 6.0, 45.0 } };
            foreach (object[] values in rows)
            {
                IFeature feature = shops.CreateFeature();
                IPoint point = new PointClass();
                // The boxed values are doubles (5.0, 50.0), so the unboxing casts succeed; integer
                // literals here would throw InvalidCastException.
                point.PutCoords((double)values[2], (double)values[3]);
                feature.Shape = point;
                feature.set_Value(shops.FindField("SHOP"), values[0]);
                feature.set_Value(shops.FindField("SHOP_ID"), values[1]);
                feature.Store();
            }
            return Path.Combine(folder, "shops.shp");
        }

        /// <summary>two customers as points: one near the south shop, one near the north shop.</summary>
        private static string WriteCustomersCsvAsPoints(string folder)
        {
            // Despite the method's name, this writes a point shapefile named people.shp, not a CSV
            // file.
            IFeatureWorkspace workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(folder, 0);
            IFieldsEdit fields = new FieldsClass();
            IGeometryDefEdit geometryDef = new GeometryDefClass();
            geometryDef.GeometryType_2 = esriGeometryType.esriGeometryPoint;
            IFieldEdit shape = new FieldClass();
            shape.Name_2 = "Shape";
            shape.Type_2 = esriFieldType.esriFieldTypeGeometry;
            shape.GeometryDef_2 = geometryDef;
            fields.AddField(shape);
            IFieldEdit name = new FieldClass();
            name.Name_2 = "CUST";
            name.Type_2 = esriFieldType.esriFieldTypeString;
            name.Length_2 = 30;
            fields.AddField(name);
            IFeatureClass people = workspace.CreateFeatureClass("people", (IFields)fields, null, null, esriFeatureType.esriFTSimple, "Shape", "");
            // Points (6.1, 45.2) and (5.1, 49.5) are stored with only a shape, in this order; the
            // nearest-store test expects its IDs in the same order.
            foreach (double[] xy in new[] { new[] { 6.1, 45.2 }, new[] { 5.1, 49.5 } })
            {
                IFeature feature = people.CreateFeature();
                IPoint point = new PointClass();
                point.PutCoords(xy[0], xy[1]);
                feature.Shape = point;
                feature.Store();
            }
            return Path.Combine(folder, "people.shp");
        }

        #endregion

        /// <summary>
        /// Customer setup from an X/Y table, page by page as the main menu's command runs it: the
        /// customer layer gets one point per row at its longitude/latitude, with the table's fields,
        /// and is shown in the map.
        /// </summary>
        [Fact]
        public void CustomerLayerFromXYTable()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            // The table is opened here and handed to the wizard through the results set as
            // BaseDataset, so the file page is passed without choosing a file.
            IDataset table = OpenDatasetCtrl.Open(WriteCustomersCsv(folder), false);

            CustomerSetupComponent component = new CustomerSetupComponent();
            component.Init(app, new PropertySetClass());
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            results.SetProperty("BaseDataset", table);
            using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                Assert.IsType<CustomerSetupMainPage>(wizard.CurrentPage);
                // XYData sends the wizard through the location type and file pages to the
                // latitude/longitude page; the steps below must follow that order, or Next<T>
                // fails.
                Next<CustomerSetupSourceTypePage>(wizard).SourceType = (int)LayerCreationBaseDataSource.XYData;
                Next<DatasetLocationTypePage>(wizard);
                Next<DatasetFilePage>(wizard);
                LatLonFieldsPage latLon = Next<LatLonFieldsPage>(wizard);
                latLon.LatFieldName = "LAT";
                latLon.LonFieldName = "LON";
                Next<CustomerSetupLayerFieldsPage>(wizard);
                TypeName(Next<CustomerLayerNamePage>(wizard), "My Customers");
                Assert.True(wizard.Finish());
            }
            // The fields page proposes the table's name and store-link text fields.
            Assert.Equal("NAME", results.GetProperty("CS_NameField"));
            Assert.Equal("STORE", results.GetProperty("CS_LinkField"));
            // Execute takes the results the wizard filled and the wizard parameters; it builds the
            // layer in the project's customers folder and adds it to the map.
            component.Execute(results, wizardParams);

            IFeatureClass customers = ItemFeatureClass(app, Utilities.GetActiveProject(app).CustomersFolder, "My Customers");
            Assert.Equal(esriGeometryType.esriGeometryPoint, customers.ShapeType);
            List<IFeature> features = Features(customers);
            Assert.Equal(new[] { "Ann", "Bob", "Cid" }, features.Select(f => Convert.ToString(Value(f, "NAME"))).ToArray());
            // The store link keeps its CSV values, 1, 2, 1, in row order, so these checks also
            // rely on the features coming back in table order.
            Assert.Equal(new[] { 1, 2, 1 }, features.Select(f => Convert.ToInt32(Value(f, "STORE_ID"))).ToArray());
            Assert.Equal(80.0, Convert.ToDouble(Value(features[1], "SALES")), 6);
            // The second row has LAT 40.7081 and LON -74.0113, so the point's X is the longitude
            // and its Y the latitude, compared to six decimal places.
            IPoint bob = (IPoint)features[1].Shape;
            Assert.Equal(-74.0113, bob.X, 6);
            Assert.Equal(40.7081, bob.Y, 6);
            Assert.NotNull(UtilitiesDesktop.FindLayerInDocByName("My Customers", (ESRI.ArcGIS.ArcMapUI.IMxDocument)app.Document));
        }

        /// <summary>
        /// Store setup from a dBASE table of addresses, geocoded with the host's locator: one
        /// feature per row with the table's fields and a new store ID numbered from 1; the address
        /// the locator can't find gives a feature without a point (Status "U").
        /// </summary>
        [Fact]
        public void StoreLayerFromAddressTable()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            // The dBASE table is opened and placed in the results set as BaseDataset before the
            // wizard starts, just as in the X/Y test.
            IDataset table = OpenDatasetCtrl.Open(WriteStoresDbf(folder), false);

            StoreSetupComponent component = new StoreSetupComponent();
            component.Init(app, new PropertySetClass());
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            results.SetProperty("BaseDataset", table);
            using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                Assert.IsType<StoreSetupMainPage>(wizard.CurrentPage);
                Next<StoreSetupSourceTypePage>(wizard).SourceType = (int)LayerCreationBaseDataSource.Table;
                Next<DatasetLocationTypePage>(wizard);
                Next<DatasetFilePage>(wizard);
                // Table as the source type brings the geocoding page between the file page and the
                // fields page; its defaults are accepted unchanged.
                Next<TableGeocodingPage>(wizard);
                StoreSetupLayerFieldsPage fieldsPage = Next<StoreSetupLayerFieldsPage>(wizard);
                fieldsPage.NameField = "STORENAME";
                fieldsPage.CreateNewIDField = true;
                fieldsPage.NewIDField = "STORE_ID";
                TypeName(Next<StoreLayerNamePage>(wizard), "My Stores");
                Assert.True(wizard.Finish());
            }
            component.Execute(results, wizardParams);

            IFeatureClass stores = ItemFeatureClass(app, Utilities.GetActiveProject(app).StoresFolder, "My Stores");
            List<IFeature> features = Features(stores);
            Assert.Equal(new[] { "Downtown", "Harbor", "Nowhere" }, features.Select(f => Convert.ToString(Value(f, "STORENAME"))).ToArray());
            // The new ID counts rows from 1 in table order, and the row that could not be geocoded
            // still gets its number, 3.
            Assert.Equal(new[] { 1, 2, 3 }, features.Select(f => Convert.ToInt32(Value(f, "STORE_ID"))).ToArray());
            Assert.Equal(new[] { "M", "M", "U" }, features.Select(f => Convert.ToString(Value(f, "Status"))).ToArray());
            IPoint chicago = (IPoint)features[0].Shape;
            // The first row is expected to land at X -87.6359, Y 41.8789, the same position as the
            // third row of customers.csv.
            Assert.Equal(-87.6359, chicago.X, 6);
            Assert.Equal(41.8789, chicago.Y, 6);
            // Either a null shape or an empty one is accepted for the row without a match.
            Assert.True(features[2].Shape == null || features[2].Shape.IsEmpty);
            Assert.NotNull(UtilitiesDesktop.FindLayerInDocByName("My Stores", (ESRI.ArcGIS.ArcMapUI.IMxDocument)app.Document));
        }

        /// <summary>The name page refuses an empty name with its message and the wizard stays.</summary>
        [Fact]
        public void EmptyLayerNameIsRefused()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            // The XY-data sub-component is driven directly. Its source type is preset in the
            // results set, because no source type page comes first here.
            CustomerSetupByXYDataComponent component = new CustomerSetupByXYDataComponent();
            component.Init(app, new PropertySetClass());
            IPropertySet results = new PropertySetClass();
            results.SetProperty("BaseDataset", OpenDatasetCtrl.Open(WriteCustomersCsv(folder), false));
            results.SetProperty("CS_CreationBaseDatasetType", LayerCreationBaseDataSource.XYData);
            using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, app, new PropertySetClass(), results))
            {
                Assert.True(wizard.Start());
                Next<DatasetFilePage>(wizard);
                Next<LatLonFieldsPage>(wizard);
                Next<CustomerSetupLayerFieldsPage>(wizard);
                CustomerLayerNamePage namePage = Next<CustomerLayerNamePage>(wizard);
                TypeName(namePage, "");
                // The error provider is a private field of BaseNamePage, so it is read by
                // reflection; renaming that field breaks this test.
                ErrorProvider errors = (ErrorProvider)typeof(dalraRa.CommonPages.BaseNamePage)
                    .GetField("errorProvider", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(namePage);
                Assert.Equal("Please enter a name.", errors.GetError(namePage.Controls.Find("tbName", true)[0]));
                // All three checks are needed: the wizard must report that it cannot finish,
                // refuse both Next and Finish, and keep the name page current.
                Assert.False(wizard.CanFinish);
                Assert.False(wizard.Next());
                Assert.False(wizard.Finish());
                Assert.Same(namePage, wizard.CurrentPage);
            }
        }

        /// <summary>
        /// A latitude field the table doesn't have stops the run with the function's message; no
        /// customer layer is left behind.
        /// </summary>
        [Fact]
        public void MissingLatitudeFieldStopsTheRun()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            CustomerSetupComponent component = new CustomerSetupComponent();
            component.Init(app, new PropertySetClass());
            IPropertySet results = new PropertySetClass();
            // Every key the wizard pages would write is set directly, so Execute runs with no
            // wizard at all. Only the latitude field is wrong: "Y" is not a column of
            // customers.csv, whose columns are LAT and LON.
            results.SetProperty("MainWay", ItemActions.Create);
            results.SetProperty("CS_CreationBaseDatasetType", LayerCreationBaseDataSource.XYData);
            results.SetProperty("BaseDataset", OpenDatasetCtrl.Open(WriteCustomersCsv(folder), false));
            results.SetProperty("CS_LatitudeField", "Y");
            results.SetProperty("CS_LongitudeField", "LON");
            results.SetProperty("CS_NameField", "NAME");
            results.SetProperty("CS_LinkField", "");
            results.SetProperty("ItemName", "Broken");
            results.SetProperty("ItemComments", "");

            BAException error = Assert.ThrowsAny<BAException>(() => component.Execute(results, new PropertySetClass()));
            string all = "";
            // The expected message may be wrapped at any depth, so every message down the
            // InnerException chain is joined and searched.
            for (Exception e = error; e != null; e = e.InnerException)
                all += e.Message + "\n";
            Assert.Contains("The latitude field 'Y' is not a field of the input.", all);
            IBAMultiLayerItem item = Utilities.GetActiveProject(app).CustomersFolder.GetItem("Broken") as IBAMultiLayerItem;
            // Either outcome passes: no item, or an item whose feature class cannot be opened.
            Assert.True(item == null || DBUtilities.OpenDataset(DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(item.MainLayerPath)) == null);
            Assert.Null(UtilitiesDesktop.FindLayerInDocByName("Broken", (ESRI.ArcGIS.ArcMapUI.IMxDocument)app.Document));
        }

        /// <summary>The geocoding page needs a table field for the street address; without one it says so and stays.</summary>
        [Fact]
        public void GeocodingWithoutAddressFieldIsRefused()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            string csv = Path.Combine(folder, "names.csv");
            // A CSV with only NAME and PHONE columns gives the geocoding page no field to propose
            // for the street address.
            File.WriteAllLines(csv, new[] { "NAME,PHONE", "Ann,555" });
            StoreSetupByTableComponent component = new StoreSetupByTableComponent();
            component.Init(app, new PropertySetClass());
            IPropertySet results = new PropertySetClass();
            results.SetProperty("BaseDataset", OpenDatasetCtrl.Open(csv, false));
            using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, app, new PropertySetClass(), results))
            {
                Assert.True(wizard.Start());
                Next<DatasetFilePage>(wizard);
                TableGeocodingPage page = Next<TableGeocodingPage>(wizard);
                // moved starts as true, so the assertion below proves that Next actually returned
                // false and did not just fail to run.
                bool moved = true;
                // CatchMessages collects the messages shown while Next runs, and the page is
                // expected to show exactly one of them.
                List<string> messages = CatchMessages(() => moved = wizard.Next());
                Assert.False(moved);
                Assert.Same(page, wizard.CurrentPage);
                Assert.Equal(new[] { "Choose the table field that holds the Address." }, messages);
            }
        }

        /// <summary>
        /// Store setup from a point shapefile typed on the file page keeps its points and fields and
        /// adds the new store ID field chosen on the fields page.
        /// </summary>
        [Fact]
        public void StoreLayerFromPointLayer()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            StoreSetupComponent component = new StoreSetupComponent();
            component.Init(app, new PropertySetClass());
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                // The shapefile is written inside the same call; StoreLayerOfShops types its path
                // on the file page.
                StoreLayerOfShops(wizard, WriteShopsShapefile(folder), "Shops");
            }
            component.Execute(results, wizardParams);

            List<IFeature> features = Features(ItemFeatureClass(app, Utilities.GetActiveProject(app).StoresFolder, "Shops"));
            // The shapefile's own SHOP_ID values, 10 and 20, are kept, while the new STORE_ID
            // counts the features from 1.
            Assert.Equal(new[] { 10, 20 }, features.Select(f => Convert.ToInt32(Value(f, "SHOP_ID"))).ToArray());
            Assert.Equal(new[] { 1, 2 }, features.Select(f => Convert.ToInt32(Value(f, "STORE_ID"))).ToArray());
            // The second feature is South, written at Y 45.0.
            Assert.Equal(45.0, ((IPoint)features[1].Shape).Y, 6);
        }

        /// <summary>
        /// Managing a store layer, the action that builds it again leads to the source type page,
        /// and a store layer is built from the point layer chosen there (under a new name: a layer
        /// source keeps the old item).
        /// </summary>
        [Fact]
        public void StoreLayerIsBuiltAgainThroughManage()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            string shops = WriteShopsShapefile(folder);
            StoreSetupComponent component = new StoreSetupComponent();
            component.Init(app, new PropertySetClass());
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                StoreLayerOfShops(wizard, shops, "Shops");
            }
            component.Execute(results, wizardParams);

            // A new component and new property sets are used for the second run, so nothing from
            // the first run's results reaches it.
            component = new StoreSetupComponent();
            component.Init(app, new PropertySetClass());
            wizardParams = new PropertySetClass();
            results = new PropertySetClass();
            using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                ((RadioButton)((Control)wizard.CurrentPage).Controls.Find("optManage", true)[0]).Checked = true;
                StoreSetupManagePage managePage = Next<StoreSetupManagePage>(wizard);
                ((ListBox)managePage.Controls.Find("lbItems", true)[0]).SelectedItem = "Shops";
                ListBox actions = (ListBox)managePage.Controls.Find("lbActions", true)[0];
                // Single throws unless the list holds exactly one CreateNew action; selecting it
                // makes the next Next lead to the store wizard's source type page.
                actions.SelectedItem = actions.Items.Cast<ManageActionClass>().Single(a => a.Action == DatasetActions.CreateNew);
                // The item is rebuilt under a new name, so the original Shops item stays as it
                // was.
                StoreLayerOfShops(wizard, shops, "Shops again");
            }
            component.Execute(results, wizardParams);

            List<IFeature> features = Features(ItemFeatureClass(app, Utilities.GetActiveProject(app).StoresFolder, "Shops again"));
            Assert.Equal(new[] { 10, 20 }, features.Select(f => Convert.ToInt32(Value(f, "SHOP_ID"))).ToArray());
            Assert.Equal(new[] { 1, 2 }, features.Select(f => Convert.ToInt32(Value(f, "STORE_ID"))).ToArray());
        }

        /// <summary>An empty customer layer gets exactly the fields added on the fields page and no features.</summary>
        [Fact]
        public void EmptyCustomerLayerWithChosenFields()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            CustomerSetupComponent component = new CustomerSetupComponent();
            component.Init(app, new PropertySetClass());
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                // EmptyLayer replaces the dataset pages with the add-fields page; no BaseDataset
                // is set in results for this path.
                Next<CustomerSetupSourceTypePage>(wizard).SourceType = (int)LayerCreationBaseDataSource.EmptyLayer;
                AddFieldsPage fieldsPage = Next<AddFieldsPage>(wizard);
                dalraRa.Controls.GPControls.GPFieldsCollectionCtrl fieldsList = fieldsPage.Controls.OfType<dalraRa.Controls.GPControls.GPFieldsCollectionCtrl>().Single();
                // With no fields added yet, the page does not let the wizard go on.
                Assert.False(wizard.CanGoNext);
                // The length argument matters only for string fields; the integer fields pass 0.
                fieldsList.AddField("CUSTNAME", esriFieldType.esriFieldTypeString, 40);
                fieldsList.AddField("VISITS", esriFieldType.esriFieldTypeInteger, 0);
                fieldsList.AddField("STORE_ID", esriFieldType.esriFieldTypeInteger, 0);
                Next<ChooseFieldsPage>(wizard);
                TypeName(Next<CustomerLayerNamePage>(wizard), "Prospects");
                Assert.True(wizard.Finish());
            }
            // Any messages Execute shows are collected and not checked; only the layer it leaves
            // is tested.
            CatchMessages(() => component.Execute(results, wizardParams));

            IFeatureClass prospects = ItemFeatureClass(app, Utilities.GetActiveProject(app).CustomersFolder, "Prospects");
            // A null query filter counts every feature, and the new layer must have none.
            Assert.Equal(0, prospects.FeatureCount(null));
            foreach (string field in new[] { "CUSTNAME", "VISITS", "STORE_ID" })
                Assert.True(prospects.FindField(field) >= 0, field);
            Assert.Equal(esriFieldType.esriFieldTypeInteger, prospects.Fields.get_Field(prospects.FindField("VISITS")).Type);
        }

        /// <summary>A new store ID field named like a field of the table is refused with the page's message.</summary>
        [Fact]
        public void NewStoreIDFieldThatExistsIsRefused()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            StoreSetupByLayerComponent component = new StoreSetupByLayerComponent();
            component.Init(app, new PropertySetClass());
            IPropertySet results = new PropertySetClass();
            // The shapefile already has a SHOP_ID field, which the new ID field below deliberately
            // repeats.
            results.SetProperty("BaseDataset", OpenDatasetCtrl.Open(WriteShopsShapefile(folder), true));
            using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, app, new PropertySetClass(), results))
            {
                Assert.True(wizard.Start());
                Next<DatasetFilePage>(wizard);
                StoreSetupLayerFieldsPage fieldsPage = Next<StoreSetupLayerFieldsPage>(wizard);
                fieldsPage.CreateNewIDField = true;
                // Only the new ID name clashes with the layer; the rest of the page keeps its
                // defaults.
                fieldsPage.NewIDField = "SHOP_ID";
                bool moved = true;
                List<string> messages = CatchMessages(() => moved = wizard.Next());
                Assert.False(moved);
                Assert.Same(fieldsPage, wizard.CurrentPage);
                Assert.Equal(new[] { "A field named SHOP_ID already exists." }, messages);
            }
        }

        /// <summary>Managing a customer layer: renamed, it keeps its data under the new name; deleted, it leaves the project and the map.</summary>
        [Fact]
        public void RenameThenDeleteCustomerLayer()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            CustomerSetupComponent component = new CustomerSetupComponent();
            component.Init(app, new PropertySetClass());
            IPropertySet create = new PropertySetClass();
            create.SetProperty("MainWay", ItemActions.Create);
            create.SetProperty("CS_CreationBaseDatasetType", LayerCreationBaseDataSource.XYData);
            create.SetProperty("BaseDataset", OpenDatasetCtrl.Open(WriteCustomersCsv(folder), false));
            create.SetProperty("CS_LatitudeField", "LAT");
            create.SetProperty("CS_LongitudeField", "LON");
            create.SetProperty("CS_NameField", "NAME");
            create.SetProperty("CS_LinkField", "STORE_ID");
            create.SetProperty("ItemName", "Old");
            create.SetProperty("ItemComments", "");
            // The layer is first created through Execute with directly set results, using STORE_ID
            // as the link field here.
            component.Execute(create, new PropertySetClass());

            // The project name is read once and passed in both manage runs below.
            string project = Utilities.GetProjectProperty(app);
            IPropertySet rename = new PropertySetClass();
            rename.SetProperty("MainWay", ItemActions.Manage);
            rename.SetProperty("ManageAction", DatasetActions.Rename);
            // Manage actions take an array of item names, even for one item.
            rename.SetProperty("ManageItems", new[] { "Old" });
            rename.SetProperty("ProjectName", project);
            rename.SetProperty("ItemName", "New");
            rename.SetProperty("ItemComments", "renamed");
            // The rename run sets the new name and its comments in one Execute call.
            component.Execute(rename, new PropertySetClass());

            IBAFolder customers = Utilities.GetActiveProject(app).CustomersFolder;
            Assert.False(customers.ItemExists("Old"));
            // The three features match the three rows of customers.csv, so renaming kept the data.
            Assert.Equal(3, ItemFeatureClass(app, customers, "New").FeatureCount(null));
            Assert.Equal("renamed", customers.GetItem("New").Comments);

            IPropertySet delete = new PropertySetClass();
            delete.SetProperty("MainWay", ItemActions.Manage);
            delete.SetProperty("ManageAction", DatasetActions.Delete);
            delete.SetProperty("ManageItems", new[] { "New" });
            delete.SetProperty("ProjectName", project);
            // The customers folder taken above is queried again after the delete, as are the map's
            // layers.
            component.Execute(delete, new PropertySetClass());

            Assert.False(customers.ItemExists("New"));
            Assert.Null(UtilitiesDesktop.FindLayerInDocByName("New", (ESRI.ArcGIS.ArcMapUI.IMxDocument)app.Document));
        }

        /// <summary>
        /// Assigning customers to stores (the main page's Assign): each customer of the layer gets
        /// the ID of its nearest store in the field named on the assign page.
        /// </summary>
        [Fact]
        public void AssignCustomersToNearestStore()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            ESRI.ArcGIS.ArcMapUI.IMxDocument document = (ESRI.ArcGIS.ArcMapUI.IMxDocument)app.Document;
            IFeatureLayer customers = (IFeatureLayer)OpenDatasetCtrl.Open(WriteCustomersCsvAsPoints(folder), true);
            IFeatureLayer shops = (IFeatureLayer)OpenDatasetCtrl.Open(WriteShopsShapefile(folder), true);
            // Both layers are added to the focus map so that the assign page can offer them in its
            // combo boxes.
            document.FocusMap.AddLayer((ILayer)customers);
            document.FocusMap.AddLayer((ILayer)shops);

            CustomerSetupComponent component = new CustomerSetupComponent();
            component.Init(app, new PropertySetClass());
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                ((RadioButton)((Control)wizard.CurrentPage).Controls.Find("optAssign", true)[0]).Checked = true;
                dalraRa.AssignCS.AssignCSPage page = Next<dalraRa.AssignCS.AssignCSPage>(wizard);
                // The combos are taken in the page's control order: customer layer, store layer,
                // then the store ID field. A change in that order breaks these indexes.
                ComboBox[] combos = page.Controls.OfType<ComboBox>().ToArray();
                combos[0].SelectedItem = ((ILayer)customers).Name;
                combos[1].SelectedItem = ((ILayer)shops).Name;
                combos[2].SelectedItem = "SHOP_ID";
                // The page's only text box names the field that receives each customer's store ID.
                page.Controls.OfType<TextBox>().Single().Text = "NEAR_SHOP";
                Assert.True(wizard.Finish());
            }
            component.Execute(results, wizardParams);

            List<IFeature> features = Features(customers.FeatureClass);
            // The first customer (6.1, 45.2) is about 0.22 from South (6, 45) and 4.9 from North
            // (5, 50), so it gets 20. The second (5.1, 49.5) is about 0.51 from North and 4.6 from
            // South, so it gets 10.
            Assert.Equal(new[] { 20, 10 }, features.Select(f => Convert.ToInt32(Value(f, "NEAR_SHOP"))).ToArray());
        }
    }
}
