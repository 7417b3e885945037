/*
 * Wizard page that adds a customer layer to the inherited geography-level layer choice, with a
 * "use selected features only" option and an "include all" option. Saved settings are read into
 * fields by ReadFromPropertySet and applied to the controls in OnLoad. WriteToPropertySet saves
 * the current control values under PageName-prefixed keys, and WriteResults publishes them under
 * the SS keys named by the ResultProperty attributes. Each change of customer layer re-checks the
 * layer's selection and runs the CheckCustsFeatureClass subscribers, showing their message on the
 * error provider. UpdateEnable adds that message to the base page's rule for the Next button.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;

using dalraRa.Controls;
using dalraRa.Controls.Controls;
using dalraRa.Common;
using dalraRa.GpFunctions;

namespace dalraRa.BA9Segmentation
{
    [Guid("A3089EED-5CD7-4e75-91A2-8C2C845C1A17")]
    [ClassInterface(ClassInterfaceType.None)]
	public class CustAndGLlayersSelectionPage : GLLayersSelectionPage
	{
        /// <summary>
        /// Returns an error message for the customer feature class; a null or empty result means
        /// the layer is acceptable, as UpdateEnable tests it.
        /// </summary>
        public delegate string CheckCustsFeatureClassHandler(IFeatureClass fc);
        /// <summary>
        /// Multicast storage behind the CheckCustsFeatureClass event; with several subscribers,
        /// invoking it returns only the last subscriber's message.
        /// </summary>
        CheckCustsFeatureClassHandler m_checkCustsFeatureClass = null;

		#region Designer Variables
		private System.Windows.Forms.Label label2;
		private LayersComboboxCtrl cbCustomers;
		private System.Windows.Forms.CheckBox cbUseSelected;
        /// <summary>
        /// Values loaded by ReadFromPropertySet before the controls exist; OnLoad copies them into
        /// the combo and checkbox.
        /// </summary>
        private string m_custLayerName;
        bool m_useSelectedFeatures;
        bool m_useAllFeatures;

        private System.Windows.Forms.ErrorProvider EP;
		private System.ComponentModel.IContainer components;
		
		#endregion
		
        /// <summary>
        /// Copied into the combo's ShowNoneValue in OnLoad, so changing it afterwards has no effect
        /// on the shown list.
        /// </summary>
        private bool m_bUseNoneValueInCustomerCmb = true;
        /// <summary>
        /// Format pattern whose {0} is filled with the geography layer name in
        /// cbGL_OnSelectedDatasetChanged.
        /// </summary>
        string m_strCBAllUseName = "{0}";
        public System.Windows.Forms.CheckBox cbAllFeatures;

        public CustAndGLlayersSelectionPage()
		{
			// Required for Windows Form Designer support
            Utilities.InitUICulture();
            InitializeComponent();
            m_strCBAllUseName = RMW.GetStr("IDS_GLLAYERSSELECTIONPAGE_USE_ALL_NAME", this);
            // Initial caption only; the base OnLoad triggers cbGL_OnSelectedDatasetChanged, which
            // replaces it with the layer-based text.
            cbAllFeatures.Text = string.Format(RMW.GetStr("IDS_INCLUDE_ALL_ZIP_CODES", this), DatasetUtilities.ReadSegmentationUIValue("IDS_POSTAL_CODE_TITLE"));
        }

        public override bool OnLoad()
        {
            // The base call runs first and fires the geography-layer handler overridden below, so
            // the "all" caption is set before the customer combo is filled.
            bool res = base.OnLoad();

            cbCustomers.Application = this.m_application;
            cbCustomers.DatasetType = DatasetTypes.Layers;
            cbCustomers.ExpandGroupLayers = true;
            cbCustomers.Filter = 1;
            cbCustomers.ShowNoneValue = m_bUseNoneValueInCustomerCmb;

            // A saved customer layer name wins; with none, the first layer of the customer type is
            // picked.
            if ((m_custLayerName != string.Empty) && (m_custLayerName != null))
                cbCustomers.SelectedName = m_custLayerName;
            else
                ControlUtilities.SelectFirstLayer(cbCustomers, m_application, MetadataValues.LayerTypes.Customers);

            cbAllFeatures.Checked = m_useAllFeatures;

            return res;
        }

        protected override void ReadFromPropertySet(IPropertySet propertySet)
		{
            if (propertySet == null)
                return;

            base.ReadFromPropertySet(propertySet);
            
            // Each key is read in its own try so a missing or mistyped value resets only that
            // setting to its default.
            try
            {
                m_custLayerName = (string)propertySet.GetProperty(PageName + ".CustLayerName");
            }
            catch
            {
                m_custLayerName = string.Empty;
            }

            try
            {
                m_useSelectedFeatures = (bool)propertySet.GetProperty(PageName + ".CustUseSelectedOnly");
            }
            catch
            {
                m_useSelectedFeatures = false;
            }

            try
            {
                m_useAllFeatures = (bool)propertySet.GetProperty(PageName + ".AllFeatures");
            }
            catch
            {
                m_useAllFeatures = false;
            }
		}

		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;

            base.WriteToPropertySet(propertySet);
            // Keys mirror those read in ReadFromPropertySet so a later OnLoad restores the same
            // choices.
            propertySet.SetProperty(PageName + ".CustLayerName", cbCustomers.SelectedName);
            propertySet.SetProperty(PageName + ".CustUseSelectedOnly", cbUseSelected.Checked);
            propertySet.SetProperty(PageName + ".AllFeatures", cbAllFeatures.Checked);
		}

        [ResultProperty(LinkedTo = "SSAllZIPs")]
        public bool UseAllZIPs
        {
            get { return cbAllFeatures.Checked; }
        }

        [ResultProperty(LinkedTo = "SSCustUseSelected")]
        public bool UseSelectedCustomers
		{
			get { return cbUseSelected.Checked; }
		}

		[ResultProperty(LinkedTo = "SSCustLayer")]
		public IDataset SelectedDataset
		{
			get { return cbCustomers.SelectedDataset; }
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;

			base.WriteResults(propertySet);
			// These SS keys match the LinkedTo names on the result properties above.
			propertySet.SetProperty("SSCustLayer", cbCustomers.SelectedDataset);
			propertySet.SetProperty("SSCustUseSelected", cbUseSelected.Checked);
            propertySet.SetProperty("SSAllZIPs", cbAllFeatures.Checked);
		}

        public event CheckCustsFeatureClassHandler CheckCustsFeatureClass
        {
            // Explicit accessors keep subscribers in the field that OnCheckCustsFeatureClass
            // invokes.
            add { m_checkCustsFeatureClass = (CheckCustsFeatureClassHandler)Delegate.Combine(m_checkCustsFeatureClass, value); }
            remove { m_checkCustsFeatureClass = (CheckCustsFeatureClassHandler)Delegate.Remove(m_checkCustsFeatureClass, value); }
        }

        protected virtual string OnCheckCustsFeatureClass(IFeatureClass fc)
        {
            // With no subscriber the check yields "" and the layer counts as valid.
            string ret = "";
            if (m_checkCustsFeatureClass != null)
                ret = m_checkCustsFeatureClass(fc);

            return ret;
        }

        #region Event Handlers
        private void cbCustomers_OnSelectedDatasetChanged(object sender, System.EventArgs e)
		{
			if (cbCustomers.SelectedDataset != null)
			{
                // The cast assumes every non-null dataset in this combo is a layer implementing
                // IFeatureSelection.
                IFeatureSelection featSel = (IFeatureSelection)cbCustomers.SelectedDataset;
                // The option is offered only when the layer has a selection with at least one
                // feature; e.g. switching to a layer with zero selected features disables it and
                // the next line clears the tick.
                cbUseSelected.Enabled = featSel.SelectionSet != null && featSel.SelectionSet.Count > 0;
				cbUseSelected.Checked = cbUseSelected.Enabled && cbUseSelected.Checked;
			}
			else
			{
                cbUseSelected.Checked = false;
				cbUseSelected.Enabled = false;
			}

            // A non-feature layer gets the invalid-dataset message; otherwise the subscribers'
            // message is shown, and an empty message clears the error icon.
            IFeatureLayer featL = cbCustomers.SelectedDataset as IFeatureLayer;
            if (featL != null)
                EP.SetError(cbCustomers, OnCheckCustsFeatureClass(featL.FeatureClass));
            else
                EP.SetError(cbCustomers, RMW.GetStr("IDS_ERR_INVALID_DS", this));

            // Next needs the geography layer and a customer layer that passed the check.
            UpdateEnable();
        }

        protected override void UpdateEnable()
        {
            base.UpdateEnable();
            // The base enables Next when a geography layer is selected; this can only turn it back
            // off while the customer combo shows an error.
            if (!string.IsNullOrEmpty(EP.GetError(cbCustomers)))
                Wizard.EnableNext(false);
        }

        protected override void cbGL_OnSelectedDatasetChanged(object sender, System.EventArgs e)
        {
            base.cbGL_OnSelectedDatasetChanged(sender, e);
            string layerName = cbGL.SelectedName;
            if (layerName == null || layerName.Length == 0)
                layerName = "...";

            // E.g. with a pattern "{0}" and a geography layer named "Counties" the caption becomes
            // "Counties"; an empty or null name shows "...".
            cbAllFeatures.Text = string.Format(m_strCBAllUseName, layerName);
        }
        #endregion

        /// <summary>
        /// Must be set before OnLoad runs to affect whether the customer combo lists a "none"
        /// entry.
        /// </summary>
        public bool UseNoneValueInCustomerCmb
        {
            get { return m_bUseNoneValueInCustomerCmb; }
            set { m_bUseNoneValueInCustomerCmb = value; }
        }

		#region Clean up
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustAndGLlayersSelectionPage));
            this.label2 = new System.Windows.Forms.Label();
            this.cbCustomers = new LayersComboboxCtrl();
            this.cbUseSelected = new System.Windows.Forms.CheckBox();
            this.EP = new System.Windows.Forms.ErrorProvider(this.components);
            this.cbAllFeatures = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.EP)).BeginInit();
            this.SuspendLayout();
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
            this.cbCustomers.DatasetType = dalraRa.Common.DatasetTypes.Layers;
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
            // EP
            // 
            this.EP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.EP.ContainerControl = this;
            resources.ApplyResources(this.EP, "EP");
            // 
            // cbAllFeatures
            // 
            resources.ApplyResources(this.cbAllFeatures, "cbAllFeatures");
            this.cbAllFeatures.Name = "cbAllFeatures";
            this.cbAllFeatures.UseVisualStyleBackColor = true;
            // 
            // CustAndGLlayersSelectionPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cbUseSelected);
            this.Controls.Add(this.cbCustomers);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbAllFeatures);
            this.Name = "CustAndGLlayersSelectionPage";
            this.Controls.SetChildIndex(this.cbGL, 0);
            this.Controls.SetChildIndex(this.cbAllFeatures, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.cbCustomers, 0);
            this.Controls.SetChildIndex(this.cbUseSelected, 0);
            ((System.ComponentModel.ISupportInitialize)(this.EP)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}
}
