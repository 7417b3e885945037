/*
 * Implements a tab page whose tri-state tree lists a repository project's items by category and
 * keeps the tree's check marks in step with the layers and standalone tables of the ArcMap focus
 * map. Refresh rebuilds a PELayerFinder index from tree nodes to data-source paths, then walks the
 * map and checks each node whose data is loaded, adding nodes for loaded datasets the tree lacks.
 * UpdateMap works in the other direction: it loads every checked item, records it in
 * m_addedLayers, and at the project root removes project layers and tables that were not recorded.
 * m_enableRefresh blocks re-entry while either direction runs, because map edits raise document
 * events that call Refresh. Right-clicks fill shared selection fields that context menus read back
 * through the interface members, and visibility-dependent work is deferred through flags until
 * OnWindowShow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.LocationUI;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using BAInterfaces;
using dalraRa.Common;

namespace dalraRa.BAExtension.ProjectExplorer
{
  /// <summary>
  /// Serves both explorer interfaces from one page, so the selection fields below are shared by the
  /// context menus of both.
  /// </summary>
  public class ProjectExplorerPage : System.Windows.Forms.TabPage, dalraRa.Common.IProjectExplorer2, BAInterfaces.IProjectExplorer
  {
    #region Class Members

    private ESRI.ArcGIS.Framework.IApplication m_app;
    ESRI.ArcGIS.ArcMapUI.IMxDocument m_mxDoc;
    ESRI.ArcGIS.Carto.PageLayout m_pageLayout;
    private IBARepository m_repository;
    /// <summary>
    /// Fetched lazily by Refresh; while it is null the deferral checks in ReloadTree and
    /// SwitchToActiveProject treat the window as visible and act at once.
    /// </summary>
    private IDockableWindow m_dockWin = null;
    /// <summary>
    /// Name of the project shown in the combo box; Init, switchToActiveProject,
    /// LoadProjectToListBox and the combo's change handler all overwrite it.
    /// </summary>
    private string m_currProject = null;
    /// <summary>
    /// Re-entry guard: Refresh does nothing while this is false. Init, Refresh and button5_Click
    /// clear it for the length of their work and restore it in a finally block.
    /// </summary>
    private bool m_enableRefresh;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    /// <summary>
    /// Full label captions captured before the first paint, so ReduceString always shortens from
    /// the complete text rather than from an already truncated one.
    /// </summary>
    private string m_caption1 = null;
    private string m_caption2 = null;
    /// <summary>
    /// Set when a switch to the active project is requested while the dock window is hidden;
    /// OnWindowShow performs the switch and clears it.
    /// </summary>
    private bool m_setActiveProjectOnWindowShow = false;
    /// <summary>
    /// Starts true, so the first ReloadTree runs even when the window is hidden; OnWindowShow
    /// clears it after reloading.
    /// </summary>
    private bool m_reloadTreeOnWindowShow = true;
    private System.Windows.Forms.ComboBox ProjectComboBox;
    private System.Windows.Forms.Button button4;
    private System.Windows.Forms.Button button5;
    /// <summary>
    /// Holds MapItemHashKey entries (category, lowercased path) for the items UpdateMap loaded on
    /// its current pass. It is cleared at the project root and then consulted to decide which map
    /// layers and tables to remove.
    /// </summary>
    private readonly Hashtable m_addedLayers;
    /// <summary>
    /// Rebuilt from the tree on every visible Refresh; UpdateMap reads the last built instance when
    /// it resolves custom data and barrier layers.
    /// </summary>
    private PELayerFinder m_layerFinder;
    private System.Windows.Forms.Button btManageView;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.ComponentModel.IContainer components;
    private BAInterfaces.IBAExtension m_baExt;
    private System.Windows.Forms.Button btnHelp;
    private TriStateTreeView treeView1;
    /// <summary>
    /// Filled on right-click. It holds an IBAMultiLayerItem for repository items, or data-source
    /// path strings for custom data and network barrier nodes, so readers must expect either type.
    /// </summary>
    private System.Collections.ArrayList m_selectedItemsArray;
    /// <summary>
    /// Maps each selected path string to its tree node, so RemoveLayerFromMapByDataSourcePath can
    /// recover the node's text after the menu closes.
    /// </summary>
    private Hashtable m_selectedItems2Nodes;
    private System.Windows.Forms.Button btnRefresh;
    /// <summary>
    /// Lets OnVisibleChanged run one Refresh the first time visibility changes, then never again.
    /// </summary>
    private bool m_refreshOnVisibleChange = true;

    // This member variable is populated when the tree is right-clicked. It is used to initialize the member
    // variable with the same name before the Project context menu is activated.
    private string m_strProjectName = "";
    /// <summary>
    /// Hash key that pairs an item's category with its path. Two keys are equal only when both
    /// parts match, so the same path under two categories gives two distinct entries.
    /// </summary>
    private class MapItemHashKey
    {
      public Category ItemCategory;
      public string PathName;

      public MapItemHashKey( Category in_category, string in_path ) 
      {
        ItemCategory = in_category;
        PathName = in_path;
      }

      public override bool Equals(object obj)
      {
        //Check for null and compare run-time types.
        if (obj == null || GetType() != obj.GetType()) return false;
        MapItemHashKey item = (MapItemHashKey)obj; 
        return ItemCategory == item.ItemCategory && PathName == item.PathName;
      }
      public override int GetHashCode()
      {
        // Hashes only the path. This stays consistent with Equals, because equal keys always share
        // a path; PathName must be non-null or hashing throws.
        return PathName.GetHashCode();
      }
    }
    #endregion

    /// <summary>
    /// InitializeComponent must run before the caption fields and button layout are read, and Init
    /// runs last because it depends on the constructed controls.
    /// </summary>
    public ProjectExplorerPage()
    {
      dalraRa.Common.Utilities.InitUICulture();
      InitializeComponent();
      m_addedLayers = new Hashtable();

      m_enableRefresh = true;
      m_caption1 = label1.Text;
      m_caption2 = label2.Text;

      toolTip1.SetToolTip(button4, "Manage Project Explorer Map Subsets");

      //----------------------------------------------------------
      // Set width and location of "switch project" button
      //----------------------------------------------------------
      button5.Width = MeasureStringWidthFormat(button5.Text, button5.Font) + 20;
      int x = Width - button5.Width - 18;
      if (x > 0)
        button5.SetBounds(x, button5.Location.Y, button5.Width, button5.Height);

      //----------------------------------------------------------
      // Set width and location of "refresh project" button
      //----------------------------------------------------------
      btnRefresh.Width = MeasureStringWidthFormat(btnRefresh.Text, btnRefresh.Font) + 20;
      // Places the refresh button directly to the left of button5 using the same padding and
      // margin, again only when the computed x is positive.
      x = Width - btnRefresh.Width - 18 - button5.Width;
      if (x > 0)
        btnRefresh.SetBounds(x, btnRefresh.Location.Y, btnRefresh.Width, btnRefresh.Height);

      Init();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Window stuff

    private void ProjectExplorer_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      // Leaves 10 px of slack so the truncated caption, including its ellipsis, fits inside the
      // label.
      label1.Text = ReduceString(m_caption1, label1.Width - 10, e.Graphics, label1.Font);
      label2.Text = ReduceString(m_caption2, label2.Width - 10, e.Graphics, label2.Font);
    }

    #endregion

    #region Events

    /// <summary>
    /// Subscribes to map document events so the tree follows map changes. Only the
    /// ActiveViewChanged subscription is wrapped in a try; the ItemAdded and ItemDeleted handlers
    /// are attached unconditionally.
    /// </summary>
    private void LinkDocEvents()
    {
      try
      {
        // If this fails, do nothing, since events probably already linked
        dalraRa.Common.MxDoc.ActiveViewChanged += new System.Action(OnActiveViewChanged);
      }
      catch (Exception)
      {
      }

      // Additions and deletions share one handler, because both only need the check marks
      // recomputed.
      dalraRa.Common.MxDoc.ItemAdded += new Action<object>( OnItemAct );
      dalraRa.Common.MxDoc.ItemDeleted += new Action<object>( OnItemAct );
    }

    void OnItemAct( object o )
    {
      ItemRefresh( o );
    }

    /// <summary>
    /// Returns true as soon as one project-related layer triggers a refresh, so a group holding
    /// several known layers causes one Refresh, not one per layer. For example, a group with a
    /// custom-data layer and a store layer stops after the first match.
    /// </summary>
    bool ItemRefresh( object o )
    {
      if ( o is IGroupLayer && o is ICompositeLayer )
      {
        // Need special handling to recursively handle groups, since groups don't trigger events
        ICompositeLayer icl = (ICompositeLayer)o;
        // Recurses into each child, because nested groups are walked the same way and a match
        // anywhere below stops the whole walk.
        for ( int i = 0; i < icl.Count; ++i )
          if ( ItemRefresh( icl.get_Layer( i ) ) )
            return true;
      }
      else if ( IsKnownItemType( o ) )
      {
        // Respects visibility, so changes made while the window is hidden do not rebuild the tree.
        Refresh( true );
        return true;
      }

      return false;
    }

    private void OnActiveViewChanged()
    {
      Refresh(true);
    }

    #endregion

    #region "User interface events"

    /// <summary>
    /// Opens the view manager with the tree's current XML. When the user confirms, the chosen view
    /// file is derived from the stores folder and its check marks are applied through UpdateTree.
    /// </summary>
    private void btnManageView_Click(object sender, System.EventArgs e)
    {
      // Update the current view before showing the dialog
      XmlDocument doc = UpdateOrCreateView("tmp", 0);
      manageDialog dlg = new manageDialog(m_currProject, doc);

      if (DialogResult.OK == dlg.ShowDialog())
      {
        // Get the path to the newly created/or updated view
        string selViewName  = dlg.ViewName;
        IBAProject project = m_repository.GetProject(m_currProject);
        var barriersPath = project.StoresFolder.Path;
        // Assumes the stores folder path ends in "StoreLayers" and swaps that suffix for "Views\".
        // For example, "C:\P\StoreLayers" becomes "C:\P\Views\", so view "A" is read from
        // "C:\P\Views\A.xml".
        string viewFolder = barriersPath.Substring(0, barriersPath.Length - "StoreLayers".Length) + "Views\\";
        string viewFile = viewFolder + selViewName + ".xml";
        UpdateTree(viewFile);
      }
    }

    /// <summary>
    /// Pushes the tree's check marks into the map. Refresh is disabled while UpdateMap edits the
    /// map, so the ItemAdded and ItemDeleted events it raises cannot rebuild the tree halfway
    /// through, and one Refresh then rereads the final map state.
    /// </summary>
    private void button5_Click(object sender, System.EventArgs e)
    {
      WaitCursor occur = null;
      try
      {
        occur = new WaitCursor();
        m_enableRefresh = false;
        treeView1.BeginUpdate();

        UpdateMap();

        // Must be re-enabled before the Refresh call, otherwise the guard would turn that Refresh
        // into a no-op; the finally block covers the path where UpdateMap throws.
        m_enableRefresh = true;
        Refresh(true);
      }
      finally
      {
        m_enableRefresh = true;
        treeView1.EndUpdate();
        if(occur != null)
          occur.Dispose();
      }
    }

    private void button4_Click(object sender, System.EventArgs e)
    {
      Refresh(true);
    }
    #endregion
    private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
    {
      treeView1.UpdateCounters(e);
    }

    /// <summary>
    /// Routes a right-click to a context menu chosen by the node's depth and tag, and first stores
    /// the selection that the menu's commands will read through this page.
    /// </summary>
    private void treeView1_MouseClick(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
      {       
        TreeNode n = treeView1.GetNodeAt(e.X, e.Y);
        if (n == null)
          return;
        
        IBAMultiLayerItem mlItem = n.Tag as IBAMultiLayerItem;
        // Nodes below the project that carry no multi-layer item are category groups (level 1) or
        // custom data and barrier entries (level 2); every other node falls through to the item
        // and project menus further down.
        if(mlItem == null && n.Level != 0) // Parsing level = 1 will fall into custom data or barriers
        {
          ESRI.ArcGIS.Framework.IDocument doc = m_mxDoc as ESRI.ArcGIS.Framework.IDocument;
          if(n.Level == 1)
          {
            Category category = ((GroupNode)n).NodeCategory;
            // Only the network barriers group has a group-level menu. It starts with an empty
            // selection because no single entry was clicked.
            if(category == Category.NetworkBarriers)
            {
              m_selectedItemsArray = new System.Collections.ArrayList();
              ContextMenus.ShowMenu(typeof(BANetworkBarriersContextMenu));
            }
          }
          else
          {
            Category category = ((GroupNode)n.Parent).NodeCategory;
            if(category == Category.CustomData || category == Category.NetworkBarriers)
            {
              if (n.Level == 2)
              {              
                Type contextType;
                if(category == Category.CustomData)
                  contextType = typeof(BACustomDataItemContextMenu);
                else
                  contextType = typeof(BANetworkBarriersContextMenu);

                if(doc != null)
                {                  
                  m_selectedItemsArray = new System.Collections.ArrayList();
                  m_selectedItems2Nodes = new Hashtable();
                  string path = "";
                  if(n.Tag is string)
                    path = n.Tag as string;
                  else
                  {
                    BAInterfaces.IBAProject2 proj = treeView1.Project;
                    string nodeText = n.Text;
                    // A node without a string tag names its data relative to the category root.
                    // Text with a slash splits into container and dataset: "Data.gdb/Parcels"
                    // becomes Combine(root, "Data.gdb") + "/Parcels", while "roads.shp" becomes
                    // Combine(root, "roads.shp").
                    string rootPath = category == Category.CustomData ? proj.CustomDataFolder.Path : proj.BarriersFolder.BarriersWorkspace.PathName;
                    string texp1 = "";
                    string texp2 = "";
                    int i = nodeText.IndexOf("/");
                    if (i >= 0)
                    {
                      texp1 = System.IO.Path.Combine(rootPath, nodeText.Substring(0, i));
                      texp2 = nodeText.Substring(i + 1, nodeText.Length - i - 1);
                      path = texp1 + "/" + texp2;
                    }
                    else
                      path = System.IO.Path.Combine(rootPath, nodeText);
                  }

                  if (!string.IsNullOrEmpty(path))
                  {
                    m_selectedItemsArray.Add(path);
                    // Keeps the node keyed by the same path string, so a later
                    // RemoveLayerFromMapByDataSourcePath can find it again.
                    m_selectedItems2Nodes[path] = n;
                    ContextMenus.ShowMenu(contextType);
                  }
                }
              }
            }
          }
          return;
        }

        if (n.Level == 0)
        {
          // Stored for GetFirstProjectItemName, which the project context menu reads after it
          // opens.
          m_strProjectName = n.Text;
          ContextMenus.ShowMenu(typeof(dalraRa.Repository.BAProjectItemContextMenu));          
        }
        else
        {
          m_selectedItemsArray = new System.Collections.ArrayList();
          m_selectedItemsArray.Add(mlItem);
          Type contextType = typeof(dalraRa.Repository.BAMultiLayerItemContextMenuMx);
          // The territories test runs last, so an item that matches both interfaces gets the
          // territory menu.
          if(mlItem is IBATradeAreaItem)
            contextType = typeof(dalraRa.Repository.BATradeAreaItemContextMenuMx);
          if(mlItem is IBATerritoriesItem)
            contextType = typeof(dalraRa.Repository.BATerritoryItemContextMenu);
          ContextMenus.ShowMenu(contextType);
        }     
      }
    }

    private void btnHelp_Click(object sender, EventArgs e)
    {
      dalraRa.Common.ContextHelpUtilities.ShowPageHelp( @"dalraRa.ProjectExplorer.ProjectExplorer", this );
    }

    /// <summary>
    /// Hides the help button whenever its right edge would overlap the refresh button, which
    /// happens as the page narrows.
    /// </summary>
    private void ProjectExplorer_Resize(object sender, EventArgs e)
    {
      Point p = btnHelp.Location;
      Point p2 = btnRefresh.Location;

      if((p.X + btnHelp.Size.Width) > p2.X)
        btnHelp.Visible = false;
      else
        btnHelp.Visible = true;
    }

    /// <summary>
    /// Reloads the tree from the repository, then re-checks nodes against the map while ignoring
    /// window visibility, because the user asked for it explicitly.
    /// </summary>
    private void btnRefresh_Click(object sender, EventArgs e)
    {
      WaitCursor occur = null;

      try
      {
        occur = new WaitCursor();
        treeView1.BeginUpdate();
        treeView1.ReloadTree();
        Refresh(false);
      }
      finally
      {
        treeView1.EndUpdate();
        if(occur != null)
          occur.Dispose();
      }
    }

    /// <summary>
    /// Runs the first Refresh only once the page is actually shown; later refreshes come from
    /// events and from Enter.
    /// </summary>
    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged( e );

      if ( m_refreshOnVisibleChange )
      {
        // Refresh() must be called after the page is visible and active, 
        // otherwise the project explorer will slow down when modifying entries on the map.
        Refresh( false );

        m_refreshOnVisibleChange = false;
      }
    }

    private void ProjectExplorerPage_Enter(object sender, EventArgs e)
    {
      Refresh(false);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Designer-built layout; it also wires the combo, button, tree and page event handlers that
    /// drive the rest of the page.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectExplorerPage));
      this.label1 = new System.Windows.Forms.Label();
      this.ProjectComboBox = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.button4 = new System.Windows.Forms.Button();
      this.button5 = new System.Windows.Forms.Button();
      this.btManageView = new System.Windows.Forms.Button();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.btnHelp = new System.Windows.Forms.Button();
      this.treeView1 = new dalraRa.BAExtension.ProjectExplorer.TriStateTreeView();
      this.btnRefresh = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // ProjectComboBox
      // 
      resources.ApplyResources(this.ProjectComboBox, "ProjectComboBox");
      this.ProjectComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ProjectComboBox.Name = "ProjectComboBox";
      this.ProjectComboBox.SelectedIndexChanged += new System.EventHandler(this.ProjectComboBox_SelectedIndexChanged);
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // button4
      // 
      resources.ApplyResources(this.button4, "button4");
      this.button4.Name = "button4";
      this.button4.Click += new System.EventHandler(this.button4_Click);
      // 
      // button5
      // 
      resources.ApplyResources(this.button5, "button5");
      this.button5.Name = "button5";
      this.button5.Click += new System.EventHandler(this.button5_Click);
      // 
      // btManageView
      // 
      resources.ApplyResources(this.btManageView, "btManageView");
      this.btManageView.Name = "btManageView";
      this.toolTip1.SetToolTip(this.btManageView, resources.GetString("btManageView.ToolTip"));
      this.btManageView.Click += new System.EventHandler(this.btnManageView_Click);
      // 
      // toolTip1
      // 
      this.toolTip1.ShowAlways = true;
      // 
      // btnHelp
      // 
      resources.ApplyResources(this.btnHelp, "btnHelp");
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      // 
      // treeView1
      // 
      resources.ApplyResources(this.treeView1, "treeView1");
      this.treeView1.ItemHeight = 16;
      this.treeView1.Name = "treeView1";
      this.treeView1.Project = null;
      this.treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCheck);
      this.treeView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseClick);
      // 
      // btnRefresh
      // 
      resources.ApplyResources(this.btnRefresh, "btnRefresh");
      this.btnRefresh.Name = "btnRefresh";
      this.btnRefresh.UseVisualStyleBackColor = true;
      this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
      // 
      // ProjectExplorerPage
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.btnRefresh);
      this.Controls.Add(this.btnHelp);
      this.Controls.Add(this.btManageView);
      this.Controls.Add(this.treeView1);
      this.Controls.Add(this.button5);
      this.Controls.Add(this.button4);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.ProjectComboBox);
      this.Controls.Add(this.label1);
      this.Name = "ProjectExplorerPage";
      this.MinimumSize = new System.Drawing.Size(246, 178);
      this.Paint += new System.Windows.Forms.PaintEventHandler(this.ProjectExplorer_Paint);
      this.Resize += new System.EventHandler(this.ProjectExplorer_Resize);
      this.Enter += new System.EventHandler(this.ProjectExplorerPage_Enter);
      this.ResumeLayout(false);

    }
    #endregion

    //Initialize ProjectExplorer
    public void Init()
    {
      try
      {
        m_enableRefresh = false;
        dalraRa.Common.Logger.Trace("ProjectExplorer::OnCreate");
        m_app = dalraRa.Common.UtilitiesDesktop.GetApplication();
        if (null != m_app)
        {
          m_mxDoc = m_app.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument;
          m_pageLayout = m_mxDoc.PageLayout as PageLayout;
          // Creates the repository factory late-bound from its ProgID, so an unregistered ProgID
          // fails here.
          System.Type t = System.Type.GetTypeFromProgID("dalraRa.Repository.BARepositoryFactory");
          IBARepositoryFactory fact = (IBARepositoryFactory)Activator.CreateInstance(t);
          m_repository = fact.Repository;
          //
          // Get BAExtension instance
          //
          ESRI.ArcGIS.esriSystem.UID uid = new ESRI.ArcGIS.esriSystem.UIDClass();
          uid.Value = "dalraRa.BAExtension.BAExtension";
          // Looks up the extension by its ProgID-style UID; the active project is read from it
          // immediately, so the extension must be loaded.
          m_baExt = m_app.FindExtensionByCLSID(uid) as IBAExtension;

          IBAProject activeProject = m_baExt.ActiveProject;
          m_currProject = activeProject.ProjectName;                  
          
          LinkDocEvents();
        }
      }
      finally
      {
        m_enableRefresh = true;
      }
    }

    public void EnableWatcher(bool enable)
    {
      treeView1.EnableWatcher(enable);
    }

    /// <summary>
    /// Returns the first selected entry if it is a multi-layer item, and null when the list is
    /// empty or the entry is a path string. The list exists only after a right-click on a tree node
    /// has created it.
    /// </summary>
    public IBAMultiLayerItem GetFirstItem()
    {
      System.Collections.IEnumerator enumerator = m_selectedItemsArray.GetEnumerator();
      enumerator.Reset();
      if(enumerator.MoveNext())
      {
        return enumerator.Current as IBAMultiLayerItem;
      }
      return null;
    }

    public string GetCurProjectName()
    {
      return m_currProject;
    }

    /// <summary>
    /// Returns the project name captured by the last right-click on a project node.
    /// </summary>
    public string GetFirstProjectItemName()
    {
      return m_strProjectName;
    }

    public IBAMultiLayerItem GetNextItem()
    {
      System.Collections.IEnumerator enumerator = m_selectedItemsArray.GetEnumerator();
      if(enumerator.MoveNext())
      {
        return enumerator.Current as IBAMultiLayerItem;
      }
      return null;
    }

    /// <summary>
    /// When a reload is not already pending and the dock window is known to be hidden, it only
    /// marks the reload as pending; OnWindowShow performs it later. Otherwise it reloads the tree
    /// and re-checks nodes.
    /// </summary>
    public void ReloadTree()
    {
      if (!m_reloadTreeOnWindowShow && (null != m_dockWin) && (!m_dockWin.IsVisible()))
      {
        m_reloadTreeOnWindowShow = true;
        return;
      }

      treeView1.ReloadTree();
      Refresh();
    }

    /// <summary>
    /// Clearing the combo makes Refresh(true) repopulate the project list, because it reloads the
    /// combo whenever it is empty.
    /// </summary>
    public override void Refresh()
    {
      ProjectComboBox.Items.Clear();
      this.Refresh(true);
    }

    /// <summary>
    /// Classifies a path by the first project folder it contains, with a case-insensitive substring
    /// test in a fixed order, so the check order decides ties. For example, "C:\P\Analyses\a.gdb"
    /// matches the analyses folder and returns Analysis before any later folder is tested; a path
    /// under no folder returns Undefined.
    /// </summary>
    private dalraRa.Common.MetadataValues.LayerTypes GetLayerTypeFromPath(string path)
    {
      if (-1 != path.ToLower().IndexOf(treeView1.Project.AnalysesFolder.Path.ToLower()))
        return dalraRa.Common.MetadataValues.LayerTypes.Analysis;
      if (-1 != path.ToLower().IndexOf(treeView1.Project.CustomDataFolder.Path.ToLower()))
        return dalraRa.Common.MetadataValues.LayerTypes.CustomData;
      if (-1 != path.ToLower().IndexOf(treeView1.Project.CustomersFolder.Path.ToLower()))
        return dalraRa.Common.MetadataValues.LayerTypes.Customer;
      if (-1 != path.ToLower().IndexOf(treeView1.Project.ModelsResultsFolder.Path.ToLower()))
        return dalraRa.Common.MetadataValues.LayerTypes.Model;
      if (-1 != path.ToLower().IndexOf(treeView1.Project.StoresFolder.Path.ToLower()))
        return dalraRa.Common.MetadataValues.LayerTypes.Store;
      if (-1 != path.ToLower().IndexOf(treeView1.Project.StudyAreasFolder.Path.ToLower()))
        return dalraRa.Common.MetadataValues.LayerTypes.StudyArea;
      if (-1 != path.ToLower().IndexOf(treeView1.Project.TradeAreasFolder.Path.ToLower()))
        return dalraRa.Common.MetadataValues.LayerTypes.TradeArea;
      if(-1 != path.ToLower().IndexOf(treeView1.Project.TerritoriesFolder.Path.ToLower()))
        return dalraRa.Common.MetadataValues.LayerTypes.Territories;      
      // Network barriers are matched on the barriers workspace path rather than on a folder path.
      if (-1 != path.ToLower().IndexOf(treeView1.Project.BarriersFolder.BarriersWorkspace.PathName.ToLower()))
        return dalraRa.Common.MetadataValues.LayerTypes.NetworkBarriers;
      return dalraRa.Common.MetadataValues.LayerTypes.Undefined;
    }

    /// <summary>
    /// Applies work deferred while the window was hidden: the project switch runs before the
    /// reload, so the reload uses the newly selected project.
    /// </summary>
    internal void OnWindowShow()
    {
      if (m_setActiveProjectOnWindowShow)
      {
        switchToActiveProject();
        m_setActiveProjectOnWindowShow = false;
      }

      if (m_reloadTreeOnWindowShow)
      {
        ReloadTree();
        m_reloadTreeOnWindowShow = false;
      }
    }

    /// <summary>
    /// Rebuilds the check marks from the map. It unchecks every node, indexes the tree's
    /// data-source paths, then checks the node for each visible project layer and each standalone
    /// table found in the map. Any early return still reaches the finally block, which ends the
    /// tree update and re-enables refresh.
    /// </summary>
    public void Refresh(bool respectVisibility)
    {     
      if (m_enableRefresh && m_app != null)
      {
        try
        {
          treeView1.BeginUpdate();
          m_enableRefresh = false;

          if (m_dockWin == null)
            m_dockWin = dalraRa.Common.UtilitiesDesktop.DockableBAWindow;

          // With respectVisibility set, nothing is recomputed while the dock window is missing or
          // hidden; passing false forces the work.
          if (!respectVisibility || (m_dockWin != null && m_dockWin.IsVisible()))
          {
            if (ProjectComboBox.Items.Count == 0)
              LoadProjectToListBox();

            //Uncheck all
            treeView1.UncheckAllNodes(treeView1.Nodes[0]);
            // The finder is rebuilt on each pass because nodes may have been added or removed
            // since the last refresh.
            m_layerFinder = new PELayerFinder(treeView1.Project, m_repository);
            m_layerFinder.FillTable(treeView1.Nodes[0]); 

            // Add and check all layers present in the map (if treeview about them)
            ESRI.ArcGIS.Carto.IMap pMap = m_mxDoc.FocusMap;

            if (null == pMap)
              return;

            int layerCount = pMap.LayerCount;
            int tableCount = ((IStandaloneTableCollection)pMap).StandaloneTableCount;
            if (layerCount == 0 && tableCount == 0)
              return;

            if (layerCount > 0)
            {
              // The recursive enumeration also yields layers inside group layers, so nested items
              // are checked too.
              IEnumLayer layers = pMap.get_Layers(null, true);
              layers.Reset();
              ILayer layer = null;
              while ((layer = layers.Next()) != null)
              {
                TreeNode node;

                // Check for an attached node id. This supports multiple copies of items loaded into the map
                // (via "Show Item in Map"). This is done here because the IMap, IStandaloneTable, and the ILayers
                // in the treeview may not be synchronized.
                if ( treeView1.TryGetNodeByAttachedId( layer, out node ) )
                {
                  treeView1.SetChecked( node, TriStateTreeView.CheckState.Checked );
                  continue;
                }

                // Only on visible layers
                if (!layer.Visible)
                  continue;

                //Check if the layer is Territory design
                string shpTerritory = "";
                // Territory design layers are matched through the shapefile path this call fills
                // in, not through their workspace.
                bool territoryDesign = dalraRa.Common.Utilities.isTerritoryDesignLayer(layer, ref shpTerritory);

                if (territoryDesign)
                {
                  //shp in territory folder and layer group
                  if (m_layerFinder.LayerExist(layer.Name, shpTerritory, dalraRa.Common.MetadataValues.LayerTypes.Territories, out node))
                  {
                    treeView1.SetChecked(node, TriStateTreeView.CheckState.Checked);
                    continue;
                  }
                }
                else
                if (layer is IDataset)
                {
                  string path = GetLayerWorkspacePath(layer);
                  dalraRa.Common.MetadataValues.LayerTypes layerType = GetLayerTypeFromPath(path);
                  if (layerType == dalraRa.Common.MetadataValues.LayerTypes.Undefined)
                    continue;
                  if(m_layerFinder.LayerExist(layer, path, layerType, out node ))
                  {
                    treeView1.SetChecked( node, TriStateTreeView.CheckState.Checked );
                    continue;
                  }
                  else
                  {
                    // The layer's data lies in a project folder but has no node, so a node is
                    // added under the category group. It is checked and indexed at once, so later
                    // layers with the same path find it.
                    BAInterfaces.IBAFolder folder;
                    string nodeName = GetTOCNameByPath(path);
                    Category category = GetCategoryByLayer(layerType, out folder);
                    node = treeView1.AddItemToGroup(nodeName, category);
                    if(node != null)
                    {
                      treeView1.SetChecked( node, TriStateTreeView.CheckState.Checked );
                      m_layerFinder.FillTable( node );
                    }
                  }
                  continue;
                }
              }
            }

            if (tableCount > 0)
            {
              // Each table's lookup path is rebuilt the same way the finder keys it. A table in
              // workspace "C:\P\Custom Data" named "sales.dbf" becomes "C:\P\Custom
              // Data\sales.dbf", and table "T" in "C:\P\x.gdb" becomes "C:\P\x.gdb/T". A table
              // that throws while being read is skipped.
              for (int i = 0; i < tableCount; ++i)
              {
                try
                {
                  IStandaloneTable table = ((IStandaloneTableCollection)pMap).get_StandaloneTable(i);
                  string path = ((IDataset)table).Workspace.PathName;
                  if (Path.GetExtension(path).ToLower() != ".shp")
                    path += ((table.Name.ToLower().Contains(".dbf")) ? "\\" : "/") + table.Name;
                  TreeNode node;
                  if (m_layerFinder.TableExist(table.Name, path, out node))
                    treeView1.SetChecked(node, TriStateTreeView.CheckState.Checked);
                }
                catch (Exception)
                {
                }
              }
            }
          }
        }
        finally
        {
          treeView1.EndUpdate();
          m_enableRefresh = true;
        }
      }
    }

    /// <summary>
    /// When the dock window is known and hidden, it records the switch for OnWindowShow; otherwise
    /// it switches now.
    /// </summary>
    public void SwitchToActiveProject()
    {
      if ((null != m_dockWin) && (!m_dockWin.IsVisible()) )
      {
        m_setActiveProjectOnWindowShow = true;
        return;
      }

      switchToActiveProject();
    }

    /// <summary>
    /// Points the tree and m_currProject at the repository's active project. If the combo already
    /// lists it, the combo text is set and the tree re-checked; if not, the project list is
    /// reloaded.
    /// </summary>
    private void switchToActiveProject()
    {
      bool match = false;
      IBAProject active = dalraRa.Common.Utilities.GetActiveProject();
      treeView1.Project = active as BAInterfaces.IBAProject2;
      m_currProject = active.ProjectName;
      for (int i = 0; i < ProjectComboBox.Items.Count; i++)
      {
        if ((ProjectComboBox.Items[i].ToString()) == (active.ProjectName))
        {
          ProjectComboBox.Text = active.ProjectName;
          match = true;
          break;
        }
      }
      if (!match)
      {
        LoadProjectToListBox();
      }
      else
        this.Refresh(true);
    }

    /// <summary>
    /// Fills the combo from the repository and selects the entry that equals m_currProject, falling
    /// back to index 0 when there is none. For names [A, B, C] with current "B", index 1 is
    /// selected. Setting SelectedIndex can raise SelectedIndexChanged, and m_currProject is then
    /// re-read from the selection.
    /// </summary>
    protected void LoadProjectToListBox()
    {
      if (m_repository != null)
      {
        IArray myList = m_repository.GetProjectsNames();
        int j = 0;
        ProjectComboBox.Items.Clear();

        for (int i = 0; i < myList.Count; i++)
        {
          if ((myList.get_Element(i) as string) == m_currProject)
          {
            j = i;
          }
          ProjectComboBox.Items.Add((myList.get_Element(i) as string));
        }
        ProjectComboBox.SelectedIndex = j;
        m_currProject = ProjectComboBox.Text;
      }
    }

    /// <summary>
    /// Saves the chosen project as the document's project property, then reads the active project
    /// back so the tree follows the saved choice before re-checking nodes.
    /// </summary>
    private void ProjectComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      m_currProject = ProjectComboBox.Text;
      dalraRa.Common.UtilitiesDesktop.SetProjectProperty(m_app, m_currProject);
      treeView1.Project = dalraRa.Common.Utilities.GetActiveProject() as BAInterfaces.IBAProject2;

      this.Refresh(true);
    }

    /// <summary>
    /// Returns false for null arguments and for any exception while the layer is built or added;
    /// true means the add call returned normally.
    /// </summary>
    public bool AddItemToMap2(IBAMultiLayerItem mlItem, ESRI.ArcGIS.Framework.IApplication app)
    {
      if (mlItem == null || app == null)
        return false;

      try
      {
        ESRI.ArcGIS.Carto.ILayer lyr = this.GetItemGroupLayer2(mlItem);
        Utilities.AddLayerToDocument2(lyr, app.Document as IMxDocument, true);
      }
      catch (Exception)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Wraps the item's layers in a group named "&lt;item name&gt; layers". UpdateMap strips that
    /// suffix again when it maps a group layer back to its item. The return value is null when no
    /// child layer could be read, the single layer itself when there is exactly one, and the group
    /// otherwise.
    /// </summary>
    public ESRI.ArcGIS.Carto.ILayer GetItemGroupLayer2(IBAMultiLayerItem mlItem)
    {
      IGroupLayer gl = new GroupLayer();
      gl.Name = ((IBAFolderItem)mlItem).Name + " layers";

      foreach (IGxObject child in (IEnumerable<IGxObject>)mlItem.Layers)
      {
        IGxLayer gxLayer = child as IGxLayer;

        if (gxLayer != null)
        {
          ILayer layer = gxLayer.Layer;
          if (layer != null)
          {
            if (layer is IDataLayer)
            {
              IDataLayer dl = (IDataLayer)layer;
              // we need to take care of bad connectivity that COULD be saved in original data source properties
              dl.Connect(null);
            }
            // let's alias the fields as well
            ILayerFields lf = layer as ILayerFields;
            if (lf != null)
            {
              // Copies the alias from each field's FieldInfo onto the field, so the map shows the
              // layer's aliases.
              for (int i = 0; i < lf.FieldCount; i++)
              {
                IFieldEdit fe = lf.get_Field(i) as IFieldEdit;
                fe.AliasName = lf.get_FieldInfo(i).Alias;
              }
            }
            gl.Add(layer);
            // Runs after every add, so each new layer is moved to its place in the group as it
            // arrives.
            Utilities.PlaceLastLayerInPlaceInGroupLayer(gl);
          }
        }
      }

      dalraRa.Common.DBUtilities.MakeSelectable(gl);

      ICompositeLayer cl = gl as ICompositeLayer;
      if (cl.Count == 0)
        return null;

      if (cl.Count == 1)
        return cl.get_Layer(0);

      return gl;
    }

    /// <summary>
    /// Returns the folder holding a multi-layer item's main layer. For example,
    /// "C:\P\Territories\T1\a.shp" gives "C:\P\Territories\T1", by cutting the file name and the
    /// separator before it. Any failure, including an item that is not a BAMultiLayerItem, falls
    /// back to the catalog object's full name.
    /// </summary>
    private static string itemPath(IBAFolderItem fi)
    {
      //Only for Territories Packages
      //Neutralize subtype directory
      string path = "";
      try
      {
        path = ((dalraRa.Repository.BAMultiLayerItem)((object)fi as ESRI.ArcGIS.Catalog.IGxObject)).MainLayerPath;
        path = path.Substring(0, path.Length - System.IO.Path.GetFileName(path).Length - 1);
      }
      catch
      {
        path = ((object)fi as ESRI.ArcGIS.Catalog.IGxObject).FullName;
      }
      return path;
    }

    /// <summary>
    /// Removes ll only when it is a suffix of source. For example, ("Stores layers", " layers")
    /// gives "Stores", while a source shorter than ll or without that ending is returned unchanged.
    /// </summary>
    private string removeSubstring(string source, string ll)
    {
      string t = source;
      string tl = "";

      if (t.Length - ll.Length >= 0)
      {
        tl = t.Substring(t.Length - ll.Length, ll.Length);
      }

      if (tl.Equals(ll))
      {
        t = t.Substring(0, t.Length - ll.Length);
      }
      return t;
    }

    /// <summary>
    /// Maps a layer type to its tree category and repository folder. CustomData and NetworkBarriers
    /// yield a null folder, which callers use to pick path-based handling. Undefined and unlisted
    /// types yield a null category. The segmentation and territories folders need the project to
    /// implement IBAProject7.
    /// </summary>
    private static Category GetCategoryByLayer(dalraRa.Common.MetadataValues.LayerTypes layerType, BAInterfaces.IBAProject project, out BAInterfaces.IBAFolder folder)
    {
      Category category;
      switch (layerType)
      {
        case dalraRa.Common.MetadataValues.LayerTypes.Store: category = Category.StoreLayers;
          folder = project.StoresFolder;
          break;
        case dalraRa.Common.MetadataValues.LayerTypes.StudyArea: category = Category.StudyAreas;
          folder = project.StudyAreasFolder;
          break;
        case dalraRa.Common.MetadataValues.LayerTypes.Analysis: category = Category.Analyses;
          folder = project.AnalysesFolder;
          break;
        case dalraRa.Common.MetadataValues.LayerTypes.Customer: category = Category.CustomerLayers;
          folder = project.CustomersFolder;
          break;
        case dalraRa.Common.MetadataValues.LayerTypes.Model: category = Category.ModelResults;
          folder = project.ModelsResultsFolder;
          break;
        case dalraRa.Common.MetadataValues.LayerTypes.SegmentationAnalysis: category = Category.SegmentationAnalyses;
          folder = (project as BAInterfaces.IBAProject7).SegmentationAnalysesFolder as BAInterfaces.IBAFolder;
          break;
        case dalraRa.Common.MetadataValues.LayerTypes.TradeArea: category = Category.TradeAreas;
          folder = project.TradeAreasFolder;
          break;
        case dalraRa.Common.MetadataValues.LayerTypes.CustomData: category = Category.CustomData;
          folder = null;
          break;
        case dalraRa.Common.MetadataValues.LayerTypes.Territories: category = Category.Territories;
          folder = (project as BAInterfaces.IBAProject7).TerritoriesFolder as BAInterfaces.IBAFolder;
          break;
        case dalraRa.Common.MetadataValues.LayerTypes.NetworkBarriers: category = Category.NetworkBarriers;
          folder = null;
          break;
        default: category = null;
          folder = null;
          break;
      }
      return category;
    }

    private Category GetCategoryByLayer(dalraRa.Common.MetadataValues.LayerTypes layerType, out BAInterfaces.IBAFolder folder)
    {
      BAInterfaces.IBAProject project = treeView1.Project;
      return ProjectExplorerPage.GetCategoryByLayer(layerType, project, out folder);
    }

    /// <summary>
    /// Reverse of the mapping above: it returns null for CustomData, NetworkBarriers and any other
    /// category without a repository folder. FillTable and UpdateMap rely on that null to switch to
    /// path-based handling.
    /// </summary>
    public static BAInterfaces.IBAFolder GetCategoryFolder(Category category, BAInterfaces.IBAProject project)
    {
      BAInterfaces.IBAFolder folder = null;

      if (category == Category.StoreLayers)
      {
        folder = project.StoresFolder;
      }
      else if (category == Category.StudyAreas)
      {
        folder = project.StudyAreasFolder;
      }
      else if (category == Category.Analyses)
      {
        folder = project.AnalysesFolder;
      }
      else if (category == Category.CustomerLayers)
      {
        folder = project.CustomersFolder;
      }
      else if (category == Category.ModelResults)
      {
        folder = project.ModelsResultsFolder;
      }
      else if (category == Category.SegmentationAnalyses)
      {
        folder = (project as BAInterfaces.IBAProject7).SegmentationAnalysesFolder as BAInterfaces.IBAFolder;
      }
      else if (category == Category.TradeAreas)
      {
        folder = project.TradeAreasFolder;
      }
      else if (category == Category.Territories)
      {
        folder = (project as BAInterfaces.IBAProject7).TerritoriesFolder as BAInterfaces.IBAFolder;
      }
      return folder;
    }

    private BAInterfaces.IBAFolder GetCategoryFolder(Category category)
    {
      BAInterfaces.IBAProject project = treeView1.Project;
      return GetCategoryFolder(category, project);
    }

    /// <summary>
    /// Returns the last path component. For example, "C:\P\Stores\S1" gives "S1", the name used to
    /// look up folder items.
    /// </summary>
    private static string GetTOCNameByPath(string lpath)
    {
      string tocName = "";
      tocName = System.IO.Path.GetFileName(lpath);
      return tocName;
    }

    /// <summary>
    /// Builds a feature layer named layerName over a feature class whose name matches
    /// case-insensitively. For ".shp" the shapefile workspace is the file's directory; for ".mdb"
    /// and ".gdb" the path itself is the workspace. Other extensions, no match, or any exception
    /// give null.
    /// </summary>
    private ILayer GetLayerFromFolder(string datasetPath, string layerName)
    {
      try
      {        
        string dsN = Path.GetDirectoryName(datasetPath);
        IFeatureLayer foundLayer = new FeatureLayerClass();
        foundLayer.Name = layerName;
        IWorkspace w = null;
        IEnumDataset ens = null;
        IDataset ds = null;
        bool foundflag = false;
        switch (Path.GetExtension(datasetPath).ToLower())
        {
          case ".shp":
            {
              w = dalraRa.Common.DBUtilities.OpenWorkspace(dsN, dalraRa.Common.DBUtilities.WorkspaceType.SHP);
              ens = w.get_Datasets(esriDatasetType.esriDTFeatureClass);

              while ((ds = ens.Next()) != null)
              {
                if (layerName.ToLower() == ds.Name.ToLower())
                {
                  foundLayer.FeatureClass = ds as IFeatureClass;
                  foundflag = true;
                  break;
                }                
              }
            }
            break;
          case ".mdb":
            {
              w = dalraRa.Common.DBUtilities.OpenWorkspace(datasetPath, dalraRa.Common.DBUtilities.WorkspaceType.MDB);
              ens = w.get_Datasets(esriDatasetType.esriDTFeatureClass);
              while ((ds = ens.Next()) != null)
              {
                if (layerName.ToLower() == ds.Name.ToLower())
                {
                  foundLayer.FeatureClass = ds as IFeatureClass;
                  foundflag = true;
                  break;
                }
              }
            }
            break;
          case ".gdb":
            {
              w = dalraRa.Common.DBUtilities.OpenWorkspace(datasetPath, dalraRa.Common.DBUtilities.WorkspaceType.GDB);
              ens = w.get_Datasets(esriDatasetType.esriDTFeatureClass);
              while ((ds = ens.Next()) != null)
              {
                if (layerName.ToLower() == ds.Name.ToLower())
                {
                  foundLayer.FeatureClass = ds as IFeatureClass;
                  foundflag = true;
                  break;
                }
              }
            }
            break;
        }

        return foundflag ? foundLayer : null;

      }
      catch { }
      return null;
    }

    /// <summary>
    /// Builds a standalone table for layerName. A ".dbf" is opened directly and its name gets
    /// ".dbf" appended, which matches the separator rule used when building table paths. For shp,
    /// mdb and gdb it searches the workspace's tables case-insensitively and opens the match. For
    /// any other extension the method returns null through the catch.
    /// </summary>
    private IStandaloneTable GetTableFromFolder(string datasetPath, string layerName)
    {
      try
      {
        string dsN = Path.GetDirectoryName(datasetPath);
        IStandaloneTable foundTable = new StandaloneTableClass();
        foundTable.Name = layerName;
        IWorkspace ws = null;
        IFeatureWorkspace fws = null;
        IEnumDataset ens = null;
        switch (Path.GetExtension(datasetPath).ToLower())
        {
          case ".shp":
            {
              ws = dalraRa.Common.DBUtilities.OpenWorkspace(dsN, dalraRa.Common.DBUtilities.WorkspaceType.SHP);
              ens = ws.get_Datasets(esriDatasetType.esriDTTable);
              break;
            }
          case ".mdb":
            ws = dalraRa.Common.DBUtilities.OpenWorkspace(datasetPath, dalraRa.Common.DBUtilities.WorkspaceType.MDB);
            ens = ws.get_Datasets(esriDatasetType.esriDTTable);
            break;
          case ".gdb":
            ws = dalraRa.Common.DBUtilities.OpenWorkspace(datasetPath, dalraRa.Common.DBUtilities.WorkspaceType.GDB);
            ens = ws.get_Datasets(esriDatasetType.esriDTTable);
            break;
          case ".dbf":
            IDataset ds = dalraRa.Common.DBUtilities.OpenDataset(datasetPath);
            if (ds != null)
            {
              ITable t = ds as ITable;
              if (t != null)
              {
                foundTable.Table = t;
                foundTable.Name = foundTable.Name + ".dbf";
                return foundTable;
              }
              else
                return null;
            }
            else
              return null;
        }

        IDataset ds1 = null;
        bool foundflag = false;
        while ((ds1 = ens.Next()) != null)
        {
          if (layerName.ToLower() == ds1.Name.ToLower())
          {
            fws = ws as IFeatureWorkspace;
            foundTable.Table = fws.OpenTable(layerName);
            foundflag = true;
            break;
          }
        }
        return foundflag ? foundTable : null;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Batches all map edits between BeginUpdate and EndUpdate; the finally block closes the batch
    /// even when UpdateMap rethrows.
    /// </summary>
    public void UpdateMap()
    {
      dalraRa.Common.MxDoc.BeginUpdate();
      try
      {
        UpdateMap(treeView1.Nodes[0], 0);
      }
      finally
      {
        dalraRa.Common.MxDoc.EndUpdate();
      }
    }

    /// <summary>
    /// First loads every checked item under nn, recursing into groups with depth chet, and records
    /// each in m_addedLayers. Then, at the project node only, it removes project layers and tables
    /// that were not recorded. At depth 0 it finally deletes group layers emptied by those
    /// removals. The project node must be processed first, since that is where m_addedLayers is
    /// cleared.
    /// </summary>
    protected void UpdateMap(TreeNode nn, int chet)
    {
      BAInterfaces.IBAProject project = treeView1.Project;
      if (((GroupNode)nn).NodeCategory == Category.Project)
        m_addedLayers.Clear();

      TreeNodeCollection nodes = nn.Nodes;


      BAInterfaces.IBAFolder folder = null;
      BAInterfaces.IBAFolderItem layer;
      ESRI.ArcGIS.Carto.ILayerFile layerFile = null;
      
      for (int i = 0; i < nodes.Count; i++)
      {
        TreeNode node = nodes[i];
        if (node is GroupNode)
        {
          UpdateMap(node, chet + 1);
        }
        else
        {
          if (treeView1.GetChecked(node) != TriStateTreeView.CheckState.Checked)
            continue;
          string lpath = "";
          Category category = ((GroupNode)node.Parent).NodeCategory;

          string rootPath = string.Empty;
          // Custom data and barrier leaves have no repository folder and are resolved from a root
          // path; other categories take the folder-item branch further down.
          if(category == Category.CustomData)
            rootPath = project.CustomDataFolder.Path;
          else if(category == Category.NetworkBarriers)
            rootPath = (project as BAInterfaces.IBAProject2).BarriersFolder.BarriersWorkspace.PathName;

          if(!string.IsNullOrEmpty(rootPath))
          {          
            string nodeText = node.Text;
            if(node.Tag is string)
            {
              string mainLayerPath = node.Tag as string;
              // A ".lyr" tag is loaded from the layer file. One LayerFile object is reused for
              // every such node at this level and released after the loop.
              if(System.IO.Path.GetExtension(mainLayerPath).ToLower() == ".lyr")
              {
                if(layerFile == null)
                  layerFile = new LayerFile() as ILayerFile;
                layerFile.Open(mainLayerPath);
                ILayer lay = layerFile.Layer;
                lpath = mainLayerPath;
                if ( lay != null )
                  dalraRa.Common.Utilities.AddLayerToDocument( lay, true );
                layerFile.Close();                
              }
            }
            else
            {
              string texp1 = "";
              string texp2 = "";
              // Builds the same path as the right-click handler, plus the dataset name.
              // "Data.gdb/Parcels" gives texp1 "<root>\Data.gdb" and texp2 "Parcels"; "roads.shp"
              // gives texp1 "<root>\roads.shp" and texp2 "roads". GetLayerFromFolder and
              // GetTableFromFolder then open texp1 and search it for texp2.
              int index = nodeText.IndexOf("/");
              if(index >= 0)
              {
                texp1 = System.IO.Path.Combine(rootPath, nodeText.Substring(0, index));
                texp2 = nodeText.Substring(index + 1, nodeText.Length - index - 1);
                lpath = texp1 + "/" + texp2;
              }
              else
              {
                lpath = System.IO.Path.Combine(rootPath, nodeText);
                texp1 = lpath;
                texp2 = System.IO.Path.GetFileNameWithoutExtension(texp1);
              }
              bool loaded = IsLayerLoaded(lpath, texp2);
              bool tloaded = IsTableLoaded(lpath);
              // Skips data already present as a layer or as a table, so each pass adds every
              // dataset at most once.
              if (!loaded && !tloaded)
              {
                ILayer layr = GetLayerFromFolder(texp1, texp2);
                if (layr != null)
                {
                  if (category == Category.CustomData)
                  {
                    dalraRa.Common.Utilities.AddLayerToDocument( layr, true );
                  }
                  else
                    if (category == Category.NetworkBarriers)
                    {                   
                      // A barrier layer is not kept as a map layer of its own; it is handed to the
                      // barriers layer and the view zooms to it.
                      Utilities.RemoveLayerFromMap(layr, m_mxDoc);
                      BABarrierWriter.AddLayerToBarriersLayer(layr);
                      dalraRa.Common.UtilitiesDesktop.ZoomToLayer(m_mxDoc.ActiveView, layr);
                    }
                }
                else
                {
                  // When no feature class matches, the same name is tried as a standalone table.
                  IStandaloneTable standaloneTable = GetTableFromFolder(texp1, texp2);

                  if (standaloneTable != null)
                    dalraRa.Common.UtilitiesDesktop.AddTableToDocument( standaloneTable, m_mxDoc );
                }

              }            
            }
          }
          else
          {
            bool itemLoaded;
            folder = GetCategoryFolder(category);
            layer = folder.GetItem(node.Name, "");            


            lpath = itemPath(layer);
            // Compares the item's folder with the folders of layers already in the map, so a
            // loaded item is not added twice.
            itemLoaded = LayerLoaded(lpath);
            if (!itemLoaded)
            {
              try
              {
                dalraRa.Common.MultiLayerItemUtilities.AddItemToMap( layer, m_app );
              }
              catch (System.Exception)
              {
                // A territory design that fails to load only produces a message; any other failure
                // is rethrown to the caller.
                if(layer is dalraRa.Repository.BATerritoriesItem)
                  dalraRa.Common.MsgUtilities.ShowMessage(String.Format(dalraRa.BAExtension.res.localization.IDS_MSG_FAILED_TO_LOAD_TERRITORY_DESIGN_SOLUTION, lpath));
                else
                  throw;
              }
            }
          }
          // Hashtable.Add throws on a duplicate key, so two checked leaves resolving to the same
          // category and path would throw here.
          m_addedLayers.Add(new MapItemHashKey(category, lpath.ToLower()), "");
        }
      }

      if (layerFile != null)
      {
        Marshal.ReleaseComObject(layerFile);
        layerFile = null;
      }

      List<ICompositeLayer> deletedLayers = new List<ICompositeLayer>();

      // The barriers group layer is matched by this caption and kept out of the emptied-group
      // cleanup.
      string barriersFullLayer = dalraRa.Common.UtilitiesDesktop.GetBarriersTaskCaption( );

      if (((GroupNode)nn).NodeCategory == Category.Project)
      {
        m_mxDoc = m_app.Document as IMxDocument;
        IMap map = m_mxDoc.FocusMap;
        int tableCount = ((IStandaloneTableCollection)map).StandaloneTableCount;
        int layerCount = map.LayerCount;
        if (layerCount == 0 && tableCount == 0)
          return;

        if (layerCount > 0)
        {
          IEnumLayer layers = map.get_Layers(null, true);
          layers.Reset();
          ILayer mapLayer = null;

          while ((mapLayer = layers.Next()) != null)
          {
            // Check for an attached node id. This supports multiple copies of items loaded into the map
            // (via "Show Item in Map"). This is done here because the IMap, IStandaloneTable, and the ILayers
            // in the treeview may not be synchronized.
            if ( TryRemoveByAttachedId( mapLayer ) )
              continue;

            //Hardcode - multilayer grouplayers (like Territory Designs for example)
            //iterate its components. But the temporary analysis layer should be processed as like a simple layer - from the else part
            string s = "";
            bool territoryDesign = dalraRa.Common.Utilities.isTerritoryDesignLayer(mapLayer, ref s);
            // Non-composite layers that belong to a territory design are skipped; the design is
            // handled once, through its composite layer.
            if (!territoryDesign || mapLayer is ICompositeLayer)
            {
              string lpath = territoryDesign ? s.ToLower() : GetLayerWorkspacePath(mapLayer);
              dalraRa.Common.MetadataValues.LayerTypes layerType = GetLayerTypeFromPath(lpath);
              // A layer under the territories folder that is not a territory design layer is left
              // in the map untouched.
              if (layerType == dalraRa.Common.MetadataValues.LayerTypes.Territories && (!territoryDesign))
              {
                continue;
              }

              string tocName = "";

              if (mapLayer is ESRI.ArcGIS.Carto.GroupLayer)
              {
                if (territoryDesign)
                  tocName = GetTOCNameByPath(lpath);
                else
                {
                  // Removes the " layers" suffix added by GetItemGroupLayer2, so "S1 layers" maps
                  // back to item "S1". Non-empty groups other than the barriers group are
                  // remembered, so they can be deleted if they end up empty.
                  tocName = removeSubstring(mapLayer.Name, " layers");
                  ICompositeLayer cl = mapLayer as ICompositeLayer;
                  if (cl != null)
                    if (mapLayer.Name != barriersFullLayer)
                      if (cl.Count > 0)
                        deletedLayers.Add(cl);
                }
              }
              else
              {
                if(layerType == dalraRa.Common.MetadataValues.LayerTypes.CustomData)
                {                  
                  tocName = mapLayer.Name;
                }
                else
                {
                  string ext = System.IO.Path.GetExtension(lpath.ToLower());
                  // For geodatabase sources, the item name is the folder holding the geodatabase:
                  // "C:\P\Stores\S1\data.gdb" gives "S1".
                  if (ext == ".mdb" || ext == ".gdb")
                    tocName = System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(lpath));
                  else
                    tocName = mapLayer.Name;
                }
              }

              Category categoryL = GetCategoryByLayer(layerType, out folder);
              string sr = "";
              // Custom data and barrier layers keep their map entry only when the finder knows
              // their node. Their key path is the node's ".lyr" file, or is rebuilt from the
              // workspace as "<folder>\<name>.shp" for simple folders and "<workspace>/<name>"
              // otherwise.
              if (layerType == dalraRa.Common.MetadataValues.LayerTypes.CustomData || layerType == dalraRa.Common.MetadataValues.LayerTypes.NetworkBarriers)
              {
                TreeNode n;                
                bool found = m_layerFinder.LayerExist(tocName, lpath, layerType, out n);
                if (!found)
                  continue;                
                string str = n.Tag as string;
                if (!string.IsNullOrEmpty(str) && System.IO.Path.GetExtension(str).ToLower() == ".lyr")
                  sr = str;
                else
                {
                  bool b1 = Utilities.IsSimpleFolder(lpath, treeView1.Project);
                  if (b1)
                    sr = System.IO.Path.Combine(lpath, mapLayer.Name + ".shp");
                  else
                    sr = lpath + "/" + mapLayer.Name;
                }                
              }
              else
                if (!territoryDesign)
                {
                  // Tries to resolve the item in three steps: by the TOC name, by the name of the
                  // layer's workspace folder, and finally as a trade area item, which also
                  // switches the category used for the lookup key.
                  if (folder != null)
                  {
                    layer = folder.GetItem(tocName, "");
                    if (layer is ESRI.ArcGIS.Catalog.IGxObject)
                      sr = itemPath(layer);
                  }
                  if ((mapLayer is IDataset) && ((folder != null) && (sr == "")))
                  {
                    string name = GetTOCNameByPath(GetLayerWorkspacePath(mapLayer));
                    IBAFolderItem layerM = folder.GetItem(name, "");
                    if (layerM is ESRI.ArcGIS.Catalog.IGxObject)
                      sr = itemPath(layerM);
                  }
                  //last check - maybe it is a trade area node?
                  if ((mapLayer is IDataset) && (sr == ""))
                  {
                    string name = GetTOCNameByPath(GetLayerWorkspacePath(mapLayer));
                    IBAFolderItem layerT = project.TradeAreasFolder.GetItem(name, "");
                    if (layerT is ESRI.ArcGIS.Catalog.IGxObject)
                    {
                      sr = itemPath(layerT);
                      categoryL = Category.TradeAreas;
                    }
                  }
                }
                else
                {
                  sr = lpath;
                }

              // Only layers that the current pass did not load are candidates for removal;
              // everything recorded in m_addedLayers stays.
              if (!m_addedLayers.ContainsKey(new MapItemHashKey(categoryL, sr.ToLower())))
              {
                if (layerType == dalraRa.Common.MetadataValues.LayerTypes.CustomData || layerType == dalraRa.Common.MetadataValues.LayerTypes.NetworkBarriers)
                {
                  string targetFolder = layerType == dalraRa.Common.MetadataValues.LayerTypes.CustomData ? treeView1.Project.CustomDataFolder.Path
                    : treeView1.Project.BarriersFolder.BarriersWorkspace.PathName;

                  // Custom data and barrier layers are removed only when their path lies inside
                  // the project's own folder for that type.
                  if (sr.ToLower().IndexOf(targetFolder.ToLower()) != -1)
                  {
                    Utilities.RemoveLayerFromMap(mapLayer, m_mxDoc);
                  }
                }
                else
                {
                  string name = "";
                  string ext = Path.GetExtension(sr).ToLower();
                  if (ext == ".mdb" || ext == ".gdb")
                    name = GetTOCNameByPath(Path.GetDirectoryName(sr));
                  else
                    name = GetTOCNameByPath(sr);

                  Category cat;
                  // Removal needs a tree node with the same name in the same category, so layers
                  // that merely share a folder with project data are kept.
                  if (NameExist(name, categoryL, treeView1.Nodes[0], out cat))
                  {
                    string lpath1 = "";
                    if (territoryDesign)
                    {
                      ICompositeLayer lcomp = mapLayer as ICompositeLayer;
                      if(lcomp != null && lcomp.Count > 0)
                      {
                        IFeatureLayer lfirst = lcomp.get_Layer(0) as IFeatureLayer;
                        if(lfirst != null)
                        {
                          lpath1 = GetLayerWorkspacePath(lfirst).ToLower();
                        }
                      }
                        
                    }
                    else
                      lpath1 = GetLayerWorkspacePath(mapLayer).ToLower();
                    // Plain layers are removed only when their workspace path contains the item
                    // path; territory designs are removed through the group deletion below.
                    if (lpath1.IndexOf(sr.ToLower()) != -1 && (!territoryDesign))
                    {
                      Utilities.RemoveLayerFromMap(mapLayer, m_mxDoc);
                    }

                    try
                    {
                      if (mapLayer is ESRI.ArcGIS.Carto.GroupLayer)
                      {
                        // Deleting a territory design group also disposes its repository item,
                        // which releases the item's resources.
                        map.DeleteLayer(mapLayer);
                        if (territoryDesign)
                        {
                          if (folder != null)
                          {
                            layer = folder.GetItem(tocName, "");
                            if (layer != null)
                              ((dalraRa.Repository.BA9GxObject)(layer as dalraRa.Repository.BATerritoriesItem)).Dispose();                            
                          }
                        }
                      }
                    }
                    catch { }
                  }
                }
              }
            }
          }
        }

        if (tableCount > 0)
        {
          // Iterates backwards, so removing table i does not shift the tables still to be visited.
          for (int i = tableCount - 1; i >= 0; --i)
          {
            try
            {
              IStandaloneTable table = ((IStandaloneTableCollection)map).get_StandaloneTable(i);
              string path = ((IDataset)table).Workspace.PathName;
              if (Path.GetExtension(path).ToLower() != ".shp")
                path += ((table.Name.ToLower().Contains(".dbf")) ? "\\" : "/") + table.Name;

              // Tables are always keyed under CustomData, which matches how the add phase records
              // them.
              if (m_addedLayers.ContainsKey(new MapItemHashKey( Category.CustomData, path.ToLower() )))
                continue;

              // Only tables under the parent of the custom data folder are removed; others are
              // left in place.
              if(path.ToLower().IndexOf(System.IO.Path.GetDirectoryName(treeView1.Project.CustomDataFolder.Path.ToLower())) == -1)
                continue;

              ((IStandaloneTableCollection)map).RemoveStandaloneTable(table);
            }
            catch (Exception)
            {
            }
          }
        }
      }      

      // Runs once at the outermost call: groups emptied by the removals above are deleted, and
      // groups that still hold layers stay.
      if (chet == 0)
      {
        
        foreach (ICompositeLayer el in deletedLayers)
        {
          if (el.Count == 0)
          { 
            IMap ma = m_mxDoc.FocusMap;
            ma.DeleteLayer(el as ILayer);
          }
        }
      }
    }

    /// <summary>
    /// Returns true whenever the layer carries an attached node id, removing it from the map only
    /// when that node is unchecked. Callers then skip the path-based handling for that layer.
    /// </summary>
    private bool TryRemoveByAttachedId( ILayer layer )
    {
      TreeNode n;

      // Check for an attached node id. This supports multiple copies of items loaded into the map
      // (via "Show Item in Map"). This is done here because the IMap, IStandaloneTable, and the ILayers
      // in the treeview may not be synchronized.
      if ( !treeView1.TryGetNodeByAttachedId( layer, out n ) )
        return false;

      if ( treeView1.GetChecked( n ) != TriStateTreeView.CheckState.Checked )
        dalraRa.Common.UtilitiesDesktop.RemoveLayerFromMap( layer );

      return true;
    }

    /// <summary>
    /// Deletes every group layer that has no children, except one named "Default Group Layer".
    /// </summary>
    private void RemoveEmptyGroupLayers()
    {
      ESRI.ArcGIS.esriSystem.UID uid = new ESRI.ArcGIS.esriSystem.UIDClass();
      uid.Value = "{EDAD6644-1810-11D1-86AE-0000F8751720}"; //group layer CLSID  
      IMap pMap = m_mxDoc.FocusMap;
      if (pMap.LayerCount > 0)
      {
        IEnumLayer layers = pMap.get_Layers(uid, true);
        ILayer layer = null;
        layers.Reset();
        List<ILayer> deletedLayers = new List<ILayer>();
        while ((layer = layers.Next()) != null)
        {
          if (layer.Name == "Default Group Layer")
            continue;
          if (layer is ESRI.ArcGIS.Carto.GroupLayer)
          {
            if ((layer as ICompositeLayer).Count == 0)
            {              
              pMap.DeleteLayer(layer);
            }
          }
        }
      }
    }

    /// <summary>
    /// Looks only at custom data and barrier layers and rebuilds their source path the same way the
    /// finder keys it. A simple folder gives "&lt;folder&gt;\&lt;name&gt;.shp" and other workspaces
    /// give "&lt;workspace&gt;/&lt;name&gt;". The comparison with sourcePath is case-insensitive.
    /// </summary>
    private bool IsLayerLoaded(string sourcePath, string layerName)
    {
      bool found = false;
      // Re-reads the document from the application, so the check uses the current focus map.
      m_mxDoc = m_app.Document as IMxDocument;
      IMap pMap = m_mxDoc.FocusMap;
      if (pMap.LayerCount > 0)
      {
        IEnumLayer layers = pMap.get_Layers(null, true);
        layers.Reset();
        ILayer layer = null;
        while ((layer = layers.Next()) != null)
        {
          if (layer is IDataset)
          {
            string path = GetLayerWorkspacePath(layer);
            dalraRa.Common.MetadataValues.LayerTypes layerType = GetLayerTypeFromPath(path);
            if(layerType == dalraRa.Common.MetadataValues.LayerTypes.CustomData || layerType == dalraRa.Common.MetadataValues.LayerTypes.NetworkBarriers)
            {
              string lpath = path;
              bool b1 = Utilities.IsSimpleFolder(lpath, treeView1.Project);
              if(b1)
                lpath = System.IO.Path.Combine(lpath, layer.Name + ".shp");
              else
                lpath = lpath + "/" + layer.Name;
              if (sourcePath.ToLower() == lpath.ToLower())
              {
                found = true;
                break;
              }
            }
          }
        }
      }
      return found;
    }

    /// <summary>
    /// Rebuilds each table's path with the same separator rule as Refresh and compares it
    /// case-insensitively; tables that throw while being read are skipped.
    /// </summary>
    private bool IsTableLoaded(string sourcePath)
    {
      bool found = false;
      m_mxDoc = m_app.Document as IMxDocument;
      IMap pMap = m_mxDoc.FocusMap;
      int tableCount = ((IStandaloneTableCollection)pMap).StandaloneTableCount;
      for (int i = tableCount - 1; i >= 0; --i)
      {
        try
        {
          IStandaloneTable table = ((IStandaloneTableCollection)pMap).get_StandaloneTable(i);
          string tpath = ((IDataset)table).Workspace.PathName;
          if (Path.GetExtension(tpath).ToLower() != ".shp")
            tpath += ((table.Name.ToLower().Contains(".dbf")) ? "\\" : "/") + table.Name;
          if (tpath.ToLower() == sourcePath.ToLower())
          {
            found = true;
            break;
          }
        }
        catch (Exception)
        {
        }
      }
      return found;
    }

    /// <summary>
    /// Matches an item folder from itemPath against the folder behind each map layer. Geodatabase
    /// workspaces step up to the folder containing them, and territory layers use the directory of
    /// their shapefile. A null or blank path is never considered loaded.
    /// </summary>
    private bool LayerLoaded(string layerPath)
    {
      if (string.IsNullOrWhiteSpace(layerPath))
        return false;

      ILayer layer = null;
      m_mxDoc = m_app.Document as IMxDocument;
      IMap pMap = m_mxDoc.FocusMap;
      if (pMap.LayerCount == 0)
        return false;

      IEnumLayer layers = pMap.get_Layers(null, true);
      layers.Reset();
      while ((layer = layers.Next()) != null)
      {
        string lpath = "";
        if (layer is IDataset)
        {
          lpath = GetLayerWorkspacePath(layer);
          string ext = Path.GetExtension(lpath);
          if (ext.ToLower() == ".gdb" || ext.ToLower() == ".mdb")
            lpath = Path.GetDirectoryName(lpath);
        }
        else
        {
          string shpTerritory = "";
          dalraRa.Common.Utilities.isTerritoryDesignLayer(layer, ref shpTerritory);
          if (shpTerritory != "")
            lpath = Path.GetDirectoryName(shpTerritory.ToLower());
        }

        if (string.Compare(layerPath, lpath, true) == 0)
          return true;
      }
      return false;
      
    }

    /// <summary>
    /// Searches leaves depth-first for one whose full tree path maps to sourcePath. The path is
    /// built under a "Custom Data" folder beside the analyses folder, and a slash in the path is
    /// split the same way as elsewhere in this class.
    /// </summary>
    private bool CustomDataNameExist(string sourcePath, TreeNode node)
    {
      bool found = false;
      if (node is GroupNode)
      {
        TreeNodeCollection nodes = node.Nodes;

        for (int i = 0; i < nodes.Count; i++)
        {
          found = CustomDataNameExist(sourcePath, nodes[i]);
          if (found)
            return true;
        }
      }
      else
      {
        string cust = Path.GetDirectoryName(treeView1.Project.AnalysesFolder.Path);
        cust = Path.Combine(cust, "Custom Data");
        string nodePath = node.FullPath;
        string tocPath = "";

        if (nodePath.IndexOf("/") == -1)
        {
          tocPath = Path.Combine(cust, Path.GetFileName(nodePath));
        }
        else
        {
          string texp1 = nodePath.Substring(0, nodePath.IndexOf("/"));
          string texp2 = nodePath.Substring(nodePath.IndexOf("/") + 1, nodePath.Length - nodePath.IndexOf("/") - 1);
          tocPath = Path.Combine(cust, Path.GetFileName(texp1) + "/" + texp2);
        }

        if (sourcePath.ToLower() != tocPath.ToLower())
        {
          return false;
        }
        else
        {
          return true;
        }
      }
      return found;
    }
    
    /// <summary>
    /// Depth-first search for a leaf whose Name equals name, ignoring case, under a group of the
    /// given category; categ returns that category on a match and null otherwise.
    /// </summary>
    private bool NameExist(string name, Category category, TreeNode node, out Category categ)
    {
      bool found = false;
      categ = null;
      if (node is GroupNode)
      {
        TreeNodeCollection nodes = node.Nodes;

        for (int i = 0; i < nodes.Count; i++)
        {
          found = NameExist(name, category, nodes[i], out categ);
          if (found)
            return true;
        }
      }
      else
      {
        if (name.ToLower() != node.Name.ToLower() || category != ((GroupNode)node.Parent).NodeCategory)
          return false;

        categ = ((GroupNode)node.Parent).NodeCategory;
        return true;
      }
      return found;
    }

    /// <summary>
    /// An item counts as known when it is attached to a tree node or when its data path falls under
    /// a project folder. A workspace that throws while being read counts as unknown.
    /// </summary>
    private bool IsKnownItemType(object o)
    {
      ILayer layer = o as ILayer;

      // Verify if the ILayer exists in any of the TOC nodes
      TreeNode node;
      if ( treeView1.TryGetNodeByAttachedId( layer, out node ) )
        return true;

      bool known = false;
      dalraRa.Common.MetadataValues.LayerTypes type = dalraRa.Common.MetadataValues.LayerTypes.Undefined;

      var dataset = o as IDataset;
      if ( dataset != null )
      {
        try
        {
          string path = dataset.Workspace.PathName;
          type = GetLayerTypeFromPath(path);
        }
        catch
        {
          type = dalraRa.Common.MetadataValues.LayerTypes.Undefined;
        }
      }
      else if (layer != null)
        type = GetLayerTypeFromPath(GetLayerWorkspacePath(layer));

      if (type != dalraRa.Common.MetadataValues.LayerTypes.Undefined)
        known = true;

      return known;
    }

    /// <summary>
    /// Returns the workspace path of a feature layer, or of the first child of a composite layer,
    /// searched recursively. Any other layer, an empty composite, or a feature layer without a
    /// feature class gives an empty string.
    /// </summary>
    private string GetLayerWorkspacePath(ILayer layer)
    {
      string path = "";
      IFeatureLayer featureLayer = layer as IFeatureLayer;
      if (featureLayer != null)
      {
        IFeatureClass fc = featureLayer.FeatureClass;
        if (fc != null)
        {
          path = (fc as IDataset).Workspace.PathName;
        }
      }
      else
        if(layer is ICompositeLayer)
        {
          ICompositeLayer clayer = layer as ICompositeLayer;
          if(clayer.Count > 0)          
            return GetLayerWorkspacePath(clayer.get_Layer(0));          
        }
      return path;
    }

    /// <summary>
    /// Both parameters are ignored; the view is always the tree's current XML.
    /// </summary>
    protected XmlDocument UpdateOrCreateView(string viewName, int selIndex)
    {
      return treeView1.GetCurrentXMLView();
    }

    /// <summary>
    /// Applies a saved view: it clears every check, then checks each listed layer by node text.
    /// Categories are matched by position, so the i-th Category element must correspond to the i-th
    /// child of the root node. Only the first attribute of each element is read.
    /// </summary>
    private void UpdateTree(string pathToView)
    {
      //Uncheck all items first
      treeView1.UncheckAllNodes(treeView1.Nodes[0]);
      XmlDocument doc = new XmlDocument();
      XmlTextReader readXML = new XmlTextReader(pathToView);
      // With no resolver, loading the view does not fetch external resources referenced by the
      // XML.
      readXML.XmlResolver = null;
      doc.Load(readXML);
      XmlNodeList myCategoryNodes = doc.SelectNodes("/View/Category");

      for (int i = 0; i < myCategoryNodes.Count; i++)
      {
        XmlNode category = myCategoryNodes.Item(i);
        string cateforyName = category.Attributes[0].Value.ToString();
        XmlNodeList nodeList = category.SelectNodes("Layer");
        for (int j = 0; j < nodeList.Count; j++)
        {
          string nName = nodeList.Item(j).Attributes[0].Value.ToString();
          TreeNodeCollection nodeSeries = treeView1.Nodes[0].Nodes[i].Nodes;
          for (int pNodeIndex = 0; pNodeIndex < nodeSeries.Count; pNodeIndex++)
          {
            if (nodeSeries[pNodeIndex].Text == nName)
            {
              treeView1.SetChecked(nodeSeries[pNodeIndex], TriStateTreeView.CheckState.Checked);
              break;
            }
          }
        }
      }
      // Close the Reader
      readXML.Close();
    }

    /// <summary>
    /// Shortens source one character at a time, adding "...", until the measured width is below
    /// maxWidth. For example, an over-wide "Project Explorer" is tried next as "Project
    /// Explore...". Once two or fewer characters would remain, an empty string is returned.
    /// </summary>
    private string ReduceString(string source, int maxWidth, System.Drawing.Graphics g, System.Drawing.Font f)
    {      
      bool k = true;
      string rSource = source;
      string rSourceWithEnd = source;
      do
      {
        SizeF stringSize = g.MeasureString(rSourceWithEnd, f);        
        if (stringSize.Width < maxWidth)
          k = false;
        else
        {
          int i = rSource.Length - 1;
          if (i <= 1)
          {
            rSource = "";
            rSourceWithEnd = "";
            k = false;
          }
          else
          {
            rSource = rSource.Substring(0, i);
            rSourceWithEnd = rSource + "...";
          }
        }
      }
      while (k);
      return rSourceWithEnd;
    }

    /// <summary>
    /// Measures with a right-to-left format and a layout width of 100 px, so longer captions wrap
    /// and the returned width stays near 100.
    /// </summary>
    public int MeasureStringWidthFormat(string text, Font mfont)
    {
      PaintEventArgs e;
      e = new PaintEventArgs(this.CreateGraphics(), new Rectangle());
      string theString = text;
      Font theFont = mfont;
      int theWidth = 100;

      StringFormat format = new StringFormat();
      format.FormatFlags = StringFormatFlags.DirectionRightToLeft;
      SizeF stringSize = new SizeF();
      stringSize = e.Graphics.MeasureString(theString, theFont, theWidth, format);
      return (int)stringSize.Width;
    }

    #region dalraRa.Common.IProjectExplorer2 Members

    /// <summary>
    /// Every entry must be a string, which holds after a custom data or barrier right-click; a
    /// multi-layer item entry would fail the cast.
    /// </summary>
    public string[] GetSelectesItemsPaths()
    {
      string[] res = new string[m_selectedItemsArray.Count];
      for(int i = 0; i < res.Length; i++)
      {
        res[i] = (string)m_selectedItemsArray[i];
      }
      return res;
    }
    /// <summary>
    /// Removes the map layers behind a path selected from the context menu. The name to match is
    /// the shapefile name without extension, the node text for ".lyr" sources, or otherwise the
    /// last path component. For example, "C:\P\x.gdb/Parcels" matches layers named or backed by
    /// "Parcels".
    /// </summary>
    public void RemoveLayerFromMapByDataSourcePath(string dsPath)
    {      
      TreeNode node = m_selectedItems2Nodes[dsPath] as TreeNode;
      if(node == null)
        return;      

      string str1 = node.Text;
      bool isReffered = false;
      string ext = System.IO.Path.GetExtension(dsPath);
      if(ext == ".shp")
        str1 = System.IO.Path.GetFileNameWithoutExtension(dsPath);
      else
        if(ext == ".lyr")
        {
          isReffered = true;
          str1 = node.Text;
        }
        else
          str1 = System.IO.Path.GetFileName(dsPath);

      List<ICompositeLayer> deletedLayers = new List<ICompositeLayer>();

      IMap pMap = m_mxDoc.FocusMap;
      IEnumLayer layers = pMap.get_Layers(null, true);
      layers.Reset();
      ILayer layer = null;
      string barriersFullLayer = dalraRa.Common.UtilitiesDesktop.GetBarriersTaskCaption();
      while((layer = layers.Next()) != null)
      {        
        IDataset ds = null;

        IFeatureLayer fl = layer as IFeatureLayer;
        if(fl != null)        
          ds = fl.FeatureClass as IDataset;        
        else        
          if(layer is ICompositeLayer) 
          {
            //we unable to remove composite fetaure layers (like territory designs)
            //due to its iteratively destroying all connections into shp while iterating through
            //to solve - store all cl layers. Iterate all. delete all second (ICompositeLayer)c.l.f.l. where their count property is zero
            ICompositeLayer cl = layer as ICompositeLayer;
            // Composite layers are only collected here and deleted after the loop once they are
            // empty, leaving barriers group layers alone.
            if(cl.Count > 0 && (layer.Name != barriersFullLayer))
              deletedLayers.Add(cl);
          }

        // A layer matches by dataset name or by layer name; for non-".lyr" sources, a dataset must
        // also live in a workspace that starts dsPath.
        if (ds != null && ds.Name == str1 || layer.Name == str1)
        {            
          if (!isReffered && ds != null)
          {
            string wsPath = ds.Workspace.PathName;
            if (!dsPath.StartsWith(wsPath))
              continue;
          }
          Utilities.RemoveLayerFromMap(layer, m_mxDoc);
        }        
      }
      foreach(ICompositeLayer el in deletedLayers)
      {
        if(el.Count == 0)
          pMap.DeleteLayer(el as ILayer);
      }

      Refresh();
    }

    #endregion

    #region dalraRa.Common.IProjectExplorer2 Members

    /// <summary>
    /// Returns only nodes tagged with a multi-layer item; inserting at -1 appends, which keeps the
    /// selection order.
    /// </summary>
    public ESRI.ArcGIS.Catalog.IGxObjectArray SelectedItems
    {
      get
      {
        ESRI.ArcGIS.Catalog.IGxObjectArray rArr = new ESRI.ArcGIS.Catalog.GxObjectArray();
        foreach (System.Windows.Forms.TreeNode node in treeView1.SelectedNodes)
        {
          if (node.Tag is IBAMultiLayerItem)
            rArr.Insert(-1, node.Tag as ESRI.ArcGIS.Catalog.IGxObject );
        }
        return rArr;
      }
    }

    #endregion

    /// <summary>
    /// Index from lowercased data-source paths to tree leaves, built by FillTable. It also maps
    /// (category, node text) to the file path of nodes backed by ".lyr" files. LayerExist and
    /// TableExist resolve map content to the same key and look it up.
    /// </summary>
    private class PELayerFinder
    {
      private struct PETreeItem
      {
        public string itemPath;
        public Category itemCategory;
        public TreeNode nodeTree;
      }

      private BAInterfaces.IBAProject m_project;
      private BAInterfaces.IBARepository m_repository;
      /// <summary>
      /// Keys compare case-insensitively, so "C:\P\A" and "c:\p\a" find the same node; adding a
      /// duplicate key throws.
      /// </summary>
      private Dictionary<string, PETreeItem> m_items = new Dictionary<string, PETreeItem>( StringComparer.OrdinalIgnoreCase );
      private Hashtable m_layerName2LayerPath = new Hashtable();

      public PELayerFinder(BAInterfaces.IBAProject project, BAInterfaces.IBARepository repository)
      {
        m_project = project;
        m_repository = repository;
      }

      /// <summary>
      /// Recurses through groups and indexes each leaf once. Folder categories use the repository
      /// item's folder path, and leaves whose item is missing are skipped. Custom data and barrier
      /// leaves use their ".lyr" file or a path built under the category root. For example, node
      /// path "X/Data.gdb/Parcels" is indexed as "&lt;root&gt;\Data.gdb/Parcels".
      /// </summary>
      public void FillTable(TreeNode startNode)
      {
        BAInterfaces.IBAFolder folder = null;
        BAInterfaces.IBAFolderItem facilityItem = null;

        if (startNode is GroupNode)
        {
          TreeNodeCollection nodes = startNode.Nodes;
          
          for (int i = 0; i < nodes.Count; i++)
          {
            FillTable(nodes[i]);
          }
          return;
        }

        Category category = ((GroupNode)startNode.Parent).NodeCategory;

        folder = ProjectExplorerPage.GetCategoryFolder(category, m_project);

        string ppath = "";
        if (folder != null)
        {
          string name = startNode.Name;
          facilityItem = folder.GetItem(name, "");
          if (facilityItem == null)
            return;
          ppath = ProjectExplorerPage.itemPath(facilityItem);
        }
        else
        {
          string targetFolder = category == Category.CustomData ? m_project.CustomDataFolder.Path :
                                  (m_project as BAInterfaces.IBAProject2).BarriersFolder.BarriersWorkspace.PathName;
          string nodeFullPath = startNode.FullPath;
          if (nodeFullPath.IndexOf("/") == -1)
          {
            string f = (string)startNode.Tag;
            if(!string.IsNullOrEmpty(f) && System.IO.Path.GetExtension(f).ToLower() == ".lyr")
            {
              m_layerName2LayerPath[new MapItemHashKey(category, startNode.Text)] = f;
              ppath = f;
            }
            else
              ppath = System.IO.Path.Combine(targetFolder, System.IO.Path.GetFileName(nodeFullPath));
          }
          else
          {
            string texp1 = nodeFullPath.Substring(0, nodeFullPath.IndexOf("/"));
            string texp2 = nodeFullPath.Substring(nodeFullPath.IndexOf("/") + 1, nodeFullPath.Length - nodeFullPath.IndexOf("/") - 1);
            ppath = System.IO.Path.Combine(targetFolder, System.IO.Path.GetFileName(texp1) + "/" + texp2);
          }
        }

        PETreeItem item;
        item.itemPath = ppath.ToLower();
        item.nodeTree = startNode;
        item.itemCategory = category;
        m_items.Add(ppath, item);
      }

      /// <summary>
      /// For custom data and barrier layers not registered through a ".lyr" file, the lookup uses
      /// the feature class's dataset name instead of the TOC name, so renamed layers still match.
      /// These layers must be feature layers.
      /// </summary>
      public bool LayerExist(ESRI.ArcGIS.Carto.ILayer layer, string layerDatasourcePath, dalraRa.Common.MetadataValues.LayerTypes layerType, out TreeNode node )
      {
        string name = layer.Name;

        if (layerType == dalraRa.Common.MetadataValues.LayerTypes.CustomData || layerType == dalraRa.Common.MetadataValues.LayerTypes.NetworkBarriers)
        {
          BAInterfaces.IBAFolder folder1 = null;
          Category category1 = GetCategoryByLayer(layerType, m_project, out folder1);        
          MapItemHashKey mapKey = new MapItemHashKey(category1, name);
          if (!m_layerName2LayerPath.Contains(mapKey))
          {
            IDataset ds = ((layer as IFeatureLayer).FeatureClass as IDataset);
            string path = ds.Workspace.PathName;
            string ext = Path.GetExtension(path).ToLower();            
            name = ds.Name;
          }
        }

        return LayerExist(name, layerDatasourcePath, layerType, out node );
      }

      /// <summary>
      /// Resolves a layer to an index key. A registered ".lyr" path is used when one exists.
      /// Otherwise geodatabase paths step up to their folder, and custom data and barrier paths are
      /// rebuilt from the data source and the layer name. Folder categories are replaced by the
      /// matching item's itemPath.
      /// </summary>
      public bool LayerExist(string layerName, string layerDatasourcePath, dalraRa.Common.MetadataValues.LayerTypes layerType, out TreeNode node )
      {
        node = null;
        string lpath = ""; 
        Category category;

        BAInterfaces.IBAFolder folder = null;
        BAInterfaces.IBAFolderItem layer = null;

        category = ProjectExplorerPage.GetCategoryByLayer(layerType, m_project, out folder);
        
        MapItemHashKey mapKey = new MapItemHashKey(category, layerName);
        if( m_layerName2LayerPath.Contains(mapKey))
        {
          lpath = (string)m_layerName2LayerPath[mapKey];
          lpath = lpath.ToLower();
        }
        else
        {          
          lpath = layerDatasourcePath;
          if (Path.GetExtension(lpath).ToLower() == ".mdb" || Path.GetExtension(lpath).ToLower() == ".gdb")
          {
            lpath = Path.GetDirectoryName(lpath);
          }

          string tocName = ProjectExplorerPage.GetTOCNameByPath(lpath);

          if(layerType == dalraRa.Common.MetadataValues.LayerTypes.CustomData || layerType == dalraRa.Common.MetadataValues.LayerTypes.NetworkBarriers)
          {
            if(Utilities.IsSimpleFolder(layerDatasourcePath, m_project))
              lpath = System.IO.Path.Combine(layerDatasourcePath, layerName + ".shp");
            else
              lpath = layerDatasourcePath + "/" + layerName;
          }
          // For territories the item name is the folder holding the shapefile:
          // "C:\P\Territories\T1\a.shp" gives "T1".
          if(layerType == dalraRa.Common.MetadataValues.LayerTypes.Territories)
            tocName = System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(lpath));
          
          if (folder != null)
          {
            layer = folder.GetItem(tocName, "");
            if (layer is ESRI.ArcGIS.Catalog.IGxObject)
              lpath = ProjectExplorerPage.itemPath(layer);
          }
        }

        if (m_items.ContainsKey(lpath))
        {
          PETreeItem item = m_items[lpath];
          node = item.nodeTree;
          return true;
        }

        return false;
      }

      /// <summary>
      /// The table's path must already be built with the separator rule used in Refresh; only that
      /// path, compared case-insensitively, decides the match.
      /// </summary>
      public bool TableExist(string tableName, string tablePath, out TreeNode node)
      {
        node = null;
        tablePath = tablePath.ToLower();
        if (m_items.ContainsKey(tablePath))
        {
          PETreeItem item = m_items[tablePath];
          node = item.nodeTree;
          return true;
        }

        return false;
      }
    }
  }    
}
