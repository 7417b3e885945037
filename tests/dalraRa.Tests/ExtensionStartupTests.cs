using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BADatasetsManagerLib;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Location;
using ESRI.ArcGIS.LocationUI;
using dalraRa.Common;
using Host;
using Microsoft.Win32;
using Xunit;

namespace dalraRa.Tests
{
    /// <summary>
    /// The extension started in the host stand-in the way the program starts it (HostSession.Start: the application,
    /// the extension's Startup, the new document). Startup links the document events; the new-document handler ends
    /// by marking the document clean, so a dirty document that is announced again comes back clean.
    /// </summary>
    public class ExtensionStartupTests : IDisposable
    {
        private readonly TestData.UserSettings m_settings = new TestData.UserSettings();
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "startup_" + Guid.NewGuid().ToString("N"));

        /// <summary>The extension opens its repository when it starts: one in a temporary folder.</summary>
        public ExtensionStartupTests()
        {
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(m_folder, "Repository"));
        }

        public void Dispose()
        {
            try { Directory.Delete(m_folder, true); } catch { }
            m_settings.Dispose();
        }

        [Fact]
        public void StartupLinksTheDocumentEvents()
        {
            HostSession session = HostSession.Start();
            try
            {
                Assert.NotNull(session.Extension);
                Assert.Same(session.Extension, session.Application.FindExtensionByName(session.Extension.Name));

                IDocumentDirty2 dirty = (IDocumentDirty2)session.Document;
                dirty.SetDirty();
                session.Document.RaiseNewDocument();

                Assert.False(dirty.IsDirty());
            }
            finally
            {
                session.Close();
            }
        }

        [Fact]
        public void ShutdownUnlinksTheDocumentEvents()
        {
            HostSession session = HostSession.Start();
            session.Close();

            IDocumentDirty2 dirty = (IDocumentDirty2)session.Document;
            dirty.SetDirty();
            session.Document.RaiseNewDocument();

            Assert.True(dirty.IsDirty());
        }

        /// <summary>Closing the document closes the quick-start tutorial that is open.</summary>
        [Fact]
        public void ClosingTheDocumentClosesAnOpenTutorial()
        {
            HostSession session = HostSession.Start();
            using (Form main = new Form())
            {
                main.Show();
                dalraRa.BAExtension.QuickStartTutorialDialog tutorial = dalraRa.BAExtension.QuickStartTutorialDialog.Instance(session.Application);
                try
                {
                    tutorial.Show(main);
                    Assert.True(tutorial.Visible);
                }
                finally
                {
                    session.Close();
                }
                Assert.True(tutorial.IsDisposed);
            }
        }

        /// <summary>
        /// The step of opening a document (behind the licence check) adds the data set's locator to
        /// the application's list of address locators, once.
        /// </summary>
        [Fact]
        public void OpeningADocumentAddsTheDatasetsLocator()
        {
            string key = BARegistryUtilities.BA_KEY_PATH + "\\" + BARegistryUtilities.BA_DATASETS_KEY_NAME + "\\LocatorTest";
            Registry.LocalMachine.CreateSubKey(key).SetValue("Caption", "Locator test");
            DSManagerFactoryClass.Refresh();
            HostSession session = HostSession.Start();
            try
            {
                dalraRa.BAExtension.BAExtension extension = (dalraRa.BAExtension.BAExtension)session.Extension;
                extension.AddLocatorToDocument();
                extension.AddLocatorToDocument();

                ILocatorExtension locators = session.Application.Extensions.OfType<ILocatorExtension>().Single();
                Assert.Equal(1, locators.get_LocatorCount("Address"));
                Assert.Equal(AddressLocator.DefaultName, locators.get_Locator("Address", 0).Name);
            }
            finally
            {
                session.Close();
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
                DSManagerFactoryClass.Refresh();
            }
        }

        /// <summary>
        /// On a first welcome, opening a document shows the host's start dialog and opens the document chosen there;
        /// opening that one shows the dialog once more (answered with Cancel), and then it counts as shown.
        /// </summary>
        [Fact]
        public void OpeningADocumentOnAFirstWelcomeOpensTheOneChosenInTheStartDialog()
        {
            Directory.CreateDirectory(m_folder);
            string opened = Path.Combine(m_folder, "Opened.mxd"), chosen = Path.Combine(m_folder, "Chosen.mxd");
            File.WriteAllText(opened, "");
            File.WriteAllText(chosen, "");
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(BARegistryUtilities.BA_KEY_PATH))
                key.DeleteValue("CurrentUserFirstWelcome", false);
            HostSession session = HostSession.Start();
            try
            {
                var answered = new System.Collections.Generic.List<Form>();
                using (Timer timer = new Timer { Interval = 50 })
                {
                    timer.Tick += (s, e) =>
                    {
                        Form start = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Text == "Start" && !answered.Contains(f));
                        if (start == null)
                            return;
                        answered.Add(start);
                        start.Controls["txtPath"].Text = answered.Count == 1 ? chosen : "";
                        start.DialogResult = answered.Count == 1 ? DialogResult.OK : DialogResult.Cancel;
                    };
                    timer.Start();
                    session.Application.OpenDocument(opened);
                }

                Assert.Equal(2, answered.Count);
                Assert.Equal(chosen, session.Application.Templates[session.Application.Templates.Count - 1]);
                Assert.False(((dalraRa.BAExtension.BAExtension)session.Extension).FirstShowAssistant);
            }
            finally
            {
                session.Close();
            }
        }

        /// <summary>
        /// The main menu the host shows first: its items are made in the command bars from the names it lists (each
        /// command created and given the application), its sub-menus are bars of their own, and the commands behind the
        /// licence check are disabled.
        /// </summary>
        [Fact]
        public void MainMenuItemsAreCreatedInTheCommandBars()
        {
            HostSession session = HostSession.Start();
            try
            {
                CommandBar menu = (CommandBar)session.CommandBars.Find("dalraRa.BAExtension.BABusinessMenu");
                Assert.NotNull(menu);

                CommandItem store = menu.Items.Single(i => i.Command is dalraRa.BAExtension.BAStoreSetupCommand);
                Assert.True(store.Group);
                Assert.False(store.Command.Enabled);
                Assert.Contains(menu.Items, i => i.Command is dalraRa.BAExtension.BACustomerSetupCommand);

                CommandBar reports = menu.Items.OfType<CommandBar>().Single(b => b.Definition is dalraRa.BAExtension.BAReportsMenu);
                Assert.Equal(new[] { "BARunReportsCommand", "BAManageReportsCommand" },
                    reports.Items.Take(2).Select(i => i.Command.Name).ToArray());
                Assert.All(reports.Items.Take(2), i => Assert.False(i.Command.Enabled));
                Assert.Contains(menu.Items.OfType<CommandBar>(), b => b.Definition is dalraRa.BAExtension.BAABLMenu);
            }
            finally
            {
                session.Close();
            }
        }

        /// <summary>Site Prospecting's Point on Map makes the map tool current; the tool is behind the licence check like its siblings.</summary>
        [Fact]
        public void PointOnMapToolIsBehindTheLicenceCheck()
        {
            HostSession session = HostSession.Start();
            try
            {
                dalraRa.BAExtension.SiteProspectingPointOnMapCommand command = new dalraRa.BAExtension.SiteProspectingPointOnMapCommand();
                command.OnCreate(session.Application);
                command.OnClick();

                CommandItem tool = (CommandItem)session.Application.CurrentTool;
                Assert.IsType<dalraRa.TradeArea.SelectPointOnMapTool>(tool.Command);
                Assert.False(tool.Command.Enabled);
            }
            finally
            {
                session.Close();
            }
        }
    }
}
