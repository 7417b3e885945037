/*
 * Drives the project's report management, zip export and import, and portal sharing through their
 * real dialogs and wizard pages, against a repository folder that each test makes under the temp
 * folder and deletes afterwards. Each wizard is walked with Start, Next and Finish, and the
 * component's Execute is called only after the wizard is disposed, with the two property sets the
 * wizard filled. Modal windows are handled by a Windows Forms timer whose ticks run inside the
 * modal window's own message loop: Answer reads and closes message boxes, and the import test
 * presses OK on each ImportForm the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;

using dalraRa.BABusinessObjects;
using dalraRa.BAExtension;
using dalraRa.BAExtension.ProjectSharing;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.Controls;
using dalraRa.Repository;
using Xunit;
using static dalraRa.Tests.TestData;

namespace dalraRa.Tests
{
    /// <summary>
    /// The project's reports and the project catalog's actions, behind the licence check: Manage
    /// Reports through its component's wizard pages, export to a zip and import back through the
    /// two dialogs, and sharing on the portal.
    /// </summary>
    [Collection("Repository")]
    public class ProjectCatalogTests : IDisposable
    {
        /// <summary>
        /// Made before the constructor body runs and disposed last in Dispose, after the folder is
        /// removed.
        /// </summary>
        private readonly TestData.UserSettings m_settings = new TestData.UserSettings();
        private readonly string m_folder;
        private readonly AppRef m_app;
        private readonly IBAProject m_project;

        public ProjectCatalogTests()
        {
            // xUnit makes a new instance for each test, so every test gets its own folder; the "N"
            // format gives 32 hex digits with no hyphens.
            m_folder = Path.Combine(Path.GetTempPath(), "catalogtest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_folder);
            // Set before the AppRef and the active project are made, so that the repository path
            // is already in place when they are created.
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(m_folder, "Repository"));
            m_app = new AppRef();
            m_project = Utilities.GetActiveProject(m_app);
        }

        public void Dispose()
        {
            // A file still held open would make the delete throw; the exception is swallowed so
            // that the settings are still disposed.
            try { Directory.Delete(m_folder, true); } catch { }
            m_settings.Dispose();
        }

        [Fact]
        public void ManagedReportIsRenamedAndAnotherDeleted()
        {
            // Each report's Report.html holds its own name, so after the rename the content shows
            // which folder it came from.
            foreach (string name in new[] { "Rings", "Drive times", "Old" })
                File.WriteAllText(Path.Combine(m_project.ReportsFolder.CreateItem(name, "").FullPath, "Report.html"), name);

            var component = new BAManageReportsComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_app, wizardParams);
            using (var wizard = new BAManagedWizardImpl(component, m_app, wizardParams, results))
            {
                Assert.True(wizard.Start());
                ListBox reports = (ListBox)FindControl(wizard, "m_reportNames");
                // Created in the order Rings, Drive times, Old, but listed alphabetically.
                Assert.Equal(new[] { "Drive times", "Old", "Rings" }, reports.Items.Cast<string>());

                // "Old" is deleted once the question is answered yes.
                Select(reports, "Old");
                // Answering Yes to the confirmation is what lets the delete go ahead; exactly one
                // question is expected.
                List<string> asked = Answer(DialogResult.Yes, () => Click(FindControl(wizard, "deleteSelected")));
                Assert.Equal(new[] { BAManageReportsPage.MSG_REPORTS_WILL_BE_DELETED }, asked);
                Assert.Equal(new[] { "Drive times", "Rings" }, reports.Items.Cast<string>());

                // "Rings" is renamed; an empty name and the other report's name are refused.
                Select(reports, "Rings");
                ((RadioButton)FindControl(wizard, "m_rbRename")).Checked = true;
                Assert.True(wizard.Next());
                TextBox name = (TextBox)FindControl(wizard, "nameTextBox");
                Assert.Equal("Rings", name.Text);
                // Each pair is a refused text and the message it must raise: a single space counts
                // as empty, and "Drive times" is the other report's name.
                foreach (var refused in new[] { Tuple.Create(" ", BAReportNamePage.MSG_EMPTY_NAME), Tuple.Create("Drive times", BAReportNamePage.MSG_NAME_IN_USE) })
                {
                    name.Text = refused.Item1;
                    // Starts as true, so the following Assert.False proves that Finish ran and
                    // returned false, not that the action was skipped.
                    bool finished = true;
                    Assert.Equal(new[] { refused.Item2 }, Answer(DialogResult.OK, () => finished = wizard.Finish()));
                    Assert.False(finished);
                }
                name.Text = "Rings 2026";
                Assert.True(wizard.Finish());
            }
            // Runs after the wizard is disposed; the rename and delete are carried only in results
            // and wizardParams.
            component.Execute(results, wizardParams);

            Assert.Equal(new[] { "Drive times", "Rings 2026" }, Names(m_project.ReportsFolder));
            // The renamed folder still holds the "Rings" report's file, so this was a rename and
            // not a new report.
            Assert.Equal("Rings", File.ReadAllText(Path.Combine(m_project.ReportsFolder.Path, "Rings 2026", "Report.html")));
        }

        [Fact]
        public void ExportedProjectIsImportedBackWithItsItems()
        {
            string item = m_project.TradeAreasFolder.CreateItem("Rings 1 mile", "").FullPath;
            File.WriteAllText(Path.Combine(item, "rings.txt"), "1 mile");
            // The zip goes into the test's own folder and is removed with it.
            string zip = Path.Combine(m_folder, "backup.zip");

            using (var export = new ExportBackupPropertiesForm { Project = m_project })
            {
                export.Controls.Find("textBox_ZipFile", true)[0].Text = zip;
                Click(export.Controls.Find("okButton", true)[0]);
            }
            // Removing the item means that only the import can make it reappear.
            m_project.TradeAreasFolder.DeleteItem("Rings 1 mile", "");

            // ImportProject shows its form modally and does not return until it closes; the
            // timer's ticks run in that modal loop and press OK.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // The list is copied first because pressing OK closes the form and would
                    // change OpenForms during enumeration.
                    foreach (ImportForm form in Application.OpenForms.OfType<ImportForm>().ToList())
                        ((Button)form.Controls.Find("okButton", true)[0]).PerformClick();
                };
                timer.Start();
                new BAProjectCatalogUI().ImportProject(m_project, zip);
            }

            Assert.Equal(new[] { "Rings 1 mile" }, Names(m_project.TradeAreasFolder));
            // The item comes back at the same path, with its file's content unchanged.
            Assert.Equal("1 mile", File.ReadAllText(Path.Combine(item, "rings.txt")));
        }

        /// <summary>An export whose zip can't be written (its folder isn't there) says so and keeps the dialog open.</summary>
        [Fact]
        public void ExportThatCantWriteTheZipSaysSoAndKeepsTheDialogOpen()
        {
            m_project.TradeAreasFolder.CreateItem("Rings 1 mile", "");
            // The "missing" subfolder is never created, so writing the zip has to fail.
            string zip = Path.Combine(m_folder, "missing", "backup.zip");

            using (var export = new ExportBackupPropertiesForm { Project = m_project })
            {
                export.Controls.Find("textBox_ZipFile", true)[0].Text = zip;
                List<string> messages = Answer(DialogResult.OK, () => Click(export.Controls.Find("okButton", true)[0]));
                Assert.Single(messages);
                // A DialogResult other than OK means the dialog did not close as accepted.
                Assert.NotEqual(DialogResult.OK, export.DialogResult);
            }
            Assert.False(File.Exists(zip));
        }

        [Fact]
        public async System.Threading.Tasks.Task SharingAnswersThatTheAccountIsNotSignedIn()
        {
            m_project.TradeAreasFolder.CreateItem("Rings 1 mile", "");
            var tree = new AdvancedProjectTreeView { Filter = BAOutputData.AllNoRaw, Project = m_project };

            // Nothing checked: the window's check refuses with its message.
            var model = new ShareProjectViewModel(tree);
            // With no tree node checked, Validate shows one message box whose text is the resource
            // string, and returns false.
            Assert.Equal(new[] { RMW.GetStr("IDS_SHARE_DLG_VALIDATE_NO_PROJECT_ITEMS_SELECTED", typeof(ShareProjectViewModel)) },
                Answer(DialogResult.OK, () => Assert.False(model.Validate())));

            tree.SetChecked(tree.Nodes[0], AdvancedProjectTreeView.CheckState.Checked);
            Assert.True(model.Validate());
            // The items to share are the GX objects under the project's nodes; only the one trade
            // area made above is expected.
            var items = tree.GetProjectNodes().Nodes.OfType<GxObjectNode>().Select(n => n.GetGxObject).ToList();
            Assert.Equal(new[] { "Rings 1 mile" }, items.Select(i => i.Name));
            var parameters = new ProjectParameters { SelectionWay = ProjectSelectionWay.CreateNewProject, ProjectName = model.NewProjectName, ProjectServiceName = model.NewProjectServiceName };

            // The share is attempted with a new project's name and service name taken from the
            // view model; no account is signed in, so it must fail with an error mentioning
            // sign-in.
            ArcGisShare.ShareResult result = await new ArcGisShare().ShareProjectServiceAsync(items, parameters);
            Assert.False(result.IsSucceeded);
            Assert.Contains("Sign in", result.Error);
        }

        private static IEnumerable<string> Names(IBAFolder folder)
        {
            // The names come back as an IArray, copied by index into a list of strings.
            IArray names = folder.GetItemsNames("");
            return Enumerable.Range(0, names.Count).Select(i => (string)names.get_Element(i)).ToList();
        }

        private static void Select(ListBox list, string item)
        {
            // Clearing first leaves exactly one selected item even if the list allows several; a
            // name not in the list gives index -1, and SetSelected throws.
            list.ClearSelected();
            list.SetSelected(list.Items.IndexOf(item), true);
        }

        /// <summary>The button's click, as a user's on the shown window.</summary>
        private static void Click(Control button)
        {
            // Calls the protected OnClick through reflection, which raises Click even on a form
            // that was never shown, where PerformClick would do nothing because the button can't
            // be selected.
            typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
        }

        /// <summary>Runs the action; every message box it shows is read and answered. Returns the texts.</summary>
        private static List<string> Answer(DialogResult answer, Action action)
        {
            List<string> texts = new List<string>();
            // A box stays open until its modal loop notices the new DialogResult, so later ticks
            // may see it again; the set makes sure each box is read and answered once.
            HashSet<Form> answered = new HashSet<Form>();
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // Message boxes are picked by their type's name, and the list is copied
                    // because answering one may close it while OpenForms is being enumerated.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                    {
                        if (!answered.Add(form))
                            continue;
                        texts.Add(MessageText(form));
                        form.DialogResult = answer;
                    }
                };
                timer.Start();
                // The action runs synchronously; ticks happen only while it sits in a modal loop,
                // so every box has been answered by the time it returns, and disposing the timer
                // stops it.
                action();
            }
            return texts;
        }
    }
}
