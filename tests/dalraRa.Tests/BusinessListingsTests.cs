/*
 * Exercises the business-listings code by calling its components, index builder and search classes
 * directly, each test in a fresh temporary folder. Helpers write a four-point businesses
 * shapefile, point the repository at the test's folder before making the application, build the
 * grid rows the dataset page would give, and read back values, OIDs and the name field's Lucene
 * index. Custom-data tests fill the property sets a wizard would leave and call Execute. The
 * search tests first make the "Shops" listings through CreateShops. The online and web tests run a
 * listings server on a fixed local port and store its address in a global property. The Repository
 * collection keeps these tests from running in parallel with others in it, since they share global
 * properties, BARepository.Default and SearchFactory.SelectedSearch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BABusinessObjectsLib;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using dalraRa.BAAddBusinessListings;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.Repository;
using Xunit;
using static dalraRa.Tests.TestData;
using BusinessIndexBuilderClass = dalraRa.BAAddBusinessListings.BusinessIndexBuilder.BusinessIndexBuilder;

namespace dalraRa.Tests
{
    /// <summary>
    /// Business listings (part 005): building the business index of a dataset, customizing
    /// business data. The commands in front of them check the licence, which stays in force,
    /// so the tests call the component and the builder directly.
    /// </summary>
    [Collection("Repository")]
    public class BusinessListingsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds the class anew for each test, so each test gets its own settings object,
        /// and Dispose releases it when that test ends.
        /// </summary>
        private readonly TestData.UserSettings m_settings = new TestData.UserSettings();

        public void Dispose()
        {
            m_settings.Dispose();
        }

        #region Helpers

        /// <summary>
        /// Names the folder with a GUID in "N" format (32 hex digits, no hyphens), so parallel or
        /// repeated runs never write into each other's shapefiles, repositories or index folders.
        /// </summary>
        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "abl_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>businesses.shp: four business points with a name, a city and sales.</summary>
        private static IFeatureClass WriteBusinesses(string folder)
        {
            // Creates businesses.shp in the folder with a point Shape field, two 40-character text
            // fields and a double. No object ID field is listed, so GridRows, Values and OidsWhere
            // rely on the one the created feature class has. The folder must already exist, which
            // NewFolder ensures.
            IFeatureWorkspace workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(folder, 0);
            IFieldsEdit fields = new FieldsClass();
            IGeometryDefEdit geometryDef = new GeometryDefClass();
            // Only the geometry type is set; no spatial reference is given, so the points carry
            // raw longitude and latitude.
            geometryDef.GeometryType_2 = esriGeometryType.esriGeometryPoint;
            IFieldEdit shape = new FieldClass();
            shape.Name_2 = "Shape";
            shape.Type_2 = esriFieldType.esriFieldTypeGeometry;
            shape.GeometryDef_2 = geometryDef;
            fields.AddField(shape);
            foreach (string name in new[] { "CONAME", "CITY" })
            {
                IFieldEdit field = new FieldClass();
                field.Name_2 = name;
                field.Type_2 = esriFieldType.esriFieldTypeString;
                field.Length_2 = 40;
                fields.AddField(field);
            }
            IFieldEdit sales = new FieldClass();
            sales.Name_2 = "SALES";
            sales.Type_2 = esriFieldType.esriFieldTypeDouble;
            fields.AddField(sales);
            // Passes null for both class IDs, creating a plain simple feature class whose shape
            // field is the "Shape" defined above.
            IFeatureClass businesses = workspace.CreateFeatureClass("businesses", (IFields)fields, null, null, esriFeatureType.esriFTSimple, "Shape", "");
            // Each row holds name, city, sales, x (longitude) and y (latitude), in that order. Two
            // names end in "Cafe" and lie in Elmstead, which is why the "cafe" searches below
            // expect two hits. With the ranges of
            // MakeIndexBuildsPackedValuesAndSearchableNameIndex, 80000 and 95000 fall in Small and
            // 120000 and 450000 in Large.
            object[][] rows =
            {
                new object[] { "Blue Cafe", "Elmstead", 120000.0, -117.18, 34.05 },
                new object[] { "Corner Bakery", "Riverside", 80000.0, -117.39, 33.95 },
                new object[] { "Green Cafe", "Elmstead", 95000.0, -117.17, 34.06 },
                new object[] { "Hardware Depot", "Riverside", 450000.0, -117.40, 33.96 }
            };
            foreach (object[] values in rows)
            {
                // Features are created and stored one at a time in array order, so the first row
                // is the first feature written and Values returns the names in this order.
                IFeature feature = businesses.CreateFeature();
                IPoint point = new PointClass();
                // The casts unbox the coordinates, so indexes 3 and 4 must hold doubles; an int
                // would throw InvalidCastException.
                point.PutCoords((double)values[3], (double)values[4]);
                feature.Shape = point;
                feature.set_Value(businesses.FindField("CONAME"), values[0]);
                feature.set_Value(businesses.FindField("CITY"), values[1]);
                feature.set_Value(businesses.FindField("SALES"), values[2]);
                feature.Store();
            }
            return businesses;
        }

        /// <summary>
        /// Returns the same object it was given, after Init with the name passed twice and the
        /// feature class. Callers can therefore cast the result back to its concrete type, as the
        /// SALES ranged field does. Every field made here is filterable and indexed; only the
        /// searchable flag varies.
        /// </summary>
        private static IABLMainDataFieldInfo Field(IABLMainDataFieldInfo field, string name, IFeatureClass featureClass, bool searchable)
        {
            field.Init(name, name, featureClass);
            field.Searchable = searchable;
            field.AllowFilter = true;
            field.IsIndexed = true;
            return field;
        }

        /// <summary>The OIDs of the Lucene documents of the field's index whose names hold the word.</summary>
        private static List<int> SearchLuceneIndex(string fieldIndexDirectory, string field, string word)
        {
            // DocIndexToOIDs.bin is read as a 4-byte offsets length, then one 3-byte start index
            // per Lucene document, then the OID table at 3 bytes per OID. For two documents with 2
            // and 1 OIDs, offsetsLength is 6 and the file is 4 + 6 + 9 = 19 bytes. The last
            // document's end is (19 - 4 - 6) / 3 = 3, so it reads OID index 2 only.
            var oids = new List<int>();
            byte[] oidsFile = File.ReadAllBytes(Path.Combine(fieldIndexDirectory, "DocIndexToOIDs.bin"));
            int offsetsLength = BitConverter.ToInt32(oidsFile, 0);
            // Only the part stored in the IndexPart_0 folder is opened. Both using blocks close
            // the reader and the directory even when an assertion inside throws.
            using (var directory = Lucene.Net.Store.FSDirectory.Open(new DirectoryInfo(Path.Combine(fieldIndexDirectory, "IndexPart_0"))))
            using (var reader = Lucene.Net.Index.DirectoryReader.Open(directory))
            {
                var searcher = new Lucene.Net.Search.IndexSearcher(reader);
                // A TermQuery is not analysed, so the word must match the indexed token exactly,
                // which is why the tests pass the lower-case "cafe". At most 100 hits are taken.
                var hits = searcher.Search(new Lucene.Net.Search.TermQuery(new Lucene.Net.Index.Term(field, word)), 100);
                foreach (var hit in hits.ScoreDocs)
                {
                    // 3 bytes per document: where its OIDs begin; 3 bytes per OID.
                    int start = Read3(oidsFile, 4 + hit.Doc * 3);
                    // A document's OIDs end where the next document's begin. The last document has
                    // no next entry, so its end is the total OID count, the bytes after the header
                    // and offsets divided by 3.
                    int end = (hit.Doc + 1) * 3 < offsetsLength ? Read3(oidsFile, 4 + (hit.Doc + 1) * 3) : (oidsFile.Length - 4 - offsetsLength) / 3;
                    for (int i = start; i < end; i++)
                        oids.Add(Read3(oidsFile, 4 + offsetsLength + i * 3));
                }
            }
            // Hits come back in score order, and one document can map to several OIDs. Sorting
            // makes the list comparable with OidsWhere, which sorts too.
            oids.Sort();
            return oids;
        }

        private static int Read3(byte[] bytes, int offset)
        {
            // Assembles an unsigned little-endian 24-bit value; shifts bind tighter than |, so no
            // parentheses are needed. Bytes 0x01, 0x02, 0x00 give 1 + 512 = 513; the largest value
            // is 16,777,215. Reading past the array throws IndexOutOfRangeException.
            return bytes[offset] | bytes[offset + 1] << 8 | bytes[offset + 2] << 16;
        }

        /// <summary>A new application over a repository of its own.</summary>
        private static IApplication NewApplication(string folder)
        {
            // The global property is set first and the application reference made after it. Each
            // test passes its own new folder, so the Repository path differs from test to test.
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(folder, "Repository"));
            return new AppRef();
        }

        /// <summary>The rows the business dataset page's grid offers for the feature class.</summary>
        private static CustomDatasetGridRowCollection GridRows(IFeatureClass featureClass)
        {
            // Adds one row per field other than the geometry and object ID fields, in field order.
            // For businesses.shp that gives CONAME, CITY and SALES, which is why the first test
            // finds CITY and expects CONAME and SALES once CITY is left out.
            var generator = new CustomDatasetGridRowGenerator();
            var rows = new CustomDatasetGridRowCollection();
            for (int i = 0; i < featureClass.Fields.FieldCount; i++)
            {
                IField field = featureClass.Fields.get_Field(i);
                if (field.Type != esriFieldType.esriFieldTypeGeometry && field.Type != esriFieldType.esriFieldTypeOID)
                    rows.Add(generator.GenRow(field));
            }
            return rows;
        }

        /// <summary>The values of a text field, in OID order.</summary>
        private static List<string> Values(IFeatureClass featureClass, string field)
        {
            // A null filter returns every row. Convert.ToString turns a DBNull value into an empty
            // string, so null text values show as "" rather than throwing.
            var values = new List<string>();
            int index = featureClass.FindField(field);
            IFeatureCursor cursor = featureClass.Search(null, false);
            IFeature feature;
            while ((feature = cursor.NextFeature()) != null)
                values.Add(Convert.ToString(feature.get_Value(index)));
            return values;
        }

        /// <summary>
        /// The where clause runs in the feature class's own SQL dialect. On businesses.shp, "CONAME
        /// LIKE '%Cafe'" matches Blue Cafe and Green Cafe. The result is sorted so it can be
        /// compared directly with SearchLuceneIndex.
        /// </summary>
        private static List<int> OidsWhere(IFeatureClass featureClass, string whereClause)
        {
            var oids = new List<int>();
            IFeatureCursor cursor = featureClass.Search(new QueryFilterClass { WhereClause = whereClause }, false);
            IFeature feature;
            while ((feature = cursor.NextFeature()) != null)
                oids.Add(feature.OID);
            oids.Sort();
            return oids;
        }

        /// <summary>
        /// The component's create branch up to the layer page: the main page and the page that
        /// chooses the data (the business dataset page after it is WPF, which Mono can't load).
        /// </summary>
        public class CustomDataChoicePages : BaseComponent
        {
            /// <summary>
            /// Calls base.Init first, then adds the main page and the addition page. The addition
            /// page is hung under the main page, tied to its ".Way" result and the
            /// SelectCreateDataset action. No later page is added, so the addition page is the last
            /// one and moving on from it is Finish.
            /// </summary>
            public override int Init(object Application, IPropertySet propertySet)
            {
                base.Init(Application, propertySet);
                var mainPage = new ABLCustomDataMainPage();
                AddPage(mainPage, null, "Custom data");
                AddPage(new ABLCustomFCAdditionPage(), mainPage, "Custom data", mainPage.PageName + ".Way", ItemActions.SelectCreateDataset);
                return 0;
            }
        }

        #endregion

        #region Job 19: customize business data

        /// <summary>
        /// Fails if CITY is still copied, if the field order differs from the grid order, or if the
        /// Lucene hits for "cafe" differ from the OIDs of the copied rows whose name ends in Cafe.
        /// </summary>
        [Fact]
        public void CreateCustomBusinessListingsCopiesImportedFieldsAndIndexesThem()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            IFeatureClass businesses = WriteBusinesses(folder);
            // As the business dataset page leaves them: the city isn't imported.
            CustomDatasetGridRowCollection rows = GridRows(businesses);
            // First throws if GridRows made no CITY row. Clearing Import on it is the only change
            // from the grid's defaults.
            rows.First(r => r.Name == "CITY").Import = false;

            // Init adds the pages, among them the business dataset page, a WPF grid that Mono can't
            // load; the wizard's results are given to Execute as the pages leave them.
            var component = new ABLCustomDataComponent();
            IPropertySet results = new PropertySetClass();
            // MainWay is stored as an int, not as the enum. The data type chosen travels in the
            // separate wizard parameter set rather than in the results.
            results.SetProperty("MainWay", (int)ItemActions.SelectCreateDataset);
            results.SetProperty(ParamNames.FeatureClass, businesses);
            results.SetProperty(ParamNames.CustomDatasetGridRows, rows);
            results.SetProperty("ItemName", "Shops");
            IPropertySet wizardParams = new PropertySetClass();
            wizardParams.SetProperty(ParamNames.SelectedCustomDataType, ABLCustomDataType.CustomBusinessListings);

            // The test expects exactly one message during Execute, the created-item text looked up
            // for this component.
            List<string> messages = CatchMessages(() => component.Execute(results, wizardParams));

            Assert.Equal(new[] { RMW.GetStr("IDS_ABL_CUSTOM_DATA_ITEM_WAS_CREATED", component) }, messages);
            var item = (BABLCustomBusinessDataItem)BARepository.Default.ABLCustomDataFolder.CustomBusinessListings.GetItem("Shops");
            Assert.NotNull(item);
            // The description is kept with the item and read back from it.
            IABLMainDatasetInfo dataset = new BABLCustomBusinessDataItem(item.FullPath, null).Metadata;
            Assert.Equal("Shops", dataset.Name);
            // The names come out in the grid's order minus the field not imported: CONAME, then
            // SALES.
            Assert.Equal(new[] { "CONAME", "SALES" }, Enumerable.Range(0, dataset.FieldInfos.Count).Select(i => dataset.FieldInfos[i].Name));
            Assert.True(dataset.GetField("CONAME").Searchable);
            Assert.False(dataset.GetField("SALES").Searchable);
            // SALES, a double field, is described by a ranged field info. That is the type later
            // searches use for range filters.
            Assert.IsAssignableFrom<IABLMainDataRangedFieldInfo>(dataset.GetField("SALES"));
            // The copy holds every row, without the field left out.
            IFeatureClass copy = dataset.FeatureClass;
            Assert.NotNull(copy);
            // FindField returns -1 for a field that does not exist, so this proves CITY was
            // dropped from the copy, not just hidden.
            Assert.Equal(-1, copy.FindField("CITY"));
            Assert.Equal(Values(businesses, "CONAME"), Values(copy, "CONAME"));
            // Its business index and the name's Lucene index are built; the new data is the search.
            Assert.True(File.Exists(Path.Combine(item.FullPath, "BusinessesIndex_0.bin")));
            // The Lucene folder is named after the field under the dataset's LuceneIndexPath. The
            // OIDs come from the copy, not the source, because the index is built on the copy.
            Assert.Equal(OidsWhere(copy, "CONAME LIKE '%Cafe'"), SearchLuceneIndex(Path.Combine(dataset.LuceneIndexPath, "CONAME"), "CONAME", "cafe"));
            Assert.Equal(SearchType.Custom, SearchFactory.SelectedSearch.Value.Type);
            Assert.Equal("Shops", SearchFactory.SelectedSearch.Value.CustomDataName);
        }

        /// <summary>
        /// Renames "Shops" through the component's manage branch and then runs a real search under
        /// the new name.
        /// </summary>
        [Fact]
        public void RenamedCustomListingsAreSearchedUnderTheNewName()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            CreateShops(folder);
            BAFolder listings = BARepository.Default.ABLCustomDataFolder.CustomBusinessListings;
            var component = new ABLCustomDataComponent();
            IPropertySet results = new PropertySetClass();
            // The same property set is assigned to ResultProperties and also passed to Execute.
            component.ResultProperties = results;
            results.SetProperty("Folder", listings);
            results.SetProperty("MainWay", (int)ItemActions.SelectManageDatasets);
            results.SetProperty("ManageAction", (int)DatasetActions.Rename);
            // ManageItems is an array, so several items can be named; here it names one.
            results.SetProperty("ManageItems", new[] { "Shops" });
            results.SetProperty("ItemName", "Waterfront shops");
            component.Execute(results, new PropertySetClass());

            Assert.False(listings.ItemExists("Shops"));
            Assert.True(listings.ItemExists("Waterfront shops"));
            // The selected search and the description follow the new name; "cafe" still finds both cafes.
            Assert.Equal("Waterfront shops", SearchFactory.SelectedSearch.Value.CustomDataName);
            Assert.Equal("Waterfront shops", ((BABLCustomBusinessDataItem)listings.GetItem("Waterfront shops")).Metadata.Name);
            // found stays 0 if Find returns null, so a no-records outcome fails on the count
            // rather than throwing. CatchMessages keeps any message from reaching the test run.
            int found = 0;
            using (Search search = SearchFactory.CreateSearch())
                CatchMessages(() => { using (SearchResult result = SearchComponent.Find(search, "cafe", new SearchOptions { Limit = 100, Locations = dalraRa.GpFunctions.LocationFilter.WholeCountry })) found = result == null ? 0 : result.RowCount; });
            Assert.Equal(2, found);
        }

        /// <summary>
        /// Checks the resource names without any grid.
        /// </summary>
        [Fact]
        public void TheGridSearchesTheListingsCompanyNameField()
        {
            // The business dataset page's grid (WPF, which Mono can't load) makes the text field named as these
            // the one searched, else the last text field (here the city): the company name of the listings, the
            // name of the web search's results.
            IFeatureClass businesses = WriteBusinesses(NewFolder());
            // CONAME exists, so FindField on it is 0 or more. Equality therefore means the
            // resource string names that same field, not a missing one, which would give -1.
            Assert.Equal(businesses.FindField("CONAME"), businesses.FindField(dalraRa.BAAddBusinessListings.res.localization.IDS_CUSTOM_ABL_DEFAULT_COMPANY_NAME_FIELD));
            // The custom listings' name field and the web results' name column share one resource
            // value.
            Assert.Equal(dalraRa.BAAddBusinessListings.res.localization.IDS_VECOLUMNNAMENAME, dalraRa.BAAddBusinessListings.res.localization.IDS_CUSTOM_ABL_NAME_FIELD);
        }

        /// <summary>
        /// Leaves ParamNames.CustomDatasetGridRows unset, because the update branch is expected to
        /// fail before any copy is made.
        /// </summary>
        [Fact]
        public void StandardDataUpdateNeedsInstalledBusinessListings()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            IFeatureClass businesses = WriteBusinesses(folder);

            var component = new ABLCustomDataComponent();
            IPropertySet results = new PropertySetClass();
            results.SetProperty("MainWay", (int)ItemActions.SelectCreateDataset);
            results.SetProperty(ParamNames.FeatureClass, businesses);
            results.SetProperty("ItemName", "Updates");
            IPropertySet wizardParams = new PropertySetClass();
            wizardParams.SetProperty(ParamNames.SelectedCustomDataType, ABLCustomDataType.DataUpdate);

            // No data set is installed, so there are no standard listings to update.
            Assert.Null(SearchFactory.StandardSearchMetadata);
            // The test expects Execute to throw FileNotFoundException and to leave the updates
            // folder with no children, so nothing is half-created.
            Assert.Throws<FileNotFoundException>(() => component.Execute(results, wizardParams));
            Assert.False(BARepository.Default.ABLCustomDataFolder.StandardDataUpdatesFolder.HasChildren);
        }

        /// <summary>
        /// Runs the real wizard twice with the same results property set: first on an empty map,
        /// then with a Businesses layer added.
        /// </summary>
        [Fact]
        public void WithoutInstalledDataOnlyCustomListingsOfAMapLayerCanBeMade()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            var component = new CustomDataChoicePages();
            component.Init(app, new PropertySetClass());
            IPropertySet results = new PropertySetClass();
            using (var wizard = new BAManagedWizardImpl(component, app, new PropertySetClass(), results))
            {
                // Start shows the main page, and Next must land on the addition page, which IsType
                // checks.
                Assert.True(wizard.Start());
                Assert.True(wizard.Next());
                var page = Assert.IsType<ABLCustomFCAdditionPage>(wizard.CurrentPage);
                // No data set: updating the standard listings is off, custom listings chosen.
                var update = (RadioButton)page.Controls.Find("radioButton1", true)[0];
                var custom = (RadioButton)page.Controls.Find("radioButton2", true)[0];
                Assert.False(update.Enabled);
                Assert.True(custom.Checked);
                // The map has no layer to make them of: the page lets nobody go on (here it is the
                // last page, so going on is Finish).
                Assert.False(wizard.CanFinish);
                Assert.False(wizard.Finish());
            }

            // The layer is named "Businesses", the name later chosen in the combo box and expected
            // back in FeatureClassName.
            IFeatureLayer layer = new FeatureLayerClass { Name = "Businesses" };
            layer.FeatureClass = WriteBusinesses(folder);
            ((IMxDocument)app.Document).FocusMap.AddLayer((ILayer)layer);
            // A new component and wizard are made after the layer is added, so the addition page
            // is built again with the map now holding a layer.
            component = new CustomDataChoicePages();
            component.Init(app, new PropertySetClass());
            using (var wizard = new BAManagedWizardImpl(component, app, new PropertySetClass(), results))
            {
                Assert.True(wizard.Start());
                Assert.True(wizard.Next());
                var page = (ABLCustomFCAdditionPage)wizard.CurrentPage;
                var layers = (dalraRa.Controls.Controls.LayersComboboxCtrl)page.Controls.Find("layersComboboxCtrl2", true)[0];
                // The user picks the layer; the page weighs its choice when it is shown.
                layers.SelectedName = "Businesses";
                // OnActivate is called by hand after the pick, before CanFinish is asked.
                page.OnActivate();
                Assert.True(wizard.CanFinish);
                Assert.True(wizard.Finish());
                // What the component then copies: the chosen layer's feature class.
                Assert.Same(layer.FeatureClass, ABLCustomDataComponent.GetFeatureClass(results));
                Assert.Equal("Businesses", results.GetProperty(ParamNames.FeatureClassName));
                Assert.Equal(1, results.GetProperty(ParamNames.SelectedCustomDataType));
            }
        }

        /// <summary>
        /// Unlike the previous test, OnActivate is not called: setting SelectedName alone must
        /// change CanFinish.
        /// </summary>
        [Fact]
        public void PickingTheLayerOfNewCustomListingsLetsTheWizardGoOn()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            IFeatureLayer layer = new FeatureLayerClass { Name = "Businesses" };
            layer.FeatureClass = WriteBusinesses(folder);
            ((IMxDocument)app.Document).FocusMap.AddLayer((ILayer)layer);
            var component = new CustomDataChoicePages();
            component.Init(app, new PropertySetClass());
            using (var wizard = new BAManagedWizardImpl(component, app, new PropertySetClass(), new PropertySetClass()))
            {
                Assert.True(wizard.Start());
                Assert.True(wizard.Next());
                var page = (ABLCustomFCAdditionPage)wizard.CurrentPage;
                var layers = (dalraRa.Controls.Controls.LayersComboboxCtrl)page.Controls.Find("layersComboboxCtrl2", true)[0];
                // A layer is on the map, yet before any pick the page does not let the wizard
                // finish.
                Assert.False(wizard.CanFinish);
                // The pick alone, while the page is shown, lets the user go on.
                layers.SelectedName = "Businesses";
                Assert.True(wizard.CanFinish);
            }
        }

        #endregion

        #region Job 21: business index builder

        /// <summary>
        /// Builds an index from an in-memory dataset description without any repository or
        /// application. CONAME is searchable, CITY plain, and SALES ranged.
        /// </summary>
        [Fact]
        public void MakeIndexBuildsPackedValuesAndSearchableNameIndex()
        {
            string folder = NewFolder();
            IFeatureClass businesses = WriteBusinesses(folder);
            var dataset = new ABLMainDatasetInfoClass { Name = "Businesses", Title = "Businesses" };
            dataset.FeatureClass = businesses;
            // The index goes under the test folder, so the files checked below belong to this run
            // only.
            dataset.BusinessIndexPath = Path.Combine(folder, "Index");
            dataset.FieldInfos.Add(Field(new ABLMainDataFieldInfoClass(), "CONAME", businesses, true));
            dataset.FieldInfos.Add(Field(new ABLMainDataFieldInfoClass(), "CITY", businesses, false));
            var sales = (ABLMainDataRangedFieldInfoClass)Field(new ABLMainDataRangedFieldInfoClass(), "SALES", businesses, false);
            var ranges = new ABLSetOfRangesClass();
            // The two ranges share the bound 100000; none of the four sales equals it. Small holds
            // 80000 and 95000, Large holds 120000 and 450000.
            ranges.Add(new ABLRangeClass { Min = 0, Max = 100000, Title = "Small" });
            ranges.Add(new ABLRangeClass { Min = 100000, Max = double.MaxValue, Title = "Large" });
            sales.SetOfRanges = ranges;
            dataset.FieldInfos.Add(sales);

            var messages = new List<string>();
            double lastPercents = -1;
            // Records only the last percentage and every message. The test needs the last report
            // to be 100 and at least one non-null message naming CONAME.
            var progress = new TaskProgress((percents, message) => { lastPercents = percents; messages.Add(message); });
            new BusinessIndexBuilderClass(dataset).MakeIndex(progress);

            Assert.Equal(100.0, lastPercents);
            Assert.Contains(messages, m => m != null && m.Contains("CONAME"));
            // IndexToValue files are checked for each field and for SALES_Ranges. The field name
            // passed to Assert.True labels which file was missing or empty.
            string index = dataset.BusinessIndexPath;
            Assert.True(File.Exists(Path.Combine(index, "BusinessesIndex_0.bin")));
            Assert.True(File.Exists(Path.Combine(index, "NonIndexedFields", "NonIndexedFields")));
            // Each field's unique values, and the sales ranges, are kept for the search to show.
            foreach (string field in new[] { "CONAME", "CITY", "SALES", "SALES_Ranges" })
                Assert.True(new FileInfo(Path.Combine(index, "IndexToValue", "IndexToValue_" + field + ".bin")).Length > 0, field);
            // Only the searchable field gets a Lucene index; a search for "cafe" finds both cafes.
            Assert.False(Directory.Exists(Path.Combine(dataset.LuceneIndexPath, "CITY")));
            Assert.Equal(OidsWhere(businesses, "CONAME LIKE '%Cafe'"), SearchLuceneIndex(Path.Combine(dataset.LuceneIndexPath, "CONAME"), "CONAME", "cafe"));
        }

        [Fact]
        public void MakeIndexRefusesDataOutsideShapefilesAndGeodatabases()
        {
            // Creates an in-memory workspace named with a GUID so repeated runs do not clash. The
            // factory's Create returns a name object, and Open on it gives the workspace.
            IWorkspace workspace = (IWorkspace)((IName)new ESRI.ArcGIS.DataSourcesGDB.InMemoryWorkspaceFactoryClass().Create("", "abl" + Guid.NewGuid().ToString("N"), null, 0)).Open();
            IFieldsEdit fields = new FieldsClass();
            IFieldEdit name = new FieldClass();
            name.Name_2 = "CONAME";
            name.Type_2 = esriFieldType.esriFieldTypeString;
            fields.AddField(name);
            IGeometryDefEdit geometryDef = new GeometryDefClass();
            geometryDef.GeometryType_2 = esriGeometryType.esriGeometryPoint;
            IFieldEdit shape = new FieldClass();
            shape.Name_2 = "Shape";
            shape.Type_2 = esriFieldType.esriFieldTypeGeometry;
            shape.GeometryDef_2 = geometryDef;
            fields.AddField(shape);
            IFeatureClass inMemory = ((IFeatureWorkspace)workspace).CreateFeatureClass("businesses", (IFields)fields, null, null, esriFeatureType.esriFTSimple, "Shape", "");
            var dataset = new ABLMainDatasetInfoClass { Name = "Businesses" };
            dataset.FeatureClass = inMemory;
            // The index path is set, but the test expects the constructor to throw before
            // MakeIndex could use it.
            dataset.BusinessIndexPath = Path.Combine(NewFolder(), "Index");

            // ThrowsAny accepts any exception type. Only the message text "Incorrect workspace
            // type" is checked.
            Exception ex = Assert.ThrowsAny<Exception>(() => new BusinessIndexBuilderClass(dataset));
            Assert.Contains("Incorrect workspace type", ex.Message);
        }

        [Fact]
        public void MakeIndexRefusesAnUnknownField()
        {
            string folder = NewFolder();
            IFeatureClass businesses = WriteBusinesses(folder);
            var dataset = new ABLMainDatasetInfoClass { Name = "Businesses" };
            dataset.FeatureClass = businesses;
            dataset.BusinessIndexPath = Path.Combine(folder, "Index");
            // Field's Init accepts a name the feature class lacks. The lambda below covers both
            // construction and MakeIndex, so either may raise the error, whose message must
            // contain the field name.
            dataset.FieldInfos.Add(Field(new ABLMainDataFieldInfoClass(), "NOSUCHFIELD", businesses, true));

            // The progress argument is null here.
            Exception ex = Assert.ThrowsAny<Exception>(() => new BusinessIndexBuilderClass(dataset).MakeIndex(null));
            Assert.Contains("NOSUCHFIELD", ex.Message);
        }

        #endregion
    
        #region Job 20: search business listings

        /// <summary>The custom business listings "Shops" made of the four businesses (names searchable, sales filtered); its metadata file.</summary>
        private static string CreateShops(string folder)
        {
            // Unlike the first test, every grid row is left as generated, so CITY is imported too.
            // Messages are caught and dropped. Every caller in this file ignores the returned
            // metadata path.
            IFeatureClass businesses = WriteBusinesses(folder);
            var component = new ABLCustomDataComponent();
            IPropertySet results = new PropertySetClass();
            results.SetProperty("MainWay", (int)ItemActions.SelectCreateDataset);
            results.SetProperty(ParamNames.FeatureClass, businesses);
            results.SetProperty(ParamNames.CustomDatasetGridRows, GridRows(businesses));
            results.SetProperty("ItemName", "Shops");
            IPropertySet wizardParams = new PropertySetClass();
            wizardParams.SetProperty(ParamNames.SelectedCustomDataType, ABLCustomDataType.CustomBusinessListings);
            CatchMessages(() => component.Execute(results, wizardParams));
            var item = (BABLCustomBusinessDataItem)BARepository.Default.ABLCustomDataFolder.CustomBusinessListings.GetItem("Shops");
            return Path.Combine(item.FullPath, "metadata.xml");
        }

        /// <summary>
        /// The results form's part, which Mono can't open (its filters are WPF): the user removes the
        /// rows of these names for now and keeps the rest. The OIDs of the rows removed.
        /// </summary>
        private static Set<int> RemoveRows(SearchResult result, int nameField, params string[] names)
        {
            // Copies all rows into a buffer sized by RowCount, starting at row 0 and buffer offset
            // 0. A row is removed when its value in the given field equals one of the names
            // exactly, so "Cafe 3" does not match "Cafe 13".
            var rows = new SearchResultRow[result.RowCount];
            result.GetRows(0, rows.Length, rows, 0);
            var removed = new Set<int>();
            foreach (SearchResultRow row in rows.Where(r => names.Contains(r.GetValue(nameField))))
                removed.Add(row.Oid);
            return removed;
        }

        /// <summary>A server stand-in on this machine answering from the table of businesses (name, city, x, y) of the test.</summary>
        private static OnlineServices.OnlineServer StartListingsServer(string folder, int port, params object[][] businesses)
        {
            // Writes one CSV row per business. The ID is the 1-based array position, and the same
            // ID is repeated inside the address, ZIP and phone. Invariant culture keeps the
            // coordinates with a '.' decimal point, so they never add commas that would shift
            // columns. The server is started and returned; callers dispose it through using.
            string table = Path.Combine(folder, "listings.csv");
            File.WriteAllLines(table, new[] { "ID,NAME,CATEGORY,ADDRESS,CITY,STATE,ZIP,PHONE,LONGITUDE,LATITUDE" }.Concat(businesses.Select((b, i) =>
                string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},Shop,{0} Main St,{2},CA,9237{0},555-01{0},{3},{4}", i + 1, b[0], b[1], b[2], b[3]))));
            var server = new OnlineServices.OnlineServer(port) { BusinessesFile = table };
            server.Start();
            return server;
        }

        [Fact]
        public void SearchCustomListingsMakesALayerOfTheRowsKeptInTheResultsForm()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            CreateShops(folder);

            // Making the listings selected them as the search; the options as the form passes them.
            var options = new SearchOptions { Limit = 100, Locations = dalraRa.GpFunctions.LocationFilter.WholeCountry, InitialSorting = new SearchResultSorting { FieldName = "SALES", Descending = true } };
            using (Search search = SearchFactory.CreateSearch())
            using (SearchResult result = SearchComponent.Find(search, "cafe", options))
            {
                Assert.Equal(2, result.RowCount);
                int name = result.Fields.FindField("CONAME");
                // Removing Blue Cafe from the two hits leaves only Green Cafe in the new layer.
                // The removed set is passed as the third argument and the fourth is empty.
                IFeatureLayer layer = SearchComponent.AddLayer(result, "Cafes kept", RemoveRows(result, name, "Blue Cafe"), new Set<int>());

                // In the project's custom data and on the map, under the name given.
                Assert.Equal("Cafes kept", layer.Name);
                // The layer's data is written as a shapefile named after the layer, in the active
                // project's custom data folder.
                Assert.True(File.Exists(Path.Combine(Utilities.GetActiveProject(app).CustomDataFolder.Path, "Cafes kept.shp")));
                IMap map = ((IMxDocument)app.Document).FocusMap;
                Assert.Contains(layer, Enumerable.Range(0, map.LayerCount).Select(i => map.get_Layer(i)));
                Assert.Equal(new[] { "Green Cafe" }, Values(layer.FeatureClass, "CONAME"));
            }
        }

        [Fact]
        public void SearchKeepsToTheLimitAndExactPhrase()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            CreateShops(folder);

            // All three searches reuse one Search object.
            using (Search search = SearchFactory.CreateSearch())
            {
                // No words: every business (show all), cut to the limit.
                using (SearchResult all = SearchComponent.Find(search, "", new SearchOptions { Limit = 3, Locations = dalraRa.GpFunctions.LocationFilter.WholeCountry }))
                    Assert.Equal(3, all.RowCount);
                // An exact phrase in the wrong order finds nothing: the code's message, no result.
                List<string> messages = CatchMessages(() => Assert.Null(SearchComponent.Find(search, "cafe green", new SearchOptions { Limit = 100, ExactMatch = true, Locations = dalraRa.GpFunctions.LocationFilter.WholeCountry })));
                // The exact phrase "cafe green" matches no name, so Find returns null and the
                // no-records message is the only one raised.
                Assert.Equal(new[] { dalraRa.BAAddBusinessListings.res.localization.IDS_NO_RECORDS_FOUND }, messages);
                // "green cafe" in its true order matches Green Cafe alone.
                using (SearchResult green = SearchComponent.Find(search, "green cafe", new SearchOptions { Limit = 100, ExactMatch = true, Locations = dalraRa.GpFunctions.LocationFilter.WholeCountry }))
                    Assert.Equal(1, green.RowCount);
            }
        }

        [Fact]
        public void AnEmptyWebQueryShowsTheCodesMessageAndGoesNoFurther()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            // Uses the form with an empty query instead of calling Find directly.
            using (var form = new SearchQueryForm())
            {
                // The search form of the menu command, as the user leaves it: the web search, no words.
                form.Controls.OfType<ComboBox>().Single().SelectedItem = dalraRa.BAAddBusinessListings.res.localization.IDS_BING_BUSINESS_SEARCH;
                form.SearchQuery = "";
                // Button.PerformClick does nothing on a control that cannot be selected, which
                // includes one on a form never shown; Show lets the click run.
                form.Show();
                List<string> messages = CatchMessages(() => ((Button)form.AcceptButton).PerformClick());

                Assert.Equal(new[] { dalraRa.BAAddBusinessListings.res.localization.IDS_NO_RECORDS_FOUND }, messages);
                // The web search stays recorded as the selected type even though nothing was
                // found, and no layer reaches the map.
                Assert.Equal(SearchType.Bing, SearchFactory.SelectedSearchType);
                Assert.Equal(0, ((IMxDocument)app.Document).FocusMap.LayerCount);
            }
        }

        /// <summary>
        /// Three of the four listings on the server contain "Cafe", one in another city, so default
        /// options still reach all three.
        /// </summary>
        [Fact]
        public void OnlineSearchFindsTheServersListingsAndMakesALayerOfTheRowsKept()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            using (StartListingsServer(folder, 18473,
                new object[] { "Blue Cafe", "Elmstead", -117.18, 34.05 }, new object[] { "Corner Bakery", "Riverside", -117.39, 33.95 },
                new object[] { "Green Cafe", "Elmstead", -117.17, 34.06 }, new object[] { "Harbor Cafe", "Venice", -118.47, 33.99 }))
            {
                // The online search reads its domain from this global property, here the local
                // server on the port passed above.
                BARegistryUtilities.SetGlobalProperty(dalraRa.Common.GEClient.ArcGISOnline.GEDomainPropertyName, "http://127.0.0.1:18473");
                // The online search needs an organizational account; the sign-in answers "not
                // signed in", so it is offered nowhere: the try begins behind that check.
                Assert.False(SearchFactory.IsOnlineSearchAvailable);
                // SelectedSearch is set directly, and BASearch is then built from that provider.
                SearchFactory.SelectedSearch = new SearchProvider(SearchType.Online);

                using (Search search = new BASearch(SearchFactory.SelectedSearch.Value, null))
                using (SearchResult result = SearchComponent.Find(search, "cafe", SearchOptions.Default))
                {
                    Assert.Equal(3, result.RowCount);
                    int name = result.Fields.FindField("CONAME");
                    // Harbor Cafe is removed, so Blue Cafe and Green Cafe stay. Their order is not
                    // asserted, so the names are sorted before comparing.
                    IFeatureLayer layer = SearchComponent.AddLayer(result, "Online cafes", RemoveRows(result, name, "Harbor Cafe"), new Set<int>());

                    Assert.Equal("Online cafes", layer.Name);
                    Assert.Equal(new[] { "Blue Cafe", "Green Cafe" }, Values(layer.FeatureClass, "CONAME").OrderBy(n => n));
                }
            }
        }

        [Fact]
        public void OnlineResultsFilteredByASalesRangeKeepTheBusinessesAtItsTop()
        {
            // The online results as the engine makes them of a response (the server stand-in
            // answers text fields only): four businesses with their sales.
            var fields = new List<IFieldWrapper>
            {
                new FieldWrapper("OBJECTID", esriFieldType.esriFieldTypeOID, "OBJECTID", 0),
                new FieldWrapper("CONAME", esriFieldType.esriFieldTypeString, "CONAME", 1, false, 40),
                new FieldWrapper("SALES", esriFieldType.esriFieldTypeDouble, "SALES", 2),
                new FieldWrapper(OnlineABLSearchResults.ShapeField, esriFieldType.esriFieldTypeGeometry, "Shape", 3)
            };
            // Values are keyed by field name, one array per field with a slot for each business.
            // Shapes are longitude/latitude pairs under the results' ShapeField name.
            var values = new Dictionary<string, object[]>
            {
                { "OBJECTID", new object[] { 1, 2, 3, 4 } },
                { "CONAME", new object[] { "Blue Cafe", "Corner Bakery", "Green Cafe", "Hardware Depot" } },
                { "SALES", new object[] { 120000.0, 80000.0, 95000.0, 450000.0 } },
                { OnlineABLSearchResults.ShapeField, new object[] { new KeyValuePair<double, double>(-117.18, 34.05), new KeyValuePair<double, double>(-117.39, 33.95),
                    new KeyValuePair<double, double>(-117.17, 34.06), new KeyValuePair<double, double>(-117.40, 33.96) } }
            };
            var results = new OnlineABLSearchResults(values, fields, null);

            // The user keeps the sales from 90,000 up to a million: all but the bakery.
            var ranges = new ABLSetOfFiltersAdapter();
            // Index 2 is SALES in the fields list above. From 90000 to 1000000, 120000, 95000 and
            // 450000 stay and 80000 is dropped, giving 3.
            ranges.Add(new ABLNumericRangeFilterAdapter(2, 90000, 1000000, -1));
            // The first filter set passed is empty; only the numeric range set filters.
            IBaseABLSearchResults kept = results.ApplyFilters(new ABLSetOfFiltersAdapter(), ranges);

            Assert.Equal(3, kept.Count);
        }

        [Fact]
        public void OnlineSearchForANameWithAnAmpersandFindsThatName()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            // Two names share "Bed". Only one hit shows the '&' reached the server intact instead
            // of splitting the query.
            using (StartListingsServer(folder, 18493,
                new object[] { "Bed & Bath", "Elmstead", -117.18, 34.05 }, new object[] { "Bed Shop", "Elmstead", -117.17, 34.06 }))
            {
                BARegistryUtilities.SetGlobalProperty(dalraRa.Common.GEClient.ArcGISOnline.GEDomainPropertyName, "http://127.0.0.1:18493");
                SearchFactory.SelectedSearch = new SearchProvider(SearchType.Online);

                using (Search search = new BASearch(SearchFactory.SelectedSearch.Value, null))
                using (SearchResult result = SearchComponent.Find(search, "Bed & Bath", SearchOptions.Default))
                {
                    Assert.Equal(1, result.RowCount);
                    // Both sets are empty, so every row is kept.
                    IFeatureLayer layer = SearchComponent.AddLayer(result, "Bed and bath", new Set<int>(), new Set<int>());
                    Assert.Equal(new[] { "Bed & Bath" }, Values(layer.FeatureClass, "CONAME"));
                }
            }
        }

        [Fact]
        public void WebSearchPagesThroughTheServersListingsAndMakesALayerOfTheRowsKept()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            // More cafes than a page of the service holds (25), and a shop that isn't one.
            object[][] businesses = Enumerable.Range(1, 27).Select(i => new object[] { "Cafe " + i, "Elmstead", -117.18 + i * 0.001, 34.05 })
                .Concat(new[] { new object[] { "Book Store", "Elmstead", -117.17, 34.06 } }).ToArray();
            // 27 cafes exceed the 25-row page the existing comment gives, so a count of 27 means
            // more than one page was fetched. The longitudes step by 0.001 so no two points
            // coincide, and Book Store does not match "cafe".
            using (StartListingsServer(folder, 18474, businesses))
            {
                // The web search address is the server's base address followed by
                // WebSearchService.PATH.
                BARegistryUtilities.SetGlobalProperty(dalraRa.BAAddBusinessListings.BingService.BingSearchService.ServiceUrlPropertyName, "http://127.0.0.1:18474" + OnlineServices.WebSearchService.PATH);
                SearchFactory.SelectedSearch = new SearchProvider(SearchType.Bing);

                using (Search search = SearchFactory.CreateSearch())
                {
                    using (SearchResult result = SearchComponent.Find(search, "cafe", SearchOptions.Default))
                    {
                        Assert.Equal(27, result.RowCount);
                        int name = result.Fields.FindField(dalraRa.BAAddBusinessListings.res.localization.IDS_VECOLUMNNAMENAME);
                        // Here the removed rows go in the fourth argument, with the third empty:
                        // 27 minus Cafe 3 leaves 26.
                        IFeatureLayer layer = SearchComponent.AddLayer(result, "Web cafes", new Set<int>(), RemoveRows(result, name, "Cafe 3"));

                        Assert.Equal("Web cafes", layer.Name);
                        List<string> kept = Values(layer.FeatureClass, dalraRa.BAAddBusinessListings.res.localization.IDS_VECOLUMNNAMENAME);
                        Assert.Equal(26, kept.Count);
                        Assert.DoesNotContain("Cafe 3", kept);
                    }
                }
            }
        }


        [Fact]
        public void AnOnlineSearchSavedAsSelectedDoesntRunSignedOut()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            using (StartListingsServer(folder, 18475, new object[] { "Blue Cafe", "Elmstead", -117.18, 34.05 }))
            {
                BARegistryUtilities.SetGlobalProperty(dalraRa.Common.GEClient.ArcGISOnline.GEDomainPropertyName, "http://127.0.0.1:18475/GeoEnrichment");
                // The online search kept as the selected one, which the form doesn't offer signed out.
                SearchFactory.SelectedSearch = new SearchProvider(SearchType.Online);
                // The form runs the search with the online provider still selected, and the test
                // expects only the sign-in message.
                using (var form = new SearchQueryForm())
                {
                    form.SearchQuery = "cafe";
                    form.Show();
                    List<string> messages = CatchMessages(() => ((Button)form.AcceptButton).PerformClick());

                    Assert.Equal(new[] { dalraRa.BAAddBusinessListings.res.localization.IDS_ONLINE_SEARCH_NEEDS_SIGN_IN }, messages);
                }
            }
        }

        [Fact]
        public void TwoSearchesWithTheSameWordsEachMakeTheirLayer()
        {
            string folder = NewFolder();
            IApplication app = NewApplication(folder);
            CreateShops(folder);
            string customData = Utilities.GetActiveProject(app).CustomDataFolder.Path;
            var layers = new List<string>();
            for (int i = 0; i < 2; i++)
            {
                // Each round makes its own Search and result, and disposes them before the next
                // round starts.
                using (Search search = SearchFactory.CreateSearch())
                using (SearchResult result = SearchComponent.Find(search, "cafe", new SearchOptions { Limit = 100, Locations = dalraRa.GpFunctions.LocationFilter.WholeCountry }))
                {
                    // The name the results form proposes: the words, free of the folder's layer files.
                    string name = Path.GetFileName(IOUtilities.GetFreeFilenameNoExtension(customData, "cafe", new[] { ".lyr" }, " "));
                    layers.Add(SearchComponent.AddLayer(result, name, new Set<int>(), new Set<int>()).Name);
                }
            }
            Assert.Equal(new[] { "cafe", "cafe 1" }, layers);
        }

        [Fact]
        public void TheProgramStartsTheServerThatTheWebSearchReachesAndAnswersFromItsTable()
        {
            // Clears the web search address and sets the online one by hand, then starts the
            // program's own server on the given port.
            string folder = NewFolder();
            string urlName = dalraRa.BAAddBusinessListings.BingService.BingSearchService.ServiceUrlPropertyName;
            string onlineName = dalraRa.Common.GEClient.ArcGISOnline.GEDomainPropertyName;
            // No address set for the web search; the online listings' address is set by hand.
            BARegistryUtilities.SetGlobalProperty(urlName, null);
            BARegistryUtilities.SetGlobalProperty(onlineName, "http://127.0.0.1:18477/GeoEnrichment");
            using (OnlineServices.OnlineServer server = Host.HostSession.StartOnlineServices(18476))
            {
                // The server must fill in the cleared web search address from its BaseUrl and
                // PATH, and leave the online address as it was set.
                Assert.Equal(server.BaseUrl + OnlineServices.WebSearchService.PATH, BARegistryUtilities.GetGlobalProperty(urlName));
                Assert.Equal("http://127.0.0.1:18477/GeoEnrichment", BARegistryUtilities.GetGlobalProperty(onlineName));
                // The table is assigned and written after the server starts; the test expects the
                // search that follows to read these two rows.
                server.BusinessesFile = Path.Combine(folder, "listings.csv");
                File.WriteAllLines(server.BusinessesFile, new[] { "ID,NAME,CATEGORY,ADDRESS,CITY,STATE,ZIP,PHONE,LONGITUDE,LATITUDE,COUNTRY",
                    "1,Blue Cafe,Cafe,101 Orange St,Elmstead,CA,90999,555-0101,-117.18,34.05,United States", "2,Harbor Cafe,Cafe,,Venice,CA,90291,555-0102,-118.47,33.99," });
                // The map view, centred on the Blue Cafe, is the query's place.
                IEnvelope view = new EnvelopeClass();
                // The view's centre is ((-118.6 + -115.76) / 2, (33.9 + 34.2) / 2) = (-117.18,
                // 34.05), Blue Cafe's own point, so its distance is expected near 0.
                view.PutCoords(-118.6, 33.9, -115.76, 34.2);
                var query = new dalraRa.BAAddBusinessListings.BingService.BingSearchQuery { Query = "cafe", Boundary = view };
                // The query and its boundary are passed straight to the search service, with null
                // as the second argument.
                VESearchResults found = new dalraRa.BAAddBusinessListings.BingService.BingSearchService().Search(query, null);

                Assert.Equal(new[] { "Blue Cafe", "Harbor Cafe" }, new[] { found[0].Name, found[1].Name });
                Assert.InRange(found[0].Distance, 0, 0.01);
                Assert.InRange(found[1].Distance, 115, 125);
                Assert.Equal(new[] { "United States", "" }, new[] { found[0].Address.CountryRegion, found[1].Address.CountryRegion });
                // The row with a full address and country is expected to come back with Good and
                // High, while Harbor Cafe, which lacks address and country, comes back with
                // UpHierarchy and Medium.
                Assert.Equal(new[] { "Good", "UpHierarchy" }, new[] { found[0].LocationData.MatchCodes.get_Element(0), found[1].LocationData.MatchCodes.get_Element(0) });
                Assert.Equal(new[] { "High", "Medium" }, new[] { found[0].LocationData.Confidence, found[1].LocationData.Confidence });
            }
        }
        #endregion
    }
}
