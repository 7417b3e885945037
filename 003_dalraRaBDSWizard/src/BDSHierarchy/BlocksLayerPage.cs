/*
 * A wizard page for choosing the blocks layer. The layer comes either from the current dataset's
 * layers or from a custom BDS file. The page also sets the FIPS string field and the BDS layers
 * directory. OnLoad takes the HierarchyInfoViewModel stored under "GLvlsModel", or creates a new
 * one, and merges serialized wizard parameters into it. It then fills the controls, and setting
 * them raises the change handlers. Those handlers go through FetchFieldsFromDSLayer or
 * FetchFieldsFromBDS, which set the model's blocks layer and field list, and then
 * UpdateErrorStatus decides whether Next is enabled. WriteResults copies the controls back into
 * the model and stores it under "GLvlsModel" again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BACommonInterfacesLib;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.CommonPages;
using dalraRa.Controls.Controls;
using dalraRa.Common;
using dalraRa.Repository;
using ESRI.ArcGIS.Carto;

namespace dalraRa.BDSWizard.BDSHierarchy
{
    /// <summary>
    /// Summary description for BlocksLayerPage.
    /// </summary>
    public class BlocksLayerPage : BaseStaticTextImagePage
    {
        /// <summary>
        /// The chosen FIPS field is kept once per source, so switching the radio buttons brings
        /// back the field picked for that source. GetFIPSFieldName and SetFIPSFieldName pick the
        /// slot from the radio state.
        /// </summary>
        private string FIPSFieldDSLayer;
        private string FIPSFieldBDS;
        /// <summary>
        /// Holds the current source of the blocks layer. It is loaded from the model in OnLoad and
        /// updated in rbUseStandardLayer_CheckedChanged, and tbCustomBdsPath_TextChanged checks it.
        /// </summary>
        private BlocksLayerSource blocksLayerSource;
        /// <summary>
        /// Wraps a layer so the combo box shows its Caption; a null layer shows as an empty string.
        /// </summary>
        public class LayerView
        {
            public IDSLayer Layer { get; protected set; }
            public LayerView(IDSLayer layer)
            {
                Layer = layer;
            }

            public override string ToString()
            {
                if (Layer == null)
                {
                    return String.Empty;
                }
                return Layer.Caption;
            }
        }

        #region Wizard Parameters

        /// <summary>
        /// Stores the serialized text from the wizard parameters until OnLoad applies it.
        /// </summary>
        private string m_serializedModelString = "";
        /// <summary>
        /// Get/Set Serialized hirarchy.
        /// </summary>
        [WizardParamProperty]
        public string SerializedHierarchy
        {
            // The getter reads the live model, while the setter only stores the text for OnLoad.
            // An empty value is ignored, so an earlier string is kept.
            get { return model.GetHierarchyAsText(); }
            set 
            {
                if (!string.IsNullOrEmpty(value))
                    m_serializedModelString = value; 
            }
        }

        /// <summary>
        /// Used only in OnLoad, as the directory of a model built from serialized text.
        /// </summary>
        private string m_hierarchyPathFromWizardParams;
        /// <summary>
        /// Path for hirarchy folder.
        /// </summary>
        [WizardParamProperty]
        public string HierarchyFolderPath
        {
            get { return model.BDSDirectory; }
            set { m_hierarchyPathFromWizardParams = value; }
        }

        /// <summary>
        /// Used only in OnLoad, as the custom path of a model built from serialized text.
        /// </summary>
        private string m_customBDSPathFromWizardParams;
        /// <summary>
        /// Custom BDS
        /// </summary>
        [WizardParamProperty]
        public string CustomBDSPath
        {
            get { return model.CustomBDSPath; }
            set { m_customBDSPathFromWizardParams = value; }
        }
        #endregion

        private System.ComponentModel.IContainer components;
        private FieldsComboboxCtrl fieldsComboboxCtrl1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBox1;       
        private System.Windows.Forms.TextBox m_textBoxBDSDir;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button button1;
        private HierarchyInfoViewModel model;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.RadioButton rbUseStandardLayer;
        private System.Windows.Forms.RadioButton rbUseCustomBds;
        private System.Windows.Forms.TextBox tbCustomBdsPath;
        private System.Windows.Forms.Button bChooseBds;
        public BlocksLayerPage()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }
        

        public override bool OnLoad()
        {  
            // The base load runs first, and its result is the value this method returns.
            var loadResult = base.OnLoad();

            var editing = GetResultProperty("EditingBDSHierarchyFlag") as bool?;
            HierarchyInfoViewModel modelFromSerialized = null;

            // Serialized parameters apply only when not editing. A missing or non-bool
            // "EditingBDSHierarchyFlag" gives null, which counts as not editing.
            if (editing != true && !string.IsNullOrEmpty(m_serializedModelString))
            {
                modelFromSerialized = new HierarchyInfoViewModel();
                modelFromSerialized.BDSDirectory = m_hierarchyPathFromWizardParams;
                modelFromSerialized.SetHierarchyAsText(m_serializedModelString);
                modelFromSerialized.CustomBDSPath = m_customBDSPathFromWizardParams;
                // Cleared so a later OnLoad does not apply the same serialized text again.
                m_serializedModelString = "";
            }

            try
            {
                // A stored value of another type becomes null through the as-cast, and any
                // exception is swallowed; both cases fall through to a new model.
                model = GetResultProperty("GLvlsModel") as HierarchyInfoViewModel;
            }
            catch
            {
                
            }
            
            if (model == null)
            {
                model = new HierarchyInfoViewModel();
            }

            if (modelFromSerialized != null)
            {
                // Only the blocks info and the directory are taken from the serialized model.
                model.BlocksInfo = modelFromSerialized.BlocksInfo;
                model.BDSDirectory = modelFromSerialized.BDSDirectory;
            }

            IDSLayers dsLayers = DatasetUtilities.CurrentDataset.Layers;
            var viewCollection = new List<LayerView>();
            var selectedIndex = 0;
            // Every layer is listed, and selectedIndex ends on the last layer whose ID matches the
            // model's blocks layer, or stays 0. Example: with layers A, B, C and the model holding
            // C's ID, index 2 is selected.
            for (int i = 0; i < dsLayers.Count; i++)
            {
                IDSLayer cDSLayer = dsLayers.Layer[i];
                viewCollection.Add(new LayerView(cDSLayer));

                if (model.BlocksInfo.DSBlocksLayer!=null && cDSLayer.ID == model.BlocksInfo.DSBlocksLayer.ID)
                {
                    selectedIndex = i;
                }
            }

            comboBox1.Items.AddRange(viewCollection.ToArray());
            // After AddRange the index is -1, so this assignment raises SelectedIndexChanged,
            // which runs FetchFieldsFromDSLayer.
            if (comboBox1.Items.Count > 0)
                comboBox1.SelectedIndex = selectedIndex;

            // Setting Text raises TextChanged, which writes the directory into the model and
            // re-validates. With no directory in the model, the repository's custom BDS folder is
            // used.
            if (!string.IsNullOrEmpty(model.BDSDirectory))
                m_textBoxBDSDir.Text = model.BDSDirectory;
            else
                m_textBoxBDSDir.Text = ((BA9GxObject)BARepository.Default.BDSBaseFolder.CustomBDSFolder).FullPath;

            blocksLayerSource = model.SourceOfBlocksLayer;

            if (!string.IsNullOrEmpty(model.CustomBDSPath))
                tbCustomBdsPath.Text = model.CustomBDSPath;
            // CheckedChanged fires only if this actually changes Checked; that handler then
            // fetches fields for the chosen source.
            rbUseStandardLayer.Checked = blocksLayerSource == BlocksLayerSource.BLOCKS_LAYER_SOURCE_STANDARD_LAYER;

            return loadResult;
        }

        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            base.Init(application, wizardParams, resultProperties);         
            Hint = RMW.GetStr("IDS_WIZARD_HIERARCHY_BLOCKS_LAYER", this);
        }

        public override bool OnActivate()
        {
            // Re-validates on each activation, so the Next button matches the model's current
            // state.
            UpdateErrorStatus();
            return base.OnActivate();
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            // The controls are copied into the model before it is stored, so the next page sees
            // the latest field, directory, source and path.
            model.BlocksInfo.Fipsfield = fieldsComboboxCtrl1.SelectedFieldName;
            model.BDSDirectory = m_textBoxBDSDir.Text;
            model.SourceOfBlocksLayer = blocksLayerSource;
            model.CustomBDSPath = tbCustomBdsPath.Text;
            propertySet.SetProperty("GLvlsModel", model);
            base.WriteResults(propertySet);
        }

        private void layersComboboxCtrl1_OnSelectedDatasetChanged(object sender, EventArgs e)
        {
            FetchFieldsFromDSLayer();
        }

        /// <summary>
        /// Opens the selected dataset layer's feature class through the BA data query and rebinds
        /// the field list when needed.
        /// </summary>
        private void FetchFieldsFromDSLayer()
        {
            var layerView = comboBox1.SelectedItem as LayerView;
            if (layerView == null)
                return;

            IDSLayer iDSLayer1 = layerView.Layer;
            IDataQuery badataQuery = DatasetUtilities.GetBADataQuery();

            IFeatureLayer featureLayer = new FeatureLayer();
            IFeatureClass featureClass;

            try
            {
                featureClass = badataQuery.get_FeatureClass(iDSLayer1.ID, DatasetUtilities.CurrentDatasetID);
                featureLayer.FeatureClass = featureClass;
            }
            catch
            {
                // If the feature class cannot be opened, the combo goes back to the model's layer,
                // matched by LayerName, or to -1 when none is found. Setting SelectedIndex
                // re-enters this method through the event; at -1 SelectedItem is null, so it
                // returns early.
                MsgUtilities.ShowErrorMessage(Handle, RMW.GetStr("IDS_UNABLE_TO_OPEN_DATASET", this));
                var itemsList = comboBox1.Items.Cast<LayerView>().ToList();
                var cur = -1;
                if (model.BlocksInfo.DSBlocksLayer != null)
                {
                    cur = itemsList.FindIndex((LayerView x) => x.Layer.LayerName == model.BlocksInfo.DSBlocksLayer.LayerName);
                }
                    
                //restore back last working layer
                comboBox1.SelectedIndex = cur;
                return;
            }

            // A reference comparison: a different layer object replaces the model's layer, its
            // name and the field list.
            if (model.BlocksInfo.DSBlocksLayer != iDSLayer1)
            {
                model.BlocksInfo.BlocksLayer = featureLayer;
                model.BlocksInfo.DSBlocksLayer = iDSLayer1;
                model.BlocksInfo.Name = iDSLayer1.LayerName;

                fieldsComboboxCtrl1.Fields = (ITableFields)featureLayer;
                fieldsComboboxCtrl1.FieldsFilter = FCFieldsFilters.string_fields_only;
            }
            else
            {
                // A custom BDS that could not be opened cleared BlocksLayer; the chosen standard
                // layer takes its place again.
                if (model.BlocksInfo.BlocksLayer == null)
                    model.BlocksInfo.BlocksLayer = featureLayer;

                // Rebinds the field list only when it is not already bound to the model's layer
                // object.
                if (fieldsComboboxCtrl1.Fields != model.BlocksInfo.BlocksLayer)
                {
                    fieldsComboboxCtrl1.Fields = (ITableFields)model.BlocksInfo.BlocksLayer;
                }

                // When the shown field differs from the one remembered for this source, the list
                // is rebound to the newly opened layer and the remembered name is selected again.
                if (fieldsComboboxCtrl1.SelectedFieldName != GetFIPSFieldName())
                {
                    fieldsComboboxCtrl1.Fields = (ITableFields)featureLayer;
                    fieldsComboboxCtrl1.FieldsFilter = FCFieldsFilters.string_fields_only;

                    if (!string.IsNullOrEmpty(GetFIPSFieldName()))
                        fieldsComboboxCtrl1.SelectedFieldName = GetFIPSFieldName();
                }
            }

            // Every path that gets this far, after the open succeeds, ends with re-validation.
            UpdateErrorStatus();
        }

        /// <summary>
        /// Validates blocks layer
        /// </summary>
        private void UpdateErrorStatus()
        {
            // Both checks run before the error icons are cleared. Each failure then marks its own
            // control: the layer combo for the layer, the folder button for the directory.
            var blocksLayerIsOk = model.ValidateBlocksLayer();
            var dirIsOk = model.BDSDirIsOK();

            errorProvider1.Clear();

            if (!blocksLayerIsOk)
            {
                errorProvider1.SetError(comboBox1, RMW.GetStr("IDS_NON_POINT_LAYER", this));
            }

            if (!dirIsOk)
            {
                errorProvider1.SetError(button1, RMW.GetStr("IDS_NO_BDS_IN_FOLDER", this));
            }

            // Next is enabled only when both the layer and the directory are valid.
            Wizard.EnableNext(blocksLayerIsOk && dirIsOk);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The dialog opens at the current path. Only OK changes the text, and the change then
            // runs through m_textBoxBDSDir_TextChanged.
            var folderBrowser = new FolderBrowserDialog();
            folderBrowser.SelectedPath = m_textBoxBDSDir.Text;
            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {
                m_textBoxBDSDir.Text = folderBrowser.SelectedPath;
            }
        }

        private void m_textBoxBDSDir_TextChanged(object sender, EventArgs e)
        {
            // Each edit, including each keystroke, updates the model and re-validates.
            model.BDSDirectory = m_textBoxBDSDir.Text;
            UpdateErrorStatus();
        }
        
        private void fieldsComboboxCtrl1_OnSelectedFieldChanged(object sender, EventArgs e)
        {
            // The name goes into the slot of whichever source is checked.
            SetFIPSFieldName(fieldsComboboxCtrl1.SelectedFieldName);
        }

        private void bChooseBds_Click(object sender, EventArgs e)
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.FileName = tbCustomBdsPath.Text;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                tbCustomBdsPath.Text = openFileDialog.FileName;
            }
        }

        private void tbCustomBdsPath_TextChanged(object sender, EventArgs e)
        {
            // Path edits do nothing while the standard layer is the source. Switching to the
            // custom BDS calls FetchFieldsFromBDS directly.
            if (blocksLayerSource == BlocksLayerSource.BLOCKS_LAYER_SOURCE_CUSTOM_BDS)
                FetchFieldsFromBDS();
        }

        /// <summary>
        /// Fetch fields from custom BDS
        /// </summary>
        private void FetchFieldsFromBDS()
        {
            try
            {
                // Any failure to open the path, including an empty path, goes to the catch below.
                var openedBds = DBUtilities.OpenBDSFeatureClass(tbCustomBdsPath.Text);
                IFeatureLayer featureLayer = new FeatureLayer();
                featureLayer.FeatureClass = openedBds;

                fieldsComboboxCtrl1.Fields = (ITableFields)featureLayer;
                fieldsComboboxCtrl1.FieldsFilter = FCFieldsFilters.string_fields_only;

                model.BlocksInfo.BlocksLayer = featureLayer;

                if (!string.IsNullOrEmpty(GetFIPSFieldName()))
                {
                    // Brings back the FIPS field last picked for the custom BDS, if there is one.
                    fieldsComboboxCtrl1.SelectedFieldName = GetFIPSFieldName();
                }
            }
            catch
            {
                // If the file cannot be opened, the field list is emptied and the BlocksLayer
                // set earlier in the model is cleared.
                fieldsComboboxCtrl1.Fields = null;
                model.BlocksInfo.BlocksLayer = null;
            }

            UpdateErrorStatus();
        }

        /// <summary>
        /// Only the standard radio button has this handler. Because the two buttons share a
        /// container, checking the custom one unchecks this one and also raises the event.
        /// </summary>
        private void rbUseStandardLayer_CheckedChanged(object sender, EventArgs e)
        {
            comboBox1.Enabled = rbUseStandardLayer.Checked;

            tbCustomBdsPath.Enabled = rbUseCustomBds.Checked;
            bChooseBds.Enabled = rbUseCustomBds.Checked;

            // The fetch runs before blocksLayerSource is updated. The fetch methods read the radio
            // state through GetFIPSFieldName, not this field.
            if (rbUseStandardLayer.Checked)
                FetchFieldsFromDSLayer();
            else
                FetchFieldsFromBDS();

            blocksLayerSource = rbUseStandardLayer.Checked
                ? BlocksLayerSource.BLOCKS_LAYER_SOURCE_STANDARD_LAYER
                : BlocksLayerSource.BLOCKS_LAYER_SOURCE_CUSTOM_BDS;

            model.SourceOfBlocksLayer = blocksLayerSource;
        }

        private void SetFIPSFieldName(string name)
        {
            if (rbUseStandardLayer.Checked)
                FIPSFieldDSLayer = name;
            else
                FIPSFieldBDS = name;
        }

        /// <summary>
        /// Returns the remembered field for the checked source, which may be null if none was
        /// picked yet.
        /// </summary>
        private string GetFIPSFieldName()
        {
            return rbUseStandardLayer.Checked ? FIPSFieldDSLayer : FIPSFieldBDS;
        }

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are disposed, and only when called with disposing true.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BlocksLayerPage));
            this.fieldsComboboxCtrl1 = new dalraRa.Controls.Controls.FieldsComboboxCtrl();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.m_textBoxBDSDir = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.rbUseStandardLayer = new System.Windows.Forms.RadioButton();
            this.rbUseCustomBds = new System.Windows.Forms.RadioButton();
            this.tbCustomBdsPath = new System.Windows.Forms.TextBox();
            this.bChooseBds = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // fieldsComboboxCtrl1
            // 
            this.fieldsComboboxCtrl1.Fields = null;
            this.fieldsComboboxCtrl1.Location = new System.Drawing.Point(206, 176);
            this.fieldsComboboxCtrl1.Name = "fieldsComboboxCtrl1";
            this.fieldsComboboxCtrl1.SelectedFieldName = "";
            this.fieldsComboboxCtrl1.SelectedIndex = -1;
            this.fieldsComboboxCtrl1.Size = new System.Drawing.Size(289, 21);
            this.fieldsComboboxCtrl1.TabIndex = 19;
            this.fieldsComboboxCtrl1.OnSelectedFieldChanged += new dalraRa.Controls.Controls.FieldsComboboxCtrl.SelectedFieldChanged(this.fieldsComboboxCtrl1_OnSelectedFieldChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(203, 38);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 13);
            this.label1.TabIndex = 20;
            this.label1.Text = "Blocks Layer";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(203, 155);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(52, 13);
            this.label2.TabIndex = 21;
            this.label2.Text = "FIPS field";
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(206, 59);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(289, 21);
            this.comboBox1.TabIndex = 25;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.layersComboboxCtrl1_OnSelectedDatasetChanged);
            // 
            // m_textBoxBDSDir
            // 
            this.m_textBoxBDSDir.Location = new System.Drawing.Point(206, 224);
            this.m_textBoxBDSDir.Name = "m_textBoxBDSDir";
            this.m_textBoxBDSDir.Size = new System.Drawing.Size(253, 20);
            this.m_textBoxBDSDir.TabIndex = 26;
            this.m_textBoxBDSDir.TextChanged += new System.EventHandler(this.m_textBoxBDSDir_TextChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(203, 205);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(102, 13);
            this.label4.TabIndex = 27;
            this.label4.Text = "BDS layers directory";
            // 
            // button1
            // 
            this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
            this.button1.Location = new System.Drawing.Point(465, 215);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(30, 31);
            this.button1.TabIndex = 28;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // rbUseStandardLayer
            // 
            this.rbUseStandardLayer.AutoSize = true;
            this.rbUseStandardLayer.Location = new System.Drawing.Point(203, 18);
            this.rbUseStandardLayer.Name = "rbUseStandardLayer";
            this.rbUseStandardLayer.Size = new System.Drawing.Size(119, 17);
            this.rbUseStandardLayer.TabIndex = 29;
            this.rbUseStandardLayer.TabStop = true;
            this.rbUseStandardLayer.Text = "Use Standard Layer";
            this.rbUseStandardLayer.UseVisualStyleBackColor = true;
            this.rbUseStandardLayer.CheckedChanged += new System.EventHandler(this.rbUseStandardLayer_CheckedChanged);
            // 
            // rbUseCustomBds
            // 
            this.rbUseCustomBds.AutoSize = true;
            this.rbUseCustomBds.Location = new System.Drawing.Point(203, 86);
            this.rbUseCustomBds.Name = "rbUseCustomBds";
            this.rbUseCustomBds.Size = new System.Drawing.Size(107, 17);
            this.rbUseCustomBds.TabIndex = 30;
            this.rbUseCustomBds.TabStop = true;
            this.rbUseCustomBds.Text = "Use Custom BDS";
            this.rbUseCustomBds.UseVisualStyleBackColor = true;
            // 
            // tbCustomBdsPath
            // 
            this.tbCustomBdsPath.Location = new System.Drawing.Point(203, 109);
            this.tbCustomBdsPath.Name = "tbCustomBdsPath";
            this.tbCustomBdsPath.Size = new System.Drawing.Size(256, 20);
            this.tbCustomBdsPath.TabIndex = 31;
            this.tbCustomBdsPath.TextChanged += new System.EventHandler(this.tbCustomBdsPath_TextChanged);
            // 
            // bChooseBds
            // 
            this.bChooseBds.Image = (System.Drawing.Image)resources.GetObject("bChooseBds.Image");
            this.bChooseBds.Location = new System.Drawing.Point(465, 103);
            this.bChooseBds.Name = "bChooseBds";
            this.bChooseBds.Size = new System.Drawing.Size(30, 31);
            this.bChooseBds.TabIndex = 28;
            this.bChooseBds.UseVisualStyleBackColor = true;
            this.bChooseBds.Click += new System.EventHandler(this.bChooseBds_Click);
            // 
            // BlocksLayerPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rbUseStandardLayer);
            this.Controls.Add(this.tbCustomBdsPath);
            this.Controls.Add(this.rbUseCustomBds);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.m_textBoxBDSDir);
            this.Controls.Add(this.fieldsComboboxCtrl1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.bChooseBds);
            this.Name = "BlocksLayerPage";
            this.Controls.SetChildIndex(this.bChooseBds, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.button1, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.fieldsComboboxCtrl1, 0);
            this.Controls.SetChildIndex(this.m_textBoxBDSDir, 0);
            this.Controls.SetChildIndex(this.comboBox1, 0);
            this.Controls.SetChildIndex(this.rbUseCustomBds, 0);
            this.Controls.SetChildIndex(this.tbCustomBdsPath, 0);
            this.Controls.SetChildIndex(this.rbUseStandardLayer, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }

}
