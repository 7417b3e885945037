/*
 * Drives the Segmentation menu's wizard components (profiles, target groups, analyses) inside a
 * started host session, going page by page through BAManagedWizardImpl and then calling the
 * component's Execute with the same property sets to check what it wrote into the project's
 * folders. Each test gets its own temporary folder, set as the repository folder before
 * HostSession.Start, so the project the Project property reads lives there. The calls always run
 * in this order: Init on the component, then the wizard's Start, Next and Finish, then Execute.
 * CatchMessages answers the modal dialogs that a blocking call opens, and WriteProfile seeds
 * profiles straight onto disk so later tests have data without running the profiles wizard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using dalraRa.BA9Segmentation;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using Host;
using Xunit;
using static dalraRa.Tests.TestData;

namespace dalraRa.Tests
{
    /// <summary>
    /// The Segmentation menu's profiles, target groups and analyses commands (behind their licence
    /// check): their main components from the program's start, their pages gone through as a user
    /// would, then Execute as the wizard does once finished.
    /// </summary>
    [Collection("Repository")]
    public class SegmentationCommandsTests : IDisposable
    {
        /// <summary>
        /// Created per test instance and disposed in Dispose, after the session has been closed.
        /// </summary>
        private readonly TestData.UserSettings m_settings = new TestData.UserSettings();
        private readonly string m_folder;
        private readonly HostSession m_session;

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets a fresh folder, repository
        /// and host session.
        /// </summary>
        public SegmentationCommandsTests()
        {
            m_folder = Path.Combine(Path.GetTempPath(), "segcmd_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_folder);
            // Must come before HostSession.Start, because the extension opens its repository when
            // it starts; setting it later would leave the session on the previous repository.
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(m_folder, "Repository"));
            m_session = HostSession.Start();
        }

        public void Dispose()
        {
            // The session is closed first, and only then are the settings disposed.
            m_session.Close();
            m_settings.Dispose();
        }

        private IBAProject Project
        {
            // Looked up again on every access, so after a rename or a delete the folders read
            // through it show the current state.
            get { return Utilities.GetActiveProject(m_session.Application); }
        }

        /// <summary>
        /// Runs the action; every message box it shows is read and answered (closed by default), a
        /// name dialog it shows is given the name. Returns the texts.
        /// </summary>
        private static List<string> CatchMessages(Action action, DialogResult answer = DialogResult.Cancel, string name = null)
        {
            // Message texts, in the order the dialogs were answered.
            List<string> texts = new List<string>();
            // A WinForms timer ticks on the UI thread's message loop, so its handler can run while
            // a modal dialog opened by the action pumps messages; it never runs once the action
            // has returned.
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // The open forms are copied to a list first, because answering a dialog can
                    // close it and change Application.OpenForms during the loop.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // Forms that are not modal are skipped, and so is a dialog that already
                        // has a DialogResult and is still closing, so no dialog is answered twice
                        // on later ticks.
                        if (!form.Modal || form.DialogResult != DialogResult.None)
                            continue;
                        // Any modal form that is not a message box is treated as the name dialog;
                        // its first TextBox gets the name and it is closed with OK, so such a form
                        // must hold a TextBox or First throws inside the tick.
                        if (!form.GetType().Name.Contains("MessageBox"))
                        {
                            form.Controls.OfType<TextBox>().First().Text = name;
                            form.DialogResult = DialogResult.OK;
                            continue;
                        }
                        // Example: the delete confirmation answered with DialogResult.Yes adds one
                        // text here and lets the deletion go on.
                        texts.Add(MessageText(form));
                        form.DialogResult = answer;
                    }
                };
                timer.Start();
                // Blocks until every dialog the action opened has been answered; the timer is
                // disposed as soon as the action returns.
                action();
            }
            return texts;
        }

        private static T Find<T>(BAManagedWizardImpl wizard, string name) where T : Control
        {
            // Searches the current page and all of its children, and takes the first control with
            // that name; if there is none, the [0] throws. The current page must be a Control.
            return (T)((Control)wizard.CurrentPage).Controls.Find(name, true)[0];
        }

        /// <summary>A profile written into the project's profiles, as the profiles command writes it.</summary>
        private void WriteProfile(string name, params object[] idsAndWeights)
        {
            // The arguments alternate between an ID and a weight: ("04", 60, "12", 40) gives
            // clusters 04 with weight 60 and 12 with weight 40.
            ProfileDataClass profile = new ProfileDataClass { Base = "Total Households" };
            for (int i = 0; i < idsAndWeights.Length; i += 2)
                profile.Clusters.Add(new ProfileDataClass.ClusterDataClass { ID = (string)idsAndWeights[i], Weight = Convert.ToDouble(idsAndWeights[i + 1]) });
            // Each profile gets a folder of its own, named after the profile, under the project's
            // profiles folder.
            string folder = Path.Combine(((IBAFolder)Project.SegmentationProfilesFolder).Path, name);
            Directory.CreateDirectory(folder);
            profile.SerializeToFile(Path.Combine(folder, SegProfileMetadataClass.ProfileFileName));
        }

        [Fact]
        public void ProfileHoldsEachSegmentsShareOfTheCustomers()
        {
            // Five customers in three segments, and one without a segment code.
            IFeatureWorkspace workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(m_folder, 0);
            IFeatureClass customers = workspace.CreateFeatureClass("customers", TestData.ShapefileFields(esriGeometryType.esriGeometryPoint, "SEGCODE"),
                null, null, esriFeatureType.esriFTSimple, "Shape", "");
            // Six features: "04" three times, "12" once, "31" once, and one with an empty code
            // that is not counted in the profile.
            string[] codes = { "04", "12", "04", "", "31", "04" };
            for (int i = 0; i < codes.Length; i++)
            {
                IFeature feature = customers.CreateFeature();
                feature.Shape = new PointClass { X = 100 * i, Y = 50 };
                feature.set_Value(customers.FindField("SEGCODE"), codes[i]);
                feature.Store();
            }
            // The only layer in the map, so the customers page preselects it, as checked below.
            m_session.Document.FocusMap.AddLayer(new FeatureLayerClass { FeatureClass = customers, Name = "Customers" });
            // The Segmentation menu shows the command (disabled: behind the licence check).
            ESRI.ArcGIS.Framework.CommandBar menu = (ESRI.ArcGIS.Framework.CommandBar)m_session.CommandBars.Find("dalraRa.BAExtension.SegmentationMenu");
            // The menu's items must be exactly these commands, in this order.
            Assert.Equal(new[] { "BA9SegmentationProfiles", "BA9SegmentationTGs", "BA9SegmentationAnalyses", "BA9SegmentationStudies" },
                menu.Items.Select(i => i.Command.Name));
            // The profiles command is disabled because it sits behind the licence check.
            Assert.False(menu.Items[0].Command.Enabled);

            SegmentationProfilesMainComponent component = new SegmentationProfilesMainComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_session.Application, wizardParams);
            using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, m_session.Application, wizardParams, results))
            {
                Assert.True(wizard.Start());
                // The text passed to Next only labels the assertion, so a failure shows which step
                // stopped.
                Assert.True(wizard.Next(), "new profile");
                Assert.Equal("Customers", Find<dalraRa.Controls.Controls.LayersComboboxCtrl>(wizard, "cmbLayer").SelectedName);
                // No segment field chosen: the page says so and stays.
                List<string> messages = CatchMessages(() => Assert.False(wizard.Next()));
                Assert.Equal(new[] { "Choose the field that holds the customers' segment codes." }, messages);
                Find<ComboBox>(wizard, "cmbSegmentField").SelectedItem = "SEGCODE";
                Assert.True(wizard.Next(), "customers");
                Assert.IsType<SegProfileBasePage>(wizard.CurrentPage);
                Assert.True(wizard.Next(), "base");
                Find<TextBox>(wizard, "tbName").Text = "Shoppers";
                Assert.True(wizard.Finish(), "name");
            }
            // Runs after the wizard has been disposed and reads only the results property set that
            // the pages filled.
            component.Execute(results, wizardParams);

            IBASegmentationProfileItem item = (IBASegmentationProfileItem)((IBAFolder)Project.SegmentationProfilesFolder).GetItem("Shoppers", "");
            ProfileDataClass profile = ((SegProfileMetadataClass)item.Metadata).ProfileData;
            Assert.Equal("Total Households", profile.Base);
            Assert.False(profile.HasVolumetricData);
            // Only segments that occur in the data appear, in code order, and the empty code is
            // left out.
            Assert.Equal(new[] { "04", "12", "31" }, profile.Clusters.Select(c => c.ID));
            // Each weight is that segment's share of the five coded customers: 04 is 3 of 5, 60%;
            // 12 and 31 are 1 of 5 each, 20%. Rounding to six places takes away floating-point
            // noise.
            Assert.Equal(new[] { 60.0, 20.0, 20.0 }, profile.Clusters.Select(c => Math.Round(c.Weight, 6)));
        }

        [Fact]
        public void ProfilesAreRenamedAndDeletedOnTheManagePage()
        {
            WriteProfile("Shoppers", "04", 60, "12", 40);
            WriteProfile("Market", "04", 30, "12", 70);
            WriteProfile("Old", "31", 100);

            SegmentationProfilesMainComponent component = new SegmentationProfilesMainComponent();
            IPropertySet wizardParams = new PropertySetClass();
            component.Init(m_session.Application, wizardParams);
            using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, m_session.Application, wizardParams, new PropertySetClass()))
            {
                Assert.True(wizard.Start());
                // Picking the manage option on the first page sends Next to the manage page and
                // not to the new-profile pages.
                Find<RadioButton>(wizard, "optManage").Checked = true;
                Assert.True(wizard.Next(), "manage");
                ListBox profiles = Find<ListBox>(wizard, "lbItems");
                // The names are sorted before comparing, so the order the list box uses does not
                // matter.
                Assert.Equal(new[] { "Market", "Old", "Shoppers" }, profiles.Items.Cast<string>().OrderBy(n => n));
                // Invoking the protected OnClick raises the button's Click event directly, without
                // showing the page.
                MethodInfo click = typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic);

                // The name of another profile is refused; then "Shoppers" is renamed.
                profiles.SetSelected(profiles.Items.IndexOf("Shoppers"), true);
                // The name dialog is given "Market", which another profile already has, so the
                // rename is refused with exactly this one message.
                Assert.Equal(new[] { SegProfilesManagePage.MSG_NAME_IN_USE },
                    CatchMessages(() => click.Invoke(Find<Button>(wizard, "btnRename"), new object[] { EventArgs.Empty }), name: "Market"));
                // The refused rename left the original profile where it was.
                Assert.True(((IBAFolder)Project.SegmentationProfilesFolder).ItemExists("Shoppers", ""));
                // An unused name is taken without any message box.
                Assert.Empty(CatchMessages(() => click.Invoke(Find<Button>(wizard, "btnRename"), new object[] { EventArgs.Empty }), name: "Loyal shoppers"));

                // "Old" is deleted once the question is answered Yes.
                profiles.ClearSelected();
                profiles.SetSelected(profiles.Items.IndexOf("Old"), true);
                Assert.Equal(new[] { "The selected profiles will be deleted. Do you want to continue?" },
                    CatchMessages(() => click.Invoke(Find<Button>(wizard, "btnDelete"), new object[] { EventArgs.Empty }), DialogResult.Yes));
                // The list box is refreshed at once: the renamed profile is shown under its new
                // name and the deleted one is gone.
                Assert.Equal(new[] { "Loyal shoppers", "Market" }, profiles.Items.Cast<string>().OrderBy(n => n));
            }
            // The profile pages and the study book find the renamed profile with its data.
            IBASegmentationProfileItem item = (IBASegmentationProfileItem)((IBAFolder)Project.SegmentationProfilesFolder).GetItem("Loyal shoppers", "");
            // The clusters written for "Shoppers" went along with the rename.
            Assert.Equal(new[] { "04", "12" }, ((SegProfileMetadataClass)item.Metadata).ProfileData.Clusters.Select(c => c.ID));
            Assert.False(((IBAFolder)Project.SegmentationProfilesFolder).ItemExists("Old", ""));
        }

        [Fact]
        public void TargetGroupHoldsTheChosenSegmentsOfEachTarget()
        {
            // Its three clusters become the segments listed on the first page.
            WriteProfile("Shoppers", "04", 60, "12", 20, "31", 20);

            SegmentationTGsMainComponent component = new SegmentationTGsMainComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_session.Application, wizardParams);
            using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, m_session.Application, wizardParams, results))
            {
                Assert.True(wizard.Start());
                CheckedListBox segments = Find<CheckedListBox>(wizard, "clbSegments");
                Assert.Equal(new[] { "04", "12", "31" }, segments.Items.Cast<string>());
                // With no segment checked, Next refuses and shows this one message.
                Assert.Equal(new[] { "Choose the segments of the target." }, CatchMessages(() => Assert.False(wizard.Next())));

                // Segments 04 and 31 are checked for the first target, which keeps the name
                // "Core", as asserted at the end.
                segments.SetItemChecked(0, true);
                segments.SetItemChecked(2, true);
                // Adding a target starts a new one; the name typed and the segment checked after
                // it belong to that new target.
                typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Find<Button>(wizard, "btnAddTarget"), new object[] { EventArgs.Empty });
                Find<TextBox>(wizard, "tbTarget").Text = "Developmental";
                segments.SetItemChecked(1, true);
                Assert.True(wizard.Next(), "targets");

                // An empty name is refused with its message.
                Find<TextBox>(wizard, "tbName").Text = "";
                // The page's ErrorProvider is a private field of BaseNamePage, read through
                // reflection.
                ErrorProvider errors = (ErrorProvider)typeof(dalraRa.CommonPages.BaseNamePage)
                    .GetField("errorProvider", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wizard.CurrentPage);
                // The error is set as soon as the name becomes empty, before any call to Finish.
                Assert.Equal("Please enter a name.", errors.GetError(Find<TextBox>(wizard, "tbName")));
                Assert.False(wizard.Finish());
                Find<TextBox>(wizard, "tbName").Text = "Best segments";
                Assert.True(wizard.Finish(), "name");
            }
            component.Execute(results, wizardParams);

            // The group is read back from the folder named after the group in the project's target
            // groups folder.
            TargetGroupMetadataClass group = TargetGroupMetadataClass.Deserialize(Path.Combine(Project.TargetGroupsFolder.Path, "Best segments"));
            Assert.Equal(new[] { "Core", "Developmental" }, group.TargetGroupData.GetTargetNames());
            Assert.Equal(new[] { "04", "31" }, group.TargetGroupData.Targets[0].Clusters.Select(c => c.ClusterCode));
            Assert.Equal(new[] { "12" }, group.TargetGroupData.Targets[1].Clusters.Select(c => c.ClusterCode));
        }

        /// <summary>
        /// The match level analysis's customer layer page lists the map's point and polygon feature
        /// layers (not lines), and takes the point layer of customers.
        /// </summary>
        [Fact]
        public void MatchLevelCustomerPageOffersPointAndPolygonLayers()
        {
            IFeatureWorkspace workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(m_folder, 0);
            // A point, a polyline and a polygon shapefile, each with a LOC_NAME field, all added
            // to the map.
            foreach (var layer in new[] { Tuple.Create("Customers", esriGeometryType.esriGeometryPoint), Tuple.Create("Roads", esriGeometryType.esriGeometryPolyline), Tuple.Create("Units", esriGeometryType.esriGeometryPolygon) })
            {
                IFeatureClass featureClass = workspace.CreateFeatureClass(layer.Item1, TestData.ShapefileFields(layer.Item2, "LOC_NAME"), null, null, esriFeatureType.esriFTSimple, "Shape", "");
                m_session.Document.FocusMap.AddLayer(new FeatureLayerClass { FeatureClass = featureClass, Name = layer.Item1 });
            }

            SegmentationAnalysesMainComponent component = new SegmentationAnalysesMainComponent();
            IPropertySet wizardParams = new PropertySetClass();
            component.Init(m_session.Application, wizardParams);
            using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, m_session.Application, wizardParams, new PropertySetClass()))
            {
                Assert.True(wizard.Start());
                TreeView tree = Find<TreeView>(wizard, "tvComponents");
                // The match level analysis is picked by the type of its node's Tag, not by the
                // node's text.
                tree.SelectedNode = tree.Nodes.Cast<TreeNode>().First(n => n.Tag is MatchLevelSRStudyItem);
                Assert.True(wizard.Next(), "analysis chosen");
                Assert.IsType<CustomerLayerSelectionPage>(wizard.CurrentPage);
                dalraRa.Controls.Controls.LayersComboboxCtrl layers = Find<dalraRa.Controls.Controls.LayersComboboxCtrl>(wizard, "cbCustomers");
                // Only the point and polygon layers are offered, Units before Customers; the
                // polyline layer Roads is left out.
                Assert.Equal(new[] { "Units", "Customers" }, layers.DatasetsList.Cast<ILayer>().Select(l => l.Name));
                layers.SelectedName = "Customers";
                // The description is filled in before Next accepts the customer layer page.
                SetText(wizard, "txtDescr", "Shoppers");
                Assert.True(wizard.Next(), "customer layer");
            }
        }

        [Fact]
        public void AnalysisRunFromTheWizardIsOfferedAsAStudyBookChapter()
        {
            // Two profiles, so the target and base combo boxes each have a profile to choose.
            WriteProfile("Shoppers", "04", 60, "12", 40);
            WriteProfile("Market", "04", 30, "12", 70);

            SegmentationAnalysesMainComponent component = new SegmentationAnalysesMainComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_session.Application, wizardParams);
            using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, m_session.Application, wizardParams, results))
            {
                Assert.True(wizard.Start());
                // The reports that can be made on their own, not the book's other chapters.
                List<TreeNode> nodes = new List<TreeNode>();
                foreach (TreeNode node in Find<TreeView>(wizard, "tvComponents").Nodes)
                    nodes.Add(node);
                Assert.Contains(nodes, n => n.Tag is CustTapestryProfileStudyItem);
                // Chapters such as the title and community items are not offered as analyses of
                // their own.
                Assert.DoesNotContain(nodes, n => n.Tag is TitleStudyItem || n.Tag is CommunityStudyItem);
                Find<TreeView>(wizard, "tvComponents").SelectedNode = nodes.First(n => n.Tag is CustTapestryProfileStudyItem);
                Assert.True(wizard.Next(), "analysis chosen");
                Assert.IsType<ProfilesSelectionPage>(wizard.CurrentPage);
                ErrorProvider errors = (ErrorProvider)typeof(ProfilesSelectionPage)
                    .GetField("EP", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wizard.CurrentPage);
                ComboBox target = Find<ComboBox>(wizard, "cmbTargetProfile");
                // Clearing the choice sets the page's error at once, and Next then refuses.
                target.SelectedIndex = -1;
                Assert.Equal("Specify a profile.", errors.GetError(target));
                Assert.False(wizard.Next());
                // Without segmentation data the profiles page refuses them (a check in force): the
                // run goes on behind it, with the page's choices as its results.
                target.SelectedItem = "Shoppers";
                Find<ComboBox>(wizard, "cmbBaseProfile").SelectedItem = "Market";
                Assert.Equal("No segmentation data is available to use 'Shoppers' with.", errors.GetError(target));
                Assert.False(wizard.Next());
            }
            // These results stand in for the ones the profiles page would have passed on, with the
            // same names and values it holds.
            results.SetProperty("SSTargetProfile", "Shoppers");
            results.SetProperty("SSBaseProfile", "Market");
            results.SetProperty("ItemName", "Shoppers vs market");
            results.SetProperty("ItemComments", "");
            results.SetProperty("ReportFormats", new[] { "html" });
            results.SetProperty("ReportCreationActions", 1);
            // Sets up the user's report viewer in the test folder and returns what is read below
            // to see which reports it opened.
            string opened = TestData.InstallReportViewer(m_folder);
            component.Execute(results, wizardParams);

            // The report is searched for under the analysis folder named after ItemName, including
            // its subfolders, and the first HTML file found is used.
            string reportFile = Directory.GetFiles(Path.Combine(((IBAFolder)Project.SegmentationAnalysesFolder).Path, "Shoppers vs market"), "*.html", SearchOption.AllDirectories)[0];
            Assert.Contains("200", File.ReadAllText(reportFile));
            // The default action opened the report with the user's report viewer.
            Assert.Contains(Path.GetFileName(reportFile), TestData.OpenedReports(opened));

            // The study book's chapter dialog lists it among the existing reports.
            using (SegStudyItemSelectionDialog dialog = new SegStudyItemSelectionDialog())
            {
                // Calling the protected OnLoad fills the dialog's tree without showing the dialog.
                typeof(SegStudyItemSelectionDialog).GetMethod("OnLoad", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { EventArgs.Empty });
                TreeView tree = (TreeView)typeof(SegStudyItemSelectionDialog).GetField("treeCats", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                // The first category's first child holds the existing reports, as an ArrayList in
                // its Tag.
                ArrayList existing = (ArrayList)tree.Nodes[0].Nodes[0].Tag;
                Assert.Contains(existing.Cast<SegStudyItemSelectionDialog.StudyItemWraper>(),
                    w => w.Name == "Shoppers vs market" && w.SourceType == SourceTypes.SegmentationAnalysis);
            }

            // As a chapter the book copies it in; a chapter of an analysis that is gone fails.
            string book = Path.Combine(((IBAFolder)Project.SegmentationStudiesFolder).Path, "Book1");
            // "Gone" has no analysis folder in the project, so that chapter has nothing to copy.
            foreach (string name in new[] { "Shoppers vs market", "Gone" })
            {
                SubReport chapter = new SubReport(name, name, SourceTypes.SEGFile) { Project = Project.ProjectName };
                SegReportStudyItem item = new SegReportStudyItem();
                item.OnCreate(m_session.Application, chapter, new PropertySetClass(), new PropertySetClass());
                // Returns the exception the run hit, or null; for "Gone" it is not null and the
                // chapter is not marked as generated.
                Exception error = SSUtilitiesDesktop.ExecuteComponent(chapter, new PropertySetClass(), (IBA9Component)item, book);
                Assert.Equal(name != "Gone", error == null);
                Assert.Equal(name != "Gone", chapter.GeneratedSuccessfully);
            }
            // The chapter that worked was copied into the book's folder under the analysis's name.
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(book, "Shoppers vs market"), "*.html", SearchOption.AllDirectories));
        }

        /// <summary>
        /// Without a project to read, the book's chapter dialog says so for the reports and the
        /// analyses, and still offers the reports that can be made.
        /// </summary>
        [Fact]
        public void ChapterDialogWithoutAProjectStillOffersTheReportsToMake()
        {
            // A file, not a folder, named "blocked": the repository path points beneath it, so no
            // project can be read there.
            string blocked = Path.Combine(m_folder, "blocked");
            File.WriteAllText(blocked, "");
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(blocked, "Repository"));
            using (SegStudyItemSelectionDialog dialog = new SegStudyItemSelectionDialog())
            {
                List<string> messages = CatchMessages(() => typeof(SegStudyItemSelectionDialog).GetMethod("OnLoad", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { EventArgs.Empty }));
                // One message for the reports and one for the analyses, both answered with the
                // default Cancel.
                Assert.Equal(2, messages.Count);
                TreeView tree = (TreeView)typeof(SegStudyItemSelectionDialog).GetField("treeCats", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                // The reports that can be made are still listed, even with no project to read.
                Assert.NotEmpty((ArrayList)tree.Nodes[0].Nodes[0].Tag);
            }
        }
    }
}
