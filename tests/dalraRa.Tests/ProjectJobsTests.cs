/*
 * Runs the project jobs of the extension's window (batch tasks, preferences and study area setup)
 * inside a started host session, against a repository and shapefiles that each test makes in its
 * own temp folder. Every job follows the same order: Init on the component, a managed wizard
 * walked with Start, Next and Finish while page messages are checked, the wizard disposed, and
 * then Execute with the filled property sets. Tests then read the outcome back from the project
 * folders, the map, the global properties, the main menu or the extension's analysis extent. The
 * preference test restarts the session, so m_session is replaced there and Dispose closes
 * whichever session is current.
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
using dalraRa.BAPreferences;
using dalraRa.Batching;
using dalraRa.Common;
using dalraRa.TradeArea;
using Xunit;
using static dalraRa.Tests.TestData;

namespace dalraRa.Tests
{
    /// <summary>
    /// The extension window's project jobs in the started program, behind the licence check: batch tasks,
    /// preferences and study area setup, each component through its pages and Execute. The stores
    /// and polygons are made here, in a temporary project repository.
    /// </summary>
    [Collection("Repository")]
    public class ProjectJobsTests : IDisposable
    {
        /// <summary>
        /// Made first and disposed last, after the session is closed and the folder is removed.
        /// </summary>
        private readonly TestData.UserSettings m_settings = new TestData.UserSettings();
        private readonly string m_folder;
        /// <summary>
        /// Not readonly because the preference test closes this session and starts another in its
        /// place.
        /// </summary>
        private Host.HostSession m_session;
        private readonly AppRef m_app;
        private readonly IMap m_map;

        public ProjectJobsTests()
        {
            m_folder = Path.Combine(Path.GetTempPath(), "pjtest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_folder);
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(m_folder, "Repository"));
            // The repository property is set before the session starts, and the map is taken from
            // the started session's document.
            m_session = Host.HostSession.Start();
            m_app = m_session.Application;
            m_map = ((IMxDocument)m_app.Document).FocusMap;
        }

        public void Dispose()
        {
            // The session is closed before the folder is deleted.
            m_session.Close();
            try { Directory.Delete(m_folder, true); } catch { }
            m_settings.Dispose();
        }

        [Fact]
        public void SimpleRingsSavedAsATaskAreListedAndRunMakeTheWizardsRings()
        {
            // Two stores 20000 m apart, so the rings of one store never overlap the rings of the
            // other.
            m_map.AddLayer(MakeLayer("stores", esriGeometryType.esriGeometryPoint, Point(0, 0), Point(20000, 0)));
            // The same ring job is run twice: once right away and once saved as a task.
            string direct = RunSimpleRings(null);
            string deferred = RunSimpleRings("Rings task");
            IBAProject project = Utilities.GetActiveProject(m_app);
            // Saved as a task: the trade area has no rings yet.
            Assert.Null(ItemClass(project.TradeAreasFolder, deferred));

            // The Batch tab of the extension's window lists the task.
            var tabs = (TabControl)new dalraRa.BAExtension.BAWindow().Controls.Find("tabControl1", true).Single();
            var tab = tabs.TabPages.OfType<BABatchToolPage>().Single();
            tabs.SelectedTab = tab;
            Assert.Same(tab, tabs.SelectedTab);
            // The list is refreshed after the tab is selected, since the task was saved after the
            // window was built.
            tab.RefreshList();
            Assert.Equal(new[] { "Rings task" }, tab.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(i => i.Text));

            var batch = new BABatchToolComponent();
            IPropertySet wizardParams = new PropertySetClass(), results = new PropertySetClass();
            batch.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(batch, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                CheckedListBox tasks = (CheckedListBox)Find(wizard, "lstTasks");
                // Nothing checked: the page says so and goes no further.
                Assert.False(wizard.Finish());
                Assert.Equal(BABatchTasksPage.MSG_NO_TASK, Find(wizard, "lblMessage").Text);
                tasks.SetItemChecked(tasks.Items.IndexOf("Rings task"), true);
                Assert.True(wizard.Finish());
            }
            batch.Execute(results, wizardParams);

            // Each ring is described as "AREA_ID:area rounded to whole units" and the list is
            // sorted, so the comparison depends neither on feature order nor on tiny
            // floating-point differences.
            Func<string, string[]> rings = name => Features(ItemClass(project.TradeAreasFolder, name))
                .Select(f => f.get_Value(f.Fields.FindField("AREA_ID")) + ":" + Math.Round(((IArea)f.Shape).Area)).OrderBy(s => s).ToArray();
            // Two stores times two radii gives four rings.
            Assert.Equal(4, rings(deferred).Length);
            // The task's rings must match, ring by ring, those of the job run directly.
            Assert.Equal(rings(direct), rings(deferred));
            Assert.NotNull(Utilities.FindLayerInMapByName(deferred, m_map));
            // The task's report tool made the report on the rings, named after the task.
            string report = Path.Combine(project.ReportsFolder.Path, "Rings task", dalraRa.Reports.TAReportsComponent.REPORT_FILE_NAME);
            // Lines: one title, one header and one for each of the 4 rings.
            Assert.Equal(6, File.ReadAllLines(report).Length); // title, header and the 4 rings
        }

        [Fact]
        public void APreferenceChangedOnThePageIsWhatItsReaderReads()
        {
            // The current values are kept so that the finally block can restore them; a null means
            // the property was never set, and the fallback values are written instead.
            object scenarios = BARegistryUtilities.GetGlobalProperty("EnableScenarios");
            object country = BARegistryUtilities.GetGlobalProperty("DefaultGeoenrichmentCountry");
            try
            {
                var component = new BAPreferencesComponent();
                IPropertySet wizardParams = new PropertySetClass(), results = new PropertySetClass();
                component.Init(m_app, wizardParams);
                using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
                {
                    Assert.True(wizard.Start());
                    ((CheckBox)Find(wizard, "chkEnableScenarios")).Checked = true;
                    Find(wizard, "txtDefaultGeoenrichmentCountry").Text = "USA";
                    // "USA" is refused by the page with MSG_COUNTRY, and "CA" is then accepted.
                    Assert.False(wizard.Finish());
                    Assert.Equal(BAPreferencesPage.MSG_COUNTRY, Find(wizard, "lblMessage").Text);
                    Find(wizard, "txtDefaultGeoenrichmentCountry").Text = "CA";
                    Assert.True(wizard.Finish());
                }
                component.Execute(results, wizardParams);

                Assert.Equal("CA", GlobalProperties.DefaultGeoenrichmentCountry);
                // The main menu, made anew at the next start, now offers the scenario player.
                Assert.True(GlobalProperties.EnableScenarios);
                // The menu is read only after a restart because it is built at start; the new
                // session becomes m_session, so Dispose closes it.
                m_session.Close();
                m_session = Host.HostSession.Start();
                CommandBar menu = (CommandBar)m_session.CommandBars.Find("dalraRa.BAExtension.BABusinessMenu");
                Assert.Contains(menu.Items, i => i.Command is dalraRa.BAExtension.ScenarioPlayer.ShowPlayerCommand);
            }
            finally
            {
                BARegistryUtilities.SetGlobalProperty("EnableScenarios", scenarios ?? "False");
                BARegistryUtilities.SetGlobalProperty("DefaultGeoenrichmentCountry", country ?? "US");
            }
        }

        [Fact]
        public void AStudyAreaSavedFromASelectedPolygonBecomesTheAnalysisExtent()
        {
            // Two squares: 1000 on a side at the origin and 2000 on a side from x 5000 to 7000.
            IFeatureLayer districts = MakeLayer("districts", esriGeometryType.esriGeometryPolygon, Square(0, 0, 1000), Square(5000, 0, 2000));
            m_map.AddLayer(districts);
            IBAProject project = Utilities.GetActiveProject(m_app);
            // A study area named "Downtown" is made first, so the name page must refuse it.
            project.StudyAreasFolder.CreateItem("Downtown", "");
            // The main menu's first item is Study Area Setup, behind the licence check.
            CommandItem first = ((CommandBar)m_session.CommandBars.Find("dalraRa.BAExtension.BABusinessMenu")).Items.First();
            Assert.IsType<dalraRa.BAExtension.BAStudyAreaSetupCommand>(first.Command);
            // The command exists but is disabled, as the licence check is not passed.
            Assert.False(first.Command.Enabled);

            var component = new dalraRa.BAExtension.StudyAreaSetupComponent();
            IPropertySet wizardParams = new PropertySetClass(), results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                ((RadioButton)Find(wizard, "optSelected")).Checked = true;
                // With "selected" as the source but nothing selected, Next is refused with
                // MSG_NO_SELECTION.
                Assert.False(wizard.Next());
                Assert.Equal(dalraRa.BAExtension.StudyAreaSourcePage.MSG_NO_SELECTION, Find(wizard, "lblMessage").Text);
                ((IFeatureSelection)districts).Add(districts.FeatureClass.GetFeature(1));
                Assert.True(wizard.Next());
                // A name in use: the page says so and goes no further.
                Control name = Find(wizard, "tbName");
                name.Text = "Downtown";
                // The name page's error provider is a private field of BaseNamePage, read through
                // reflection from the text box's parent page.
                ErrorProvider errors = (ErrorProvider)typeof(dalraRa.CommonPages.BaseNamePage).GetField("errorProvider",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(name.Parent);
                Assert.Equal(dalraRa.BAExtension.StudyAreaNamePage.MSG_NAME_IN_USE, errors.GetError(name));
                Assert.False(wizard.Finish());
                name.Text = "Center";
                Assert.True(wizard.Finish());
            }
            component.Execute(results, wizardParams);

            // Set Analysis Extent lists it; chosen, it is the analysis extent.
            var extentMenu = new dalraRa.BAExtension.BAActiveExtentMultiItem();
            // The popup returns its item count; the new study area is the item at index 2.
            Assert.Equal(3, extentMenu.OnPopup(m_app));
            Assert.Equal("Center", extentMenu.get_ItemCaption(2));
            extentMenu.OnItemClick(2);
            IGeometry extent = ((IBAExtension)m_session.Extension).AnalysisExtent;
            // The 2000-by-2000 square gives an area of 4,000,000, and its x centre is 5000 + 2000
            // / 2 = 6000; the precision of 0 compares after rounding to whole units.
            Assert.Equal(2000.0 * 2000.0, ((IArea)extent).Area, 0);
            Assert.Equal(6000.0, extent.Envelope.XMin + extent.Envelope.Width / 2, 0);
        }

        #region Helpers

        /// <summary>
        /// Simple rings of 1 and 2 km around all stores through the trade-area wizard; with a task
        /// name the job, with its report, is saved as that task (as a caller that defers it sets
        /// the name page's results). Returns the trade area's name.
        /// </summary>
        private string RunSimpleRings(string taskName)
        {
            var component = new SimpleRingsComponent();
            IPropertySet wizardParams = new PropertySetClass(), results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                Assert.True(wizard.Next());
                ((RadioButton)Find(wizard, "optRings2")).Checked = true;
                Find(wizard, "txtRadius1").Text = "1";
                Find(wizard, "txtRadius2").Text = "2";
                Assert.True(wizard.Next());
                ((CheckBox)Find(wizard, "chbCreateReport")).Checked = taskName != null;
                Assert.True(wizard.Finish());
            }
            // The deferral flags are written into results after Finish and before Execute, which
            // is where Execute reads them.
            if (taskName != null)
            {
                results.SetProperty(TANamePage.DEFER_TASK, true);
                results.SetProperty(TANamePage.DEFER_TASK_NAME, taskName);
            }
            CatchMessages(() => component.Execute(results, wizardParams));
            // The created trade area's name, which the tests use to find its feature class.
            return (string)results.GetProperty("ItemName");
        }

        private static IFeatureClass ItemClass(IBAFolder folder, string name)
        {
            IBAMultiLayerItem item = (IBAMultiLayerItem)folder.GetItem(name, "");
            // Returns null when the item's main feature class can't be opened as a feature class,
            // as with a task that has not run yet.
            return DBUtilities.OpenDataset(DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(item.MainLayerPath)) as IFeatureClass;
        }

        private static IGeometry Square(double x, double y, double size)
        {
            IPointCollection ring = new PolygonClass();
            object missing = Type.Missing;
            // The corners go clockwise from the lower left: up, right, then down.
            foreach (double[] corner in new[] { new[] { x, y }, new[] { x, y + size }, new[] { x + size, y + size }, new[] { x + size, y } })
                ring.AddPoint((IPoint)Point(corner[0], corner[1]), ref missing, ref missing);
            return (IGeometry)ring;
        }

        private static IGeometry Point(double x, double y)
        {
            IPoint point = new PointClass();
            point.PutCoords(x, y);
            return point;
        }

        /// <summary>A shapefile layer (projected, meters) with STORE_ID numbered from 1.</summary>
        private IFeatureLayer MakeLayer(string name, esriGeometryType geometryType, params IGeometry[] shapes)
        {
            // The shapefile is written into the test's folder under the layer's name, so it is
            // removed with that folder.
            IFeatureWorkspace workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(m_folder, 0);
            IFeatureClass featureClass = workspace.CreateFeatureClass(name, (IFields)ShapefileFields(geometryType, "STORE_ID"), null, null, esriFeatureType.esriFTSimple, "Shape", "");
            for (int i = 0; i < shapes.Length; i++)
            {
                IFeature feature = featureClass.CreateFeature();
                feature.Shape = shapes[i];
                // Features are numbered in the order given, as the strings "1", "2" and so on.
                feature.set_Value(featureClass.FindField("STORE_ID"), (i + 1).ToString());
                feature.Store();
            }
            IFeatureLayer layer = new FeatureLayerClass();
            layer.FeatureClass = featureClass;
            ((ILayer)layer).Name = name;
            return layer;
        }

        private static Control Find(BAManagedWizardImpl wizard, string name)
        {
            // Searches the wizard's current page and its child controls; Single throws if the name
            // matches no control or more than one.
            return CurrentPage(wizard).Controls.Find(name, true).Single();
        }

        #endregion
    }
}
