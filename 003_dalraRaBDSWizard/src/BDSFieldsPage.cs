/*
 * A wizard page where the user picks fields from a main layer and any additional layers. Available
 * fields appear either as a flat list or as a tree grouped by table, and also by category for BDS
 * layers. Chosen fields go into a second list. OnLoad restores an earlier selection and the layers
 * from result properties, and WriteResults stores both lists back. Every change to the selection
 * rebuilds the available side through FillFields, which hides fields whose name is already
 * selected, and then UpdateEnabledStatus. When fields are added and the main feature class is BDS,
 * its summarizations are checked for used fields, and the user is offered to add any that are
 * missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;
using dalraRa.Controls;
using dalraRa.SharedControls;

using C1.Win.C1FlexGrid;
using dalraRa.Controls.Controls;

using Row = C1.Win.C1FlexGrid.Row;
using Node = C1.Win.C1FlexGrid.Node;


namespace dalraRa.BDSWizard
{
    /// <summary>
    /// Summary description for BDSFieldsPage.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BDSFieldsPage : dalraRa.Common.BaseWizardPage
    {
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Flat view of the available fields; it holds the same FieldRecord instances as the tree,
        /// and only one of the two views is visible at a time.
        /// </summary>
        private System.Windows.Forms.ListBox lstFields;
        private System.Windows.Forms.CheckBox chkTree;
        private System.Windows.Forms.CheckBox chkList;
        /// <summary>
        /// Holds the chosen FieldRecord objects; m_rightFieldsHash mirrors its contents by field
        /// name.
        /// </summary>
        private System.Windows.Forms.ListBox lstSelectedFields;
        private System.Windows.Forms.Button btnPut;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnPutAll;
        private System.Windows.Forms.Button btnRemoveAll;
        private System.Windows.Forms.ContextMenuStrip cmTreeMenu;
        private System.Windows.Forms.ToolStripMenuItem expandAllToolStripMenuItem;
        /// <summary>
        /// Tree view of the available fields: table rows, optional category rows, and field rows
        /// whose UserData is a FieldRecord.
        /// </summary>
        private C1.Win.C1FlexGrid.C1FlexGrid treeFields;
        private System.Windows.Forms.ToolStripMenuItem collapseAllToolStripMenuItem;
        private dalraRa.SharedControls.FieldsFilterCtrl fieldsFilterCtrl1;
        private dalraRa.Controls.Controls.FieldsListsControl fieldsListsControl1;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Read from "BDS.MainLayer" in OnLoad; FillFields, btnPut_Click and GetUsedFields cast it
        /// to IFeatureLayer and use its FeatureClass.
        /// </summary>
        private ESRI.ArcGIS.Geodatabase.IDataset m_mainLayer = null;
        /// <summary>
        /// Read from "BDS.Additional"; each element is cast to IDataset and its fields are added
        /// after those of the main layer.
        /// </summary>
        private System.Collections.ArrayList m_additionalLayers = null;
        /// <summary>
        /// Fields shown on the available side, keyed by BAHashCode; a field only enters the tree
        /// and list if its key is not here yet.
        /// </summary>
        private Hashtable m_leftFieldsHash = new Hashtable();
        /// <summary>
        /// Selected fields keyed by Name, not by BAHashCode, so once a name is selected, a field of
        /// the same name in another table is also hidden from the available side.
        /// </summary>
        private Hashtable m_rightFieldsHash = new Hashtable();
        //It will contain fields of the left and right list (for structuring reports)
        private Hashtable m_allFieldRecordsHash = new Hashtable();

        /// <summary>
        /// InitUICulture runs before InitializeComponent creates the controls and applies their
        /// resources.
        /// </summary>
        public BDSFieldsPage()
        {
            //
            // Required for Windows Form Designer support
            //
            Utilities.InitUICulture();

            InitializeComponent();

            ControlUtilities.NormalizeC1FlexGrid(treeFields);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BDSFieldsPage));
            this.label1 = new System.Windows.Forms.Label();
            this.cmTreeMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.expandAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.collapseAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lstFields = new System.Windows.Forms.ListBox();
            this.chkTree = new System.Windows.Forms.CheckBox();
            this.chkList = new System.Windows.Forms.CheckBox();
            this.lstSelectedFields = new System.Windows.Forms.ListBox();
            this.btnPut = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnPutAll = new System.Windows.Forms.Button();
            this.btnRemoveAll = new System.Windows.Forms.Button();
            this.treeFields = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.fieldsFilterCtrl1 = new dalraRa.SharedControls.FieldsFilterCtrl();
            this.fieldsListsControl1 = new dalraRa.Controls.Controls.FieldsListsControl();
            this.cmTreeMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeFields)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cmTreeMenu
            // 
            this.cmTreeMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.expandAllToolStripMenuItem,
            this.collapseAllToolStripMenuItem});
            this.cmTreeMenu.Name = "cmTreeMenu";
            resources.ApplyResources(this.cmTreeMenu, "cmTreeMenu");
            // 
            // expandAllToolStripMenuItem
            // 
            this.expandAllToolStripMenuItem.Name = "expandAllToolStripMenuItem";
            resources.ApplyResources(this.expandAllToolStripMenuItem, "expandAllToolStripMenuItem");
            this.expandAllToolStripMenuItem.Click += new System.EventHandler(this.expandAllToolStripMenuItem_Click);
            // 
            // collapseAllToolStripMenuItem
            // 
            this.collapseAllToolStripMenuItem.Name = "collapseAllToolStripMenuItem";
            resources.ApplyResources(this.collapseAllToolStripMenuItem, "collapseAllToolStripMenuItem");
            this.collapseAllToolStripMenuItem.Click += new System.EventHandler(this.collapseAllToolStripMenuItem_Click);
            // 
            // lstFields
            // 
            resources.ApplyResources(this.lstFields, "lstFields");
            this.lstFields.Name = "lstFields";
            this.lstFields.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstFields.SelectedIndexChanged += new System.EventHandler(this.lstFields_SelectedIndexChanged);
            this.lstFields.DoubleClick += new System.EventHandler(this.btnPut_Click);
            // 
            // chkTree
            // 
            resources.ApplyResources(this.chkTree, "chkTree");
            this.chkTree.Checked = true;
            this.chkTree.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTree.Name = "chkTree";
            this.chkTree.CheckedChanged += new System.EventHandler(this.chkTree_CheckedChanged);
            // 
            // chkList
            // 
            resources.ApplyResources(this.chkList, "chkList");
            this.chkList.Name = "chkList";
            this.chkList.CheckedChanged += new System.EventHandler(this.chkList_CheckedChanged);
            // 
            // lstSelectedFields
            // 
            resources.ApplyResources(this.lstSelectedFields, "lstSelectedFields");
            this.lstSelectedFields.Name = "lstSelectedFields";
            this.lstSelectedFields.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstSelectedFields.SelectedIndexChanged += new System.EventHandler(this.lstSelectedFields_SelectedIndexChanged);
            this.lstSelectedFields.DoubleClick += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnPut
            // 
            resources.ApplyResources(this.btnPut, "btnPut");
            this.btnPut.Name = "btnPut";
            this.btnPut.Click += new System.EventHandler(this.btnPut_Click);
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnPutAll
            // 
            resources.ApplyResources(this.btnPutAll, "btnPutAll");
            this.btnPutAll.Name = "btnPutAll";
            this.btnPutAll.Click += new System.EventHandler(this.btnPutAll_Click);
            // 
            // btnRemoveAll
            // 
            resources.ApplyResources(this.btnRemoveAll, "btnRemoveAll");
            this.btnRemoveAll.Name = "btnRemoveAll";
            this.btnRemoveAll.Click += new System.EventHandler(this.btnRemoveAll_Click);
            // 
            // treeFields
            // 
            this.treeFields.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            this.treeFields.AllowEditing = false;
            this.treeFields.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.None;
            this.treeFields.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            resources.ApplyResources(this.treeFields, "treeFields");
            this.treeFields.ContextMenuStrip = this.cmTreeMenu;
            this.treeFields.ExtendLastCol = true;
            this.treeFields.Name = "treeFields";
            this.treeFields.Rows.Count = 1;
            this.treeFields.Rows.DefaultSize = 17;
            this.treeFields.Rows.Fixed = 0;
            this.treeFields.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.ListBox;
            this.treeFields.StyleInfo = resources.GetString("treeFields.StyleInfo");
            this.treeFields.Tree.Column = 0;
            this.treeFields.SelChange += new System.EventHandler(this.treeFields_SelChange);
            this.treeFields.DoubleClick += new System.EventHandler(this.btnPut_Click);
            // 
            // fieldsFilterCtrl1
            // 
            resources.ApplyResources(this.fieldsFilterCtrl1, "fieldsFilterCtrl1");
            this.fieldsFilterCtrl1.FilterString = "";
            this.fieldsFilterCtrl1.MatchCase = false;
            this.fieldsFilterCtrl1.Name = "fieldsFilterCtrl1";
            this.fieldsFilterCtrl1.FilterChanged += new dalraRa.SharedControls.FieldsFilterCtrl.OnFilterChanged(this.fieldsFilterCtrl1_FilterChanged);
            // 
            // fieldsListsControl1
            // 
            resources.ApplyResources(this.fieldsListsControl1, "fieldsListsControl1");
            this.fieldsListsControl1.Name = "fieldsListsControl1";
            this.fieldsListsControl1.onChangeIndex += new dalraRa.Controls.Controls.FieldsListsControl.MyHandler(this.fieldsListsControl1_onChangeIndex);
            this.fieldsListsControl1.onSaveUserList += new dalraRa.Controls.Controls.FieldsListsControl.MyHandler(this.fieldsListsControl1_onSaveUserList);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fieldsFilterCtrl1);
            this.Controls.Add(this.treeFields);
            this.Controls.Add(this.fieldsListsControl1);
            this.Controls.Add(this.btnRemoveAll);
            this.Controls.Add(this.btnPutAll);
            this.Controls.Add(this.chkList);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnPut);
            this.Controls.Add(this.chkTree);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lstFields);
            this.Controls.Add(this.lstSelectedFields);
            this.Name = "BDSFieldsPage";
            this.cmTreeMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeFields)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Rebuilds the available side from scratch: it clears the tree, the list and the two
        /// left-side hashes, then adds the main layer's fields followed by each additional
        /// dataset's fields. Any exception is swallowed, leaving whatever had been added so far.
        /// </summary>
        private void FillFields()
        {
            // Redraw is turned off and BeginUpdate is used so rows are not repainted one by one;
            // the finally block turns them back on even after a failure.
            treeFields.Redraw = false;
            lstFields.BeginUpdate();

            try
            {
                // Removes every row, including the single non-fixed row the designer creates
                // (Rows.Count = 1, Fixed = 0).
                treeFields.Rows.RemoveRange(0, treeFields.Rows.Count);
                lstFields.Items.Clear();

                m_leftFieldsHash.Clear();
                // m_rightFieldsHash is deliberately left as it is; AddFields uses it to keep
                // selected fields out of the rebuilt view.
                m_allFieldRecordsHash.Clear();

                //------- main layer
                ESRI.ArcGIS.Carto.IFeatureLayer mainLayer = m_mainLayer as ESRI.ArcGIS.Carto.IFeatureLayer;
                ESRI.ArcGIS.Geodatabase.IFeatureClass fc = mainLayer.FeatureClass;

                // The main layer is added first, so its table node is the top row and its fields
                // win any same-name clash in btnPutAll_Click.
                AddFields(mainLayer as IDataset);

                //------- additional layers
                System.Collections.IEnumerator enumerator = m_additionalLayers.GetEnumerator();

                // If m_additionalLayers is null, GetEnumerator throws, and the empty catch leaves
                // only the main layer's fields on display.
                while (enumerator.MoveNext())
                {
                    ESRI.ArcGIS.Geodatabase.IDataset dsLayer = enumerator.Current as ESRI.ArcGIS.Geodatabase.IDataset;
                    AddFields(dsLayer);
                }
            }
            catch
            {
            }
            finally
            {
                treeFields.Redraw = true;
                lstFields.EndUpdate();
            }
        }

        /// <summary>
        /// Next is enabled only while at least one field is selected. Put and Put All follow
        /// whichever view (list or tree) is visible, while Remove and Remove All follow the
        /// selected list.
        /// </summary>
        private void UpdateEnabledStatus()
        {
            Wizard.EnableNext((lstSelectedFields.Items.Count > 0));

            bool bEnablePut = false;
            bool bEnablePutAll = false;
            bool bEnableRemove = false;
            bool bEnableRemoveAll = false;

            //put button
            if (chkList.Checked)
            {
                if (lstFields.Items.Count > 0)
                    bEnablePutAll = true;

                if (lstFields.SelectedIndices.Count > 0)
                    bEnablePut = true;
            }
            else
            {
                // Tree row counts include table and category rows, so Put All is enabled whenever
                // any node exists.
                if (treeFields.Rows.Count > 0)
                    bEnablePutAll = true;

                if (treeFields.Rows.Selected.Count > 0)
                    bEnablePut = true;
            }

            if (lstSelectedFields.Items.Count > 0)
                bEnableRemoveAll = true;

            if (lstSelectedFields.SelectedIndices.Count > 0)
                bEnableRemove = true;

            //set buttonsenabled status
            btnPut.Enabled = bEnablePut;
            btnPutAll.Enabled = bEnablePutAll;
            btnRemove.Enabled = bEnableRemove;
            btnRemoveAll.Enabled = bEnableRemoveAll;
        }

        /// <summary>
        /// Adds one dataset's fields and skips the OID, Blob and Geometry types. A field whose name
        /// is already selected reuses the selected record and is neither shown nor stored in
        /// m_allFieldRecordsHash. Any other field gets a new FieldRecord, is stored in
        /// m_allFieldRecordsHash, and is shown in the tree and list only if it passes the filter
        /// and is not already on the left.
        /// </summary>
        private void AddFields(IDataset table)
        {
            TableRecord tableRecord = new TableRecord(table);
            ESRI.ArcGIS.Geodatabase.ITableFields tableFields = table as ESRI.ArcGIS.Geodatabase.ITableFields;
            ESRI.ArcGIS.Carto.ILayer layer = table as ESRI.ArcGIS.Carto.ILayer;
            BDSLib.IBDSReader bdsReader = null;
            // Category grouping applies only when the dataset is also an ILayer that Utilities
            // reports as BDS.
            if ((layer != null) && (Utilities.IsLayerBDS(layer)))
            {
                bdsReader = Utilities.GetBDSReader(layer);
            }

            // Maps a category name to its tree node; it is local to this table, so each table gets
            // its own category nodes.
            Hashtable erHash = new Hashtable();
            // The table row is created lazily on the first visible field, so a table with no
            // visible fields gets no node.
            Row erNode = null;

            for (int i = 0; i < tableFields.FieldCount; i++)
            {
                IField field = tableFields.get_Field( i);
                esriFieldType fldType = field.Type;
                // Only the four numeric types are marked as summarizable.
                bool canSummarized = ((fldType == esriFieldType.esriFieldTypeInteger) ||
                                    (fldType == esriFieldType.esriFieldTypeSmallInteger) ||
                                    (fldType == esriFieldType.esriFieldTypeDouble) ||
                                    (fldType == esriFieldType.esriFieldTypeSingle));
                bool system = ((fldType == esriFieldType.esriFieldTypeOID) ||
                               (fldType == esriFieldType.esriFieldTypeBlob) ||
                               (fldType == esriFieldType.esriFieldTypeGeometry));

                //skip system columns
                if (system)
                    continue;

                FieldRecord fieldRecord;
                if (m_rightFieldsHash.Contains(field.Name))
                {
                    fieldRecord = m_rightFieldsHash[field.Name] as FieldRecord;
                    // The shared record already in lstSelectedFields has its Summarized flag
                    // refreshed for this table's field type.
                    fieldRecord.Summarized = canSummarized;
                }
                else
                {
                    IFieldInfo fieldInfo = tableFields.get_FieldInfo(i);
                    fieldRecord = new FieldRecord();
                    fieldRecord.Alias = fieldInfo.Alias;
                    fieldRecord.Name = field.Name;
                    fieldRecord.Table = tableRecord;
                    fieldRecord.Summarized = canSummarized;

                    // Hashtable.Add throws on a duplicate key; during FillFields such an exception
                    // is caught there and ends the rebuild early.
                    m_allFieldRecordsHash.Add(fieldRecord.BAHashCode(), fieldRecord);

                    //check fields filter 
                    if (fieldsFilterCtrl1.CheckString(field.AliasName) == false)
                        continue;

                    if (!m_leftFieldsHash.Contains(fieldRecord.BAHashCode()))
                    {
                        //- add to tree
                        if (erNode == null)
                        {
                            //add table node

                            erNode = treeFields.Rows.Add();
                            erNode.IsNode = true;
                            // Levels: table rows are 1, category rows are 2, and field rows are
                            // the parent's level + 1, so 2 without BDS and 3 with it.
                            erNode.Node.Level = 1;
                            erNode.Node.Data = tableRecord.DisplayName;
                        }

                        Row parentRow = null;
                        if (bdsReader == null)
                        {
                            parentRow = erNode;
                        }
                        else
                        {
                            string categoryName = UtilitiesDesktop.GetCategory(field, bdsReader);
                            Node node = null;
                            try
                            {
                                // A category not yet seen yields null, so a new subtotal node is
                                // created under the table row and remembered in erHash.
                                node = erHash[categoryName] as Node;
                            }
                            catch
                            {
                            }

                            if (node == null)
                            {
                                node = erNode.Node.AddNode(NodeTypeEnum.Subtotal, categoryName);
                                erHash.Add(categoryName, node);
                            }

                            // Category rows carry a string in UserData, not a FieldRecord, so
                            // AddRow treats them as groups and walks their children.
                            node.Row.UserData = categoryName;
                            node.Row.IsNode = true;
                            node.Level = 2;

                            parentRow = node.Row;
                        }

                        Node tn2 = parentRow.Node.AddNode(NodeTypeEnum.Subtotal, fieldRecord.Alias);
                        // Field rows carry the FieldRecord, which AddRow and btnPut_Click use to
                        // tell leaves from group rows.
                        tn2.Row.UserData = fieldRecord;
                        tn2.Row.IsNode = true;
                        tn2.Level = parentRow.Node.Level + 1;

                        lstFields.Items.Add(fieldRecord);

                        m_leftFieldsHash.Add(fieldRecord.BAHashCode(), fieldRecord);
                    }
                }
            }
        }

        /// <summary>
        /// In list view it returns the first selected index, or -1 if none is selected; in tree
        /// view it returns the top row of the current selection range.
        /// </summary>
        private int GetSelectedIndex()
        {
            int index = -1;
            if (chkList.Checked)
            {
                if (lstFields.SelectedIndices.Count > 0)
                    index = lstFields.SelectedIndices[0];
            }
            else
                index = treeFields.Selection.TopRow;

            return index;
        }

        /// <summary>
        /// Clamps to the last item when the index is past the end and does nothing when the view is
        /// empty; for example, with 5 list items, index 7 selects item 4.
        /// </summary>
        private void SelectIndex(int indexToSelect)
        {
            if (chkList.Checked)
            {
                if (lstFields.Items.Count > indexToSelect)
                {
                    lstFields.SelectedIndex = indexToSelect;
                }
                else if (lstFields.Items.Count > 0)
                {
                    lstFields.SelectedIndex = lstFields.Items.Count - 1;
                }
            }
            else
            {
                if (treeFields.Rows.Count > indexToSelect)
                {
                    treeFields.Select(indexToSelect, 0);
                }
                else if (treeFields.Rows.Count > 0)
                {
                    treeFields.Select(treeFields.Rows.Count - 1, 0);
                }
            }
        }

        /// <summary>
        /// Moves a tree row to the selected side. A field row adds its record to lstSelectedFields
        /// and registers the name unless it is already there. A group row recurses through its
        /// children using FirstChild and then Next, so a table row brings in every field beneath
        /// it, including those under category rows.
        /// </summary>
        private void AddRow(Row row)
        {
            FieldRecord record = row.UserData as FieldRecord;
            if (record == null)
            {
                Node node = row.Node.GetNode(NodeTypeEnum.FirstChild);
                while (node != null)
                {
                    AddRow(node.Row);
                    node = node.GetNode(NodeTypeEnum.Next);
                }
            }
            else
            {
                lstSelectedFields.Items.Add(record);

                if (!m_rightFieldsHash.Contains(record.Name))
                {
                    m_rightFieldsHash.Add(record.Name, record);
                }
            }
        }

        /// <summary>
        /// Empties the selected side, then refills the available side so every field that passes
        /// the filter shows again, selects the first entry and refreshes the buttons.
        /// </summary>
        private void RemoveAll()
        {
            lstSelectedFields.Items.Clear();
            m_rightFieldsHash.Clear();

            FillFields();
            SelectIndex(0);

            UpdateEnabledStatus();
        }

        /// <summary>
        /// The earlier selection must be restored into m_rightFieldsHash before FillFields runs, so
        /// those fields are kept off the available side. Entries that are not FieldRecord are
        /// skipped. A duplicate name makes Hashtable.Add throw, and the empty catch then leaves
        /// only the records added so far.
        /// </summary>
        public override bool OnLoad()
        {
            bool success = base.OnLoad();

            try
            {
                ArrayList selectedFields = GetResultProperty("BDS.SelectedFields") as ArrayList;

                if (selectedFields != null)
                {
                    lstSelectedFields.Items.Clear();
                    m_rightFieldsHash.Clear();

                    for (int i = 0; i < selectedFields.Count; i++)
                    {
                        FieldRecord record = (selectedFields[i] as FieldRecord);
                        if (record != null)
                        {
                            lstSelectedFields.Items.Add(selectedFields[i]);
                            m_rightFieldsHash.Add(record.Name, record);
                        }
                    }
                }
            }
            catch
            {
                //nothing
            }

            // The layers are read after the selection is restored and before FillFields, which
            // needs both of them.
            m_mainLayer = GetResultProperty("BDS.MainLayer") as ESRI.ArcGIS.Geodatabase.IDataset;
            m_additionalLayers = GetResultProperty("BDS.Additional") as ArrayList;

            // Setting Checked fires the CheckedChanged handlers, which swap the visible view.
            chkTree.Checked = m_blIsTreeView;
            chkList.Checked = !chkTree.Checked;

            FillFields();
            UpdateEnabledStatus();

            return success;
        }

        /// <summary>
        /// No settings are read from the property set by this page.
        /// </summary>
        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
        }

        /// <summary>
        /// No settings are written to the property set by this page.
        /// </summary>
        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
        }

        /// <summary>
        /// Stores copies of both lists as ArrayLists of FieldRecord; "BDS.SelectedFields" is what
        /// OnLoad reads back. "BDS.Fields" holds only the available fields that passed the current
        /// filter.
        /// </summary>
        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null) //may be not initialized yet
                return;

            ArrayList selectedFields = new ArrayList(lstSelectedFields.Items);
            propertySet.SetProperty("BDS.SelectedFields", selectedFields);

            selectedFields = new ArrayList(lstFields.Items);
            propertySet.SetProperty("BDS.Fields", selectedFields);
        }

        /// <summary>
        /// The two check boxes work as a pair: checking one unchecks the other, whose handler then
        /// sees Checked false and does nothing.
        /// </summary>
        private void chkTree_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkTree.Checked)
            {
                m_blIsTreeView = chkTree.Checked;
                lstFields.Visible = false;
                treeFields.Visible = true;
                chkList.Checked = false;
                return;
            }
        }

        private void chkList_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkList.Checked)
            {
                m_blIsTreeView = chkTree.Checked;
                lstFields.Visible = true;
                treeFields.Visible = false;
                chkTree.Checked = false;

                // Buttons are recomputed because Put and Put All depend on which view is visible.
                UpdateEnabledStatus();
                return;
            }
        }
        
        /// <summary>
        /// Put (add fields) to lstSelectedFields
        /// </summary>
        private void btnPut_Click(object sender, System.EventArgs e)
        {
            int iIndex = GetSelectedIndex();
            System.Collections.ArrayList fieldsToAdd = new System.Collections.ArrayList();

            if (chkList.Checked)
            {
                for (int i = 0; i < lstFields.SelectedItems.Count; i++)
                {
                    FieldRecord record = lstFields.SelectedItems[i] as FieldRecord;
                    if (!m_rightFieldsHash.Contains(record.Name))
                    {
                        lstSelectedFields.Items.Add(record);
                        m_rightFieldsHash.Add(record.Name, record);
                        fieldsToAdd.Add(record);
                    }
                }
            }
            else
                try
                {
                    for (int i = 0; i < treeFields.Rows.Selected.Count; i++)
                    {
                        Row row = treeFields.Rows.Selected[i];
                        // AddRow handles both field rows and group rows; the FieldRecord check
                        // below only collects the field rows picked directly.
                        AddRow(row);

                        FieldRecord fr = row.UserData as FieldRecord;
                        if (fr != null)
                            fieldsToAdd.Add(fr);
                    }
                }
                catch
                {
                }

            //Check for the missing fields for report. We get the current BDS used by the main layer and check If all the fields used are contained
            StringBuilder additionalFieldsReport = new StringBuilder();
            ESRI.ArcGIS.Carto.IFeatureLayer mainLayer = m_mainLayer as ESRI.ArcGIS.Carto.IFeatureLayer;
            ESRI.ArcGIS.Geodatabase.IFeatureClass fc = mainLayer.FeatureClass;
            ESRI.ArcGIS.Geodatabase.IDataset mainDS = fc as ESRI.ArcGIS.Geodatabase.IDataset;
            List<FieldRecord> fieldsToAddList = new List<FieldRecord>();

            // Dependency checking runs only when the main feature class is BDS;
            // getAdditionalFieldsReport fills both the report text and fieldsToAddList.
            if (Utilities.IsFeatureClassBDS(fc))
            {
                BDSLib.IBDSReader2 bdsReader = Utilities.GetBDSReader(fc) as BDSLib.IBDSReader2;
                BDSLib.IBDSSummarizations bdsSums = bdsReader.Summarizations;
                string reportFormat = "";
                try
                {
                    reportFormat = dalraRa.Common.RMW.GetStr("ID_NECESSARY_FIELD_REPORT", this);
                }
                catch
                {
                };
                // Falls back to a built-in format when the resource lookup returns empty or
                // throws; {0} is the added field's alias and {1} is the alias of the field that
                // needs it.
                if (reportFormat == "")
                    reportFormat = "{0} (necessary for {1})";

                foreach (FieldRecord fr in fieldsToAdd)
                {
                    getAdditionalFieldsReport(fr, bdsSums, reportFormat, mainDS, additionalFieldsReport, fieldsToAddList);
                }
            }

            // The Yes/No dialog appears only when at least one missing used field was found.
            if (additionalFieldsReport.Length != 0)
            {
                //Show list of fields
                string caption = "";
                try
                {
                    caption = dalraRa.Common.RMW.GetStr("ID_NECESSARY_FIELD_REPORT_CAPTION", this);
                }
                catch
                {
                };
                if (caption == "")
                    caption = "Some fields are missing that are necessary to calculate values during report aggregation. Click Yes to automatically add these necessary fields to the BDS layer.";

                DialogResult dr = MsgUtilities.ShowLargeMessage(additionalFieldsReport.ToString(),
                        dalraRa.Common.RMW.GetStr("IDS_BA", this), caption, MessageBoxButtons.YesNo);
                if (dr == DialogResult.Yes)
                {
                    // Fields are re-checked by name so that none gets added twice to the selected
                    // side.
                    foreach (FieldRecord fr in fieldsToAddList)
                    {
                        if (!m_rightFieldsHash.Contains(fr.Name))
                        {
                            lstSelectedFields.Items.Add(fr);
                            m_rightFieldsHash.Add(fr.Name, fr);
                        }
                    }
                }
            }

            FillFields();

            // Moved fields drop off the available side, so the entry one above is reselected: an
            // index of 3 becomes 2, 0 stays 0, and -1 (nothing selected) becomes 0.
            if (iIndex == -1)
                iIndex = 0;
            else if (iIndex > 0)
                iIndex--;

            SelectIndex(iIndex);

            UpdateEnabledStatus();
        }

        //Recursive function to add all the reports
        private void getAdditionalFieldsReport(FieldRecord fr, BDSLib.IBDSSummarizations bdsSums, string reportFormat, ESRI.ArcGIS.Geodatabase.IDataset mainDS, StringBuilder additionalFieldsReport, List<FieldRecord> fieldsToAdd)
        {
            int index = bdsSums.FindSummarization(fr.Name);

            if (index >= 0)
            {
                BDSLib.IBDSSummarization2 sum2 = bdsSums.GetSum(index) as BDSLib.IBDSSummarization2;
                string usedFields = sum2.UsedFields;
                // Both ',' and ' ' are separators, so "Pop, Area" gives "Pop", "" and "Area"; the
                // empty entry is skipped below.
                string[] words = usedFields.Split(", ".ToCharArray());
                foreach (string newField in words)
                {
                    if ((newField != "") && (!m_rightFieldsHash.Contains(newField)))
                    {
                        string hashField = FieldRecord.GetBAHashCode(mainDS.Name, newField);

                        if (m_allFieldRecordsHash.Contains(hashField))
                        {
                            FieldRecord frNew = m_allFieldRecordsHash[hashField] as FieldRecord;
                            if (!fieldsToAdd.Contains(frNew))
                            {
                                fieldsToAdd.Add(frNew);

                                // Lines are separated by "\r\n", with no separator before the
                                // first line.
                                if (additionalFieldsReport.Length != 0)
                                    additionalFieldsReport.Append("\r\n");
                                additionalFieldsReport.Append(string.Format(reportFormat, frNew.Alias, fr.Alias));
                                getAdditionalFieldsReport(frNew, bdsSums, reportFormat, mainDS, additionalFieldsReport, fieldsToAdd);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Also bound to double-click on lstSelectedFields. It removes every selected entry from
        /// the list and from the name hash, reselects the entry one above the first removed index
        /// if it is still in range, then refills the available side so the removed fields reappear.
        /// </summary>
        private void btnRemove_Click(object sender, System.EventArgs e)
        {
            int index = -1;

            if (lstSelectedFields.SelectedIndices.Count > 0)
                index = lstSelectedFields.SelectedIndices[0];

            // Always takes SelectedItems[0], because each removal shrinks the selection until it
            // is empty.
            while (lstSelectedFields.SelectedItems.Count > 0)
            {
                FieldRecord record = lstSelectedFields.SelectedItems[0] as FieldRecord;
                lstSelectedFields.Items.Remove(record);
                
                try
                {
                    m_rightFieldsHash.Remove(record.Name);
                }
                catch
                {
                }
            }

            if (index == -1)
                index = 0;
            else if (index > 0)
                index--;

            if (lstSelectedFields.Items.Count > index)
            {
                lstSelectedFields.SelectedIndex = index;
            }

            FillFields();
            SelectIndex(0);

            UpdateEnabledStatus();
        }

        /// <summary>
        /// RemoveAll refills lstFields with every field that passes the filter, across all tables.
        /// Those fields are then selected, with the first table to carry a given name winning,
        /// since the main layer is filled first.
        /// </summary>
        private void btnPutAll_Click(object sender, System.EventArgs e)
        {
            RemoveAll();
            
            lstSelectedFields.Items.Clear();
            m_rightFieldsHash.Clear();

            foreach (FieldRecord record in lstFields.Items)
            {
                if (!m_rightFieldsHash.Contains(record.Name))
                {
                    m_rightFieldsHash.Add(record.Name, record);
                    lstSelectedFields.Items.Add(record);
                }
            }

            // Every name that passed the filter is now selected, so FillFields leaves the
            // available side without those fields.
            FillFields();
            UpdateEnabledStatus();
        }

        private void btnRemoveAll_Click(object sender, System.EventArgs e)
        {
            RemoveAll();
        }

        /// <summary>
        /// Each tree row here is a node, so expanding every row's node opens the whole tree.
        /// </summary>
        private void expandAllToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            for (int i = 0; i < treeFields.Rows.Count; i++)
            {
                treeFields.Rows[i].Node.Expanded = true;
            }
        }

        /// <summary>
        /// Collapses every node, leaving only table rows visible.
        /// </summary>
        private void collapseAllToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            for (int i = 0; i < treeFields.Rows.Count; i++)
            {
                treeFields.Rows[i].Node.Expanded = false;
            }
        }

        /// <summary>
        /// Remove depends on the selection in this list, so the buttons are refreshed.
        /// </summary>
        private void lstSelectedFields_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateEnabledStatus();
        }

        /// <summary>
        /// Put depends on the tree selection when the tree is visible.
        /// </summary>
        private void treeFields_SelChange(object sender, System.EventArgs e)
        {
            UpdateEnabledStatus();
        }

        /// <summary>
        /// Put depends on the list selection when the list is visible.
        /// </summary>
        private void lstFields_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateEnabledStatus();
        }

        /// <summary>
        /// Only the available side is rebuilt; the selected list is untouched.
        /// </summary>
        private void fieldsFilterCtrl1_FilterChanged(object sender, System.EventArgs e)
        {
            FillFields();
            UpdateEnabledStatus();
        }

        /// <summary>
        /// Applies a saved field list: it clears the selection, then selects each available field
        /// whose name appears among the list's visible fields and counts the matches. Missing used
        /// fields are then offered through GetUsedFields, the available side is refilled, and the
        /// cursor is set before the work and reset afterwards.
        /// </summary>
        private void fieldsListsControl1_onChangeIndex()
        {
            BAInterfaces.IFieldList fieldList = fieldsListsControl1.CurrentFieldList;
            if (fieldList == null)
                return;

            IMouseCursor pCursor = new MouseCursorClass();
            pCursor.SetCursor(2);

            int iCFields = 0;
            RemoveAll();

            ESRI.ArcGIS.esriSystem.IArray pArray = fieldList.ListVisibleFields;

            // Only fields currently in lstFields can match, so names hidden by the filter or
            // absent from every table are not counted.
            foreach (FieldRecord record in lstFields.Items)
            {
                if (!m_rightFieldsHash.Contains(record.Name))
                {
                    if (ControlUtilities.ConsistField(pArray, record.Name))
                    {
                        iCFields += 1;
                        lstSelectedFields.Items.Add(record);
                        m_rightFieldsHash.Add(record.Name, record);
                    }
                }
            }

            string additionalFieldsReport = "";
            // GetUsedFields returns null when the main feature class is not BDS, and in that case
            // no dialog is shown.
            System.Collections.Generic.List<FieldRecord> fieldsToAdd = this.GetUsedFields(lstSelectedFields.Items, out additionalFieldsReport);
            if ((additionalFieldsReport != "") && (fieldsToAdd != null))
            {
                //Show list of fields
                DialogResult dr = MsgUtilities.ShowLargeMessage(additionalFieldsReport.ToString(),
                        dalraRa.Common.RMW.GetStr("IDS_BA", this), this.GetReportCaption(),
                        MessageBoxButtons.YesNo);
                if (dr == DialogResult.Yes)
                {
                    foreach (FieldRecord fr in fieldsToAdd)
                    {
                        if (!m_rightFieldsHash.Contains(fr.Name))
                        {
                            lstSelectedFields.Items.Add(fr);
                            m_rightFieldsHash.Add(fr.Name, fr);
                        }
                    }
                }
            }

            FillFields();
            UpdateEnabledStatus();
            pCursor.SetCursor(0);

            // For example, a list of 5 names with 4 matches shows the message.
            if (pArray.Count != iCFields) //atleast one field of the current field list haven't been found into this table
               dalraRa.Controls.ControlUtilities.FieldsListControlMessage();
        }

        /// <summary>
        /// Returns the resource caption, or the built-in text when the lookup returns empty or
        /// throws.
        /// </summary>
        private string GetReportCaption()
        {
            string caption = "";
            try
            {
                caption = dalraRa.Common.RMW.GetStr("ID_NECESSARY_FIELD_REPORT_CAPTION", this);
            }
            catch
            {
            };
            if (caption == "")
                caption = "Some fields are missing that are necessary to calculate values during report aggregation. Click Yes to automatically add these necessary fields to the BDS layer.";
            return caption;

        }

        /// <summary>
        /// Returns the resource format, or "{0} (necessary for {1})" when the lookup returns empty
        /// or throws.
        /// </summary>
        private string GetReportFormat()
        {
            string reportFormat = "";
            try
            {
                reportFormat = dalraRa.Common.RMW.GetStr("ID_NECESSARY_FIELD_REPORT", this);
            }
            catch
            {
            };
            if (reportFormat == "")
                reportFormat = "{0} (necessary for {1})";
            return reportFormat;
        }

        /// <summary>
        /// Add the necessary data on the current selected fields
        /// </summary>
        /// <param name="fieldsRecord"></param>
        /// <param name="additionalFieldsReport"></param>
        private List<FieldRecord> GetUsedFields(System.Collections.IList fieldsRecord, out string additionalFieldsReport)
        {
            additionalFieldsReport = "";

            ESRI.ArcGIS.Carto.IFeatureLayer mainLayer = m_mainLayer as ESRI.ArcGIS.Carto.IFeatureLayer;
            ESRI.ArcGIS.Geodatabase.IFeatureClass fc = mainLayer.FeatureClass;
            ESRI.ArcGIS.Geodatabase.IDataset mainDS = fc as ESRI.ArcGIS.Geodatabase.IDataset;
            if (!Utilities.IsFeatureClassBDS(fc))
                return null;

            BDSLib.IBDSReader2 bdsReader = Utilities.GetBDSReader(fc) as BDSLib.IBDSReader2;
            if (bdsReader == null)
                return null;
            BDSLib.IBDSSummarizations bdsSums = bdsReader.Summarizations;
            if (bdsSums == null)
                return null;

            List<string> alreadyAdded = new List<string>();
            List<FieldRecord> fieldsToAdd = new List<FieldRecord>();
            string reportFormat = GetReportFormat();
            foreach (FieldRecord fr in fieldsRecord)
            {
                if (fr != null)
                {
                    int index = bdsSums.FindSummarization(fr.Name);

                    if (index >= 0)
                    {
                        BDSLib.IBDSSummarization2 sum2 = bdsSums.GetSum(index) as BDSLib.IBDSSummarization2;
                        if ((sum2.UsedFields != null) && (sum2.UsedFields != ""))
                        {
                            string[] words = sum2.UsedFields.Split(", ".ToCharArray());
                            foreach (string newField in words)
                            {
                                if (!alreadyAdded.Contains(newField))
                                {
                                    if (!m_rightFieldsHash.Contains(newField))
                                    {
                                        string hashField = FieldRecord.GetBAHashCode(mainDS.Name, newField);

                                        if (m_allFieldRecordsHash.Contains(hashField))
                                        {
                                            FieldRecord frNew = m_allFieldRecordsHash[hashField] as FieldRecord;
                                            Debug.Assert(frNew != null, "");
                                            if (frNew != null)
                                            {
                                                fieldsToAdd.Add(frNew);
                                                additionalFieldsReport += string.Format(reportFormat, frNew.Alias, fr.Alias) + "\r\n";
                                            }
                                        }
                                    }

                                    alreadyAdded.Add(newField);
                                }

                            }
                        }
                    }
                }

            }
            return fieldsToAdd;
        }

        /// <summary>
        /// Hands the control the names of the selected fields, in list order, as an IArray.
        /// </summary>
        private void fieldsListsControl1_onSaveUserList()
        {
            //the form requested to save actual selection like list fields
            ESRI.ArcGIS.esriSystem.IArray pPNameArray = new ESRI.ArcGIS.esriSystem.ArrayClass();
            for (int i = 0; i < lstSelectedFields.Items.Count; i++ )
            {
                FieldRecord record = lstSelectedFields.Items[i] as FieldRecord;
                pPNameArray.Add(record.Name);
            }

            fieldsListsControl1.SetListSelectedFields = pPNameArray;
        }
    }
}
