/*
 * Lets the user choose the main feature layer and a numeric ID field on it, as one page of a
 * wizard. OnLoad configures the layer combo. When an existing BDS is being edited, it restores the
 * layer and ID field from the result properties and, if the stored layer is not a BDS layer, drops
 * the BDS-only filter so that layer can appear; otherwise it applies names saved by the
 * wizard-param setters. Each change of layer runs UpdateControls, which rebinds the field list,
 * picks a default ID field and enables Next only while a layer is selected. WriteResults stores
 * the chosen layer and field under the keys other pages read.
 */
namespace dalraRa.BDSWizard
{
    using dalraRa.Common;
    using dalraRa.CommonPages;
    using dalraRa.Controls.Controls;
    using dalraRa.Controls.GPControls;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.esriSystem;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class SelectMainLayerPage : BaseStaticTextImagePage
    {
        private IContainer components;
        private AdvancedLayersControl cmbMainLayer;
        private Label label1;
        private Label label2;
        private Label label3;
        private TVCombobox mainLayerIDFieldCombo;
        private ErrorProvider EP;
        /// <summary>
        /// Holds the layer restored from the result properties in edit mode, and is refreshed from
        /// the combo in WriteResults.
        /// </summary>
        private IDataset m_mainLayer;
        private string m_mainIDFieldName;
        private string m_hint;
        private Bitmap m_bitmap;
        private string m_selectedMainLayerName;
        private string m_selectedIDFieldName;
        /// <summary>
        /// Set through UseBDSLayersOnly and applied to the combo in OnLoad, where edit mode may
        /// still turn the filter off.
        /// </summary>
        private bool m_useBDSLayersOnly;

        public SelectMainLayerPage()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectMainLayerPage));
            this.cmbMainLayer = new AdvancedLayersControl();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.mainLayerIDFieldCombo = new TVCombobox();
            this.EP = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EP)).BeginInit();
            this.SuspendLayout();
            // 
            // hintLabel
            // 
            resources.ApplyResources(this.hintLabel, "hintLabel");
            // 
            // cmbMainLayer
            // 
            this.cmbMainLayer.CanOpenFromFile = false;
            this.cmbMainLayer.CheckedFilterPart = 2048;
            this.cmbMainLayer.DatasetType = dalraRa.Common.DatasetTypes.dsFC;
            this.cmbMainLayer.ExpandGroupLayers = false;
            this.cmbMainLayer.FileType = -1;
            this.cmbMainLayer.Filter = -4097;
            resources.ApplyResources(this.cmbMainLayer, "cmbMainLayer");
            this.cmbMainLayer.HelpID = 0;
            this.cmbMainLayer.Name = "cmbMainLayer";
            this.cmbMainLayer.NoneItemText = null;
            this.cmbMainLayer.NoneValue = false;
            this.cmbMainLayer.SelectedIndex = -1;
            this.cmbMainLayer.SelectedName = "";
            this.cmbMainLayer.ShowNoneValue = false;
            this.cmbMainLayer.UncheckedFilterPart = 4096;
            this.cmbMainLayer.UseBDSLayersOnly = true;
            this.cmbMainLayer.UseCheckboxFilter = true;
            this.cmbMainLayer.OnSelectedDatasetChanged += new dalraRa.Controls.Controls.LayersComboboxCtrl.SelectedDatasetChanged(this.cmbMainLayer_OnSelectedDatasetChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // mainLayerIDFieldCombo
            // 
            this.mainLayerIDFieldCombo.CausesValidation = false;
            resources.ApplyResources(this.mainLayerIDFieldCombo, "mainLayerIDFieldCombo");
            this.mainLayerIDFieldCombo.Fields = null;
            this.mainLayerIDFieldCombo.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvComboBoxFieldsFilterNumeric;
            this.mainLayerIDFieldCombo.Name = "mainLayerIDFieldCombo";
            this.mainLayerIDFieldCombo.NoneFieldPresent = false;
            this.mainLayerIDFieldCombo.SelectedFieldName = "";
            this.mainLayerIDFieldCombo.SelectedIndex = -1;
            this.mainLayerIDFieldCombo.SelectedName = "";
            this.mainLayerIDFieldCombo.ShowBDSSummarizations = false;
            this.mainLayerIDFieldCombo.ShowSummarizations = false;
            this.mainLayerIDFieldCombo.Variables = null;
            // 
            // EP
            // 
            this.EP.ContainerControl = this;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.mainLayerIDFieldCombo);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbMainLayer);
            this.Name = "SelectMainLayerPage";
            this.Controls.SetChildIndex(this.cmbMainLayer, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.mainLayerIDFieldCombo, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EP)).EndInit();
            this.ResumeLayout(false);

        }

        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            base.Init(application, wizardParams, resultProperties);
            this.m_hint = RMW.GetStr("IDS_BDS_WIZARD_SELECT_MAIN_LAYER_PAGE_HINT", this);
            this.m_bitmap = new System.Drawing.Bitmap(base.GetType().Assembly.GetManifestResourceStream("dalraRa.BDSWizard.res.Analysis_Layer_Setup.bmp"));
        }

        public override bool OnLoad()
        {
            bool flag = base.OnLoad();
            this.mainLayerIDFieldCombo.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvComboBoxFieldsFilterNumeric;
            this.cmbMainLayer.Application = this.m_application;
            this.cmbMainLayer.DatasetType = DatasetTypes.dsFC;
            this.cmbMainLayer.ExpandGroupLayers = true;
            this.cmbMainLayer.Filter = 21;
            this.cmbMainLayer.ExpandGroupLayers = true;
            this.cmbMainLayer.UseBDSLayersOnly = this.m_useBDSLayersOnly;
            this.bitmapPicBox.Image = this.m_bitmap;
            this.hintLabel.Text = this.m_hint;
            bool? nullable = base.GetResultProperty("BDS.EditExistingBDSFlag") as bool?;
            bool? nullable2 = nullable;
            if (nullable2.GetValueOrDefault() && nullable2.HasValue)
            {
                try
                {
                    // A stored value of another type becomes null through the as cast; the catch
                    // covers a lookup that throws.
                    this.m_mainLayer = base.GetResultProperty("BDS.MainLayer") as IDataset;
                }
                catch
                {
                    this.m_mainLayer = null;
                }
                try
                {
                    this.m_mainIDFieldName = (string) base.GetResultProperty("BDS.MainLayerIDField");
                    this.mainLayerIDFieldCombo.SelectedFieldName = this.m_mainIDFieldName;
                }
                catch
                {
                }
                if (this.m_mainLayer != null)
                {
                    if (!Utilities.IsLayerBDS(this.m_mainLayer as ILayer))
                    {
                        // The filter must be relaxed before selecting by name, or a non-BDS layer
                        // from an existing BDS would not be in the list to select.
                        this.cmbMainLayer.UseBDSLayersOnly = false;
                    }
                    this.cmbMainLayer.SelectedName = this.m_mainLayer.Name;
                    // The stored ID field is set again after the layer, so it takes precedence
                    // over the default that UpdateControls picks if selecting the layer rebinds
                    // the field list.
                    this.mainLayerIDFieldCombo.SelectedFieldName = this.m_mainIDFieldName;
                }
                else if (this.cmbMainLayer.ListCount > 0)
                {
                    // With no stored layer, the combo's current selection is taken as the main
                    // layer.
                    this.m_mainLayer = this.cmbMainLayer.SelectedDataset;
                }
                return flag;
            }
            this.cmbMainLayer.SelectedName = this.m_selectedMainLayerName;
            this.mainLayerIDFieldCombo.SelectedFieldName = this.m_selectedIDFieldName;
            return flag;
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet != null)
            {
                this.m_mainLayer = this.cmbMainLayer.SelectedDataset;
                this.m_mainIDFieldName = this.mainLayerIDFieldCombo.SelectedFieldName;
                propertySet.SetProperty("BDS.MainLayer", m_mainLayer);
                propertySet.SetProperty("BDS.MainLayerIDField", m_mainIDFieldName);
            }
        }

        private void cmbMainLayer_OnSelectedDatasetChanged(object sender, EventArgs e)
        {
            this.UpdateControls();
        }

        private void UpdateControls()
        {
            IDataset selectedDataset = this.cmbMainLayer.SelectedDataset;
            this.EP.SetError(this.cmbMainLayer, "");
            if (selectedDataset == null)
            {
                this.EP.SetError(this.cmbMainLayer, RMW.GetStr("IDS_ERR_SELECT_MAIN_LAYER", this));
            }
            // Rebinding only when the field source object changes keeps the user's field choice
            // when the same dataset is reported again; the default ID field is chosen only on an
            // actual rebind.
            if (!ReferenceEquals(this.mainLayerIDFieldCombo.Fields, selectedDataset as ITableFields))
            {
                this.mainLayerIDFieldCombo.Fields = selectedDataset as ITableFields;
                if (selectedDataset != null)
                {
                    this.mainLayerIDFieldCombo.SelectedName = Utilities.GetIDFieldName(selectedDataset as IFeatureLayer);
                }
            }
            // Next depends only on the layer; an empty ID field selection does not block it.
            this.Wizard.EnableNext(this.cmbMainLayer.SelectedDataset != null);
        }

        [WizardParamProperty]
        public string MainLayerName
        {
            get
            {
                return this.cmbMainLayer.SelectedName;
            }
            set
            {
                this.m_selectedMainLayerName = value;
            }
        }

        [WizardParamProperty]
        public string MainLayerIDFieldName
        {
            get
            {
                return this.mainLayerIDFieldCombo.SelectedFieldName;
            }
            set
            {
                this.m_selectedIDFieldName = value;
            }
        }

        [WizardParamProperty(DefaultValue=true)]
        public bool UseBDSLayersOnly
        {
            get
            {
                return this.cmbMainLayer.UseBDSLayersOnly;
            }
            set
            {
                this.m_useBDSLayersOnly = value;
            }
        }
    }
}
