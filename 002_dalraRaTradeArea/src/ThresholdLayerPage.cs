/*
 * Wizard page where the user chooses the source of threshold population data and how the threshold
 * is applied. The data comes either from a feature layer in the layer combo or, when signed in
 * with an organizational level 2 account, from online summarizations. The user also picks a
 * population field, a standard or drive-time method, and the drive-time units. ReadFromPropertySet
 * loads saved values into fields under PageName-prefixed keys, and OnLoad pushes them into the
 * controls while m_disableEvents is set. The event handlers then keep m_thresholdLayer,
 * m_thresholdMethod and the Next button in step with the controls. WriteToPropertySet saves page
 * state under the same keys, and WriteResults publishes the layer object, field, method, unit and
 * online flag under fixed result keys.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;
using dalraRa.Controls.Controls;
using dalraRa.Controls.GPControls;
using dalraRa.CommonPages;
using System.Drawing;

namespace dalraRa.TradeArea
{
	[Guid("3B71BC03-47CB-4720-9FDC-E021F20BDD77")]
	[ClassInterface(ClassInterfaceType.None)]
	public class ThresholdLayerPage : BaseDynamicTextImagePage
	{

        #region Private Members
            private string m_thresholdPopulationField = "";
            /// <summary>
            /// Layer filter bits, cast to future1Layers and applied to the layer combo in OnLoad;
            /// can be replaced through ThresholdLayersFilter before the page loads.
            /// </summary>
            private int m_nThresholdLayerCmbFilter = 4117;
            /// <summary>
            /// 1 means standard threshold and 2 means drive-time. It is kept in step with the radio
            /// buttons by rbUseStandartThreshold_CheckedChanged and stored under the "UsedMethod"
            /// key.
            /// </summary>
            private int m_thresholdMethod = 1; //Standard
            /// <summary>
            /// Filled with an "as IGeoFeatureLayer" cast, so it is null when nothing is selected or
            /// the selection is not a geo feature layer.
            /// </summary>
            private IFeatureLayer m_thresholdLayer = null;
            private string m_thresholdLayerName = "";
            private System.ComponentModel.IContainer components = null;
            private Label label2;
            private TVCombobox thresholdPopulationField;
            private AdvancedLayersControl thresholdLayerCombo;
            private RadioButton rbUseStandartThreshold;
            private RadioButton rbUseDriveTimeThreshold;
            private ComboBox cmbUnits;
            private Label label3;
            /// <summary>
            /// True only inside OnLoad, so that filling the field combo there does not run the
            /// summary-type check in thresholdPopulationField_OnSelectedFieldChanged.
            /// </summary>
            private bool m_disableEvents = false;
            private bool m_useBDSLayersOnly = false;
            /// <summary>
            /// Requested online mode, written by the UseOnlineData setter. The UseOnlineData getter
            /// reports the radio button instead, so the two differ until OnLoad copies this value
            /// into the radio.
            /// </summary>
            private bool m_useOnlineData = false;
            private GroupBox groupBox1;
            private RadioButton radioButtonUseLayer;
            private RadioButton radioButtonUseOnline;
        #endregion Private Members

        #region Public Properties

        [WizardParamProperty()]
        public int MeasureUnits
        {
            // Reads the Value member of the bound DRIVE_TIME_UNITS item selected in cmbUnits.
            get { return (int)cmbUnits.SelectedValue; }
            set 
            {
                cmbUnits.SelectedValue = value;
                // A value that matches none of the bound items leaves no selection (index -1). In
                // that case the page falls back to the distance unit that WizardUtilities derives
                // from the wizard and result properties.
                if (cmbUnits.SelectedIndex < 0)
                {
                    value = (int)WizardUtilities.GetDistanceUnits(m_wizardParams, m_resultProperties, this.PageName);
                    cmbUnits.SelectedValue = value;
                }
            }
        }

        #endregion Public Properties

        #region Disposable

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

		#endregion Disposable

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThresholdLayerPage));
            this.thresholdPopulationField = new dalraRa.Controls.GPControls.TVCombobox();
            this.label2 = new System.Windows.Forms.Label();
            this.thresholdLayerCombo = new dalraRa.Controls.Controls.AdvancedLayersControl();
            this.rbUseStandartThreshold = new System.Windows.Forms.RadioButton();
            this.rbUseDriveTimeThreshold = new System.Windows.Forms.RadioButton();
            this.cmbUnits = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButtonUseOnline = new System.Windows.Forms.RadioButton();
            this.radioButtonUseLayer = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // thresholdPopulationField
            // 
            this.thresholdPopulationField.CausesValidation = false;
            this.thresholdPopulationField.Fields = null;
            this.thresholdPopulationField.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.fieldsfilterNumericTypes;
            resources.ApplyResources(this.thresholdPopulationField, "thresholdPopulationField");
            this.thresholdPopulationField.Name = "thresholdPopulationField";
            this.thresholdPopulationField.NoneFieldPresent = false;
            this.thresholdPopulationField.SelectedFieldName = "";
            this.thresholdPopulationField.SelectedIndex = -1;
            this.thresholdPopulationField.SelectedName = "";
            this.thresholdPopulationField.ShowBDSSummarizations = false;
            this.thresholdPopulationField.ShowSummarizations = false;
            this.thresholdPopulationField.OnSelectedFieldChanged += new dalraRa.Controls.GPControls.TVCombobox.SelectedFieldChanged(this.thresholdPopulationField_OnSelectedFieldChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // thresholdLayerCombo
            // 
            this.thresholdLayerCombo.CanOpenFromFile = false;
            this.thresholdLayerCombo.CheckedFilterPart = ((esriBA.GeographyDirectory.future1Layers)((long)(esriBA.GeographyDirectory.future1Layers.flyr_isroadlineNetwork)));
            this.thresholdLayerCombo.DatasetType = dalraRa.Common.DatasetTypes.FeatureClass;
            this.thresholdLayerCombo.ExpandGroupLayers = true;
            this.thresholdLayerCombo.FileType = dalraRa.Controls.Controls.BaseLayerCombobox.FileTypes.No_SelectFile;
            this.thresholdLayerCombo.Filter = esriBA.GeographyDirectory.future1Layers.flyr_none;
            resources.ApplyResources(this.thresholdLayerCombo, "thresholdLayerCombo");
            this.thresholdLayerCombo.HelpID = 0;
            this.thresholdLayerCombo.Name = "thresholdLayerCombo";
            this.thresholdLayerCombo.NoneItemText = null;
            this.thresholdLayerCombo.NoneValue = false;
            this.thresholdLayerCombo.SelectedIndex = -1;
            this.thresholdLayerCombo.SelectedName = "";
            this.thresholdLayerCombo.ShowNoneValue = false;
            this.thresholdLayerCombo.UncheckedFilterPart = esriBA.GeographyDirectory.future1Layers.flyr_none;
            this.thresholdLayerCombo.UseBDSLayersOnly = false;
            this.thresholdLayerCombo.UseCheckboxFilter = false;
            this.thresholdLayerCombo.OnSelectedDatasetChanged += new dalraRa.Controls.Controls.LayersComboboxCtrl.SelectedDatasetChanged(this.thresholdLayerCombo_OnSelectedDatasetChanged);
            // 
            // rbUseStandartThreshold
            // 
            this.rbUseStandartThreshold.Checked = true;
            resources.ApplyResources(this.rbUseStandartThreshold, "rbUseStandartThreshold");
            this.rbUseStandartThreshold.Name = "rbUseStandartThreshold";
            this.rbUseStandartThreshold.TabStop = true;
            this.rbUseStandartThreshold.UseVisualStyleBackColor = true;
            this.rbUseStandartThreshold.CheckedChanged += new System.EventHandler(this.rbUseStandartThreshold_CheckedChanged);
            // 
            // rbUseDriveTimeThreshold
            // 
            resources.ApplyResources(this.rbUseDriveTimeThreshold, "rbUseDriveTimeThreshold");
            this.rbUseDriveTimeThreshold.Name = "rbUseDriveTimeThreshold";
            this.rbUseDriveTimeThreshold.UseVisualStyleBackColor = true;
            this.rbUseDriveTimeThreshold.CheckedChanged += new System.EventHandler(this.rbUseStandartThreshold_CheckedChanged);
            // 
            // cmbUnits
            // 
            this.cmbUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUnits.FormattingEnabled = true;
            resources.ApplyResources(this.cmbUnits, "cmbUnits");
            this.cmbUnits.Name = "cmbUnits";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButtonUseOnline);
            this.groupBox1.Controls.Add(this.radioButtonUseLayer);
            this.groupBox1.Controls.Add(this.thresholdLayerCombo);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // radioButtonUseOnline
            // 
            resources.ApplyResources(this.radioButtonUseOnline, "radioButtonUseOnline");
            this.radioButtonUseOnline.Name = "radioButtonUseOnline";
            this.radioButtonUseOnline.UseVisualStyleBackColor = true;
            // 
            // radioButtonUseLayer
            // 
            resources.ApplyResources(this.radioButtonUseLayer, "radioButtonUseLayer");
            this.radioButtonUseLayer.Checked = true;
            this.radioButtonUseLayer.Name = "radioButtonUseLayer";
            this.radioButtonUseLayer.TabStop = true;
            this.radioButtonUseLayer.UseVisualStyleBackColor = true;
            this.radioButtonUseLayer.CheckedChanged += new System.EventHandler(this.ThresholdChanged);
            // 
            // ThresholdLayerPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbUnits);
            this.Controls.Add(this.rbUseDriveTimeThreshold);
            this.Controls.Add(this.rbUseStandartThreshold);
            this.Controls.Add(this.thresholdPopulationField);
            this.Controls.Add(this.label2);
            this.Name = "ThresholdLayerPage";
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.thresholdPopulationField, 0);
            this.Controls.SetChildIndex(this.rbUseStandartThreshold, 0);
            this.Controls.SetChildIndex(this.rbUseDriveTimeThreshold, 0);
            this.Controls.SetChildIndex(this.cmbUnits, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region Implementation of Overridden methods

        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            Utilities.InitUICulture();
            // The controls must exist before the units list is bound and the radio buttons are
            // linked to their hint images below.
            InitializeComponent();
            base.Init(application, wizardParams, resultProperties);
            // Binding shows each unit's Name while SelectedValue yields its Value, which
            // MeasureUnits and WriteResults cast to int.
            cmbUnits.DataSource = Utilities.DRIVE_TIME_UNITS;
            cmbUnits.DisplayMember = "Name";
            cmbUnits.ValueMember = "Value";
            Bitmap img = UtilitiesDesktop.GetWizardPageImage(this, typeof(ThresholdLayerPage).Namespace + ".res.ThresholdRingsSmall.bmp");
            Bitmap img2 = UtilitiesDesktop.GetWizardPageImage(this, typeof(ThresholdLayerPage).Namespace + ".res.ThresholdRingsDrivetime.bmp");
            this.SubmitRadioButtonToImage(rbUseStandartThreshold, "", RMW.GetStr("IDS_USESTANDARDTHRESHOLD_HINT", this), img);
            this.SubmitRadioButtonToImage(rbUseDriveTimeThreshold, "", RMW.GetStr("IDS_USEDRIVETIMETHRESHOLD_HINT", this), img2);
            // The online source can be chosen only with an organizational level 2 account.
            radioButtonUseOnline.Enabled = AGOUtilities.SignedInWithOrganizationalLevel2Account;
        }

        public override bool OnLoad()
        {
            // Reset in the finally block, so field-change checks resume even if loading throws.
            m_disableEvents = true;
            bool result = base.OnLoad();
            try
            {
                // A saved online choice is dropped when the user is no longer signed in with the
                // required account.
                if (!AGOUtilities.SignedInWithOrganizationalLevel2Account)
                    m_useOnlineData = false;
                // Changing these radios can fire ThresholdChanged through radioButtonUseLayer;
                // that handler does not look at m_disableEvents.
                radioButtonUseOnline.Checked = m_useOnlineData;
                radioButtonUseLayer.Checked = !radioButtonUseOnline.Checked;
                // Drive-time is offered for online data, or for layer data only when street map
                // data is available.
                rbUseDriveTimeThreshold.Enabled = (radioButtonUseOnline.Checked || (radioButtonUseLayer.Checked && Utilities.StreetMapDataIsAvailable()));
                thresholdLayerCombo.Application = m_application;
                thresholdLayerCombo.DatasetType = dalraRa.Common.DatasetTypes.Layer;
                thresholdLayerCombo.Filter = (esriBA.GeographyDirectory.future1Layers)m_nThresholdLayerCmbFilter;
                thresholdLayerCombo.ExpandGroupLayers = true;
                thresholdLayerCombo.UseBDSLayersOnly = m_useBDSLayersOnly;
                // A saved layer name wins; otherwise the combo tries a layer similar to "Block
                // Points", then one similar to "block".
                if(!string.IsNullOrEmpty(m_thresholdLayerName))
                    thresholdLayerCombo.SelectedName = m_thresholdLayerName;
                else if (!thresholdLayerCombo.SelectSimilar("Block Points", true, false))
                    thresholdLayerCombo.SelectSimilar("block", true, false);
                thresholdPopulationField.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.fieldsfilterIdis;
                thresholdPopulationField.NoneFieldPresent = false;
                // Read directly so that UpdateAvailableFields below fills the field list from the
                // layer now selected.
                m_thresholdLayer = thresholdLayerCombo.SelectedDataset as IGeoFeatureLayer;
                UpdateAvailableFields();
                if (!Utilities.StreetMapDataIsAvailable() && !AGOUtilities.SignedInWithOrganizationalLevel2Account)
                    rbUseDriveTimeThreshold.Enabled = false;
                // Any stored value other than 1 or 2 leaves the radios as they are.
                switch (m_thresholdMethod)
                {
                    case 1:
                        rbUseStandartThreshold.Checked = true;
                        rbUseDriveTimeThreshold.Checked = false;
                        break;
                    case 2:
                        rbUseDriveTimeThreshold.Checked = true;
                        rbUseStandartThreshold.Checked = false;
                        break;
                }
                // Called directly so that m_thresholdMethod and the units combo's enabled state
                // match the radios even if no CheckedChanged event fired.
                rbUseStandartThreshold_CheckedChanged(this, null);
                UpdateEnable();
            }
            finally
            {
                m_disableEvents = false;
            }
            return result;

        }

        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            //layer name
            propertySet.TryGetProperty(this.PageName + ".TAThresholdLayer", out m_thresholdLayerName);

            //layer:name of the field assigned to Summary Field
            propertySet.TryGetProperty(this.PageName + ".TAThresholdPopulationField", out m_thresholdPopulationField);
            propertySet.TryGetProperty(this.PageName + ".UseBDSOnly", out m_useBDSLayersOnly);
            // A missing "UsedMethod" entry falls back to the standard method (1).
            if (!propertySet.TryGetProperty(this.PageName + ".UsedMethod", out m_thresholdMethod))
                m_thresholdMethod = 1;
            bool useOnlineData;
            // A stored flag goes through the UseOnlineData setter; an absent one turns online mode
            // off.
            if (propertySet.TryGetProperty(this.PageName + ".UseOnlineData", out useOnlineData))
                UseOnlineData = useOnlineData;
            else UseOnlineData = false;
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            try
            {
                // The current combo selections are copied into the fields before saving, so later
                // reads see what is on screen.
                m_thresholdLayerName = thresholdLayerCombo.SelectedName;
                m_thresholdPopulationField = thresholdPopulationField.SelectedFieldName;

                //layer
                propertySet.SetProperty(this.PageName + ".TAThresholdLayer", m_thresholdLayerName);

                //field name
                propertySet.SetProperty(this.PageName + ".TAThresholdPopulationField", m_thresholdPopulationField);
                propertySet.SetProperty(this.PageName + ".UseBDSOnly", thresholdLayerCombo.UseBDSLayersOnly);

                propertySet.SetProperty(this.PageName + ".UsedMethod", m_thresholdMethod);
                propertySet.SetProperty(this.PageName + ".UseOnlineData", UseOnlineData);
            }
            catch
            {
            }

        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            //save the selected threshold layer
            propertySet.SetProperty("ThresholdLayer", m_thresholdLayer);
            propertySet.SetProperty("ThresholdLayerPopulationField", m_thresholdPopulationField);
            propertySet.SetProperty("ThresholdLayerMethod", m_thresholdMethod);
            // The unit is published even when the standard method is chosen and the units combo is
            // disabled.
            propertySet.SetProperty("ThresholdDistanceUnit", (int)cmbUnits.SelectedValue);
            propertySet.SetProperty("UseOnlineData", UseOnlineData);
        }

        #endregion
        #region Implementation of Event Handling routines
        private void thresholdLayerCombo_OnSelectedDatasetChanged(object sender, System.EventArgs e)
        {
            m_thresholdLayer = thresholdLayerCombo.SelectedDataset as IGeoFeatureLayer;
            UpdateAvailableFields();
            UpdateEnable();
        }

        private void thresholdPopulationField_OnSelectedFieldChanged(object sender, System.EventArgs e)
        {
            if (m_disableEvents)
                return;
            // The summary-type check applies only to layer data. In online mode the field name is
            // not copied into m_thresholdPopulationField here.
            if (!m_useOnlineData)
            {
                m_thresholdPopulationField = thresholdPopulationField.SelectedFieldName;
                // For a BDS layer, the chosen name is looked up among its summarizations, and a
                // name that is not found raises no warning. A warning is shown when the summary
                // type is not "SUM", unless the summarization's AscendFlag is set.
                if (Utilities.IsLayerBDS(m_thresholdLayer))
                {
                    BDSLib.IBDSReader bdsReader = Utilities.GetBDSReader(m_thresholdLayer);
                    int iidx = ((BDSLib.IBDSSummarizations)bdsReader.Summarizations).FindSummarization(this.m_thresholdPopulationField);
                    if (iidx >= 0)
                    {
                        BDSLib.IBDSSummarization bdsSummarization = ((BDSLib.IBDSSummarizations)bdsReader.Summarizations).GetSum(iidx);
                        string sSummaryType = bdsSummarization.SummaryType;
                        bool bError = (sSummaryType != "SUM");
                        // support any summarization fields
                        if (bError && ((BDSLib.IBDSSummarization4)bdsSummarization).AscendFlag) //if grandParentsFields had a value the summary type should be set to Ascend
                            bError = false;
                        if (bError)
                            MsgUtilities.ShowMessage(this.Handle, RMW.GetStr("IDS_ERR_SUMMARY_TYPE_IS_NOT_SUM", this), MessageBoxIcon.Warning);
                    }
                }
            }       
        }		
        #endregion 
        #region Private and Friends methods

        public int ThresholdLayersFilter
        {
            get { return m_nThresholdLayerCmbFilter; }
            set { m_nThresholdLayerCmbFilter = value; }
        }

        private void UpdateEnable()
        {
            // Next is allowed in online mode, or when the layer combo has any dataset selected,
            // even one that is not a geo feature layer.
            if (m_useOnlineData || thresholdLayerCombo.SelectedDataset != null)
                Wizard.EnableNext(true);
            else
                Wizard.EnableNext(false);
        }

        /// <summary>
        /// Shared by both method radios; the units combo is enabled only for drive-time (method 2).
        /// </summary>
        private void rbUseStandartThreshold_CheckedChanged(object sender, EventArgs e)
        {
            if (rbUseStandartThreshold.Checked)
            {
                m_thresholdMethod = 1;
                cmbUnits.Enabled = false;
            }
            else
            {
                m_thresholdMethod = 2;
                cmbUnits.Enabled = true;
            }
        }		
        #endregion

        #region IWizardPage Members
        [WizardParamProperty(CustomName = "UseOnlineData")]
        [ResultProperty(LinkedTo = "UseOnlineData")]
        public bool? UseOnlineData
        {
            get { return radioButtonUseOnline.Checked; }
            // A null value falls back to the account check, so online mode defaults to on only for
            // organizational level 2 accounts.
            set { m_useOnlineData = (value ?? AGOUtilities.SignedInWithOrganizationalLevel2Account); }
        }

        private void UpdateAvailableFields()
        {
            // Online mode clears the layer fields and lists the summarizations for the default
            // country. With no online mode and no layer, the field list is left as it was.
            if (m_useOnlineData)
            {
                thresholdPopulationField.ShowBDSSummarizations = true;
                thresholdPopulationField.Fields = null;
                thresholdPopulationField.Variables = dalraRa.Common.GEClient.Geoenrichment.GetSummarizations(dalraRa.Common.GEClient.Geoenrichment.DefaultCountryInfo);
            }
            else if (m_thresholdLayer != null)
            {
                BDSLib.IBDSReader bdsReader = Utilities.GetBDSReader(m_thresholdLayer);
                // Summarizations are shown only when the layer has a BDS reader with at least one
                // summarization.
                thresholdPopulationField.ShowBDSSummarizations = bdsReader != null && ((BDSLib.IBDSSummarizations)bdsReader.Summarizations).Count > 0;
                thresholdPopulationField.Fields = m_thresholdLayer as ITableFields;
            }
            // Restores the remembered field; without one, the first entry is selected.
            if (!string.IsNullOrEmpty(m_thresholdPopulationField))
                thresholdPopulationField.SelectedFieldName = m_thresholdPopulationField;
            else
                thresholdPopulationField.SelectedIndex = 0;
        }

        private void ThresholdChanged(object sender, EventArgs e)
        {
            // Reverts an online choice made without the required account. Checking
            // radioButtonUseLayer fires this handler again, which then runs the layer-mode branch.
            if (radioButtonUseOnline.Checked && !AGOUtilities.SignedInWithOrganizationalLevel2Account)
            {
                radioButtonUseOnline.Checked = false;
                radioButtonUseLayer.Checked = true;
                return;
            }
            this.UseOnlineData = radioButtonUseOnline.Checked;
            // The layer combo has no use in online mode, so it is disabled.
            thresholdLayerCombo.Enabled = !radioButtonUseOnline.Checked;
            rbUseDriveTimeThreshold.Enabled = (radioButtonUseOnline.Checked || (radioButtonUseLayer.Checked && Utilities.StreetMapDataIsAvailable()));
            UpdateAvailableFields();
            UpdateEnable();
        }
        #endregion
    }
}
