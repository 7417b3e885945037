/*
 * Provides a wizard page for choosing the customer layer, a use-selected-features flag and a
 * customer description. ReadFromPropertySet restores the saved layer name into a field that OnLoad
 * applies; OnLoad sets up and validates the combo and fills the description from the global
 * CustomerAlias property. WriteToPropertySet saves the page state and WriteResults hands the
 * layer, flag and description onward. The change handler requires a Loc_name or GEOLEVEL field,
 * and UpdateEnable allows Next only when a layer is chosen, the description is not empty and no
 * error is shown.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;

using dalraRa;
using dalraRa.Controls.Controls;
using dalraRa.CommonPages;
using dalraRa.Common;
using dalraRa.GpFunctions;

using dalraRa.Controls;

namespace dalraRa.BA9Segmentation
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("EF7352FD-524A-46c3-BA58-989999DDF409")]
    public class CustomerLayerSelectionPage : BaseStaticImagePage
    {
        private string m_custLayerName;
        private bool m_useSelectedFeatures;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private LayersComboboxCtrl cbCustomers;
        private System.Windows.Forms.CheckBox cbUseSelected;
        private System.Windows.Forms.TextBox txtDescr;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ErrorProvider EP;
        private System.ComponentModel.IContainer components;

        public CustomerLayerSelectionPage()
        {
            Utilities.InitUICulture();
            InitializeComponent();
        }

        public override bool OnLoad()
        {
            // The designer leaves the combo at the File dataset type, so this setup runs on the
            // first load only; afterwards the type is Feature and the current selection is left
            // alone.
            if (cbCustomers.DatasetType == DatasetTypes.File)
            {
                cbCustomers.Application = m_application;
                cbCustomers.DatasetType = DatasetTypes.Feature;
                cbCustomers.ExpandGroupLayers = true;
                // The filter value is the sum of the integer values of the feature dataset type
                // and the polygon and point layer types.
                cbCustomers.Filter = (int)DatasetTypes.Feature +
                        (int)dalraRa.Common.MetadataValues.LayerTypes.Polygon +
                        (int)dalraRa.Common.MetadataValues.LayerTypes.Point;

                // A saved name is preferred, and with none the first polygon layer is preselected;
                // unlike the customization control, a saved name that cannot be restored is not
                // reported here.
                if (m_custLayerName != string.Empty && m_custLayerName != null)
                {
                    cbCustomers.SelectedName = m_custLayerName;
                }
                else
                {
                    ControlUtilities.SelectFirstLayer(cbCustomers, m_application, dalraRa.Common.MetadataValues.LayerTypes.Polygon);
                }
            }
            
            // Calling the handler directly makes the error text, checkbox state and Next button
            // match the loaded selection.
            cbCustomers_OnSelectedDatasetChanged(cbCustomers, new EventArgs());

            // Any failure while reading the CustomerAlias global property is swallowed, and the
            // description keeps its current text.
            try
            {
                BAInterfaces.IBA9ApplicationExt ba = Utilities.GetBAExtension();
                BAInterfaces.IBA9Properties ba_prop = ba as BAInterfaces.IBA9Properties;
                BAInterfaces.IBA9PropertySet prop_set = ba_prop.GlobalProperties;
                txtDescr.Text = (string)prop_set.GetProperty("CustomerAlias");
            }
            catch (Exception)
            {
            }

            return base.OnLoad();
        }

        protected override void ReadFromPropertySet(ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
        {
            // With no property set the fields keep their values; a missing or wrongly typed entry
            // falls back to an empty name or false.
            if (propertySet == null) return;

            try
            {
                m_custLayerName = (string)propertySet.GetProperty(PageName + ".CustLayerName");
            }
            catch
            {
                m_custLayerName = String.Empty;
            }

            try
            {
                m_useSelectedFeatures = (bool)propertySet.GetProperty(PageName + ".CustUseSelectedOnly");
            }
            catch
            {
                m_useSelectedFeatures = false;
            }

        }
        protected override void WriteToPropertySet(ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
        {
            if (propertySet == null) return;

            propertySet.SetProperty(PageName + ".CustLayerName", cbCustomers.SelectedName);
            propertySet.SetProperty(PageName + ".CustUseSelectedOnly", cbUseSelected.Checked);
            // HideAnalysis is stored without the page-name prefix, unlike the two page settings
            // above.
            propertySet.SetProperty("HideAnalysis", true);

        }

        protected override void WriteResults(ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
        {
            if (propertySet == null) return;

            // SSCustLayer and SSCustUseSelected are the same keys that CreateGPParameters reads in
            // the study item.
            propertySet.SetProperty("SSCustLayer", cbCustomers.SelectedDataset);
            propertySet.SetProperty("SSCustUseSelected", cbUseSelected.Checked);
            propertySet.SetProperty("SSCustLayerDescr", txtDescr.Text);
        }

        [WizardParamProperty]
        public string CustLayerDescr
        {
            get { return txtDescr.Text; }
            set { txtDescr.Text = value; }
        }

        private void cbCustomers_OnSelectedDatasetChanged(object sender, EventArgs e)
        {
            if (cbCustomers.SelectedName == "" || cbCustomers.SelectedName == null)
            {
                EP.SetError(cbCustomers, RMW.GetStr("IDS_ERR_SPECIFY_CUST_LYR", this));
            }
            else
            {
                // A selected dataset that is not a feature layer, or one without a feature class,
                // is shown as an error on the combo instead of throwing.
                try
                {
                    IFeatureClass fc = ((IFeatureLayer)cbCustomers.SelectedDataset).FeatureClass;
                    // The layer needs a Loc_name field or, failing that, a GEOLEVEL field;
                    // FindField returns -1 when a name is absent.
                    int fld = fc.Fields.FindField("Loc_name");
                    if ( fld == -1 )
                        fld = fc.Fields.FindField("GEOLEVEL");

                    if (fld == -1)
                    {
                        EP.SetError(cbCustomers, RMW.GetStr("IDS_ERR_CANT_FIND_FIELD", this) + ": Loc_name/GEOLEVEL" );
                    }
                    else
                    {
                        EP.SetError(cbCustomers, "");
                    }
                }
                catch (InvalidCastException)
                {
                    EP.SetError(cbCustomers, "Can't cast to Feature Class");
                }
                catch (NullReferenceException)
                {
                    EP.SetError(cbCustomers, "Can't get Feature Class");
                }
            }

            if (cbCustomers.SelectedDataset != null)
            {
                IFeatureSelection sel = (IFeatureSelection)cbCustomers.SelectedDataset;
                cbUseSelected.Enabled = sel.SelectionSet != null &&
                    sel.SelectionSet.Count > 0;

                // The checkbox stays checked only while it is enabled, so switching to a layer
                // with 0 selected features both disables and unchecks it.
                cbUseSelected.Checked = cbUseSelected.Enabled && cbUseSelected.Checked;
            }
            else
            {
                cbUseSelected.Checked = false;
                cbUseSelected.Enabled = false;
            }
            UpdateEnable();
        }

        private void txtDescr_TextChanged(object sender, EventArgs e)
        {
            UpdateEnable();
        }

        private void UpdateEnable()
        {
            // Next is enabled only when all three conditions hold; for example, a valid layer with
            // an empty description keeps Next disabled until typing raises TextChanged and this
            // runs again.
            Wizard.EnableNext(cbCustomers.SelectedDataset != null && txtDescr.Text != "" &&
                EP.GetError(cbCustomers) == "");

        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomerLayerSelectionPage));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbCustomers = new dalraRa.Controls.Controls.LayersComboboxCtrl();
            this.cbUseSelected = new System.Windows.Forms.CheckBox();
            this.txtDescr = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.EP = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.EP)).BeginInit();
            this.SuspendLayout();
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
            // cbCustomers
            // 
            this.cbCustomers.BDSOnTop = false;
            this.cbCustomers.CanOpenFromFile = false;
            this.cbCustomers.DatasetType = dalraRa.Common.DatasetTypes.File;
            this.cbCustomers.ExclusionItems = null;
            this.cbCustomers.ExpandGroupLayers = true;
            this.cbCustomers.FileType = 0;
            this.cbCustomers.Filter = 0;
            this.cbCustomers.HelpID = 0;
            this.EP.SetIconAlignment(this.cbCustomers, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cbCustomers.IconAlignment"))));
            this.cbCustomers.LayerComboName = null;
            resources.ApplyResources(this.cbCustomers, "cbCustomers");
            this.cbCustomers.Name = "cbCustomers";
            this.cbCustomers.NoneItemText = null;
            this.cbCustomers.SelectedIndex = -1;
            this.cbCustomers.SelectedPath = null;
            this.cbCustomers.ShowNoneValue = false;
            this.cbCustomers.OnSelectedDatasetChanged += new dalraRa.Controls.Controls.LayersComboboxCtrl.SelectedDatasetChanged(this.cbCustomers_OnSelectedDatasetChanged);
            // 
            // cbUseSelected
            // 
            resources.ApplyResources(this.cbUseSelected, "cbUseSelected");
            this.cbUseSelected.Name = "cbUseSelected";
            // 
            // txtDescr
            // 
            resources.ApplyResources(this.txtDescr, "txtDescr");
            this.txtDescr.Name = "txtDescr";
            this.txtDescr.TextChanged += new System.EventHandler(this.txtDescr_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // EP
            // 
            this.EP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.EP.ContainerControl = this;
            resources.ApplyResources(this.EP, "EP");
            // 
            // CustomerLayerSelectionPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtDescr);
            this.Controls.Add(this.cbUseSelected);
            this.Controls.Add(this.cbCustomers);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "CustomerLayerSelectionPage";
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.cbCustomers, 0);
            this.Controls.SetChildIndex(this.cbUseSelected, 0);
            this.Controls.SetChildIndex(this.txtDescr, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            ((System.ComponentModel.ISupportInitialize)(this.EP)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }


}
