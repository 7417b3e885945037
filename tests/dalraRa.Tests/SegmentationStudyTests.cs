/*
 * Runs the segmentation study book feature end to end inside a started host session. Each test
 * points the RepositoryFolder global property at a Repository subfolder of a fresh temporary
 * folder, starts a HostSession and closes it in a finally block. Whole books go through
 * SegStudyComponent and its wizard, and then Execute writes SegStudy.html and the saved metadata
 * under the active project's studies folder. Single chapters come from SegStudyComponentsFactory
 * and are either loaded on their settings control or run through RunChapter. The market functions
 * run through RunMarketReport on profiles written by MakeProfile and shapefile layers built by
 * MakeLayer. Small BaseComponent subclasses host one wizard page each, so the tests can read that
 * page's validation from its ErrorProvider by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.BA9Segmentation;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.GpFunctions;
using dalraRa.Repository;
using Host;
using Xunit;
using static dalraRa.Tests.TestData;

namespace dalraRa.Tests
{
    /// <summary>
    /// Segmentation study books (part 001) as the Segmentation Studies command runs them: its
    /// component (SegStudyComponent) loads a template with its chapters and makes the book. The
    /// segmentation data itself is licensed and refused, so the chapters are ones that need none:
    /// an existing report of the project.
    /// </summary>
    [Collection("Repository")]
    public class SegmentationStudyTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test and calls Dispose after it, so
        /// these user settings last for one test only and are disposed whatever that test's
        /// outcome.
        /// </summary>
        private readonly TestData.UserSettings m_settings = new TestData.UserSettings();

        public void Dispose()
        {
            m_settings.Dispose();
        }

        private static string NewFolder()
        {
            // Each call makes its own folder under the temp path, named with a GUID in "N" form
            // (32 hex digits, no hyphens), so the repositories, shapefiles and reports of
            // different tests don't share a path. The folder isn't deleted here.
            string folder = Path.Combine(Path.GetTempPath(), "segstudy_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>An introduction report made by the product's report function into the project's reports folder.</summary>
        private static void MakeIntroductionReport(string reportFolder, string customerAlias)
        {
            // The function's own parameter array is filled in place by name and then passed back
            // to Execute. Parameters whose names match none of the three cases keep whatever
            // values the function gives them.
            GPIntroductionReport function = new GPIntroductionReport();
            IArray parameters = function.ParameterInfo;
            for (int i = 0; i < parameters.Count; i++)
            {
                ESRI.ArcGIS.Geoprocessing.IGPParameter parameter = (ESRI.ArcGIS.Geoprocessing.IGPParameter)parameters.get_Element(i);
                if (parameter.Name == "OutputDirectoryParameterName")
                    parameter.Value.SetAsText(reportFolder);
                else if (parameter.Name == "TitleParameterName")
                    parameter.Value.SetAsText("Who our customers are");
                else if (parameter.Name == GPIntroductionReport.CUSTOMER_ALIAS_PARAMETER)
                    parameter.Value.SetAsText(customerAlias);
            }
            IGPMessages messages = new GPMessagesClass();
            function.Execute(parameters, null, null, messages);
            // Count covers every message, not only errors, so the report must run without any
            // message at all.
            Assert.Equal(0, messages.Count);
        }

        /// <summary>
        /// Whole book through the wizard: the template written here is picked on the template page,
        /// and its two chapters are made and joined into SegStudy.html.
        /// </summary>
        [Fact]
        public void BookFromTemplateMakesItsChaptersAndJoinsThemIntoTheBook()
        {
            string folder = NewFolder();
            // The repository path is set before HostSession.Start and points into this test's own
            // folder. The template written below lands in that repository.
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(folder, "Repository"));
            // The returned path is what TestData.OpenedReports reads at the end to see which
            // report files the product handed to the viewer.
            string opened = TestData.InstallReportViewer(folder);
            HostSession session = HostSession.Start();
            try
            {
                IBAProject project = Utilities.GetActiveProject();
                // The Intro report must exist in the project's reports folder before the template
                // refers to it, because its chapter is an RPTFile source named "Intro". The book
                // text is later checked for this report's title and customer alias.
                MakeIntroductionReport(Path.Combine(project.ReportsFolder.Path, "Intro"), "shopper");

                // A custom template with two chapters: a title page (with its settings saved in the
                // template) and the project's report "Intro".
                SegStudyMetadata template = new SegStudyMetadata { Comments = "two chapters" };
                // TitlePage is a Component source whose settings live in its Parameters property
                // set. Both values set below are later looked for in SegStudy.html.
                SubReport title = new SubReport("TitlePage", "TitlePage", SourceTypes.Component) { Project = project.ProjectName };
                title.Parameters.SetProperty("CompanyName", "Acme Stores");
                title.Parameters.SetProperty("Title", "Know our shoppers");
                template.SubReports.Add(title);
                template.SubReports.Add(new SubReport("Intro", "Intro", SourceTypes.RPTFile) { Project = project.ProjectName });
                // The template is serialized as "My template" under the repository's custom
                // templates folder. That is the entry the template page's list box must show and
                // the name the name page later proposes.
                template.Serialize(Path.Combine(BARepository.Default.SegStudiesCustomTemplatesFolder.Path, "My template"));

                // The Segmentation Studies command's component, through its wizard: create a new
                // study, choose the template, keep its chapters, name the book, finish.
                SegStudyComponent component = new SegStudyComponent();
                component.Init(session.Application, new PropertySetClass());
                IPropertySet results = new PropertySetClass();
                IPropertySet wizardParams = new PropertySetClass();
                // The using block disposes the wizard once it has finished. The results and
                // wizardParams property sets outlive it and are handed to component.Execute, which
                // makes the book.
                using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, session.Application, wizardParams, results))
                {
                    Assert.True(wizard.Start(), "Start");
                    Assert.IsType<StudyMainPage>(wizard.CurrentPage);
                    Assert.True(wizard.Next(), "Next from the main page");
                    Assert.IsType<SegStudyTemplateSelectionPage>(wizard.CurrentPage);
                    // lbStudies is found by its control name through TestData.FindControl.
                    // FindStringExact returns -1 when no entry matches, which would leave the list
                    // with nothing selected.
                    System.Windows.Forms.ListBox templates = (System.Windows.Forms.ListBox)FindControl(wizard, "lbStudies");
                    templates.SelectedIndex = templates.FindStringExact("My template");
                    Assert.True(wizard.Next(), "Next from the template page");
                    Assert.IsType<BookCreationPage>(wizard.CurrentPage);
                    // After the template page, the component holds one chapter per SubReport of
                    // the chosen template, so two here.
                    Assert.Equal(2, component.Components.Count);
                    Assert.True(wizard.Next(), "Next from the book creation page");
                    StudyBookNamePage namePage = Assert.IsType<StudyBookNamePage>(wizard.CurrentPage);
                    // The name page proposes the chosen template's name. The test overwrites it so
                    // that the book folder becomes Book1.
                    Assert.Equal("My template", namePage.StudyName);
                    namePage.StudyName = "Book1";
                    namePage.StudyComments = "first book";
                    Assert.True(wizard.Finish(), "Finish");
                }
                // What BAManagedWizardImpl.Run does once the wizard finished.
                component.Execute(results, wizardParams);

                // The book is a folder named after the study under the project's studies folder.
                // Each chapter writes into a subfolder named after its SubReport, as
                // Intro/Report.html shows.
                string book = Path.Combine(project.SegmentationStudiesFolder.Path, "Book1");
                Assert.True(File.Exists(Path.Combine(book, "Intro", "Report.html")));
                string bookText = File.ReadAllText(Path.Combine(book, "SegStudy.html"));
                Assert.Contains("Who our customers are", bookText);
                Assert.Contains("shopper", bookText);
                Assert.Contains("Acme Stores", bookText);
                Assert.Contains("Know our shoppers", bookText);
                // IndexOf finds first occurrences, so the title page's company name must come
                // before the Intro report's title. That matches the order in which the chapters
                // were added to the template.
                Assert.True(bookText.IndexOf("Acme Stores") < bookText.IndexOf("Who our customers are"));

                // Deserialize reads back the metadata that Execute saved in the book folder. The
                // comments typed on the name page replace the template's "two chapters", and each
                // chapter records its own success.
                SegStudyMetadata saved = SegStudyMetadata.Deserialize(book);
                Assert.True(saved.Generated);
                Assert.Equal("first book", saved.Comments);
                Assert.True(saved.SubReports[0].GeneratedSuccessfully && saved.SubReports[1].GeneratedSuccessfully);

                // The book's SegStudy.html must be among the files the installed viewer was asked
                // to open.
                Assert.Contains("SegStudy.html", TestData.OpenedReports(opened));
                // The book must also show up as an item of the studies folder. The as-cast yields
                // null for any other item type, which fails NotNull.
                Assert.NotNull(project.SegmentationStudiesFolder.GetItem("Book1", "") as BASegStudyTemplateItem);
            }
            finally
            {
                BARegistryUtilities.SetGlobalProperty("ReportViewer", "");
                // Closing the session in finally runs even when an assertion throws, so a failing
                // test still closes its session before the next test of the Repository collection
                // starts.
                session.Close();
            }
        }

        /// <summary>
        /// A new repository offers the standard template that ships with the program; a book is
        /// made from it once its title chapter is filled in.
        /// </summary>
        [Fact]
        public void NewRepositoryOffersTheStandardTemplateAndABookIsMadeFromIt()
        {
            string folder = NewFolder();
            // Both global properties are read before they are changed and are put back in finally,
            // so the settings are the same after this test as before it.
            object repository = BARegistryUtilities.GetGlobalProperty("RepositoryFolder");
            object viewer = BARegistryUtilities.GetGlobalProperty("ReportViewer");
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(folder, "Repository"));
            TestData.InstallReportViewer(folder);
            HostSession session = HostSession.Start();
            try
            {
                SegStudyComponent component = new SegStudyComponent();
                component.Init(session.Application, new PropertySetClass());
                IPropertySet results = new PropertySetClass();
                IPropertySet wizardParams = new PropertySetClass();
                using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, session.Application, wizardParams, results))
                {
                    Assert.True(wizard.Start(), "Start");
                    Assert.True(wizard.Next(), "Next from the main page");
                    // With a new repository, the template page preselects the standard template
                    // that ships with the program; no custom template is written in this test.
                    Assert.Equal("Standard Study", Assert.IsType<SegStudyTemplateSelectionPage>(wizard.CurrentPage).SelectedItem);
                    Assert.True(wizard.Next(), "Next from the template page");
                    ((System.Windows.Forms.ListBox)FindControl(wizard, "lbReports")).SelectedIndex = 0;
                    // With the first entry of lbReports selected, the title chapter's company name
                    // and title boxes are filled in. The title is later looked for in the book
                    // text.
                    SetText(wizard, "txtCompName", "Acme Stores");
                    SetText(wizard, "txtTitle", "Know our shoppers");
                    Assert.True(wizard.Next(), "Next from the book creation page");
                    // IsType returns the typed page, so the study name is set in the same
                    // statement that checks the page type.
                    Assert.IsType<StudyBookNamePage>(wizard.CurrentPage).StudyName = "Book1";
                    Assert.True(wizard.Finish(), "Finish");
                }
                component.Execute(results, wizardParams);

                string book = Path.Combine(Utilities.GetActiveProject().SegmentationStudiesFolder.Path, "Book1");
                string bookText = File.ReadAllText(Path.Combine(book, "SegStudy.html"));
                Assert.Contains("Know our shoppers", bookText);
                // All is true for an empty sequence too. Here it requires every chapter of the
                // standard template to have recorded a successful run.
                Assert.True(SegStudyMetadata.Deserialize(book).SubReports.All(c => c.GeneratedSuccessfully));
            }
            finally
            {
                BARegistryUtilities.SetGlobalProperty("ReportViewer", viewer);
                BARegistryUtilities.SetGlobalProperty("RepositoryFolder", repository);
                session.Close();
            }
        }

        /// <summary>
        /// The customer segment profile chapter, loaded as the book loads it with two profiles of
        /// the project: without segmentation data it refuses them, as the other chapters do.
        /// </summary>
        [Fact]
        public void CustomerSegmentProfileChapterRefusesProfilesWithoutSegmentationData()
        {
            string folder = NewFolder();
            object repository = BARegistryUtilities.GetGlobalProperty("RepositoryFolder");
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(folder, "Repository"));
            HostSession session = HostSession.Start();
            try
            {
                IBAProject project = Utilities.GetActiveProject();
                // The target and base profiles are written as items of the project before the
                // chapter loads, so its profile lists can offer them.
                MakeProfile(project, "Customers", "01", 30, "02", 70);
                MakeProfile(project, "Households", "01", 1000, "02", 2000);
                // common, passed as the fourth OnCreate argument, names the two profiles just
                // written as target and base.
                IPropertySet common = new PropertySetClass();
                common.SetProperty("SSTargetProfile", "Customers");
                common.SetProperty("SSBaseProfile", "Households");
                ISegStudyItem chapter = new SegStudyComponentsFactory().CreateComponent("CustTapestryProfileReport");
                chapter.OnCreate(session.Application, new SubReport("Profile", "CustTapestryProfileReport", SourceTypes.Component), new PropertySetClass(), common);

                // OnLoad succeeds, but OnDeactivate returns false, which holds the page while the
                // target profile has no segmentation data to be used with.
                Assert.True(chapter.CustomizeControl.OnLoad());
                Assert.False(chapter.CustomizeControl.OnDeactivate());
                // EP is a private field declared on TapestryProfileControlBase. Reflection has to
                // ask that type, because GetField on a derived type doesn't return private fields
                // of its base classes.
                System.Windows.Forms.ErrorProvider ep = (System.Windows.Forms.ErrorProvider)typeof(TapestryProfileControlBase)
                    .GetField("EP", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(chapter.CustomizeControl);
                // The refusal is the error text on the target profile combo box, cmbTargetProfile,
                // which Controls.Find searches for through all nested controls.
                Assert.Equal("No segmentation data is available to use 'Customers' with.", ep.GetError(chapter.CustomizeControl.Controls.Find("cmbTargetProfile", true)[0]));
            }
            finally
            {
                BARegistryUtilities.SetGlobalProperty("RepositoryFolder", repository);
                session.Close();
            }
        }

        /// <summary>
        /// The customer profile chapter with its advanced settings off (no profiles, no geography
        /// layer): the page is left with the customer layer alone.
        /// </summary>
        [Fact]
        public void CustomerProfileChapterWithoutAdvancedSettingsNeedsNoGeographyLayer()
        {
            string folder = NewFolder();
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(folder, "Repository"));
            HostSession session = HostSession.Start();
            try
            {
                // Two customer points, c1 at (10, 50) and c2 at (20, 50). The layer goes into the
                // focus map so the chapter's layer list can offer it.
                ESRI.ArcGIS.Carto.IFeatureLayer customers = MakeLayer(folder, "customers", false, "NAME", "c1", 10, 50, "c2", 20, 50);
                ((ESRI.ArcGIS.ArcMapUI.IMxDocument)session.Application.Document).FocusMap.AddLayer(customers);
                ISegStudyItem chapter = new SegStudyComponentsFactory().CreateComponent("CustomerProfileStudyItem");
                IPropertySet results = new PropertySetClass();
                // Here results is the third OnCreate argument and an empty set is the fourth, so
                // what the page chooses can be read back from results after OnDeactivate.
                chapter.OnCreate(session.Application, new SubReport("Profile", "CustomerProfileStudyItem", SourceTypes.Component), results, new PropertySetClass());

                Assert.True(chapter.CustomizeControl.OnLoad());
                Assert.True(chapter.CustomizeControl.OnDeactivate());
                // The stored customer layer must be the very object added to the map, checked by
                // reference, and the geography level entry must read as null.
                Assert.Same(customers, results.GetProperty("SSCustLayer"));
                Assert.Null(results.GetProperty("SSGeographyLevelLayer"));
            }
            finally
            {
                session.Close();
            }
        }

        /// <summary>
        /// The core and developmental segments chapter loads in a project that has no target groups
        /// yet: the group list stays empty and the thresholds are offered.
        /// </summary>
        [Fact]
        public void CoreAndDevelopmentalSegmentsChapterLoadsWithoutTargetGroups()
        {
            string folder = NewFolder();
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(folder, "Repository"));
            HostSession session = HostSession.Start();
            try
            {
                // A fresh project with no target groups; both property sets passed to OnCreate are
                // empty.
                ISegStudyItem chapter = new SegStudyComponentsFactory().CreateComponent("CoreDevSegmentsStudyItem");
                chapter.OnCreate(session.Application, new SubReport("CoreDev", "CoreDevSegmentsStudyItem", SourceTypes.Component), new PropertySetClass(), new PropertySetClass());

                Assert.True(chapter.CustomizeControl.OnLoad());
                Assert.Empty(((System.Windows.Forms.ComboBox)chapter.CustomizeControl.Controls.Find("cmbTargetGroups", true)[0]).Items);
                // The penetration threshold box shows 4 before any setting is given.
                Assert.Equal("4", chapter.CustomizeControl.Controls.Find("tbPenetrationThreshold", true)[0].Text);
            }
            finally
            {
                session.Close();
            }
        }

        /// <summary>A segmentation profile item of the project: its weight (e.g. count) per segment.</summary>
        private static void MakeProfile(IBAProject project, string name, params object[] segmentsAndWeights)
        {
            // CreateItem makes a folder item under the project's segmentation profiles folder. The
            // profile XML is then written into that item's FullPath under the file name
            // SegProfileMetadataClass defines.
            IBAFolderItem item = ((IBAFolder)project.SegmentationProfilesFolder).CreateItem(name, "");
            // Every profile written here names Households as its base, whatever its own name.
            ProfileDataClass profile = new ProfileDataClass { Base = "Households", HasVolumetricData = true };
            // segmentsAndWeights is read in pairs: a string segment ID, then an int weight. A
            // weight of another numeric type, such as a double, fails the (int) cast, and an odd
            // count makes the last index run out of range.
            for (int i = 0; i < segmentsAndWeights.Length; i += 2)
                profile.Clusters.Add(new ProfileDataClass.ClusterDataClass { ID = (string)segmentsAndWeights[i], Weight = (int)segmentsAndWeights[i + 1] });
            // File.Create replaces any profile file already there. The using block closes the
            // stream once XmlSerializer has written the ProfileDataClass graph.
            using (Stream stream = File.Create(Path.Combine(item.FullPath, SegProfileMetadataClass.ProfileFileName)))
                new System.Xml.Serialization.XmlSerializer(typeof(ProfileDataClass)).Serialize(stream, profile);
        }

        /// <summary>
        /// Runs the chapter as the book runs it after its settings page, with the settings given (names and values),
        /// into Book1 of the active project's studies; returns the chapter's report.
        /// </summary>
        private static string RunChapter(HostSession session, string type, string name, params object[] settings)
        {
            // The factory builds the chapter from its type name. The same name is the SubReport's
            // source, and the chapter is run as an IBA9Component below.
            ISegStudyItem chapter = new SegStudyComponentsFactory().CreateComponent(type);
            IBAProject project = Utilities.GetActiveProject();
            SubReport metadata = new SubReport(name, type, SourceTypes.Component) { Project = project.ProjectName };
            IPropertySet results = new PropertySetClass();
            // OnCreate runs before the settings are copied in, so the test values replace anything
            // OnCreate stores in results. No settings page is loaded or validated on this path.
            chapter.OnCreate(session.Application, metadata, results, new PropertySetClass());
            // settings is read in pairs of property name and value, for example "SSTargetProfile",
            // "Customers". Values keep their type, so a bool or a layer object can be passed as
            // well.
            for (int i = 0; i < settings.Length; i += 2)
                results.SetProperty((string)settings[i], settings[i + 1]);
            string book = Path.Combine(project.SegmentationStudiesFolder.Path, "Book1");
            // The chapter writes into the book folder Book1, and the test expects null back. A
            // non-null value fails the test and is shown in the assertion's output.
            Assert.Null(SSUtilitiesDesktop.ExecuteComponent(metadata, results, (IBA9Component)chapter, book));
            Assert.True(metadata.GeneratedSuccessfully);
            // Each report lies in a subfolder named after its chapter, so chapters with different
            // names can share one Book1 folder.
            return File.ReadAllText(Path.Combine(book, name, "Report.html"));
        }

        /// <summary>
        /// The core and developmental segments chapter of a book, run as the book runs its chapters
        /// (the book's settings page refuses profiles while no data set has segmentation data, so
        /// the run starts behind it): its report compares the two profiles of the project.
        /// </summary>
        [Fact]
        public void CoreAndDevelopmentalSegmentsChapterFindsTheSegmentsFromTheProfiles()
        {
            string folder = NewFolder();
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(folder, "Repository"));
            HostSession session = HostSession.Start();
            try
            {
                IBAProject project = Utilities.GetActiveProject();
                // Customers 30/40/20/10 % of the target, households 10/20/10/60 % of the base:
                // indexes 300, 200, 200, 17.
                MakeProfile(project, "Customers", "01", 30, "02", 40, "03", 20, "04", 10);
                // Households total 10000, so segment 01 is 1000 / 10000 = 10 % of the base;
                // customers total 100, so 01 is 30 % of the target. The index is 30 / 10 × 100 =
                // 300. For 04 it is 10 / 60 × 100 = 16.7, shown as 17.
                MakeProfile(project, "Households", "01", 1000, "02", 2000, "03", 1000, "04", 6000);

                // Traced against the thresholds: 01 (30 % ≥ 25, index 300 ≥ 120) and 02 (40 %,
                // 200) qualify as core. 03 is below 25 % but its index 200 passes 120, so it is
                // developmental. 04, with index 17, passes neither.
                string text = RunChapter(session, "CoreDevSegmentsStudyItem", "CoreDev", "SSTargetProfile", "Customers", "SSBaseProfile", "Households",
                    "SegmentationStudyPenetrationThreshold", "25", "SegmentationStudyIndexThreshold", "120", "SegAnalysisSegMethod", "Use Threshold Values");
                // Core: at least 25 % of the customers and index 120; developmental: index only.
                Assert.Contains("<tr><td>01</td><td>Core</td><td>30</td><td>10</td><td>300</td></tr>", text);
                Assert.Contains("<tr><td>02</td><td>Core</td><td>40</td><td>20</td><td>200</td></tr>", text);
                Assert.Contains("<tr><td>03</td><td>Developmental</td><td>20</td><td>10</td><td>200</td></tr>", text);
                // Segment 04 may not appear as a table cell at all, so a segment that meets
                // neither threshold gets no row.
                Assert.DoesNotContain("<td>04</td>", text);
            }
            finally
            {
                session.Close();
            }
        }

        /// <summary>
        /// The target customers chapter (run as the book runs it): the survey answers of the core
        /// and developmental segments, weighted by the customers' profile.
        /// </summary>
        [Fact]
        public void TargetCustomersChapterWeighsTheSurveyAnswersOfTheCoreSegmentsByTheProfile()
        {
            string folder = NewFolder();
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(folder, "Repository"));
            HostSession session = HostSession.Start();
            try
            {
                IBAProject project = Utilities.GetActiveProject();
                MakeProfile(project, "Customers", "01", 30, "02", 40, "03", 20, "04", 10);
                MakeProfile(project, "Households", "01", 1000, "02", 2000, "03", 1000, "04", 6000);

                // Golf for the core segments is weighted by their customers: (30 × 17 + 40 × 13) /
                // 70 = 1030 / 70 = 14.71, and 14.71 / 9 × 100 gives index 163. Segment 03 alone is
                // 11 %, and 11 / 9 × 100 gives 122. Only Sports is asked for, so no Travel text
                // may appear.
                string text = RunChapter(session, "TargetCustomersStudyItem", "Target", "SSTargetProfile", "Customers", "SSBaseProfile", "Households",
                    "SegmentationStudyPenetrationThreshold", "25", "SegmentationStudyIndexThreshold", "120", "SSAdditionalGroup", "Sports");
                // Golf: 9 % of all adults; core (01: 17 %, 02: 13 %, 30 and 40 % of the customers)
                // 14.71 %, index 163; developmental (03) 11 %, index 122.
                Assert.Contains("<tr><td>Sports</td><td>Played golf in the last 12 months</td><td>14.71</td><td>163</td><td>11</td><td>122</td></tr>", text);
                Assert.DoesNotContain("Travel", text);
            }
            finally
            {
                session.Close();
            }
        }

        /// <summary>
        /// The understanding the market chapter (run as the book runs it): the survey answers of
        /// the customers and of the base, by the profiles' segment shares, the questions by index.
        /// </summary>
        [Fact]
        public void UnderstandingTheMarketChapterComparesTheSurveyAnswersOfTheProfiles()
        {
            string folder = NewFolder();
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(folder, "Repository"));
            HostSession session = HostSession.Start();
            try
            {
                IBAProject project = Utilities.GetActiveProject();
                MakeProfile(project, "Customers", "01", 30, "02", 40, "03", 20, "04", 10);
                MakeProfile(project, "Households", "01", 1000, "02", 2000, "03", 1000, "04", 6000);

                // Cruise shares 15/12/9/7 by customers: 0.3 × 15 + 0.4 × 12 + 0.2 × 9 + 0.1 × 7 =
                // 11.8. By households: 0.1 × 15 + 0.2 × 12 + 0.1 × 9 + 0.6 × 7 = 9.0. The index is
                // 11.8 / 9 × 100 = 131.
                string text = RunChapter(session, "UnderstandingMarketStudyItem", "Market", "SSTargetProfile", "Customers", "SSBaseProfile", "Households",
                    "SSAdditionalGroup", "Travel", "SSSortSegments", true, "SSSortWay", "1", "SSSortField", "Index");
                // Cruise: 15/12/9/7 % in segments 01-04: customers 11.8 %, base 9 %, index 131.
                string cruise = "<tr><td>Took a cruise in the last 3 years</td><td>11.8</td><td>9</td><td>131</td></tr>";
                string abroad = "<tr><td>Took a foreign trip in the last 3 years</td><td>41.8</td><td>33.7</td><td>124</td></tr>";
                string hotel = "<tr><td>Stayed in a hotel on a vacation in the last 12 months</td><td>47.8</td><td>41.5</td><td>115</td></tr>";
                // All three rows must be present and appear with indexes 131, 124 and 115 in
                // falling order. The report text is the assertion message, so a failure prints it.
                Assert.True(text.IndexOf(cruise) >= 0 && text.IndexOf(cruise) < text.IndexOf(abroad) && text.IndexOf(abroad) < text.IndexOf(hotel), text);
                // Only Travel was asked for, so the golf question of the Sports group must be
                // absent.
                Assert.DoesNotContain("golf", text);
            }
            finally
            {
                session.Close();
            }
        }

        /// <summary>The market potential report function, run behind its check of the segmentation data licence.</summary>
        private class MarketPotentialBehindLicence : GPMarketPotentialReport
        {
            /// <summary>
            /// The empty override replaces the function's licence check, so Execute goes on to
            /// build the report in the test session.
            /// </summary>
            protected override void CheckLicence()
            {
            }
        }

        /// <summary>The gap analysis report function, run behind its check of the segmentation data licence.</summary>
        private class GapAnalysisBehindLicence : GPMarketAreaAnalysis
        {
            /// <summary>
            /// The same empty override for the gap analysis function. RunMarketReport takes either
            /// class through their common base GPMarketAnalysisReportBase.
            /// </summary>
            protected override void CheckLicence()
            {
            }
        }

        /// <summary>A shapefile layer of the folder: points (x, y, ...) or 100 m squares in a row, with the text field and values.</summary>
        private static ESRI.ArcGIS.Carto.IFeatureLayer MakeLayer(string folder, string name, bool squares, string textField, params object[] values)
        {
            // ShapefileFields gives the shape field and the text field for polygons or points.
            // TOTHH and SEGMENT are added to both kinds, but only squares get values in them.
            IFieldsEdit fields = TestData.ShapefileFields(squares ? ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon : ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPoint, textField);
            fields.AddField(new FieldClass { Name_2 = "TOTHH", Type_2 = esriFieldType.esriFieldTypeDouble });
            fields.AddField(new FieldClass { Name_2 = "SEGMENT", Type_2 = esriFieldType.esriFieldTypeString, Length_2 = 10 });
            IFeatureWorkspace workspace = (IFeatureWorkspace)new ESRI.ArcGIS.DataSourcesFile.ShapefileWorkspaceFactoryClass().OpenFromFile(folder, 0);
            IFeatureClass featureClass = workspace.CreateFeatureClass(name, (IFields)fields, null, null, esriFeatureType.esriFTSimple, "Shape", "");
            // values is read in triples: (text, TOTHH, SEGMENT) for squares and (text, x, y) for
            // points.
            for (int i = 0; i < values.Length; i += 3)
            {
                IFeature feature = featureClass.CreateFeature();
                if (squares)
                {
                    // i steps by 3, so the squares' left edges fall at 0, 300, 600 and so on. The
                    // first unit spans x 0–100 and the second x 300–400, with a gap between them.
                    feature.Shape = TradeAreaFunctionUtilities.Rectangle(i * 100, 0, i * 100 + 100, 100, ((IGeoDataset)featureClass).SpatialReference);
                    feature.set_Value(featureClass.FindField("TOTHH"), values[i + 1]);
                    feature.set_Value(featureClass.FindField("SEGMENT"), values[i + 2]);
                }
                else
                {
                    ESRI.ArcGIS.Geometry.IPoint point = new ESRI.ArcGIS.Geometry.PointClass();
                    point.PutCoords(Convert.ToDouble(values[i + 1]), Convert.ToDouble(values[i + 2]));
                    feature.Shape = point;
                }
                feature.set_Value(featureClass.FindField(textField), values[i]);
                feature.Store();
            }
            // The layer wraps the feature class directly and isn't in any map. Callers add it to
            // the focus map when a page must list it.
            ESRI.ArcGIS.Carto.IFeatureLayer layer = new ESRI.ArcGIS.Carto.FeatureLayerClass();
            layer.FeatureClass = featureClass;
            ((ESRI.ArcGIS.Carto.ILayer)layer).Name = name;
            return layer;
        }

        /// <summary>
        /// Runs the market report function on the project's profiles (Customers against
        /// Households) and geography units A (500 households of segment 01) and B (1200 of 04);
        /// returns its report.
        /// </summary>
        private static string RunMarketReport(GPMarketAnalysisReportBase function, string folder, IBAProject project, ESRI.ArcGIS.Carto.IFeatureLayer customers)
        {
            // The same profiles as the chapter tests: customer weights 30/40/20/10 with total 100,
            // household weights 1000/2000/1000/6000 with total 10000.
            MakeProfile(project, "Customers", "01", 30, "02", 40, "03", 20, "04", 10);
            MakeProfile(project, "Households", "01", 1000, "02", 2000, "03", 1000, "04", 6000);
            string profiles = ((IBAFolder)project.SegmentationProfilesFolder).Path;
            IArray parameters = function.ParameterInfo;
            // Unit A is the square at x 0–100 with 500 households of segment 01. Unit B is the
            // square at x 300–400 with 1200 households of segment 04. ID is the text field.
            function.ParamsSupport.SetFeatureLayer("InputGeographyLevel", MakeLayer(folder, "units", true, "ID", "A", 500.0, "01", "B", 1200.0, "04"));
            // customers is null in the market potential test; the gap analysis test passes its
            // point layer.
            function.ParamsSupport.SetFeatureLayer("CustomerLayer", customers);
            function.ParamsSupport.SetValueAsText("BaseProfile", Path.Combine(profiles, "Households"));
            function.ParamsSupport.SetValueAsText("TargetProfile", Path.Combine(profiles, "Customers"));
            function.ParamsSupport.SetValueAsText("PenetrationThreshold", "25");
            function.ParamsSupport.SetValueAsText("IndexThreshold", "120");
            function.ParamsSupport.SetValueAsText("SegmentationBase", "TOTHH");
            // The output feature class is written as market.shp in the test folder, which the
            // market potential test reads back. The report goes to Report/Report.html.
            function.ParamsSupport.SetValueAsText("OutputFeatureClass", Path.Combine(folder, "market"));
            function.ParamsSupport.SetValueAsText("OutputDirectoryParameterName", Path.Combine(folder, "Report"));
            IGPMessages messages = new GPMessagesClass();
            function.Execute(parameters, null, null, messages);
            Assert.Equal(0, messages.Count);
            return File.ReadAllText(Path.Combine(folder, "Report", "Report.html"));
        }

        /// <summary>
        /// The market potential chapter's function: each geography unit's households times the
        /// customers per household of its segment (from the profiles).
        /// </summary>
        [Fact]
        public void MarketPotentialExpectsTheCustomersOfEachUnitFromItsSegment()
        {
            string folder = NewFolder();
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(folder, "Repository"));
            HostSession session = HostSession.Start();
            try
            {
                // No customer layer is passed, since market potential works from the profiles and
                // the units' households alone.
                string text = RunMarketReport(new MarketPotentialBehindLicence(), folder, Utilities.GetActiveProject(), null);
                // A: 30 customers per 1000 households in segment 01: 15 expected, 3 % penetration,
                // index 300. B: 10 per 6000 in 04: 2.
                Assert.Contains("<tr><td>A</td><td>15</td><td>3</td><td>300</td></tr>", text);
                // Penetration is expected customers over households: 15 / 500 × 100 = 3 for A and
                // 2 / 1200 × 100 = 0.17 for B. The index column repeats each unit's segment index
                // from the profiles.
                Assert.Contains("<tr><td>B</td><td>2</td><td>0.17</td><td>17</td></tr>", text);
                List<IFeature> written = TestData.Features((IFeatureClass)DBUtilities.OpenDataset(Path.Combine(folder, "market.shp")));
                // The first feature read back from market.shp must hold 15 in EXPECTED, compared
                // to six decimal places.
                Assert.Equal(15.0, (double)written[0].get_Value(written[0].Fields.FindField("EXPECTED")), 6);
            }
            finally
            {
                session.Close();
            }
        }

        /// <summary>
        /// The gap analysis function: the customers found in each unit against the expected ones,
        /// scaled to the customers found, with the unit's core share.
        /// </summary>
        [Fact]
        public void GapAnalysisSetsTheCustomersFoundAgainstTheExpected()
        {
            string folder = NewFolder();
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(folder, "Repository"));
            HostSession session = HostSession.Start();
            try
            {
                // c1, c2 and c3 at x 10, 20 and 30 fall inside unit A's square (x 0–100, y 0–100).
                // c4 at x 310 falls inside unit B's square (x 300–400). So A holds 3 of the 4
                // customers and B holds 1.
                ESRI.ArcGIS.Carto.IFeatureLayer customers = MakeLayer(folder, "customers", false, "NAME", "c1", 10, 50, "c2", 20, 50, "c3", 30, 50, "c4", 310, 50);
                string text = RunMarketReport(new GapAnalysisBehindLicence(), folder, Utilities.GetActiveProject(), customers);
                // Expected 15 and 2 scaled to the 4 customers found: 3.53 and 0.47; A holds 3
                // customers (0.6 % of its households) and is of core segment 01.
                Assert.Contains("<tr><td>A</td><td>3.53</td><td>3</td><td>300</td><td>3</td><td>0.53</td><td>0.6</td><td>100</td><td>0</td></tr>", text);
                // The expected 15 and 2 (17 in all) are scaled to the 4 customers found: 15 × 4 /
                // 17 = 3.53 and 2 × 4 / 17 = 0.47. Customers found per households: 3 / 500 × 100 =
                // 0.6 for A and 1 / 1200 × 100 = 0.08 for B.
                Assert.Contains("<tr><td>B</td><td>0.47</td><td>0.17</td><td>17</td><td>1</td><td>-0.53</td><td>0.08</td><td>0</td><td>0</td></tr>", text);
            }
            finally
            {
                session.Close();
            }
        }

        /// <summary>The match level summary chapter (run as the book runs it): the customers by the level they were matched at.</summary>
        [Fact]
        public void MatchLevelChapterCountsTheCustomersByTheirMatchLevel()
        {
            string folder = NewFolder();
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(folder, "Repository"));
            HostSession session = HostSession.Start();
            try
            {
                // This test builds its own point shapefile, whose LOC_NAME field holds each
                // customer's match level.
                IFeatureWorkspace workspace = (IFeatureWorkspace)new ESRI.ArcGIS.DataSourcesFile.ShapefileWorkspaceFactoryClass().OpenFromFile(folder, 0);
                IFeatureClass customers = workspace.CreateFeatureClass("customers", (IFields)TestData.ShapefileFields(ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPoint, "LOC_NAME"),
                    null, null, esriFeatureType.esriFTSimple, "Shape", "");
                // Five customers: three matched at Street and two at ZIP, giving 3 / 5 = 60 % and
                // 2 / 5 = 40 % in the chapter's table. All of them share one location, since only
                // the field values are counted.
                foreach (string level in new string[] { "Street", "ZIP", "Street", "Street", "ZIP" })
                {
                    IFeature feature = customers.CreateFeature();
                    ESRI.ArcGIS.Geometry.IPoint point = new ESRI.ArcGIS.Geometry.PointClass();
                    point.PutCoords(100, 200);
                    feature.Shape = point;
                    feature.set_Value(customers.FindField("LOC_NAME"), level);
                    feature.Store();
                }
                ESRI.ArcGIS.Carto.IFeatureLayer layer = new ESRI.ArcGIS.Carto.FeatureLayerClass();
                layer.FeatureClass = customers;
                ((ESRI.ArcGIS.Carto.ILayer)layer).Name = "customers";

                // The layer object itself goes into SSCustLayer, and the text set in
                // SSCustLayerDescr is expected to appear in the report.
                string text = RunChapter(session, "MatchLevelSummaryReport", "Match", "SSCustLayer", layer, "SSCustUseSelected", false, "SSCustLayerDescr", "Shoppers");
                Assert.Contains("Shoppers", text);
                Assert.Contains("<tr><td>Street</td><td>3</td><td>60</td></tr>", text);
                Assert.Contains("<tr><td>ZIP</td><td>2</td><td>40</td></tr>", text);
            }
            finally
            {
                session.Close();
            }
        }

        /// <summary>A wizard holding only the survey groups page of the target customers chapter.</summary>
        public class SurveyGroupsComponent : BaseComponent
        {
            /// <summary>
            /// Init calls the base first and then adds the one page, so the wizard built on this
            /// component shows that page alone.
            /// </summary>
            public override int Init(object Application, IPropertySet propertySet)
            {
                base.Init(Application, propertySet);
                AddPage(new AddMRIGroupPage(), null, "Test");
                return 0;
            }
        }

        /// <summary>
        /// Without the survey data file, the survey groups page reports exactly one message and the
        /// wizard cannot finish.
        /// </summary>
        [Fact]
        public void SurveyGroupsPageWithoutTheSurveyDataSaysSoAndHoldsTheWizard()
        {
            string folder = NewFolder();
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(folder, "Repository"));
            HostSession session = HostSession.Start();
            string survey = dalraRa.ReportingRuntime.MRISurveyData.DataFile;
            // Renaming the file makes it unreadable to the page. The finally block moves it back
            // so that later tests find it.
            File.Move(survey, survey + ".away");
            try
            {
                SurveyGroupsComponent component = new SurveyGroupsComponent();
                component.Init(session.Application, new PropertySetClass());
                List<string> messages;
                using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, session.Application, new PropertySetClass(), new PropertySetClass()))
                {
                    // CatchMessages collects the messages raised while the wizard starts and the
                    // finish state is read.
                    messages = CatchMessages(() =>
                    {
                        Assert.True(wizard.Start());
                        Assert.False(wizard.CanFinish);
                    });
                }
                Assert.Single(messages);
                // The first line says the data can't be opened, and after the CRLF the cause names
                // the file path. StartsWith leaves the rest of the cause unchecked.
                Assert.StartsWith("The survey data can't be opened.\r\nCause: The survey data " + survey + " can't be read", messages[0]);
            }
            finally
            {
                File.Move(survey + ".away", survey);
                session.Close();
            }
        }

        /// <summary>A wizard holding only the thresholds page of the comparison chapters.</summary>
        public class ThresholdsComponent : BaseComponent
        {
            /// <summary>
            /// Page keeps the added page, cast from AddPage's result, so the test can set its
            /// threshold text and read its errors.
            /// </summary>
            public ThresholdsPage Page;

            public override int Init(object Application, IPropertySet propertySet)
            {
                base.Init(Application, propertySet);
                Page = (ThresholdsPage)AddPage(new ThresholdsPage(), null, "Test");
                return 0;
            }
        }

        /// <summary>
        /// The thresholds page's penetration bound: the error text and CanFinish follow each value
        /// set.
        /// </summary>
        [Fact]
        public void ThresholdsPageRefusesAPenetrationThresholdOutsideZeroToHundred()
        {
            string folder = NewFolder();
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(folder, "Repository"));
            HostSession session = HostSession.Start();
            try
            {
                ThresholdsComponent component = new ThresholdsComponent();
                component.Init(session.Application, new PropertySetClass());
                using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, session.Application, new PropertySetClass(), new PropertySetClass()))
                {
                    Assert.True(wizard.Start());
                    // errorProvider1 is a private instance field of ThresholdsPage, read by
                    // reflection from the page held in component.Page.
                    System.Windows.Forms.ErrorProvider ep = (System.Windows.Forms.ErrorProvider)typeof(ThresholdsPage)
                        .GetField("errorProvider1", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(component.Page);
                    System.Windows.Forms.Control box = component.Page.Controls.Find("tbPenetrationThreshold", true)[0];

                    // Setting the threshold text validates at once. 150 is above 100, so the page
                    // shows the error and holds the wizard; 25 then clears the error and lets the
                    // wizard finish.
                    component.Page.TxtPenetrationThreshold = "150";
                    Assert.Equal("The value must be greater than 0 and not greater than 100.", ep.GetError(box));
                    Assert.False(wizard.CanFinish);

                    component.Page.TxtPenetrationThreshold = "25";
                    Assert.Equal("", ep.GetError(box));
                    Assert.True(wizard.CanFinish);
                }
            }
            finally
            {
                session.Close();
            }
        }

        /// <summary>A wizard holding only the gap analysis's layers page, with the customer layer check that the analysis gives it.</summary>
        public class GapAnalysisLayersComponent : BaseComponent
        {
            public override int Init(object Application, IPropertySet propertySet)
            {
                base.Init(Application, propertySet);
                CustAndGLlayersSelectionPage page = (CustAndGLlayersSelectionPage)AddPage(new CustAndGLlayersSelectionPage(), null, "Test");
                // The page gets its customer layer check through the CheckCustsFeatureClass event,
                // wired here to the same static handler the analysis offers, so the message shown
                // is the analysis's own.
                page.CheckCustsFeatureClass += GPMarketAnalysisReportBase.CheckCustsLayerAndGetErrMessage;
                return 0;
            }
        }

        /// <summary>The gap analysis's layers page says why and holds the wizard while its customer layer is none.</summary>
        [Fact]
        public void GapAnalysisLayersPageHoldsTheWizardWithoutACustomerLayer()
        {
            string folder = NewFolder();
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(folder, "Repository"));
            HostSession session = HostSession.Start();
            try
            {
                ESRI.ArcGIS.Carto.IMap map = ((ESRI.ArcGIS.ArcMapUI.IMxDocument)session.Application.Document).FocusMap;
                // The map holds one point layer and one polygon layer, giving the customer and
                // geography boxes something to choose.
                map.AddLayer(MakeLayer(folder, "customers", false, "NAME", "c1", 10, 50));
                map.AddLayer(MakeLayer(folder, "units", true, "ID", "A", 500.0, "01"));
                GapAnalysisLayersComponent component = new GapAnalysisLayersComponent();
                component.Init(session.Application, new PropertySetClass());
                using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, session.Application, new PropertySetClass(), new PropertySetClass()))
                {
                    Assert.True(wizard.Start());
                    System.Windows.Forms.Control page = (System.Windows.Forms.Control)wizard.CurrentPage;
                    System.Windows.Forms.ErrorProvider ep = (System.Windows.Forms.ErrorProvider)typeof(CustAndGLlayersSelectionPage)
                        .GetField("EP", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(page);
                    dalraRa.Controls.Controls.LayersComboboxCtrl customers = (dalraRa.Controls.Controls.LayersComboboxCtrl)page.Controls.Find("cbCustomers", true)[0];
                    ((dalraRa.Controls.Controls.LayersComboboxCtrl)page.Controls.Find("cbGL", true)[0]).SelectedName = "units";
                    // Entry 0 of the customer box fails the check with "The dataset is not
                    // valid.", which holds the wizard. Choosing the customers layer by name then
                    // clears the error.
                    customers.SelectedIndex = 0;
                    Assert.Equal("The dataset is not valid.", ep.GetError(customers));
                    Assert.False(wizard.CanFinish);

                    customers.SelectedName = "customers";
                    Assert.Equal("", ep.GetError(customers));
                    Assert.True(wizard.CanFinish);
                }
            }
            finally
            {
                session.Close();
            }
        }

        /// <summary>A wizard holding only the study book name page (as in the manage branch).</summary>
        public class StudyNameComponent : BaseComponent
        {
            /// <summary>
            /// NamePage keeps the added page so the test can set names and the AllowExistingNames
            /// flag on it.
            /// </summary>
            public StudyBookNamePage NamePage;

            public override int Init(object Application, IPropertySet propertySet)
            {
                base.Init(Application, propertySet);
                NamePage = (StudyBookNamePage)AddPage(new StudyBookNamePage(), null, "Test");
                return 0;
            }
        }

        /// <summary>
        /// Reads the error text that the page's private EP provider shows on txtName; it is empty
        /// while the name is accepted.
        /// </summary>
        private static string NameError(StudyBookNamePage page)
        {
            System.Windows.Forms.ErrorProvider ep = (System.Windows.Forms.ErrorProvider)typeof(StudyBookNamePage)
                .GetField("EP", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(page);
            System.Windows.Forms.TextBox box = (System.Windows.Forms.TextBox)page.Controls.Find("txtName", true)[0];
            return ep.GetError(box);
        }

        /// <summary>
        /// The name page refuses empty and existing study names until existing names are allowed.
        /// </summary>
        [Fact]
        public void NamePageRefusesTheNameOfAnExistingStudyUnlessRenaming()
        {
            string folder = NewFolder();
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(folder, "Repository"));
            HostSession session = HostSession.Start();
            try
            {
                IBAProject project = Utilities.GetActiveProject();
                // A bare Book1 folder in the studies folder is enough for the name page to treat
                // Book1 as an existing study.
                Directory.CreateDirectory(Path.Combine(project.SegmentationStudiesFolder.Path, "Book1"));

                StudyNameComponent component = new StudyNameComponent();
                component.Init(session.Application, new PropertySetClass());
                IPropertySet results = new PropertySetClass();
                // The results carry MainWay set to Manage before the wizard starts, as the manage
                // branch passes them to this page.
                results.SetProperty("MainWay", (int)SSActions.Manage);
                using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, session.Application, new PropertySetClass(), results))
                {
                    Assert.True(wizard.Start());
                    StudyBookNamePage page = component.NamePage;

                    // An empty name, a taken name and a new name are tried in turn. Each
                    // assignment to StudyName revalidates the page and updates CanFinish.
                    page.StudyName = "";
                    Assert.Equal("Specify the segmentation study name.", NameError(page));
                    Assert.False(wizard.CanFinish);

                    page.StudyName = "Book1";
                    Assert.Equal("A segmentation study with this name already exists.", NameError(page));
                    Assert.False(wizard.CanFinish);

                    page.StudyName = "Book2";
                    Assert.Equal("", NameError(page));
                    Assert.True(wizard.CanFinish);

                    // Renaming or recomputing keeps the study's own name.
                    page.AllowExistingNames = true;
                    // The same Book1 refused above now passes; only the AllowExistingNames flag
                    // has changed.
                    page.StudyName = "Book1";
                    Assert.Equal("", NameError(page));
                    Assert.True(wizard.CanFinish);
                }
            }
            finally
            {
                session.Close();
            }
        }
    }
}
