using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using dalraRa.BAExtension;
using dalraRa.BAExtension.ProjectExplorer;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.Repository;
using Host;
using Extension = dalraRa.BAExtension.BAExtension;
using Xunit;
using static dalraRa.Tests.TestData;

namespace dalraRa.Tests
{
    /// <summary>
    /// The jobs of the extension's window in the host stand-in, over a repository of the test's own:
    /// the project explorer's tree, its item and barrier menus, its buttons and saved views; the
    /// toolbar, copy map and report designer commands; the extension's services.
    /// </summary>
    [Collection("Repository")]
    public class ExplorerWindowTests : IDisposable
    {
        private readonly TestData.UserSettings m_settings = new TestData.UserSettings();
        private readonly string m_folder;
        private readonly HostSession m_session;
        private Form m_host;

        public ExplorerWindowTests()
        {
            m_folder = Path.Combine(Path.GetTempPath(), "explorer_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_folder);
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(m_folder, "Repository"));
            m_session = HostSession.Start();
        }

        public void Dispose()
        {
            if (m_host != null)
                m_host.Dispose();
            // the window is gone: nothing after this test reaches it
            UtilitiesDesktop.ProjectExplorer = null;
            UtilitiesDesktop.DockableBAWindow = null;
            m_session.Close();
            try { Directory.Delete(m_folder, true); } catch { }
            m_settings.Dispose();
        }

        #region Helpers

        /// <summary>The extension's window shown by its command in a form of the host, and its Project Explorer page.</summary>
        private ProjectExplorerPage ShowExplorer()
        {
            m_session.CreateDockableWindows();
            m_session.CommandBars.Find(HostSession.WindowCommand).Execute();
            BAWindow window = m_session.Application.DockableWindows.Select(w => w.Definition).OfType<BAWindow>().Single();
            m_host = new Form { Width = 400, Height = 700 };
            window.Dock = DockStyle.Fill;
            m_host.Controls.Add(window);
            m_host.Show();
            Application.DoEvents();
            return (ProjectExplorerPage)window.ProjectExplorer;
        }

        private static TriStateTreeView Tree(ProjectExplorerPage page)
        {
            return page.Controls.OfType<TriStateTreeView>().Single();
        }

        private static TreeNode Node(ProjectExplorerPage page, string text)
        {
            TriStateTreeView tree = Tree(page);
            tree.ExpandAll();
            Application.DoEvents();
            return tree.Nodes[0].Nodes.Cast<TreeNode>().SelectMany(g => g.Nodes.Cast<TreeNode>()).SingleOrDefault(n => n.Text == text);
        }

        /// <summary>A barrier drawn as a square, written the way the graphic-element command writes it.</summary>
        private static void AddBarrier(string name)
        {
            BABarrierWriter writer = new BABarrierWriter { BarrierName = name };
            writer.StartBarrierWriting(esriGeometryType.esriGeometryPolygon, new SpatialReferenceEnvironmentClass().CreateProjectedCoordinateSystem(3857));
            IPolygon square = new PolygonClass();
            IPointCollection points = (IPointCollection)square;
            foreach (double[] xy in new[] { new double[] { 0, 0 }, new double[] { 0, 10 }, new double[] { 10, 10 }, new double[] { 10, 0 } })
                points.AddPoint(new PointClass { X = xy[0], Y = xy[1] });
            writer.AddGeometry(square);
            writer.FinishBarrierWriting();
        }

        /// <summary>
        /// Right-clicks the node and runs the command of an item of the menu that opens (its body: the item menus are
        /// behind the licence check), answering Yes to what it asks.
        /// </summary>
        private static void RunFromMenu(ProjectExplorerPage page, TreeNode node, Func<ICommand, bool> item)
        {
            Answer(DialogResult.Yes, MenuCommand(page, node, item).OnClick);
        }

        /// <summary>Right-clicks the node and gives the command of an item of the menu that opens.</summary>
        private static ICommand MenuCommand(ProjectExplorerPage page, TreeNode node, Func<ICommand, bool> item)
        {
            TriStateTreeView tree = Tree(page);
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree,
                new object[] { new MouseEventArgs(MouseButtons.Right, 1, node.Bounds.X + 2, node.Bounds.Y + node.Bounds.Height / 2, 0) });
            ContextMenuStrip menu = (ContextMenuStrip)typeof(BAWindow).Assembly.GetType("dalraRa.BAExtension.ProjectExplorer.ContextMenus").GetField("contextMenu", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            ICommand command = menu.Items.OfType<ToolStripMenuItem>().Select(i => (ICommand)i.Tag).Single(item);
            menu.Close();
            return command;
        }

        /// <summary>Runs the action; each dialog it opens is handed, once, to the handler (run from the dialog's loop).</summary>
        private static void RunDialogs(Action action, Action<Form> handler)
        {
            HashSet<Form> handled = new HashSet<Form>();
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                    if (form != null && handled.Add(form))
                        form.BeginInvoke(handler, form);
                };
                timer.Start();
                action();
            }
        }

        /// <summary>Runs the action; every dialog it opens is closed with the answer given. Returns the dialogs' texts.</summary>
        private static List<string> Answer(DialogResult answer, Action action)
        {
            List<string> texts = new List<string>();
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        texts.Add(MessageText(form));
                        form.DialogResult = answer;
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }

        /// <summary>A shapefile of polygons in the project's Custom Data folder, listed by the reloaded tree.</summary>
        private static TreeNode AddCustomData(ProjectExplorerPage page, string name)
        {
            IBAProject project = BARepository.Default.GetDefaultProject();
            IFeatureWorkspace custom = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(project.CustomDataFolder.Path, 0);
            custom.CreateFeatureClass(name, ShapefileFields(esriGeometryType.esriGeometryPolygon, "PARCEL"), null, null, esriFeatureType.esriFTSimple, "Shape", "");
            page.ReloadTree();
            return Node(page, name + ".shp");
        }

        private List<string> LayerNames()
        {
            List<string> names = new List<string>();
            ESRI.ArcGIS.Carto.IEnumLayer layers = m_session.Document.FocusMap.get_Layers(null, true);
            for (ESRI.ArcGIS.Carto.ILayer layer = layers.Next(); layer != null; layer = layers.Next())
                names.Add(layer.Name);
            return names;
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        private static Button Button(ProjectExplorerPage page, string text)
        {
            return page.Controls.OfType<Button>().Single(b => b.Text == text);
        }

        #endregion

        /// <summary>
        /// The tree, reloaded by the extension for a caller of IBAExtension2, lists a barrier; it lists a shapefile of the
        /// project's Custom Data folder beside a trade area, and refreshes from the map without failing on the barriers group.
        /// </summary>
        [Fact]
        public void TreeListsBarriersAndCustomData()
        {
            ProjectExplorerPage page = ShowExplorer();
            IBAProject2 project = (IBAProject2)BARepository.Default.GetDefaultProject();
            AddBarrier("Road works");

            ((IBAExtension2)m_session.Extension).ReloadProjectExplorer();
            Assert.NotNull(Node(page, "Road works.shp"));
            Assert.NotNull(AddCustomData(page, "parcels"));
        }

        /// <summary>
        /// Two layer files of the Custom Data folder whose data lie in one personal geodatabase are both listed, and so
        /// are the groups after Custom Data.
        /// </summary>
        [Fact]
        public void TreeListsLayerFilesOfOnePersonalGeodatabase()
        {
            ProjectExplorerPage page = ShowExplorer();
            IBAProject project = BARepository.Default.GetDefaultProject();
            AccessWorkspaceFactoryClass factory = new AccessWorkspaceFactoryClass();
            factory.Create(project.CustomDataFolder.Path, "stores", null, 0);
            IFeatureWorkspace stores = (IFeatureWorkspace)factory.OpenFromFile(Path.Combine(project.CustomDataFolder.Path, "stores.mdb"), 0);
            foreach (string name in new[] { "North", "South" })
            {
                ESRI.ArcGIS.Carto.ILayerFile layerFile = new ESRI.ArcGIS.Carto.LayerFileClass();
                layerFile.New(Path.Combine(project.CustomDataFolder.Path, name + ".lyr"));
                IFeatureClass featureClass = stores.CreateFeatureClass(name, ShapefileFields(esriGeometryType.esriGeometryPoint, "STORE_ID"), null, null, esriFeatureType.esriFTSimple, "Shape", "");
                layerFile.ReplaceContents(new ESRI.ArcGIS.Carto.FeatureLayerClass { FeatureClass = featureClass, Name = name + " stores" });
                layerFile.Save();
            }
            AddBarrier("Road works");
            page.ReloadTree();

            Assert.NotNull(Node(page, "North stores"));
            Assert.NotNull(Node(page, "South stores"));
            Assert.NotNull(Node(page, "Road works.shp"));
        }

        /// <summary>The trade area's and the barrier's context menus delete them from the project.</summary>
        [Fact]
        public void ItemAndBarrierMenusDeleteThem()
        {
            ProjectExplorerPage page = ShowExplorer();
            IBAProject2 project = (IBAProject2)BARepository.Default.GetDefaultProject();
            project.TradeAreasFolder.CreateItem("Rings", "");
            AddBarrier("Road works");
            page.ReloadTree();

            RunFromMenu(page, Node(page, "Rings"), c => c.Name == "BAItemDelete");
            RunFromMenu(page, Node(page, "Road works.shp"), c => c.Caption == RMW.GetStr("IDS_NETWORK_BARRIERS_CONTEXT_MENU_DELETE", typeof(BAWindow)));

            Assert.False(project.TradeAreasFolder.ItemExists("Rings", ""));
            Assert.False(File.Exists(Path.Combine(project.BarriersFolder.Path, "Road works.shp")));
            Assert.Null(Node(page, "Rings"));
            Assert.Null(Node(page, "Road works.shp"));
        }

        /// <summary>The Custom Data item menu deletes a feature class of a file geodatabase; the geodatabase's other one stays.</summary>
        [Fact]
        public void CustomDataMenuDeletesAFeatureClassOfAFileGeodatabase()
        {
            ProjectExplorerPage page = ShowExplorer();
            IBAProject project = BARepository.Default.GetDefaultProject();
            FileGDBWorkspaceFactoryClass factory = new FileGDBWorkspaceFactoryClass();
            factory.Create(project.CustomDataFolder.Path, "sites", null, 0);
            IFeatureWorkspace sites = (IFeatureWorkspace)factory.OpenFromFile(Path.Combine(project.CustomDataFolder.Path, "sites.gdb"), 0);
            foreach (string name in new[] { "parcels", "roads" })
                sites.CreateFeatureClass(name, ShapefileFields(esriGeometryType.esriGeometryPolygon, "PARCEL"), null, null, esriFeatureType.esriFTSimple, "Shape", "");
            page.ReloadTree();

            RunFromMenu(page, Node(page, "sites.gdb/parcels"), c => c.Caption == RMW.GetStr("IDS_CUSTOM_DATA_ITEM_CONTEXT_MENU_DELETE", typeof(BAWindow)));

            Assert.Null(Node(page, "sites.gdb/parcels"));
            Assert.NotNull(Node(page, "sites.gdb/roads"));
        }

        /// <summary>
        /// The Custom Data item menu copies a layer file to another project with its shapefile, which lies outside the
        /// project; the copied layer file points at the copied shapefile.
        /// </summary>
        [Fact]
        public void CustomDataMenuCopiesALayerFileWithItsShapefile()
        {
            ProjectExplorerPage page = ShowExplorer();
            IBAProject project = BARepository.Default.GetDefaultProject();
            IBAProject downtown = BARepository.Default.CreateProject("Downtown");
            string data = Path.Combine(m_folder, "data");
            Directory.CreateDirectory(data);
            IFeatureWorkspace workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(data, 0);
            ESRI.ArcGIS.Carto.ILayerFile layerFile = new ESRI.ArcGIS.Carto.LayerFileClass();
            layerFile.New(Path.Combine(project.CustomDataFolder.Path, "parcels.lyr"));
            IFeatureClass parcels = workspace.CreateFeatureClass("parcels", ShapefileFields(esriGeometryType.esriGeometryPolygon, "PARCEL"), null, null, esriFeatureType.esriFTSimple, "Shape", "");
            layerFile.ReplaceContents(new ESRI.ArcGIS.Carto.FeatureLayerClass { FeatureClass = parcels, Name = "Parcels" });
            layerFile.Save();
            page.ReloadTree();

            ICommand copy = MenuCommand(page, Node(page, "Parcels"), c => c.Caption == RMW.GetStr("IDS_CUSTOM_DATA_ITEM_CONTEXT_MENU_COPY", typeof(BAWindow)));
            RunDialogs(copy.OnClick, form =>
            {
                form.Controls.OfType<ListBox>().Single().SelectedItem = "Downtown";
                form.AcceptButton.PerformClick();
            });

            Assert.True(File.Exists(Path.Combine(downtown.CustomDataFolder.Path, "parcels.shp")));
            layerFile.Open(Path.Combine(downtown.CustomDataFolder.Path, "parcels.lyr"));
            IDataset copied = (IDataset)((ESRI.ArcGIS.Carto.IFeatureLayer)layerFile.Layer).FeatureClass;
            Assert.Equal(Path.GetFullPath(downtown.CustomDataFolder.Path), Path.GetFullPath(copied.Workspace.PathName));
        }
    
        /// <summary>The button labelled Apply puts the checked items on the map; the one labelled Clear sets the checks back to what the map shows.</summary>
        [Fact]
        public void ApplyPutsTheCheckedItemsOnTheMap()
        {
            ProjectExplorerPage page = ShowExplorer();
            TreeNode parcels = AddCustomData(page, "parcels");
            AddBarrier("Road works");
            page.ReloadTree();
            parcels = Node(page, "parcels.shp");
            Tree(page).SetChecked(parcels, TriStateTreeView.CheckState.Checked);
            Tree(page).SetChecked(Node(page, "Road works.shp"), TriStateTreeView.CheckState.Checked);

            Button(page, "Apply").PerformClick();

            Assert.Contains("parcels", LayerNames());
            // The barrier is shown in the barriers group, which the extension's barriers service gives.
            ESRI.ArcGIS.Carto.ICompositeLayer barriers = ((global::BAInterfaces.IBANetworkBarriers)m_session.Extension).NetworkBarriers;
            Assert.Equal(1, barriers.Count);
            Assert.Equal("Road works", barriers.get_Layer(0).Name);
            Tree(page).SetChecked(parcels, TriStateTreeView.CheckState.Unchecked);
            Button(page, "Clear").PerformClick();
            Assert.Equal(TriStateTreeView.CheckState.Checked, Tree(page).GetChecked(parcels));
        }

        /// <summary>A view of the checked items saved from the views dialog and opened again later checks them again.</summary>
        [Fact]
        public void SavedViewOpensAgain()
        {
            ProjectExplorerPage page = ShowExplorer();
            TreeNode parcels = AddCustomData(page, "parcels");
            Tree(page).SetChecked(parcels, TriStateTreeView.CheckState.Checked);
            Button views = Button(page, "V");

            // New, named "Parcels", then Close.
            RunDialogs(views.PerformClick, form =>
            {
                if (form is ViewNameDialog)
                {
                    form.Controls.OfType<TextBox>().Single().Text = "Parcels";
                    form.DialogResult = DialogResult.OK;
                }
                else
                {
                    ((Button)form.Controls["btNew"]).PerformClick();
                    form.DialogResult = DialogResult.Cancel;
                }
            });
            Tree(page).UncheckAllNodes(Tree(page).Nodes[0]);

            // The view chosen and applied.
            RunDialogs(views.PerformClick, form => form.DialogResult = DialogResult.OK);

            Assert.Equal(TriStateTreeView.CheckState.Checked, Tree(page).GetChecked(parcels));
        }
    
        /// <summary>New Project takes a name not made yet and refuses one that a project has, with the page's message.</summary>
        [Fact]
        public void NewProjectTakesAFreeNameAndRefusesAUsedOne()
        {
            BARepository.Default.CreateProject("Lakeside");
            BANewProjectComponent component = new BANewProjectComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_session.Application, wizardParams);
            using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, m_session.Application, wizardParams, results))
            {
                Assert.True(wizard.Start());
                Control page = (Control)wizard.CurrentPage;
                TextBox name = (TextBox)page.Controls.Find("nameTextBox", true).Single();

                name.Text = "Lakeside";
                List<string> messages = Answer(DialogResult.OK, () => Assert.False(wizard.Finish()));
                Assert.Equal(RMW.GetStr("IDS_PROJECT_WITH_THIS_NAME", page) + "\r\n" + RMW.GetStr("IDS_CHOOSE_ANOTHER_NAME", page), messages.Single());

                name.Text = "Lakeside 2025";
                Assert.True(wizard.Finish());
            }
            component.Execute(results, wizardParams);

            Assert.Equal("Lakeside 2025", Utilities.GetActiveProject(m_session.Application).ProjectName);
        }
    
        /// <summary>Manage Projects renames a project that isn't the current one, and the current project stays current.</summary>
        [Fact]
        public void RenamingAnotherProjectKeepsTheCurrentOne()
        {
            BARepository.Default.CreateProject("Lakeside");
            BARepository.Default.CreateProject("Harbour");
            UtilitiesDesktop.SetProjectProperty(m_session.Application, "Lakeside");
            BAManageProjectsComponent component = new BAManageProjectsComponent();
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            component.Init(m_session.Application, wizardParams);
            using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, m_session.Application, wizardParams, results))
            {
                Assert.True(wizard.Start());
                ListBox projects = (ListBox)FindControl(wizard, "m_prjNames");
                projects.ClearSelected();
                projects.SelectedItem = "Harbour";
                ((RadioButton)FindControl(wizard, "m_rbRename")).Checked = true;
                Assert.True(wizard.Next());
                SetText(wizard, "nameTextBox", "Harbour 2026");
                Assert.True(wizard.Finish());
            }
            component.Execute(results, wizardParams);

            Assert.True(BARepository.Default.ProjectExists("Harbour 2026"));
            Assert.False(BARepository.Default.ProjectExists("Harbour"));
            Assert.Equal("Lakeside", Utilities.GetActiveProject(m_session.Application).ProjectName);
        }
    
        /// <summary>A custom field list is written to the repository's folder, before any project is made, and read back from it.</summary>
        [Fact]
        public void FieldListIsWrittenAndReadBack()
        {
            IArray fields = new ArrayClass();
            fields.Add("TOTPOP");
            fields.Add("TOTHH");

            Assert.True(FieldListManager.Instance.AddCustomFieldList("Totals", fields));

            Assert.True(File.Exists(Path.Combine(BARepository.HomePath, FieldListManager.cFileXMLName_CustomFildsLists)));
            FieldListManager.Instance.Update();
            IArray read = FieldListManager.Instance.GetList(FieldList.FieldListCategory.Custom, "Totals").ListVisibleFields;
            Assert.Equal(new[] { "TOTPOP", "TOTHH" }, Enumerable.Range(0, read.Count).Select(i => read.get_Element(i)).ToArray());
        }
    
        /// <summary>Show BA Toolbar shows the toolbar the host made; the window's Tools hide it again.</summary>
        [Fact]
        public void ToolbarIsShownAndHiddenAgain()
        {
            ICommandBar toolbar = (ICommandBar)m_session.CommandBars.Find(HostSession.Toolbars[0], false, true);
            Assert.NotNull(toolbar);

            ShowBACommand show = new ShowBACommand();
            show.OnCreate(m_session.Application);
            show.OnClick();
            Assert.True(Extension.IsToolbarVisible());

            Extension.HideToolbar(m_session.Application, true);
            Assert.False(toolbar.IsVisible());
        }
    
        /// <summary>Copy Map of the window's Tools puts the map's picture on the clipboard.</summary>
        [Fact]
        public void CopyMapPutsTheMapsPictureOnTheClipboard()
        {
            ShowExplorer();
            AddBarrier("Road works");
            IFeatureWorkspace workspace = (IFeatureWorkspace)((IBAProject2)BARepository.Default.GetDefaultProject()).BarriersFolder.BarriersWorkspace;
            m_session.Document.FocusMap.AddLayer(new ESRI.ArcGIS.Carto.FeatureLayerClass { FeatureClass = workspace.OpenFeatureClass("Road works"), Name = "Road works" });
            Clipboard.Clear();

            ToolStripItem copy = Descendants(m_host).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).Single(i => i.Name == "copyMapBtn");
            copy.PerformClick();

            // (Mono reads a picture back from its clipboard as nothing, so only its presence is checked.)
            Assert.True(Clipboard.ContainsImage());
        }
    
        /// <summary>Open Report Designer (behind its licence check) starts the designer program that lies beside the extension.</summary>
        [Fact]
        public void ReportDesignerStarts()
        {
            BAOpenReportDesignerCommand command = new BAOpenReportDesignerCommand();
            command.OnCreate(m_session.Application);
            command.OnClick();

            System.Diagnostics.Process designer = (System.Diagnostics.Process)typeof(BAOpenReportDesignerCommand)
                .GetField("editorProcess", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            try
            {
                Assert.False(designer.WaitForExit(3000));
            }
            finally
            {
                designer.Kill();
            }
        }
    }
}
