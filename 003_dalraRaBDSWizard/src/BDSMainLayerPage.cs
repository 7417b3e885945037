/*
 * Wizard page where the user picks one main table with an ID field and builds an ordered list of
 * additional tables, each with its own ID field, plus a choice of full or relative paths. OnLoad
 * restores earlier choices from the wizard's result properties, the button handlers edit two
 * parallel lists, and WriteResults stores the choices back under the same keys. Every edit goes
 * through UpdateList, which rebuilds the list box, and UpdateEnableStatus, which gates the Next
 * button and the list buttons.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using BAInterfaces;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using dalraRa.Common;
using dalraRa.BDSWizard.Properties;

namespace dalraRa.BDSWizard
{
    /// <summary>
    /// Summary description for BDSMainLayerPage.
    /// </summary>
    [ComVisible(false)]
    public class BDSMainLayerPage : CommonPages.BaseStaticTextImagePage
    {
        // UI controls	
        private System.Windows.Forms.GroupBox AdditionalLayersGroupBox;
        private System.Windows.Forms.Button AddLayerButton;
        private System.Windows.Forms.Button RemoveButton;
        private System.Windows.Forms.Button MoveUpButton;
        private System.Windows.Forms.Button MoveDownButton;
        /// <summary>
        /// Lists the candidate main tables; its selection change fills the ID field combo and
        /// updates the error marker.
        /// </summary>
        private dalraRa.Controls.Controls.AdvancedLayersControl cmbMainLayer;
        private System.Windows.Forms.ListBox lbxAdditionalLayers;
        private System.Windows.Forms.ErrorProvider EP;
        private System.Windows.Forms.Label label1;
        private Controls.GPControls.TVCombobox mainLayerIDFieldCombo;

        // Required designer variable.
        private System.ComponentModel.IContainer components;		
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RadioButton fullPathRbt;
        private System.Windows.Forms.RadioButton relativePathRbt;
        private System.Windows.Forms.Label Label4;

        // Data storage
        private IDataset m_mainLayer;
        /// <summary>
        /// Main ID field name, read from mainLayerIDFieldCombo when results are written.
        /// </summary>
        private string m_mainIDFieldName;
        /// <summary>
        /// Additional datasets, in the order shown and saved; index i pairs with
        /// m_addIDFieldsNames[i].
        /// </summary>
        private ArrayList m_additionalLayers;
        /// <summary>
        /// ID field names parallel to m_additionalLayers: every add, remove, swap and purge touches
        /// both lists at the same index.
        /// </summary>
        private ArrayList m_addIDFieldsNames = new System.Collections.ArrayList();
        /// <summary>
        /// Only seeds the radio buttons in OnLoad; the StoreRelativePaths property reads
        /// relativePathRbt directly.
        /// </summary>
        private bool m_useRelativePaths;

        public BDSMainLayerPage()
        {
            Utilities.InitUICulture();

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Must follow InitializeComponent, because cmbMainLayer is created there.
            cmbMainLayer.FilterCheckboxText = RMW.GetStr("IDS_MAIN_LAYER_FILTER_CHECKBOX_TEXT", this);
        }

        public override bool OnLoad()
        {
            mainLayerIDFieldCombo.FieldsFilter = tvComboBoxFieldsFilters.tvComboBoxFieldsFilter_OIDFields;
            
            // The four blocks below read earlier results one by one, so one missing or mistyped
            // value falls back alone without resetting the others.
            try
            {
                m_mainLayer = GetResultProperty("BDS.MainLayer") as IDataset;
                m_additionalLayers = GetResultProperty("BDS.Additional") as ArrayList;
            }
            catch
            {
                m_mainLayer = null;
                m_additionalLayers = null;
            }

            try
            {
                // The unboxing cast throws if the value is null or not a bool; the catch then
                // defaults to full paths.
                m_useRelativePaths = (bool)GetResultProperty("StoreRelativePaths");
            }
            catch (Exception exc)
            {
                exc.ToString();
                m_useRelativePaths = false;
            }

            try
            {
                // If the read or cast throws, the combo keeps its current field selection.
                m_mainIDFieldName = (string)GetResultProperty("BDS.MainLayerIDField");
                mainLayerIDFieldCombo.SelectedFieldName = m_mainIDFieldName;
            }
            catch
            {
            }

            try
            {
                // Falls back to an empty list only when the read or cast throws.
                m_addIDFieldsNames = (ArrayList)GetResultProperty("BDS.AdditionalIDFieldNames");
            }
            catch
            {
                m_addIDFieldsNames = new System.Collections.ArrayList();
            }

            cmbMainLayer.Application = m_application;
            cmbMainLayer.DatasetType = DatasetTypes.DTTable;
            cmbMainLayer.ExpandGroupLayers = true;
            cmbMainLayer.Filter = 21;
            cmbMainLayer.ExpandGroupLayers = true;

            // Runs after the combo settings above, and its result is what OnLoad returns.
            bool ok = base.OnLoad();

            if (m_additionalLayers == null)
            {
                m_additionalLayers = new ArrayList();
            }
            // A stored main table is reselected by name; otherwise the combo's current selection,
            // if it has items, becomes the main table.
            if (m_mainLayer != null)
            {
                cmbMainLayer.SelectedName = m_mainLayer.Name;
            }
            else if (cmbMainLayer.ListCount > 0)
            {
                m_mainLayer = cmbMainLayer.SelectedDataset;
            }

            // Both radio buttons are set explicitly from the restored flag.
            relativePathRbt.Checked = m_useRelativePaths;

            fullPathRbt.Checked = !m_useRelativePaths;

            UpdateList();

            UpdateEnableStatus();

            return ok;
        }

        /// <summary>
        /// Does nothing; page state is read in OnLoad and written in WriteResults.
        /// </summary>
        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {

        }

        /// <summary>
        /// Does nothing; the page's output goes through WriteResults.
        /// </summary>
        protected override void WriteToPropertySet(IPropertySet propertySet)
        {

        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;

            // Store properties for the next page

            m_mainLayer = cmbMainLayer.SelectedDataset;
            // Both values are read from the controls at write time, so the latest UI choice is
            // stored, not the value restored in OnLoad.
            m_mainIDFieldName = mainLayerIDFieldCombo.SelectedFieldName;

            // These keys match the ones OnLoad reads, so coming back to this page restores the
            // same choices. StoreRelativePaths is not set here; the property of that name carries
            // a ResultProperty attribute.
            propertySet.SetProperty("BDS.MainLayer", m_mainLayer);
            propertySet.SetProperty("BDS.Additional", m_additionalLayers);
            propertySet.SetProperty("BDS.AdditionalIDFieldNames", m_addIDFieldsNames);
            propertySet.SetProperty("BDS.MainLayerIDField", m_mainIDFieldName);
        }

        protected override bool CheckForUpdateText(Control control)
        {
            // Starts from the base decision, then returns false for both path radio buttons so
            // they never count as text-updating controls.
            bool ok = base.CheckForUpdateText(control);
            if (control == fullPathRbt)
                ok = false;
            if (control == relativePathRbt)
                ok = false;
            return ok;
        }

        #region Interface properties
        [dalraRa.Common.WizardParamProperty()]
        public bool UseBDSLayerOnly
        {
            set
            {
                // Passes straight through to the main table combo, with no state of its own.
                cmbMainLayer.UseBDSLayersOnly = value;
            }
            get
            {
                return cmbMainLayer.UseBDSLayersOnly;
            }
        }

        [WizardParamProperty(CustomName = "StoreRelativePaths")]
        [ResultProperty()]
        public bool StoreRelativePaths
        {
            set
            {
                relativePathRbt.Checked = value;
            }
            get
            {
                // relativePathRbt alone is the source; fullPathRbt is its radio partner.
                return relativePathRbt.Checked;
            }
        }
        #endregion

        #region Event Handlers
        private void cmbMainLayer_OnSelectedDatasetChanged(object sender, EventArgs e)
        {
            IDataset ds = cmbMainLayer.SelectedDataset;
            // Clears any old error first, so the marker shows only while no table is selected.
            EP.SetError(cmbMainLayer, "");

            if (ds == null)
                EP.SetError(cmbMainLayer, RMW.GetStr("IDS_ERR_SELECT_MAIN_LAYER",this));

            UpdateEnableStatus();

            // A dataset that does not implement ITableFields, or no selection, gives the field
            // combo null.
            this.mainLayerIDFieldCombo.Fields = ds as ITableFields;
        }

        private void MoveUpButton_Click(object sender, EventArgs e)
        {
            int i = 0;

            // Get selected indices
            ArrayList indices = new ArrayList();

            // Each ListItem.Value is the item's position in both lists, as set by UpdateList;
            // SelectedItems follow list order, top to bottom. Example: with [A,B,C] and B
            // selected, index 1 swaps with 0 to give [B,A,C], and 0 is recorded for reselection.
            for (i = 0; i < lbxAdditionalLayers.SelectedItems.Count; i++)
            {
                int index = ((Common.ListItem)lbxAdditionalLayers.SelectedItems[i]).Value;
                if (index > 0)
                {
                    indices.Add(index - 1);
                    object temp = m_additionalLayers[index - 1];
                    m_additionalLayers[index - 1] = m_additionalLayers[index];
                    m_additionalLayers[index] = temp;

                    object tempIDField = m_addIDFieldsNames[index - 1];
                    m_addIDFieldsNames[index - 1] = m_addIDFieldsNames[index];
                    m_addIDFieldsNames[index] = tempIDField;

                }
                else
                    indices.Add(index);
            }

            // Rebuilding clears the selection, so the new positions recorded above are selected
            // again by matching item values.
            UpdateList();

            for (i = 0; i < indices.Count; i++)
            {
                int index = (int)indices[i];
                for (int j = 0; j < lbxAdditionalLayers.Items.Count; j++)
                {
                    Common.ListItem item = (Common.ListItem)lbxAdditionalLayers.Items[j];
                    if (item.Value == index)
                        lbxAdditionalLayers.SetSelected(j, true);
                }
            }
        }

        private void MoveDownButton_Click(object sender, EventArgs e)
        {
            int i = 0;

            // Get selected indices
            ArrayList indices = new ArrayList();

            // Moving upward from the bottom, limit is the first position taken by a selected item
            // that could not move, so the item above it stays as well. Example: [A,B,C,D] with 1
            // and 3 selected: 3 fails 4<4 and sets limit 3; 1 passes 2<3 and swaps with C to give
            // [A,C,B,D], and positions 2 and 3 are reselected.
            int limit = m_additionalLayers.Count;
            for (i = lbxAdditionalLayers.SelectedItems.Count - 1; i >= 0; i--)
            {
                int index = ((Common.ListItem)lbxAdditionalLayers.SelectedItems[i]).Value;
                // The last item, and selected items directly above it, cannot move down, so they
                // keep their own index and stay selected where they are.
                if (index + 1 < limit)
                {
                    indices.Add(index + 1);

                    object temp = m_additionalLayers[index + 1];
                    m_additionalLayers[index + 1] = m_additionalLayers[index];
                    m_additionalLayers[index] = temp;

                    object tempIDField = m_addIDFieldsNames[index + 1];
                    m_addIDFieldsNames[index + 1] = m_addIDFieldsNames[index];
                    m_addIDFieldsNames[index] = tempIDField;
                }
                else
                {
                    indices.Add(index);
                    limit = index;
                }
            }

            UpdateList();

            // Rebuilding cleared the selection; each recorded position is found by item value and
            // selected again.
            for (i = 0; i < indices.Count; i++)
            {
                int index = (int)indices[i];
                for (int j = 0; j < lbxAdditionalLayers.Items.Count; j++)
                {
                    Common.ListItem item = (Common.ListItem)lbxAdditionalLayers.Items[j];

                    if (item.Value == index)
                        lbxAdditionalLayers.SetSelected(j, true);	
                }
            }		
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            int i = 0;

            int count = 0;

            // SelectedItems run top to bottom, and each removal shifts later positions down by
            // one, so count is subtracted. Example: [A,B,C,D] with 1 and 3 selected removes B,
            // then position 3-1=2, which is D, leaving [A,C].
            for (i = 0; i < lbxAdditionalLayers.SelectedItems.Count; i++)
            {
                int index = ((Common.ListItem)lbxAdditionalLayers.SelectedItems[i]).Value;
                m_additionalLayers.RemoveAt(index - count);
                // The same position is removed from the ID list to keep the two lists paired. A
                // double-click on the list box also runs this handler.
                m_addIDFieldsNames.RemoveAt(index - count);
                count++;
            }

            UpdateList();
        }

        private void lbxAdditionalLayers_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateEnableStatus();
        }

        private void AddLayerButton_Click(object sender, EventArgs e)
        {
            AddAdditionalTableForm dlg = new AddAdditionalTableForm();
            
            dlg.Init(m_application);

            dlg.ShowDialog(this);

            // Dataset and ID field are appended only on OK, and always together, so the lists stay
            // the same length.
            if (dlg.OKPressed)
            {
                m_additionalLayers.Add(dlg.SelectedDataset);
                m_addIDFieldsNames.Add(dlg.IDFieldName);
                UpdateList();
                UpdateEnableStatus();
            }
        }
        #endregion

        #region UI Functions

        private void UpdateList()
        {
            try
            {
                // Items are rebuilt from scratch, so each Value again equals the item's current
                // position in the lists.
                lbxAdditionalLayers.Items.Clear();
                for (int i = 0; i < m_additionalLayers.Count; i++)
                {
                    IDataset ds = m_additionalLayers[i] as IDataset;
                    // Entries that are not datasets are dropped from both lists, and i is stepped
                    // back so the entry that slides into this slot is checked too.
                    if (ds == null)
                    {
                        m_additionalLayers.RemoveAt(i);
                        m_addIDFieldsNames.RemoveAt(i);
                        i--;
                        continue;
                    }
                    
                    // Shown as the dataset name, a colon, and the ID field name.
                    string itemName = UT.GetName(ds) + " : " + m_addIDFieldsNames[i];
                    lbxAdditionalLayers.Items.Add(new Common.ListItem(itemName, i));
                }
                lbxAdditionalLayers.DisplayMember = "Name";
                lbxAdditionalLayers.ValueMember = "Value";

            }
            catch
            {
            }
        }

        private void UpdateEnableStatus()
        {
            // Next is allowed only while a main table is selected; the additional tables are
            // optional.
            bool ok = (cmbMainLayer.SelectedDataset != null);

            // Button enabling		
            Wizard.EnableNext(ok);

            // Enable and disable controls on additional layers grid, basing on selection
            bool enableUp = false, enableDown = false, enableRemove = false;
            // Up is enabled if any selected item is below the top, Down if any is above the last
            // entry, and Remove if anything is selected at all.
            for (int i = 0; i < lbxAdditionalLayers.SelectedItems.Count; i++)
            {
                int index = ((Common.ListItem)lbxAdditionalLayers.SelectedItems[i]).Value;
                enableRemove = true;
                if (index > 0)
                    enableUp = true;
                if (index < m_additionalLayers.Count - 1)
                    enableDown = true;
            }

            MoveUpButton.Enabled = enableUp;
            MoveDownButton.Enabled = enableDown;
            RemoveButton.Enabled = enableRemove;
        }
        #endregion UI Functions

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only on an explicit dispose are the designer components released; the base then
            // disposes the rest.
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BDSMainLayerPage));
            this.AdditionalLayersGroupBox = new System.Windows.Forms.GroupBox();
            this.RemoveButton = new System.Windows.Forms.Button();
            this.AddLayerButton = new System.Windows.Forms.Button();
            this.MoveUpButton = new System.Windows.Forms.Button();
            this.MoveDownButton = new System.Windows.Forms.Button();
            this.lbxAdditionalLayers = new System.Windows.Forms.ListBox();
            this.EP = new System.Windows.Forms.ErrorProvider(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.fullPathRbt = new System.Windows.Forms.RadioButton();
            this.relativePathRbt = new System.Windows.Forms.RadioButton();
            this.Label4 = new System.Windows.Forms.Label();
            this.cmbMainLayer = new dalraRa.Controls.Controls.AdvancedLayersControl();
            this.mainLayerIDFieldCombo = new dalraRa.Controls.GPControls.TVCombobox();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            this.AdditionalLayersGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EP)).BeginInit();
            this.SuspendLayout();
            // 
            // hintLabel
            // 
            resources.ApplyResources(this.hintLabel, "hintLabel");
            // 
            // AdditionalLayersGroupBox
            // 
            this.AdditionalLayersGroupBox.Controls.Add(this.RemoveButton);
            this.AdditionalLayersGroupBox.Controls.Add(this.AddLayerButton);
            this.AdditionalLayersGroupBox.Controls.Add(this.MoveUpButton);
            this.AdditionalLayersGroupBox.Controls.Add(this.MoveDownButton);
            this.AdditionalLayersGroupBox.Controls.Add(this.lbxAdditionalLayers);
            resources.ApplyResources(this.AdditionalLayersGroupBox, "AdditionalLayersGroupBox");
            this.AdditionalLayersGroupBox.Name = "AdditionalLayersGroupBox";
            this.AdditionalLayersGroupBox.TabStop = false;
            // 
            // RemoveButton
            // 
            resources.ApplyResources(this.RemoveButton, "RemoveButton");
            this.RemoveButton.Name = "RemoveButton";
            this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
            // 
            // AddLayerButton
            // 
            resources.ApplyResources(this.AddLayerButton, "AddLayerButton");
            this.AddLayerButton.Name = "AddLayerButton";
            this.AddLayerButton.Click += new System.EventHandler(this.AddLayerButton_Click);
            // 
            // MoveUpButton
            // 
            resources.ApplyResources(this.MoveUpButton, "MoveUpButton");
            this.MoveUpButton.Name = "MoveUpButton";
            this.MoveUpButton.Click += new System.EventHandler(this.MoveUpButton_Click);
            // 
            // MoveDownButton
            // 
            resources.ApplyResources(this.MoveDownButton, "MoveDownButton");
            this.MoveDownButton.Name = "MoveDownButton";
            this.MoveDownButton.Click += new System.EventHandler(this.MoveDownButton_Click);
            // 
            // lbxAdditionalLayers
            // 
            resources.ApplyResources(this.lbxAdditionalLayers, "lbxAdditionalLayers");
            this.lbxAdditionalLayers.Name = "lbxAdditionalLayers";
            this.lbxAdditionalLayers.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbxAdditionalLayers.SelectedIndexChanged += new System.EventHandler(this.lbxAdditionalLayers_SelectedIndexChanged);
            this.lbxAdditionalLayers.DoubleClick += new System.EventHandler(this.RemoveButton_Click);
            // 
            // EP
            // 
            this.EP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.EP.ContainerControl = this;
            resources.ApplyResources(this.EP, "EP");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // fullPathRbt
            // 
            this.fullPathRbt.Checked = true;
            resources.ApplyResources(this.fullPathRbt, "fullPathRbt");
            this.fullPathRbt.Name = "fullPathRbt";
            this.fullPathRbt.TabStop = true;
            // 
            // relativePathRbt
            // 
            resources.ApplyResources(this.relativePathRbt, "relativePathRbt");
            this.relativePathRbt.Name = "relativePathRbt";
            // 
            // Label4
            // 
            resources.ApplyResources(this.Label4, "Label4");
            this.Label4.Name = "Label4";
            // 
            // cmbMainLayer
            // 
            this.cmbMainLayer.CanOpenFromFile = false;
            this.cmbMainLayer.CheckedFilterPart = 2048;
            this.cmbMainLayer.DatasetType = dalraRa.Common.DatasetTypes.DTTable;
            this.cmbMainLayer.ExpandGroupLayers = false;
            this.cmbMainLayer.FileType = -1;
            this.cmbMainLayer.Filter = -2049;
            resources.ApplyResources(this.cmbMainLayer, "cmbMainLayer");
            this.cmbMainLayer.HelpID = 0;
            this.cmbMainLayer.Name = "cmbMainLayer";
            this.cmbMainLayer.NoneItemText = null;
            this.cmbMainLayer.NoneValue = false;
            this.cmbMainLayer.SelectedIndex = -1;
            this.cmbMainLayer.SelectedName = "";
            this.cmbMainLayer.ShowNoneValue = false;
            this.cmbMainLayer.UncheckedFilterPart = 4096;
            this.cmbMainLayer.UseBDSLayersOnly = false;
            this.cmbMainLayer.UseCheckboxFilter = false;
            this.cmbMainLayer.OnSelectedDatasetChanged += new dalraRa.Controls.Controls.LayersComboboxCtrl.SelectedDatasetChanged(this.cmbMainLayer_OnSelectedDatasetChanged);
            // 
            // mainLayerIDFieldCombo
            // 
            this.mainLayerIDFieldCombo.CausesValidation = false;
            resources.ApplyResources(this.mainLayerIDFieldCombo, "mainLayerIDFieldCombo");
            this.mainLayerIDFieldCombo.Fields = null;
            this.mainLayerIDFieldCombo.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvComboBoxFieldsFilter_OIDFields;
            this.mainLayerIDFieldCombo.Name = "mainLayerIDFieldCombo";
            this.mainLayerIDFieldCombo.NoneFieldPresent = false;
            this.mainLayerIDFieldCombo.SelectedFieldName = "";
            this.mainLayerIDFieldCombo.SelectedIndex = -1;
            this.mainLayerIDFieldCombo.SelectedName = "";
            this.mainLayerIDFieldCombo.ShowBDSSummarizations = false;
            this.mainLayerIDFieldCombo.ShowSummarizations = false;
            this.mainLayerIDFieldCombo.Variables = null;
            // 
            // BDSMainLayerPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cmbMainLayer);
            this.Controls.Add(this.Label4);
            this.Controls.Add(this.relativePathRbt);
            this.Controls.Add(this.fullPathRbt);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.mainLayerIDFieldCombo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.AdditionalLayersGroupBox);
            this.Name = "BDSMainLayerPage";
            this.Controls.SetChildIndex(this.AdditionalLayersGroupBox, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.mainLayerIDFieldCombo, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.fullPathRbt, 0);
            this.Controls.SetChildIndex(this.relativePathRbt, 0);
            this.Controls.SetChildIndex(this.Label4, 0);
            this.Controls.SetChildIndex(this.cmbMainLayer, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            this.AdditionalLayersGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.EP)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion		
    }
}
