/*
 * Shows a project's data folders as a tree with a three-state check icon on each node, and records
 * the checked layers. The check state is not a checkbox: it is read from and written to each
 * node's ImageIndex. The image list holds four icons per category (grey, unchecked, checked, not
 * valid), so ImageIndex % 4 gives the state and ImageIndex minus that remainder gives the
 * category's block. Setting Project rebuilds the tree through LoadTreeView, which calls AddGroup
 * once per project folder. Clicks, Space and SetChecked push a state down to all descendants and
 * then recompute each ancestor from its children. Other code reads the result through
 * GetCheckedTagData, GetCurrentXMLView and TryGetNodeByAttachedId.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using dalraRa.Common;
using dalraRa.Repository;
using BAInterfaces;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Display;
using Xml = System.Xml;
using System.Linq;


namespace dalraRa.BAExtension.ProjectExplorer
{
    public class TriStateTreeView : MultiSelectTreeView
    {
        /// <summary>
        /// Blocks of four icons in the order grey, unchecked, checked, not valid, starting at 0, 4,
        /// 8 … 36; the project icons sit at 40–42 and have no not-valid entry.
        /// </summary>
        private System.Windows.Forms.ImageList m_TriStateImages;
        /// <summary>
        /// Owns the image list, so disposing it in Dispose also releases the images.
        /// </summary>
        private System.ComponentModel.IContainer components;
        //enums goes here
        public enum CheckState
        {
            /// <summary>
            /// Each value equals the offset of its icon inside a four-icon block, which is why
            /// GetChecked can cast ImageIndex % 4 straight to this enum. Offset 3 (not valid) has
            /// no member.
            /// </summary>
            GreyChecked = 0,
            Unchecked = 1,
            Checked = 2
        }
        //tree view messages declatarion
        public enum TreeViewMessages
        {
            /// <summary>
            /// Base of the native tree-view message range; TVM_HITTEST works out to 0x1111 and
            /// TVM_SETITEMW to 0x113F.
            /// </summary>
            TV_FIRST = 0x1100,
            TVM_HITTEST = (TV_FIRST + 17),
            TVM_SETITEMW = (TV_FIRST + 63)
        }

        /// <summary>
        /// Source of every folder the tree lists; set only through the Project property.
        /// </summary>
        IBAProject2 m_project;
        /// <summary>
        /// Both watch the parent directory of the project's stores folder; they are created once
        /// and kept when Project changes.
        /// </summary>
        FileSystemWatcher m_systemWatcher, m_directoryWatcher;
        /// <summary>
        /// The single root node; every category GroupNode is added under it, and UpdateCounters and
        /// GetCurrentXMLView read its children through Nodes[0].
        /// </summary>
        TreeNode highLevelNode;
        /// <summary>
        /// When false, AddGroup leaves out categories that end up with no child nodes (network
        /// barriers excepted).
        /// </summary>
        bool m_showEmptyNodes = false;
        FileSystemEventHandler m_deletedHandler;
        RenamedEventHandler m_renamedHandler;
        FileSystemEventHandler m_changedHandler;
        bool m_watcherEnabled = false;
        /// <summary>
        /// Set by OnMouseDown when the press lands on an item icon; OnClick acts only if it is
        /// still true and always resets it, so a click counts only when both press and release hit
        /// an icon.
        /// </summary>
        bool m_enable = false;


        //TreeView message structures
        //We need to keep it at Pack = 1 after upgrading to 10.7 (from 10.5.1).
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct TV_HITTESTINFO
        {
            /// <summary>
            /// Client coordinates of the point to test; filled in before TVM_HITTEST is sent and
            /// read back by GetNodeAt in OnClick.
            /// </summary>
            public System.Drawing.Point pt;
            public TVHit flags;
            public IntPtr hItem;
        }

        // Based on this enum we find if user hit an item icon or not on mouse down event.
        // We need that because we need to check an item only if item icon is clicked.
        [Flags]
        public enum TVHit
        {
            NoWhere = 0x0001,
            OnItemIcon = 0x0002,
            OnItemLabel = 0x0004,
            OnItemIndent = 0x0008,
            OnItemButton = 0x0010,
            OnItemRight = 0x0020,
            OnItemStateIcon = 0x0040,
            /// <summary>
            /// Any of icon, label or state icon; OnMouseDown and OnClick test only the OnItemIcon
            /// bit, so clicks on the label do not change the state.
            /// </summary>
            OnItem = (OnItemIcon | OnItemLabel | OnItemStateIcon),
            Above = 0x0100,
            Below = 0x0200,
            ToRight = 0x0400,
            ToLeft = 0x0800
        }

        //overloaded sendMessage functions when there is an lParam to send
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(IntPtr hWnd, TreeViewMessages msg, int wParam, ref TV_HITTESTINFO lParam);
        /// <summary>
        /// Variant for messages whose lParam is passed as a raw pointer instead of a hit-test
        /// structure.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(IntPtr hWnd, TreeViewMessages msg, int wParam, IntPtr lParam);

        #region Constructor and Destructor

        /// <summary>
        /// Assigning a different, non-null project creates the watchers on first use and then
        /// rebuilds the whole tree. Assigning the same project or null returns early, so the tree
        /// keeps showing the previous content.
        /// </summary>
        public IBAProject2 Project
        {
            get { return m_project; }
            set
            {
                // Reference comparison only; assigning the same project again does not reload the
                // tree.
                if (m_project == value)
                    return;

                m_project = value;
                if (m_project == null)
                    return;

                EnableWatcher(false);

                //Starting monitoring the file system
                if (m_directoryWatcher == null)
                {
                    // The directory watcher reports only folder name changes, in the whole subtree
                    // of the stores folder's parent.
                    m_directoryWatcher = new FileSystemWatcher(Directory.GetParent(m_project.StoresFolder.Path).FullName);
                    m_directoryWatcher.IncludeSubdirectories = true;
                    m_directoryWatcher.NotifyFilter = NotifyFilters.DirectoryName;
                    m_directoryWatcher.EnableRaisingEvents = true;
                }
                if (m_systemWatcher == null)
                {
                    // The second watcher reports only file name changes of .lyr files in the same
                    // subtree, which is where AddGroup reads layer files from.
                    m_systemWatcher = new FileSystemWatcher(Directory.GetParent(m_project.StoresFolder.Path).FullName);
                    m_systemWatcher.IncludeSubdirectories = true;
                    m_systemWatcher.NotifyFilter = NotifyFilters.FileName;
                    m_systemWatcher.Filter = "*.lyr";
                    m_systemWatcher.EnableRaisingEvents = true;
                }

                EnableWatcher(true);

                // Always true at this point because null returned above; the tree is rebuilt after
                // the watchers exist.
                if (m_project != null)
                    LoadTreeView();
            }
        }

        /// <summary>
        /// Maps the Guid stored under "BAAttachedLayerId" in a .lyr layer to the tree node built
        /// for it. It is cleared and refilled on each LoadTreeView and read by
        /// TryGetNodeByAttachedId.
        /// </summary>
        private Dictionary<Guid, TreeNode> m_treeNodeByAttachedId = new Dictionary<Guid, TreeNode>();

        /// <summary>
        /// Installs the designer image list and makes icon 1 (the unchecked analysis icon) the
        /// default for nodes created without an index. It also builds one delegate instance for
        /// each file-system handler and keeps it in a field.
        /// </summary>
        public TriStateTreeView()
        {
            InitializeComponent();
            
            ImageList = m_TriStateImages;
            ImageIndex = 1;
            SelectedImageIndex = 1;

            this.m_deletedHandler = new FileSystemEventHandler(this.m_folderDeleted);
            this.m_renamedHandler = new RenamedEventHandler(this.m_folderRenamed);
            this.m_changedHandler = new FileSystemEventHandler(this.m_folderWatcher_Changed);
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TriStateTreeView));
            this.m_TriStateImages = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // m_TriStateImages
            // 
            this.m_TriStateImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_TriStateImages.ImageStream")));
            this.m_TriStateImages.TransparentColor = System.Drawing.Color.Magenta;
            this.m_TriStateImages.Images.SetKeyName(0, "AnalysisLayerSetupGray.bmp");
            this.m_TriStateImages.Images.SetKeyName(1, "AnalysisLayerSetupUncheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(2, "AnalysisLayerSetupCheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(3, "AnalysisLayerSetupNotValid.bmp");
            this.m_TriStateImages.Images.SetKeyName(4, "CustomerSetupGray.bmp");
            this.m_TriStateImages.Images.SetKeyName(5, "CustomerSetupUncheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(6, "CustomerSetupCheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(7, "CustomerSetupNotValid.bmp");
            this.m_TriStateImages.Images.SetKeyName(8, "ModelingGray.bmp");
            this.m_TriStateImages.Images.SetKeyName(9, "ModelingUncheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(10, "ModelingCheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(11, "ModelingNotValid.bmp");
            this.m_TriStateImages.Images.SetKeyName(12, "SegStudiesGray.bmp");
            this.m_TriStateImages.Images.SetKeyName(13, "SegStudiesUncheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(14, "SegStudiesCheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(15, "SegStudiesNotValid.bmp");
            this.m_TriStateImages.Images.SetKeyName(16, "StoreSetupGray.bmp");
            this.m_TriStateImages.Images.SetKeyName(17, "StoreSetupUncheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(18, "StoreSetupCheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(19, "StoreSetupNotValid.bmp");
            this.m_TriStateImages.Images.SetKeyName(20, "StudyAreaSetupGray.bmp");
            this.m_TriStateImages.Images.SetKeyName(21, "StudyAreaSetupUncheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(22, "StudyAreaSetupCheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(23, "StudyAreaSetupNotValid.bmp");
            this.m_TriStateImages.Images.SetKeyName(24, "TradeAreasGray.bmp");
            this.m_TriStateImages.Images.SetKeyName(25, "TradeAreasUncheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(26, "TradeAreasCheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(27, "TradeAreasNotValid.bmp");
            this.m_TriStateImages.Images.SetKeyName(28, "BarriersGray.bmp");
            this.m_TriStateImages.Images.SetKeyName(29, "BarriersUncheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(30, "BarriersCheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(31, "BarriersNotValid.bmp");
            this.m_TriStateImages.Images.SetKeyName(32, "CustomDataGray.bmp");
            this.m_TriStateImages.Images.SetKeyName(33, "CustomDataUncheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(34, "CustomDataCheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(35, "CustomDataNotValid.bmp");
            this.m_TriStateImages.Images.SetKeyName(36, "TerritoryDesignGray.bmp");
            this.m_TriStateImages.Images.SetKeyName(37, "TerritoryDesignUncheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(38, "TerritoryDesignCheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(39, "TerritoryDesignNotValid.bmp");
            this.m_TriStateImages.Images.SetKeyName(40, "ProjectGray.bmp");
            this.m_TriStateImages.Images.SetKeyName(41, "ProjectUncheck.bmp");
            this.m_TriStateImages.Images.SetKeyName(42, "ProjectCheck.bmp");
            // 
            // TriStateTreeView
            // 
            this.LineColor = System.Drawing.Color.Black;
            this.ResumeLayout(false);
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// The hidden properties pass straight through to the base TreeView; they are marked
        /// non-browsable so the designer grid does not offer them, because the check state lives in
        /// the icons.
        /// </summary>
        [Browsable(false)]
        public new bool CheckBoxes
        {
            get { return base.CheckBoxes; }
            set { base.CheckBoxes = value; }
        }

        [Browsable(false)]
        public new int ImageIndex
        {
            get { return base.ImageIndex; }
            set { base.ImageIndex = value; }
        }

        [Browsable(false)]
        public new System.Windows.Forms.ImageList ImageList
        {
            get { return base.ImageList; }
            set { base.ImageList = value; }
        }

        [Browsable(false)]
        public new int SelectedImageIndex
        {
            get { return base.SelectedImageIndex; }
            set { base.SelectedImageIndex = value; }
        }
        #endregion
        #region Override methods

        /// <summary>
        /// Runs a native hit test at the current cursor position and stores in m_enable whether the
        /// press landed on an item icon.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            //check if the image icon was clicked. we don't want to check
            //any time but when icon has been hit
            TV_HITTESTINFO htInfo = new TV_HITTESTINFO();
            //always get client point. we get error without it.
            htInfo.pt = this.PointToClient(Control.MousePosition);
            // The structure is passed by reference so the control can write flags and hItem back
            // into it.
            TriStateTreeView.SendMessage(this.Handle, TriStateTreeView.TreeViewMessages.TVM_HITTEST, 0, ref htInfo);
            if ((htInfo.flags & TriStateTreeView.TVHit.OnItemIcon) == TriStateTreeView.TVHit.OnItemIcon)
                m_enable = true;
            else
                m_enable = false;
        }

        /// <summary>
        /// Changes a state only when the release is also on an icon and the preceding press was on
        /// an icon. With Ctrl held the parent of the clicked node is toggled instead, which flips a
        /// whole category from any of its items. A node without a parent is then ignored.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            TV_HITTESTINFO htInfo = new TV_HITTESTINFO();
            htInfo.pt = this.PointToClient(Control.MousePosition);
            TriStateTreeView.SendMessage(this.Handle, TriStateTreeView.TreeViewMessages.TVM_HITTEST, 0, ref htInfo);
            if ((htInfo.flags & TriStateTreeView.TVHit.OnItemIcon) == TriStateTreeView.TVHit.OnItemIcon && m_enable == true)
            {
                TreeNode node = this.GetNodeAt(htInfo.pt);
                if (KeysInfo.IsCtrlPressed())
                {
                    if (node != null && node.Parent != null)
                        this.ChangeNodeState(node.Parent);
                }
                else
                {
                    if (node != null)
                        this.ChangeNodeState(node);
                }
            }
            m_enable = false;
        }

        /// <summary>
        /// Space toggles the selected node with the same rules as an icon click, but without the
        /// Ctrl-to-parent variant.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Space)
            {
                if (this.SelectedNode != null)
                    ChangeNodeState(this.SelectedNode);
            }
        }
        #endregion

        #region State Methods

        /// <summary>
        /// Applies the state to the node and then to its whole subtree, depth first. A cancelled or
        /// not-valid child is skipped, but its own children are still visited.
        /// </summary>
        private void CheckNode(TreeNode node, CheckState state)
        {
            InternalSetChecked(node, state);
            foreach (TreeNode n in node.Nodes)
                CheckNode(n, state);
        }

        /// <summary>
        /// Forces a node and its subtree to the unchecked icon without raising OnBeforeCheck or
        /// OnAfterCheck. A not-valid node returns at once, so its descendants keep their icons.
        /// </summary>
        private void UncheckNode(TreeNode node)
        {
            if (node.ImageIndex % 4 == 3)
                return;  //if with validation error icon, do not check - v10

            //otherwise, cache icon and then check
            CheckState state = CheckState.Unchecked;
            //cache old image. Add index of lightgray icon to the old image to cache it.(image count=4)
            node.ImageIndex = (int)state + (node.ImageIndex - node.ImageIndex % 4);
            // Uses the ImageIndex just written, so the selected icon always matches the normal
            // one.
            node.SelectedImageIndex = (int)state + (node.ImageIndex - node.ImageIndex % 4);
            foreach (TreeNode n in node.Nodes) //disable all the child nodes too
                UncheckNode(n);
        }

        /// <summary>
        /// Recomputes a parent's state from all its children and then walks upward while a change
        /// succeeds. The enum values combine bitwise: Checked &amp; Checked = 2 (Checked),
        /// Unchecked &amp; Unchecked = 1 (Unchecked), Checked &amp; Unchecked = 0 (grey, partly
        /// checked).
        /// </summary>
        private void ChangeParent(TreeNode node)
        {
            if (node == null)
                return;

            // Seeding with the first child and then AND-ing every child (the first one again)
            // gives the same result as AND-ing the children alone, because x & x = x.
            CheckState state = GetChecked(node.FirstNode);
            foreach (TreeNode childNode in node.Nodes)
                state &= GetChecked(childNode);
            // Stops climbing as soon as a parent cannot be set, that is when it is not valid or
            // OnBeforeCheck cancels.
            if (InternalSetChecked(node, state))
                ChangeParent(node.Parent);
        }

        /// <summary>
        /// Toggles a node: unchecked, or no icon at all (index below zero), becomes Checked; grey
        /// or checked becomes Unchecked. The new state goes to the whole subtree first, and only
        /// then are the ancestors recomputed, so they see the children's final states. Not-valid
        /// nodes are ignored.
        /// </summary>
        protected void ChangeNodeState(TreeNode node)
        {
            if (node.ImageIndex % 4 == 3)
                return;

            // Suspends repainting while many icons change; EndUpdate below repaints once.
            BeginUpdate();
            CheckState newState;
            if (node.ImageIndex % 4 == 1 || node.ImageIndex < 0)
                newState = CheckState.Checked;
            else
                newState = CheckState.Unchecked;
            CheckNode(node, newState);
            ChangeParent(node.Parent);

            EndUpdate();
        }

        /// <summary>
        /// Sets the state of one node only. It returns false without changing anything if the node
        /// shows the not-valid icon or an OnBeforeCheck handler cancels, and true after the icon is
        /// changed and OnAfterCheck has been raised.
        /// </summary>
        private bool InternalSetChecked(TreeNode node, CheckState state)
        {
            if (node.ImageIndex % 4 == 3)
                return false;  //if with validation error icon, do not check - v10

            TreeViewCancelEventArgs check_event = new TreeViewCancelEventArgs(node, false, TreeViewAction.Unknown);
            // Raises the base TreeView's BeforeCheck event, so subscribers can veto the change
            // through Cancel.
            OnBeforeCheck(check_event);

            //cancel if OnBeforeCheck is cancelled
            if ((check_event.Cancel))
                return false;

            //cache old image.
            //Add index of lightgray icon to the old image to cache it (image count = 4)
            node.ImageIndex = (int)state + (node.ImageIndex - node.ImageIndex % 4);
            node.SelectedImageIndex = (int)state + (node.ImageIndex - node.ImageIndex % 4);

            // Handle OnAfterFire event and pass TreeViewAction.Unknown event
            //to tell if this event handler is fired by state event.
            OnAfterCheck(new TreeViewEventArgs(node, TreeViewAction.Unknown));

            return true;
        }

        /// <summary>
        /// Collects, in pre-order, the Tag of every checked node that has one. For layer-file nodes
        /// the Tag is the .lyr path; for folder items it is the IGxObject.
        /// </summary>
        private void BuildTagDataList(TreeNode node, ArrayList list)
        {
            if (GetChecked(node) == CheckState.Checked && node.Tag != null)
                list.Add(node.Tag);

            foreach (TreeNode childNode in node.Nodes)
                BuildTagDataList(childNode, list);
        }

        /// <summary>
        /// Searches depth first with Equals. At the first matching node in a branch it applies
        /// SetChecked and does not descend further into that branch, but sibling branches are still
        /// searched.
        /// </summary>
        private void FindAndCheckNode(TreeNode node, object tag, CheckState state)
        {
            if (node.Tag != null && node.Tag.Equals(tag))
            {
                SetChecked(node, state);
                return;
            }

            foreach (TreeNode childNode in node.Nodes)
                FindAndCheckNode(childNode, tag, state);
        }

        /// <summary>
        /// Lets the file-system handlers run LoadTreeView on the control's thread through Invoke.
        /// </summary>
        private delegate void LoadTreeDelegate();
        /// <summary>
        /// Rebuilds the tree from the project. It saves the expanded flag of the top two levels by
        /// node Name and creates the root and the ten category groups. It then resets every icon to
        /// unchecked and restores the saved expansion. Any exception is swallowed, and EndUpdate
        /// always runs in the finally block.
        /// </summary>
        private void LoadTreeView()
        {
            BeginUpdate();
            try
            {
                int nCount = this.Nodes.Count;
                // Keyed by node Name; Hashtable.Add throws on a duplicate key, and the empty catch
                // means the first node with a given name wins.
                Hashtable htExpand = new Hashtable();
                if (nCount > 0)
                {
                    for (int i = 0; i < nCount; i++)
                    {
                        TreeNode tn = this.Nodes[i];
                        bool Expand = tn.IsExpanded;
                        try
                        {
                            htExpand.Add(tn.Name, Expand);
                        }
                        catch
                        { }

                        int nCount2 = tn.Nodes.Count;
                        for (int j = 0; j < nCount2; j++)
                        {
                            TreeNode tn2 = tn.Nodes[j];
                            Expand = tn2.IsExpanded;
                            try
                            {
                                htExpand.Add(tn2.Name, Expand);
                            }
                            catch
                            { }
                        }
                    }
                    for (int j = 0; j < nCount; j++)
                        this.Nodes.RemoveAt(j);
                }
                // Cleared before the groups are rebuilt, so only layers found in this pass can be
                // looked up afterwards.
                m_treeNodeByAttachedId.Clear();
                // The project node starts at icon 41, the unchecked project icon.
                highLevelNode = new GroupNode(Category.Project, m_project.ProjectName);
                highLevelNode.ImageIndex = 41;
                highLevelNode.SelectedImageIndex = 41;
                this.Nodes.Add(highLevelNode);

                //Add nodes for each module
                //Analysis
                AddGroup((object)m_project.AnalysesFolder, 1, Category.Analyses);
                //Customer Layers
                AddGroup((object)m_project.CustomersFolder, 5, Category.CustomerLayers);
                //Model Results
                AddGroup((object)m_project.ModelsResultsFolder, 9, Category.ModelResults);
                //Segmentation Studies
                AddGroup((object)m_project.SegmentationAnalysesFolder as IBAFolder, 13, Category.SegmentationAnalyses);
                //Store Layers
                AddGroup((object)m_project.StoresFolder, 17, Category.StoreLayers);
                //Study Areas
                AddGroup((object)m_project.StudyAreasFolder, 21, Category.StudyAreas);
                //Trade Areas
                AddGroup((object)m_project.TradeAreasFolder, 25, Category.TradeAreas);
                //CustomData
                AddGroup((object)m_project.CustomDataFolder, 33, Category.CustomData);
                //Barriers
                AddGroup((object)m_project.BarriersFolder, 29, Category.NetworkBarriers);
                //Territories
                AddGroup((object)m_project.TerritoriesFolder, 37, Category.Territories);

                //set the exanded status for each node
                if (htExpand.Count == 0)
                {
                    // Only on a first load (nothing was saved) is the root expanded, and its flag
                    // is recorded so the restore loop below keeps it open.
                    highLevelNode.Expand();
                    htExpand.Add(highLevelNode.Name, highLevelNode.IsExpanded);
                }

                //must be called when we have only one top level node.
                //It will gray out the first node (top node)
                UncheckAllNodes(highLevelNode);
                nCount = this.Nodes.Count;
                for (int i = 0; i < nCount; i++)
                {
                    TreeNode tn = this.Nodes[i];
                    string sName = tn.Name;
                    bool bExpand = false;
                    try
                    {
                        // A name that was not saved returns null, the cast to bool throws, and the
                        // catch leaves bExpand false, so new nodes come up collapsed.
                        bExpand = (bool)htExpand[sName];
                    }
                    catch
                    { }

                    if (bExpand)
                        tn.Expand();
                    else
                        tn.Collapse();

                    int nCount2 = tn.Nodes.Count;
                    for (int j = 0; j < nCount2; j++)
                    {
                        TreeNode tn2 = tn.Nodes[j];
                        sName = tn2.Name;
                        bExpand = false;
                        try
                        {
                            bExpand = (bool)htExpand[sName];
                        }
                        catch
                        { }
                        if (bExpand)
                            tn2.Expand();
                        else
                            tn2.Collapse();
                    }
                }
            }
            catch
            {
                //all the code has been put inside try/catch block 
                //because some folks have been reporting Windows exception for 0xC0000005 which they could not reproduce.
            }
            finally
            {
                EndUpdate();
            }
        }

        //Overloaded AddGroup method to accept display name.  It requried while renaming a folder which actually becomes
        //a category.
        private void AddGroup(object folderObj, int imageIndex, Category category)
        {
            //call overloaded AddGroup with displayname as the category's name.
            AddGroup(folderObj, imageIndex, category, category.DisplayName);
        }

        /// <summary>
        /// Builds one category GroupNode and fills it from the folder object. A BAFolder
        /// contributes its child items directly. Any other IGxObjectContainer is scanned on disk:
        /// .lyr, .shp, .mdb, .dbf, then subdirectories. Each pass relies on the names recorded by
        /// the earlier passes, so the same data is not listed twice.
        /// </summary>
        private void AddGroup(object folderObj, int imageIndex, Category category, string displayName)
        {

            string sFile;
            TreeNode node;
            GroupNode groupNode = new GroupNode(category);
            groupNode.ImageIndex = imageIndex;
            groupNode.SelectedImageIndex = imageIndex;

            //handles all the BAFolder objects
            if (folderObj is BAFolder)
            {
                BAFolder bafolder = folderObj as BAFolder;
                int nCount = 0;
                // Each child becomes one node whose Name is the object's name and whose Tag is the
                // object itself.
                foreach (IGxObject gxObject in ((BA9GxObject)bafolder).Children)
                {
                    nCount++;
                    //handling territories item which are not just normal directories anymore
                    //due to metadata saving
                    string gxObjectName = gxObject.Name;
                    // For territories items the shown text comes from the metadata's main layer
                    // name, with one metadata reload if it is empty. The item name is used if it
                    // is still empty or anything throws. The node Name stays the item name either
                    // way.
                    if (gxObject is IBATerritoriesItem)
                    {
                        sFile = System.IO.Path.Combine(bafolder.Path, gxObject.Name);
                        //by pass internal/hidden directories to fix cq00056208
                        if (IOUtilities.IsHiddenArchiveDirectory(sFile))
                            continue;
                        else
                        {
                            try
                            {
                                gxObjectName = (gxObject as BATerritoriesItem).Metadata.MainLayerName;
                                if (gxObjectName == null || gxObjectName == "")
                                {
                                    //if exception don't worry. we accounted for this condition.
                                    (gxObject as BATerritoriesItem).ReloadMetaData();
                                    gxObjectName = (gxObject as BATerritoriesItem).Metadata.MainLayerName;
                                }

                                if (gxObjectName == null || gxObjectName == "")  //if still null
                                    gxObjectName = gxObject.Name;
                            }
                            catch
                            {
                                gxObjectName = gxObject.Name;
                            }
                        }
                    }

                    if (gxObject.IsValid)//valid
                        node = new TreeNode(gxObjectName, imageIndex, imageIndex);
                    else
                    {
                        // Base + 2 turns the unchecked icon into the not-valid one, for example 25
                        // + 2 = 27, trade areas not valid.
                        node = new TreeNode(gxObjectName, imageIndex + 2, imageIndex + 2);
                        node.ForeColor = System.Drawing.Color.Gray;
                    }

                    if (node != null)
                    {
                        node.Name = gxObject.Name;
                        node.Tag = gxObject;
                    }
                    //Set the image: if it is greyed out then it would be with an offset of 2 else the default image.
                    groupNode.Nodes.Add(node);
                }
                // Stored on the group node as its item count.
                groupNode.ItemCount = nCount;
            }
            else if (folderObj is IGxObjectContainer)
            {
                // The folder object is read as a BAGxFolder for its path; a path that does not
                // exist yields an empty group.
                string sPathName = (folderObj as BAGxFolder).Path;
                if (System.IO.Directory.Exists(sPathName))
                {
                    //hastable used for containing names of file layers and standalone feature classes.
                    Hashtable htFolderLayerNames = new Hashtable();
                    // Paths of personal geodatabase workspaces referenced by .lyr files; the
                    // directory pass leaves these out.
                    var invisibleDirs = new System.Collections.Generic.HashSet<string>();
                    //handle .lyr files
                    string[] listOfFiles = System.IO.Directory.GetFiles(sPathName, "*.lyr");
                    if (listOfFiles.Length > 0)
                    {
                        // One layer-file object is reused for every .lyr in the folder and
                        // released once after the loop.
                        ILayerFile pLayerFile = new LayerFileClass();
                        foreach (string fileName in listOfFiles)
                        {
                            //open the layer, take only featurelayers
                            pLayerFile.Open(fileName);
                            IFeatureLayer pFeatLayer = pLayerFile.Layer as IFeatureLayer;
                            // Only valid feature layers produce a node; other layer types and
                            // broken layers are passed over silently.
                            if (pFeatLayer != null)
                            {
                                if (pFeatLayer.Valid)
                                {
                                    // Get the feature class
                                    IFeatureClass pFeatureClass = pFeatLayer.FeatureClass;
                                    // Get the name of the dataset.
                                    IDataset pDataset = pFeatureClass as IDataset;
                                    if (pDataset != null)
                                    {
                                        //going to leave this code in place but not include the naming conventions
                                        //for files as it appears to have no effect since the check for lyd file name
                                        //consists of the feature layer name minus the extension.
                                        //wsl files dbf = its name, dbf file names== datasetname + .lyl
                                        if (pDataset.Workspace.Type == ESRI.ArcGIS.Geodatabase.esriWorkspaceType.esriFileSystemWorkspace)
                                        {
                                            // For a file-system workspace both the data file path
                                            // and the same name with .dbf are recorded, so the
                                            // shapefile pass and the dbf pass skip them.
                                            string path = pDataset.GetDatasetFilePath();
                                            string dbPath = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + ".dbf");
                                            if (!htFolderLayerNames.ContainsKey(path))
                                                htFolderLayerNames.Add(path, "");
                                            if (!htFolderLayerNames.ContainsKey(dbPath))
                                                htFolderLayerNames.Add(dbPath, "");
                                        }
                                        else
                                        {
                                            UID esriSdeWorkSpaceClassIDUID = new UIDClass();
                                            esriSdeWorkSpaceClassIDUID.Value = "{DD48C96A-D92A-11D1-AA81-00C04FA33A15}";
                                            UID esriPersonalGDBFactoryClassIDUID = new UIDClass();
                                            esriPersonalGDBFactoryClassIDUID.Value = "{71FE75F0-EA0C-4406-873E-B7D53748AE7E}";
                                            IWorkspaceFactory workSpaceFactory = pDataset.Workspace.WorkspaceFactory;
                                            // Compares the workspace factory's class ID with the
                                            // two fixed class IDs: a match on the first records
                                            // the workspace path in the hashtable, and a match on
                                            // the second hides the workspace's directory from the
                                            // directory pass.
                                            if (workSpaceFactory.GetClassID().Compare(esriSdeWorkSpaceClassIDUID))
                                                htFolderLayerNames[pDataset.Workspace.PathName] = "";   //since we dotn want to add everything in pgdb
                                            else if (workSpaceFactory.GetClassID().Compare(esriPersonalGDBFactoryClassIDUID))
                                                invisibleDirs.Add(pDataset.Workspace.PathName);
                                        }
                                        //go back up for names which are other than those for file geodb and personal geodatabases.
                                        string sFeatureLayerName = pFeatLayer.Name;
                                        node = new TreeNode(sFeatureLayerName, imageIndex, imageIndex);
                                        // Associate the att objectID with the node (to be used in the ProjectExplorerPage to higlight the corresponding layer).
                                        object attachedObjectIdGen = pFeatLayer.GetValue("BAAttachedLayerId");
                                        if (attachedObjectIdGen != null)
                                        {
                                            Guid attachedObjectId = new Guid((byte[])attachedObjectIdGen);
                                            m_treeNodeByAttachedId[attachedObjectId] = node;
                                        }

                                        // Associate the .lyr file full path with the node (used in the Explore and Delete contextual menu).
                                        node.Tag = fileName;
                                        groupNode.Nodes.Add(node);
                                        pLayerFile.Close();
                                    }
                                }
                            }
                        }
                        Marshal.ReleaseComObject(pLayerFile);
                        pLayerFile = null;
                    }

                    //handle .shp files. these are to be grayed out
                    string[] shapeFiles = System.IO.Directory.GetFiles(sPathName, "*.shp");
                    foreach (string fileName in shapeFiles)
                    {
                        // Only shapefiles with no .lyr pointing at them are listed, with the file
                        // name as text and Name.
                        if (!htFolderLayerNames.ContainsKey(fileName)) //if this shp doesn't have an lyr file.
                        {
                            IGxFile gxFile = new GxFileClass();
                            gxFile.Path = fileName;
                            string sShapeName = System.IO.Path.GetFileName(fileName);
                            //add the shapefile as invalid (ie. w/o accompanying feature class)
                            if (System.IO.File.Exists(fileName))
                                node = new TreeNode(sShapeName, imageIndex, imageIndex);
                            else
                            {
                                node = new TreeNode(sShapeName, imageIndex + 2, imageIndex + 2);
                                node.ForeColor = System.Drawing.Color.Gray;
                            }

                            if (node != null)
                                node.Name = sShapeName;

                            groupNode.Nodes.Add(node);
                            //Update the Hashtable with full path for this shape file which ensures that gdbs are not listed again.
                            //this be used to list the gdbs which should not be listed again.
                            string dbfFile = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + ".dbf");
                            // Records the shapefile's .dbf so the dbf pass below does not list it
                            // as a separate table.
                            htFolderLayerNames.Add(dbfFile, "");
                        }
                    }

                    //handle standalone featureclasses/workspaces gdbs which are not added as of yet.
                    string[] mdbFiles = System.IO.Directory.GetFiles(sPathName, "*.mdb");
                    foreach (string fileName in mdbFiles)
                    {
                        // Every dataset inside the .mdb becomes its own node named
                        // "file.mdb/dataset"; feature classes and tables get the normal icon,
                        // other dataset types the grey not-valid one.
                        if (!htFolderLayerNames.ContainsKey(fileName))
                        {
                            IWorkspace targetWS = DBUtilities.OpenWorkspace(fileName, DBUtilities.WorkspaceType.File);
                            IEnumDatasetName datasetsInGDBEnum = targetWS.get_DatasetNames(esriDatasetType.esriDTAny);
                            IDatasetName datasetInGDB = null;
                            while ((datasetInGDB = datasetsInGDBEnum.Next()) != null)//loop through all the datasets in GDB.
                            {
                                string sFeatureClass = System.IO.Path.GetFileName(fileName) + "/" + datasetInGDB.Name;
                                if (datasetInGDB.Type == ESRI.ArcGIS.Geodatabase.esriDatasetType.esriDTFeatureClass ||
                                    datasetInGDB.Type == ESRI.ArcGIS.Geodatabase.esriDatasetType.esriDTTable)
                                    node = new TreeNode(sFeatureClass, imageIndex, imageIndex);
                                else
                                {
                                    node = new TreeNode(sFeatureClass, imageIndex + 2, imageIndex + 2);
                                    node.ForeColor = System.Drawing.Color.Gray;
                                }

                                if (node != null)
                                    node.Name = sFeatureClass;
                                groupNode.Nodes.Add(node);
                            }
                        }
                    }
                    //handle standalone dbf files.  (name has a dbf, dd. you cannot create another dbf with a same name))
                    //name logic can be same as the one for .lyr files.
                    string[] dbFiles = System.IO.Directory.GetFiles(sPathName, "*.dbf");
                    // Remaining .dbf files are shown as valid if DBUtilities.OpenDataset returns a
                    // dataset and as not valid otherwise.
                    foreach (string fileName in dbFiles)
                    {
                        if (!htFolderLayerNames.ContainsKey(fileName))
                        {
                            string sDbfName = System.IO.Path.GetFileName(fileName);
                            IDataset dataset = DBUtilities.OpenDataset(fileName);
                            if (dataset != null)
                                //add the dbf as valid (ie. with accompanying dataset)
                                node = new TreeNode(sDbfName, imageIndex, imageIndex);
                            else
                            {
                                node = new TreeNode(sDbfName, imageIndex + 2, imageIndex + 2);
                                node.ForeColor = System.Drawing.Color.Gray;
                            }
                            if (node != null)
                                node.Name = sDbfName;

                            groupNode.Nodes.Add(node);
                        }
                    }

                    //Get list of pgdbs.  These should be added only if they are not standalone pgdbs.  thats why the code
                    //at the bottom.
                    var invisibleDirListing = System.IO.Directory.GetDirectories(sPathName).
                        Where(x => !invisibleDirs.Contains(x));

                    // Subdirectories other than hidden personal geodatabase paths are opened as
                    // workspaces. Only folders ending in .gdb (case-insensitive) add nodes, one
                    // per dataset, named "folder.gdb/dataset".
                    foreach (string fileName in invisibleDirListing)
                    {

                        IWorkspace targetWs = null;
                        try
                        {
                            targetWs = DBUtilities.OpenWorkspace(fileName, DBUtilities.WorkspaceType.Directory);
                            IEnumDatasetName datasetsInGDBEnum = targetWs.get_DatasetNames(esriDatasetType.esriDTAny);
                            IDatasetName datasetInGDB = null;
                            while ((datasetInGDB = datasetsInGDBEnum.Next()) != null)//loop through all the datasets in GDB.
                            {
                                string sFeatureClass = Path.GetFileName(fileName) + "/" + datasetInGDB.Name;
                                if (System.IO.Directory.Exists(fileName) && Path.GetExtension(fileName).ToLower() == ".gdb")
                                {
                                    node = new TreeNode(sFeatureClass, imageIndex, imageIndex);
                                    if (node != null)
                                        node.Name = sFeatureClass;
                                    groupNode.Nodes.Add(node);
                                }
                            }
                        }
                        catch { } //ignore invalid workspaces
                        finally
                        {
                            if (targetWs != null)
                                Marshal.ReleaseComObject(targetWs);
                            targetWs = null;
                        }


                    }
                }
            }

            // Network barriers are always shown, even when empty; other categories only when they
            // have children or m_showEmptyNodes is set.
            if (groupNode.Nodes.Count > 0 || m_showEmptyNodes == true || category == Category.NetworkBarriers)
                highLevelNode.Nodes.Add((TreeNode)groupNode);
        }
        /// <summary>
        /// The three watcher handlers share one body: when m_watcherEnabled is set they run a full
        /// LoadTreeView on the control's thread through Invoke, because FileSystemWatcher raises
        /// its events on a worker thread.
        /// </summary>
        private void m_folderWatcher_Changed(object source, FileSystemEventArgs e)
        {
            if (!m_watcherEnabled)
                return;

            LoadTreeDelegate InvokeReload = new LoadTreeDelegate(this.LoadTreeView);
            this.Invoke(InvokeReload);
            Refresh();
        }

        private void m_folderRenamed(object source, RenamedEventArgs e)
        {
            if (!m_watcherEnabled)
                return;

            LoadTreeDelegate InvokeReload = new LoadTreeDelegate(this.LoadTreeView);
            this.Invoke(InvokeReload);
            Refresh();
        }

        private void m_folderDeleted(object source, FileSystemEventArgs e)
        {
            if (!m_watcherEnabled)
                return;

            LoadTreeDelegate InvokeReload = new LoadTreeDelegate(this.LoadTreeView);
            this.Invoke(InvokeReload);
            Refresh();
        }
        #endregion

        #region Public Method

        /// <summary>
        /// Reads the state from the icon offset. A node with no image counts as Unchecked. A
        /// not-valid icon yields 3, which matches no named state, so such nodes never compare equal
        /// to Checked.
        /// </summary>
        public CheckState GetChecked(TreeNode node)
        {
            if (node.ImageIndex < 0)
                return CheckState.Unchecked;
            return (CheckState)(node.ImageIndex % 4);
        }

        /// <summary>
        /// Sets the node first and returns without touching children or ancestors if that is
        /// refused (not valid or cancelled). Otherwise it pushes the state to the subtree and
        /// recomputes the ancestors, like ChangeNodeState.
        /// </summary>
        public void SetChecked(TreeNode node, CheckState state)
        {
            if (!InternalSetChecked(node, state))
                return;

            CheckNode(node, state);
            ChangeParent(node.Parent);
        }

        /// <summary>
        /// Resets the given subtree to unchecked without per-node events, then raises a single
        /// OnAfterCheck for the given node so listeners can refresh once.
        /// </summary>
        public void UncheckAllNodes(TreeNode node)
        {
            UncheckNode(node);

            OnAfterCheck(new TreeViewEventArgs(node, TreeViewAction.Unknown));

        }
        #endregion

        /// <summary>
        /// Searches from every top-level node; a null tag does nothing.
        /// </summary>
        public void CheckNodeByTag(object tag, CheckState state)
        {
            if (tag == null)
                return;
            foreach (TreeNode node in this.Nodes)
                FindAndCheckNode(node, tag, state);
        }

        /// <summary>
        /// Same as LoadTreeView for callers outside this class, with one more layer of exception
        /// swallowing.
        /// </summary>
        public void ReloadTree()
        {
            try
            {
                LoadTreeView();
            }
            catch
            {
                //all the work is done in LoadTreeView, no clean up can happen even for exceptions
                //but some of our customers are reporting problem
            }
        }

        public ArrayList GetCheckedTagData()
        {
            ArrayList list = new ArrayList();

            foreach (TreeNode node in this.Nodes)
                BuildTagDataList(node, list);

            return list;
        }

        /// <summary>
        /// Uses the node's own font, or the control's font if the node has none, and creates a new
        /// Font only when the bold flag actually changes.
        /// </summary>
        public void SetNodeBoldMode(TreeNode node, bool isBold)
        {
            Font defaultFont = node.NodeFont;
            if (defaultFont == null)
                defaultFont = this.Font;

            FontStyle newStyle = defaultFont.Style;
            if (isBold)
                newStyle = newStyle | FontStyle.Bold;
            else
                newStyle = newStyle & (~FontStyle.Bold);

            if (defaultFont.Style != newStyle)
                node.NodeFont = new Font(defaultFont, newStyle);
        }

        /// <summary>
        /// Updates the counter at categories
        /// </summary>
        public void UpdateCounters(TreeViewEventArgs e)
        {
            // Assumes the root is Nodes[0] and every child of it is a GroupNode. For each group it
            // counts directly checked children: with 3 checked the text becomes DisplayName + "
            // (3)" in bold, and with none it becomes plain DisplayName.
            for (int i = 0; i < this.Nodes[0].Nodes.Count; i++)
            {
                GroupNode groupNode = this.Nodes[0].Nodes[i] as GroupNode;
                int itemsChecked = 0;
                for (int j = 0; j < groupNode.Nodes.Count; j++)
                {
                    if (GetChecked(groupNode.Nodes[j]) == CheckState.Checked)
                        itemsChecked++;
                }

                if (itemsChecked != 0)
                {
                    SetNodeBoldMode(groupNode, true);
                    groupNode.Text = groupNode.NodeCategory.DisplayName + " (" + itemsChecked.ToString() + ")";
                }
                else
                {
                    SetNodeBoldMode(groupNode, false);
                    groupNode.Text = groupNode.NodeCategory.DisplayName;
                }
            }
        }

        /// <summary>
        /// Returns an XML with the current view
        /// </summary>
        /// <returns></returns>
        public Xml.XmlDocument GetCurrentXMLView()
        {
            // Produces <View> with one <Category name="…"> per group and one <Layer name="…"> per
            // checked direct child. The category name is the node's text, so it includes any "
            // (n)" suffix added by UpdateCounters.
            Xml.XmlDocument xmlView = new Xml.XmlDocument();
            xmlView.LoadXml("<View/>");
            Xml.XmlNode parentNode = xmlView.DocumentElement;
            Xml.XmlElement categoryEl, layerEl;
            Xml.XmlAttribute attribute;
            TreeNodeCollection rootNodes = this.Nodes[0].Nodes;
            for (int i = 0; i < rootNodes.Count; i++)
            {
                TreeNode rootNode = rootNodes[i];

                //1. Adding each category node
                categoryEl = xmlView.CreateElement("Category");
                attribute = xmlView.CreateAttribute("name");
                attribute.Value = rootNode.Text;
                categoryEl.Attributes.Append(attribute);
                parentNode.AppendChild(categoryEl);

                //2. Adding each checked layer from this category
                TreeNodeCollection childNodes = rootNode.Nodes;
                for (int j = 0; j < childNodes.Count; j++)
                {
                    // Adding each checked layer
                    TreeNode childNode = childNodes[j];
                    if (GetChecked(childNode) == TriStateTreeView.CheckState.Checked)
                    {
                        layerEl = xmlView.CreateElement("Layer");
                        attribute = xmlView.CreateAttribute("name");
                        attribute.Value = childNode.Text;
                        layerEl.Attributes.Append(attribute);
                        categoryEl.AppendChild(layerEl);
                    }
                }
            }
            return xmlView;
        }

        public void EnableWatcher(bool enable)
        {
            //Sometimes these property sets for watchers are causing .net exceptions.
        }

        /// <summary>
        /// Adds one item to an existing category group and returns the new node. It returns null
        /// when no group is found, when the category has no folder, or when the folder has no item
        /// of that name.
        /// </summary>
        public TreeNode AddItemToGroup(string itemName, Category category)
        {
            // TreeNodeCollection.Find matches on node Name, searching only the root's direct
            // children.
            TreeNode[] categoryNodes = this.Nodes[0].Nodes.Find(category.DisplayName, false);
            if (categoryNodes.Length <= 0)
                return null;

            object oFolder = ProjectExplorerPage.GetCategoryFolder(category, (IBAProject)m_project);
            if (oFolder != null)
            {
                IGxObject gxObject = ((BAFolder)oFolder).GetItem(itemName, null) as IGxObject;
                if (gxObject == null)
                    return null;

                // The new node takes the group's current ImageIndex, so it starts in the group's
                // present state rather than always unchecked.
                TreeNode node = new TreeNode(gxObject.Name, categoryNodes[0].ImageIndex, categoryNodes[0].ImageIndex);
                node.Name = gxObject.Name;
                node.Tag = gxObject;
                categoryNodes[0].Nodes.Add(node);

                return node;
            }
            return null;
        }

        /// <summary>
        /// Looks up the node built for a map layer by the Guid in its "BAAttachedLayerId" value. It
        /// returns false when the layer has no such value or when the Guid was not registered by
        /// the last LoadTreeView.
        /// </summary>
        public bool TryGetNodeByAttachedId(ILayer layer, out TreeNode node)
        {
            node = null;
            object layerIdObj = layer.GetValue("BAAttachedLayerId");
            if (layerIdObj == null)
                return false;

            Guid layerId = new Guid((byte[])layerIdObj);
            return m_treeNodeByAttachedId.TryGetValue(layerId, out node);
        }
    }
}
