/*
 * Drives the modeling, find similar, market ranking and data pack components the way a user would,
 * then checks what they produce. Each test builds point shapefile layers in its own temporary
 * folder and adds them to the focus map of a new AppRef. It then creates a component, calls Init
 * with a wizard parameter set, steps a BAManagedWizardImpl through the pages by setting control
 * values, and calls Execute with the results the wizard filled. Finally it opens the output
 * feature class from the active project's folder. The constructor points the RepositoryFolder
 * global property into the temporary folder. Dispose removes the registered dataset keys and that
 * folder, then restores the user's registry settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Microsoft.Win32;

using BACommonInterfacesLib;
using BADatasetsManagerLib;
using dalraRa.Analysis;
using dalraRa.BAInterfaces;
using dalraRa.Batching;
using dalraRa.Common;
using dalraRa.LoadData;
using dalraRa.Modeling;
using dalraRa.TradeArea;
using Xunit;
using static dalraRa.Tests.TestData;

namespace dalraRa.Tests
{
    /// <summary>
    /// The modeling, find similar, market ranking and data pack jobs of the Tools, Business and
    /// Data menus, behind the licence check: each component is created and initialised as its
    /// command does, its pages gone through with a user's values, and executed. The layers and the
    /// data pack are made here, in a temporary repository.
    /// </summary>
    [Collection("Repository")]
    public class ToolsCommandsTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this snapshot is taken before
        /// RepositoryFolder is changed, and Dispose can put the old value back.
        /// </summary>
        private readonly TestData.UserSettings m_settings = new TestData.UserSettings();
        private readonly string m_folder;
        private readonly AppRef m_app;
        private readonly IMap m_map;
        /// <summary>
        /// Holds the names of dataset keys a test may register under the local machine's datasets
        /// key. A name is added before the import runs, so cleanup happens even when a test fails
        /// midway.
        /// </summary>
        private readonly List<string> m_datasetKeys = new List<string>();

        public ToolsCommandsTests()
        {
            // The "N" format gives 32 hex digits with no hyphens. Each test instance gets its own
            // folder for its shapefiles and its repository.
            m_folder = Path.Combine(Path.GetTempPath(), "tooltest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_folder);
            // Set before the AppRef exists, so the project's repository is created inside the test
            // folder; the data pack test checks that its data lands under it.
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(m_folder, "Repository"));
            m_app = new AppRef();
            m_map = ((IMxDocument)m_app.Document).FocusMap;
        }

        public void Dispose()
        {
            // Passing false means a key that was never created, for example after a refused pack,
            // is skipped instead of throwing.
            foreach (string key in m_datasetKeys)
                Registry.LocalMachine.DeleteSubKeyTree(BARegistryUtilities.BA_KEY_PATH + "\\" + BARegistryUtilities.BA_DATASETS_KEY_NAME + "\\" + key, false);
            DSManagerFactoryClass.Refresh();
            // A folder still held open must not stop the cleanup, so the error is swallowed and
            // the settings are still restored below.
            try { Directory.Delete(m_folder, true); } catch { }
            // Runs last so the registry under HKEY_CURRENT_USER matches the snapshot once
            // everything above has run.
            m_settings.Dispose();
        }

        [Fact]
        public void SavedHuffModelIsListedAndUsedByTheHuffTradeAreas()
        {
            // Two stores 10000 m apart on the x axis, with SIZE 1 and 4.
            m_map.AddLayer(MakePoints("stores", new double[] { 0, 0, 10000, 0 }, new[] { "SIZE" }, new double[,] { { 1 }, { 4 } }));

            // The model: attraction SIZE with exponent 1, distance exponent -2, saved as "Size model".
            ModelingMainComponent modeling;
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            using (var wizard = ModelingWizardOnNamePage(out modeling, wizardParams, results))
            {
                SetText(wizard, "tbName", "Size model");
                // The second argument names the page in the failure message, so a refusal shows
                // which step stopped.
                Assert.True(wizard.Finish(), "name");
            }
            // Execute runs after the wizard is disposed; it only needs the two property sets the
            // wizard filled.
            modeling.Execute(results, wizardParams);

            // The Huff trade areas offer the model and, once it is chosen, take its parameters.
            var huff = new EqualProbabilityContoursComponent();
            wizardParams = new PropertySetClass();
            results = new PropertySetClass();
            huff.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(huff, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                Assert.True(wizard.Next(), "stores");
                // The selector has no name to look it up by, so the page's whole control tree is
                // searched and exactly one is expected.
                GPHMParametersSelectorCtrl selector = Descendants(CurrentPage(wizard)).OfType<GPHMParametersSelectorCtrl>().Single();
                Assert.Equal(new[] { "Size model" }, selector.HuffModels);
                selector.UseParametersFromCalibratedHM = true;
                selector.SelectedHuffModel = "Size model";
                Assert.True(wizard.Next(), "variables");
                Assert.True(wizard.Finish(), "name");
            }
            huff.Execute(results, wizardParams);

            IBAProject project = Utilities.GetActiveProject(m_app);
            IFeatureClass areas = ItemClass(project.TradeAreasFolder, (string)results.GetProperty("ItemName"));
            // Equal probability where SIZE / d^2 is equal: x = 3333 m from store 1.
            Assert.Equal("1", StoreOfPoint(areas, 3000, 0));
            // Trace for SIZE / d²: at x = 3000, store 1 gives 1/9.0e6 ≈ 1.11e-7 and store 2 gives
            // 4/4.9e7 ≈ 0.82e-7, so store 1 wins. At x = 3700, store 1 gives 1/1.369e7 ≈ 7.3e-8
            // and store 2 gives 4/3.969e7 ≈ 1.01e-7, so store 2 wins. Both points lie away from
            // the 3333 m boundary, so StoreOfPoint finds a single area.
            Assert.Equal("2", StoreOfPoint(areas, 3700, 0));
        }

        [Fact]
        public void FindSimilarRanksTheFeaturesByTheirStandardizedDifference()
        {
            // Feature 1 is the reference. By raw differences 3 would come first; standardized by
            // the fields' spread (SALES varies much more than SIZE) the order is 2, 3, 6, 4, 5.
            m_map.AddLayer(MakePoints("shops", new double[] { 0, 0, 1, 0, 2, 0, 3, 0, 4, 0, 5, 0 }, new[] { "SALES", "SIZE" },
                new double[,] { { 100, 10 }, { 130, 10 }, { 100, 14 }, { 400, 12 }, { 100, 30 }, { 180, 11 } }));

            var component = new FindSimilarComponent { FromWizard = false };
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                ComboBox reference = (ComboBox)FindControl(wizard, "cmbReference");
                // Reference entries start with the feature's OID, then " - " and the STORE_ID. The
                // smallest OID belongs to the first feature created, which has STORE_ID 1.
                reference.SelectedIndex = reference.FindString(FirstOid("shops") + " - 1");
                CheckedListBox fields = (CheckedListBox)FindControl(wizard, "lstFields");
                fields.SetItemChecked(fields.Items.IndexOf("SALES"), true);
                fields.SetItemChecked(fields.Items.IndexOf("SIZE"), true);
                Assert.True(wizard.Next(), "layer");
                Assert.True(wizard.Finish(), "name");
            }
            component.Execute(results, wizardParams);

            IFeatureClass output = ItemClass(Utilities.GetActiveProject(m_app).AnalysesFolder, (string)results.GetProperty("ItemName"));
            // Five ids come back for six features, so the reference feature itself gets no rank.
            // With raw differences, feature 3 (SIZE off by 4) would beat feature 2 (SALES off by
            // 30).
            Assert.Equal(new[] { "2", "3", "6", "4", "5" }, IdsByRank(output));
            // The ranks are exactly 1 to 5, with no ties and no gaps.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Features(output).Select(f => Convert.ToInt32(f.get_Value(output.FindField("RANK")))).OrderBy(r => r));
            // The new layer is on the map.
            Assert.Contains(MapLayerNames(), name => name == (string)results.GetProperty("ItemName"));
        }

        [Fact]
        public void MarketRankingRanksTheLargestValueFirstAndEqualValuesAlike()
        {
            // POP is 5, 20, 20, 1, 8 for STORE_IDs 1 to 5.
            m_map.AddLayer(MakePoints("markets", new double[] { 0, 0, 1, 0, 2, 0, 3, 0, 4, 0 }, new[] { "POP" },
                new double[,] { { 5 }, { 20 }, { 20 }, { 1 }, { 8 } }));

            var component = new MarketRankingComponent { FromWizard = false };
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                ComboBox field = (ComboBox)FindControl(wizard, "cmbField");
                field.SelectedIndex = field.FindStringExact("POP");
                Assert.True(wizard.Next(), "layer");
                Assert.True(wizard.Finish(), "name");
            }
            component.Execute(results, wizardParams);

            IFeatureClass output = ItemClass(Utilities.GetActiveProject(m_app).AnalysesFolder, (string)results.GetProperty("ItemName"));
            Dictionary<string, int> ranks = Features(output).ToDictionary(f => Convert.ToString(f.get_Value(output.FindField("STORE_ID"))),
                f => Convert.ToInt32(f.get_Value(output.FindField("RANK"))));
            // Tied values share a rank and the next rank skips. Both 20s get 1, 8 gets 3 (not 2),
            // 5 gets 4 and 1 gets 5.
            Assert.Equal(new Dictionary<string, int> { { "2", 1 }, { "3", 1 }, { "5", 3 }, { "1", 4 }, { "4", 5 } }, ranks);
        }

        [Fact]
        public void EqualRankingValuesKeepTheLayersOrder()
        {
            // 20 points at x = 0..19. The y entries stay at their default of 0, and every POP is
            // 7.
            double[] xy = new double[40];
            double[,] values = new double[20, 1];
            for (int i = 0; i < 20; i++)
            {
                xy[2 * i] = i;
                values[i, 0] = 7;
            }
            IFeatureLayer towns = MakePoints("towns", xy, new[] { "POP" }, values);

            var component = new MarketRankingComponent { FromWizard = false };
            component.Init(m_app, new PropertySetClass());
            IPropertySet results = new PropertySetClass();
            // The wizard is skipped: Execute gets the layer, the field list and the item name
            // straight in results. The layer is never added to the map.
            results.SetProperty("RankingLayer", towns);
            results.SetProperty("RankingFields", new[] { "POP" });
            results.SetProperty("ItemName", "Towns");
            component.Execute(results, new PropertySetClass());

            IFeatureClass output = ItemClass(Utilities.GetActiveProject(m_app).AnalysesFolder, "Towns");
            // Features returns rows in cursor order and Assert.Equal compares them in order. With
            // every value equal, the output must list STORE_IDs 1 to 20 as the layer had them.
            Assert.Equal(Enumerable.Range(1, 20).Select(i => i.ToString()), Features(output).Select(f => Convert.ToString(f.get_Value(output.FindField("STORE_ID")))));
        }

        /// <summary>
        /// An analysis and a model end on the name page of their own folder: it proposes a name no
        /// item there has and asks before an item of that folder is replaced.
        /// </summary>
        [Fact]
        public void NamePageProposesAFreeNameInTheItemsFolderAndAsksBeforeReplacing()
        {
            m_map.AddLayer(MakePoints("markets", new double[] { 0, 0, 1, 0 }, new[] { "POP" }, new double[,] { { 5 }, { 20 } }));
            IBAProject project = Utilities.GetActiveProject(m_app);
            // Items with the default names already exist in both folders. The proposals must
            // therefore move on to "Market Ranking 1" and "Huff Model 1".
            project.AnalysesFolder.CreateItem("Market Ranking", "");
            project.ModelsParametersFolder.CreateItem("Huff Model", "");

            var ranking = new MarketRankingComponent { FromWizard = false };
            ranking.Init(m_app, new PropertySetClass());
            using (var wizard = new BAManagedWizardImpl(ranking, m_app, new PropertySetClass(), new PropertySetClass()))
            {
                Assert.True(wizard.Start());
                ComboBox field = (ComboBox)FindControl(wizard, "cmbField");
                field.SelectedIndex = field.FindStringExact("POP");
                Assert.True(wizard.Next(), "layer");
                Assert.Equal("Market Ranking 1", FindControl(wizard, "tbName").Text);
                SetText(wizard, "tbName", "Market Ranking");
                // Starts as true so the assertion below proves that Finish itself returned false.
                bool finished = true;
                // The confirmation box is closed without a reply, and Finish must take that as no
                // replacement.
                List<string> messages = CatchMessages(() => finished = wizard.Finish());
                Assert.False(finished);
                Assert.Equal(new[] { "An item named \"Market Ranking\" already exists. Do you want to replace it?" }, messages);
            }

            ModelingMainComponent modeling;
            using (var wizard = ModelingWizardOnNamePage(out modeling, new PropertySetClass(), new PropertySetClass()))
            {
                Assert.Equal("Huff Model 1", FindControl(wizard, "tbName").Text);
            }
        }

        /// <summary>A model deferred as a task is saved when the task runs; the model offers no report.</summary>
        [Fact]
        public void ModelDeferredAsATaskIsSavedWhenTheTaskRuns()
        {
            m_map.AddLayer(MakePoints("stores", new double[] { 0, 0, 10000, 0 }, new[] { "SIZE" }, new double[,] { { 1 }, { 4 } }));

            ModelingMainComponent modeling;
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            using (var wizard = ModelingWizardOnNamePage(out modeling, wizardParams, results))
            {
                SetText(wizard, "tbName", "Size model");
                ((CheckBox)FindControl(wizard, "chkDefer")).Checked = true;
                SetText(wizard, "txtTaskName", "Model task");
                ((CheckBox)FindControl(wizard, "chbCreateReport")).Checked = true;
                Assert.True(wizard.Finish(), "name");
            }
            // GetPropertyOrNull may give null, so a check against true covers both the unset and
            // the false case.
            Assert.NotEqual(true, WizardUtilities.GetPropertyOrNull(results, "CreateReports"));
            modeling.Execute(results, wizardParams);
            IBAProject project = Utilities.GetActiveProject(m_app);
            // Deferred, so nothing is saved until the task runs.
            Assert.False(project.ModelsParametersFolder.ItemExists("Size model", ""));

            var batch = new BABatchToolComponent();
            batch.Init(m_app, new PropertySetClass());
            IPropertySet batchResults = new PropertySetClass();
            // The batch tool is given just the task's name to run.
            batchResults.SetProperty(BABatchToolComponent.TASKS, new[] { "Model task" });
            batch.Execute(batchResults, new PropertySetClass());

            HuffModelVariables saved = HuffModelUtilities.GetHuffModelVariables("Size model");
            // These are the values ModelingWizardOnNamePage set, read back from the saved model.
            Assert.Equal(-2, saved.Distance.Exponent);
            Assert.Equal("SIZE", saved.Attractions.Single().Name);
        }

        [Fact]
        public void ImportedDataPackIsUnpackedAndItsDatasetsListed()
        {
            string pack = Path.Combine(m_folder, "addon.zip");
            using (ZipArchive archive = ZipFile.Open(pack, ZipArchiveMode.Create))
            {
                // Each top-level folder of the archive is expected to become a dataset of that
                // name; the second one also has a nested subfolder.
                AddEntry(archive, "RetailPack1/retail.csv", "ID,SALES\n1,100\n");
                AddEntry(archive, "TrafficPack1/counts/points.csv", "ID,COUNT\n1,5\n");
            }
            // Recorded before the import so Dispose removes the keys even if an assertion fails.
            m_datasetKeys.AddRange(new[] { "RetailPack1", "TrafficPack1" });

            var component = new ImportDataPackComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                SetText(wizard, "txtFile", pack);
                Assert.True(wizard.Finish(), "file");
            }
            component.Execute(results, wizardParams);

            IDSDataset retail = DatasetUtilities.GetDataset("RetailPack1");
            IDSDataset traffic = DatasetUtilities.GetDataset("TrafficPack1");
            Assert.NotNull(retail);
            Assert.NotNull(traffic);
            // The file's content comes through unchanged, and the nested folder path is kept
            // below.
            Assert.Equal("ID,SALES\n1,100\n", File.ReadAllText(Path.Combine(retail.PresetDataDir, "retail.csv")));
            Assert.True(File.Exists(Path.Combine(traffic.PresetDataDir, "counts", "points.csv")));
            // The first argument is the expected prefix: the data must lie in the repository's
            // data folder.
            Assert.StartsWith(Path.Combine(m_folder, "Repository", ImportDataPackComponent.DATA_FOLDER_NAME), retail.PresetDataDir);
        }

        [Fact]
        public void AFileThatIsNoZipIsRefusedAndNothingRegistered()
        {
            string pack = Path.Combine(m_folder, "NotAPack.zip");
            // A CSV written under a .zip name, so only its content can reveal that it is no
            // archive.
            File.WriteAllText(pack, "ID,SALES\n1,100\n");
            // Listed for cleanup in case a dataset gets registered under the file's base name.
            m_datasetKeys.Add("NotAPack");

            var component = new ImportDataPackComponent();
            IPropertySet results = new PropertySetClass();
            results.SetProperty(ImportDataPackPage.DATA_PACK_PATH, pack);
            // No Init and no wizard here; Execute reads the pack path straight from results.
            BAException refused = Assert.Throws<BAException>(() => component.Execute(results, new PropertySetClass()));

            Assert.Contains("not a data pack", refused.Message);
            Assert.Null(DatasetUtilities.GetDataset("NotAPack"));
        }

        [Fact]
        public void PagesRefuseNoFieldNoFileAndAnEmptyName()
        {
            // Two markets give the pages a layer and a numeric field to offer.
            m_map.AddLayer(MakePoints("markets", new double[] { 0, 0, 1, 0 }, new[] { "POP" }, new double[,] { { 5 }, { 20 } }));

            // Market ranking: no field chosen.
            var ranking = new MarketRankingComponent();
            ranking.Init(m_app, new PropertySetClass());
            using (var wizard = new BAManagedWizardImpl(ranking, m_app, new PropertySetClass(), new PropertySetClass()))
            {
                Assert.True(wizard.Start());
                // Straight after Start no field is chosen, so Next must stay on the page and show
                // the message.
                AssertNextRefused(wizard, "Choose the field to rank the features by.");
            }

            // Find similar: a reference but no field to compare.
            var similar = new FindSimilarComponent();
            similar.Init(m_app, new PropertySetClass());
            using (var wizard = new BAManagedWizardImpl(similar, m_app, new PropertySetClass(), new PropertySetClass()))
            {
                Assert.True(wizard.Start());
                ((ComboBox)FindControl(wizard, "cmbReference")).SelectedIndex = 0;
                AssertNextRefused(wizard, "Choose at least one field to compare.");
                CheckedListBox fields = (CheckedListBox)FindControl(wizard, "lstFields");
                fields.SetItemChecked(0, true);
                // Ticking a field clears the message at once, before Next is called.
                Assert.Equal("", FindControl(wizard, "lblMessage").Text);
                Assert.True(wizard.Next());

                // The name page: an empty name.
                SetText(wizard, "tbName", "");
                Assert.False(wizard.Finish());
                // After an empty name, Finish fails and the wizard stays on the name page.
                Assert.IsType<TANamePage>(wizard.CurrentPage);
            }

            // Data pack: no file, then a file that isn't there.
            var import = new ImportDataPackComponent();
            import.Init(m_app, new PropertySetClass());
            using (var wizard = new BAManagedWizardImpl(import, m_app, new PropertySetClass(), new PropertySetClass()))
            {
                Assert.True(wizard.Start());
                // The message shows as soon as the page opens, before any Finish.
                Assert.Equal("Choose the data pack to import.", FindControl(wizard, "lblMessage").Text);
                Assert.False(wizard.Finish());
                SetText(wizard, "txtFile", Path.Combine(m_folder, "missing.zip"));
                // Changing the text re-checks the path and swaps the message.
                Assert.Equal("The file is not found.", FindControl(wizard, "lblMessage").Text);
                Assert.False(wizard.Finish());
            }
        }

        #region Helpers

        /// <summary>The variables of a model: attraction SIZE with exponent 1, distance exponent -2.</summary>
        /// <summary>
        /// The modeling component's wizard with the model SIZE (exponent 1, distance exponent -2), past the stores and
        /// variables pages: on its name page.
        /// </summary>
        private BAManagedWizardImpl ModelingWizardOnNamePage(out ModelingMainComponent modeling, IPropertySet wizardParams, IPropertySet results)
        {
            HuffModelVariables variables = new HuffModelVariables();
            variables.Distance.Exponent = -2;
            variables.Attractions.Add(new HuffModelVariables.AttractionVariable { Name = "SIZE", Exponent = 1 });
            // The key is the variables page's full type name plus ".HMVariablesAsText". With the
            // variables given as text there, the variables page's Next is expected to pass.
            wizardParams.SetProperty(typeof(PredictorVariablesPage).FullName + ".HMVariablesAsText", variables.GetAsText());
            modeling = new ModelingMainComponent();
            modeling.Init(m_app, wizardParams);
            // The wizard is returned undisposed; callers own it and wrap it in using.
            var wizard = new BAManagedWizardImpl(modeling, m_app, wizardParams, results);
            Assert.True(wizard.Start());
            Assert.True(wizard.Next(), "stores");
            // Start shows the stores page, and two Next calls pass it and the variables page.
            Assert.True(wizard.Next(), "variables");
            return wizard;
        }

        private static void AddEntry(ZipArchive archive, string name, string text)
        {
            // Disposing the writer flushes and closes the entry's stream before the archive is
            // disposed.
            using (StreamWriter writer = new StreamWriter(archive.CreateEntry(name).Open()))
                writer.Write(text);
        }

        /// <summary>The STORE_ID of the output's features, by their RANK.</summary>
        private static string[] IdsByRank(IFeatureClass output)
        {
            // OrderBy is stable, so features with equal RANK keep their cursor order.
            return Features(output).OrderBy(f => Convert.ToInt32(f.get_Value(output.FindField("RANK"))))
                .Select(f => Convert.ToString(f.get_Value(output.FindField("STORE_ID")))).ToArray();
        }

        private int FirstOid(string layerName)
        {
            for (int i = 0; i < m_map.LayerCount; i++)
                if (m_map.get_Layer(i).Name == layerName)
                    return Features(((IFeatureLayer)m_map.get_Layer(i)).FeatureClass).Min(f => f.OID);
            // No layer of that name is on the map.
            throw new ArgumentException(layerName);
        }

        private List<string> MapLayerNames()
        {
            List<string> names = new List<string>();
            for (int i = 0; i < m_map.LayerCount; i++)
            {
                names.Add(m_map.get_Layer(i).Name);
                // Only one level of group layers is read; layers in nested groups are not listed.
                ICompositeLayer group = m_map.get_Layer(i) as ICompositeLayer;
                for (int j = 0; group != null && j < group.Count; j++)
                    names.Add(group.get_Layer(j).Name);
            }
            return names;
        }

        private static IFeatureClass ItemClass(IBAFolder folder, string itemName)
        {
            // GetItem is called with "" as its second argument throughout. The cast fails if the
            // item is not a multi-layer item.
            IBAMultiLayerItem item = (IBAMultiLayerItem)folder.GetItem(itemName, "");
            Assert.NotNull(item);
            // The cast uses as, so a path that opens no feature class gives null and fails the
            // assertion below.
            IFeatureClass featureClass = DBUtilities.OpenDataset(DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(item.MainLayerPath)) as IFeatureClass;
            Assert.NotNull(featureClass);
            return featureClass;
        }

        private static string StoreOfPoint(IFeatureClass areas, double x, double y)
        {
            IPoint point = new PointClass();
            point.PutCoords(x, y);
            // Single throws if zero or several areas contain the point, so test points must lie
            // clear of area boundaries.
            return Features(areas).Where(a => ((IRelationalOperator)a.Shape).Contains(point))
                .Select(a => Convert.ToString(a.get_Value(areas.FindField("STORE_ID")))).Single();
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            // Depth first: each child comes before its own descendants.
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        /// <summary>
        /// A point shapefile layer (projected, meters) with STORE_ID numbered from 1 and the given
        /// numeric fields, one row of values per point.
        /// </summary>
        private IFeatureLayer MakePoints(string name, double[] xy, string[] valueFields, double[,] values)
        {
            // STORE_ID is the text field of ShapefileFields, 20 characters long.
            IFieldsEdit fields = ShapefileFields(esriGeometryType.esriGeometryPoint, "STORE_ID");
            foreach (string valueField in valueFields)
            {
                IFieldEdit field = new FieldClass();
                field.Name_2 = valueField;
                field.Type_2 = esriFieldType.esriFieldTypeDouble;
                fields.AddField(field);
            }
            // The shapefile is written into the test folder, which Dispose deletes.
            IFeatureWorkspace workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(m_folder, 0);
            IFeatureClass featureClass = workspace.CreateFeatureClass(name, (IFields)fields, null, null, esriFeatureType.esriFTSimple, "Shape", "");
            // xy holds x, y pairs. The condition takes whole pairs only, so a trailing odd value
            // is ignored. values needs one row per pair.
            for (int i = 0; 2 * i + 1 < xy.Length; i++)
            {
                IPoint point = new PointClass();
                point.PutCoords(xy[2 * i], xy[2 * i + 1]);
                IFeature feature = featureClass.CreateFeature();
                feature.Shape = point;
                // The first point gets "1", then "2", and so on.
                feature.set_Value(featureClass.FindField("STORE_ID"), (i + 1).ToString());
                for (int f = 0; f < valueFields.Length; f++)
                    feature.set_Value(featureClass.FindField(valueFields[f]), values[i, f]);
                feature.Store();
            }
            // The layer is returned without being added to the map; callers add it where a wizard
            // must find it.
            IFeatureLayer layer = new FeatureLayerClass();
            layer.FeatureClass = featureClass;
            ((ILayer)layer).Name = name;
            return layer;
        }

        #endregion
    }
}
