/*
 * A wizard page for a market area analysis lets the user pick a customer layer, a geography level
 * layer, a profile base and thematic map options, and checks the chosen base and target profiles.
 * The constructor fixes the layout and builds a lookup from thematic display names to field names.
 * OnLoad restores earlier choices through GetProperty and runs the layer handlers so that their
 * errors show on EP. Selection handlers update EP and warningEP as the user works. OnDeactivate
 * writes the choices back as parameters and results, and reports failure if EP still holds a layer
 * error.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;

using dalraRa.Common;
using dalraRa.GpFunctions;
using dalraRa.Controls.Common;
using dalraRa.Controls.Controls;
using dalraRa.Controls.GPControls;

namespace dalraRa.BA9Segmentation
{
    /// <summary>
    /// Summary description for MarketAreaAnalysisControl.
    /// </summary>
    [Guid("6298AF86-52EA-4bc4-BBF4-81CC0F133921")]
    [ClassInterface(ClassInterfaceType.None)]
    public class MarketAreaAnalysisControl : dalraRa.BA9Segmentation.CoreDevSegmentsControl
    {
        private System.Windows.Forms.Panel panelCustomers;
        private System.Windows.Forms.Panel panelBases;
        private GPProfileBasesCtrl gpBasesCtrl;
        private System.Windows.Forms.Label lblBases;
        /// <summary>
        /// When true, both profile handlers put a warning on warningEP for any profile without
        /// volumetric data.
        /// </summary>
        private bool m_bCheckVolumeInfo = false;
        /// <summary>
        /// Display names for cbThematicFields, paired by index with m_fieldValues, so "Expected
        /// Customers" maps to the field value "Expected".
        /// </summary>
        private string[] m_fieldKeys = new string[] { "Gap", "Expected Customers", "Actual Customer HHs", 
                                                            "Customer HH% penetration", "%Core HHs", "%Develop HHs"};
        private string[] m_fieldValues = new string[] { "Gap", "Expected", "ActCustHHs", 
                                                            "CustHHs", "CoreHHs", "DevHHs"};
        /// <summary>
        /// When false, the threshold and customer panels are hidden, and geography layer checks use
        /// the base from gpBasesCtrl instead of the first segmentation base.
        /// </summary>
        private bool m_bUsedThresholds = true;
        
        /// <summary>
        /// The last deserialized base profile; it stays null until a base profile is chosen, yet
        /// the target handler still passes it to the bases check.
        /// </summary>
        private dalraRa.Common.ProfileDataClass m_profBase = null;

        private dalraRa.Common.ProfileDataClass m_profTarget = null;
        /// <summary>
        /// Holds warnings only; OnDeactivate looks at errors on EP alone, so a warning here does
        /// not block leaving the page.
        /// </summary>
        private ErrorProvider warningEP;
        private System.Windows.Forms.Panel panelMarketAnalysis;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbThematicFields;
        private System.Windows.Forms.CheckBox chkCreateThematic;
        private System.Windows.Forms.CheckBox cbAllFeatures;
        private System.Windows.Forms.Label label11;
        private LayersComboboxCtrl cbGL;
        private System.Windows.Forms.CheckBox cbUseSelected;
        private LayersComboboxCtrl cbCustomers;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.ErrorProvider EP;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The last selected profile names let the handlers skip deserializing again when the
        /// selection event fires but the name has not changed.
        /// </summary>
        private string m_strBaseProfile = "";
        private string m_strTargProfile = "";
		

		/// <summary>
		/// With useThresholds false, the market analysis panel moves up into the place of the
		/// hidden threshold panel, and the customers panel and the use-all box are hidden.
		/// </summary>
		public MarketAreaAnalysisControl(bool useThresholds, bool checkVolumeInfo)
		{
            Utilities.InitUICulture();
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            m_bCheckVolumeInfo = checkVolumeInfo;
            m_bUsedThresholds = useThresholds;
            if (!m_bUsedThresholds)
            {
                panelThreshold.Visible = false;
                panelMarketAnalysis.Top = panelThreshold.Top;

                panelCustomers.Visible = false;
                panelBases.BringToFront();
                cbAllFeatures.Visible = false;
            }
            UpdateThematicFields();

            cmbBaseProfile.SelectedIndexChanged += new EventHandler(BaseProfile_SelectedIndexChanged);
            cmbTargetProfile.SelectedIndexChanged += new EventHandler(TargetProfile_SelectedIndexChanged);

            // A composite format with one placeholder; cbGL_OnSelectedDatasetChanged later
            // replaces the postal-code text set next with this format filled with the geography
            // layer name.
            m_strCBAllUseName = RMW.GetStr("IDS_MARKETAREAANALYSISCONTROL_USE_ALL_NAME", this);
            cbAllFeatures.Text = string.Format(RMW.GetStr("IDS_USE_ALL_ZIP_CODES", this),
                DatasetUtilities.ReadSegmentationUIValue("IDS_POSTAL_CODE_TITLE"));
		}

        /// <summary>
        /// Defaults to using thresholds without volumetric checks.
        /// </summary>
        public MarketAreaAnalysisControl() : this(true, false)
		{
		}

        /// <summary>
        /// Rebuilds the lookup at once, but the combo items are refilled only in OnLoad, so call
        /// this before OnLoad for the new names to appear.
        /// </summary>
        public void SetThematicFields(string[] fieldKeys, string[] fieldValues)
        {
            m_fieldKeys = fieldKeys;
            m_fieldValues = fieldValues;
            UpdateThematicFields();
        }

		#region ISegmentComponent implementation

        public override bool OnLoad()
        {
            bool bRes = base.OnLoad();

            // DatasetType is left as Auto by the designer until this block sets LayerOnly, so the
            // combo setup runs on the first OnLoad only.
            if (this.cbCustomers.DatasetType == DatasetTypes.Auto)
            {
                cbCustomers.Application = m_application;
                cbCustomers.DatasetType = DatasetTypes.LayerOnly;
                cbCustomers.ShowNoneValue = true;
                cbCustomers.ExpandGroupLayers = true;
                cbCustomers.Filter = 9;
            }

            if (this.cbGL.DatasetType == DatasetTypes.Auto)
            {
                cbGL.Application = m_application;
                cbGL.DatasetType = DatasetTypes.LayerOnly;
                cbGL.ExpandGroupLayers = true;
                cbGL.Filter = 12;
            }

            object oProf = null;
            string strCustLayerProfilePath = "";
            // A null property means nothing was stored, and the empty path then selects nothing.
            oProf = GetProperty("SSCustLayer", "CustomersLayerFile");
            if (oProf != null)
                strCustLayerProfilePath = (string)oProf;

            string strGLLayerPath = "";
            oProf = GetProperty("SSGeographyLevelLayer", "GLLayerFile");
            if (oProf != null)
                strGLLayerPath = (string)oProf;

            this.cbCustomers.SelectedName = strCustLayerProfilePath;
            this.cbGL.SelectedName = strGLLayerPath;

            // If the stored layer can no longer be selected, the combo name differs from the
            // stored one and the user is told; an empty stored name is not reported.
            if (this.cbCustomers.SelectedName != strCustLayerProfilePath && strCustLayerProfilePath != "")
            {
                string strErr = RMW.GetStr("IDS_ERR_RESTORE_CUST_LAYER", this);
                strErr = strErr.Replace("@CUST_LYR@", strCustLayerProfilePath);

                Utilities.ShowMessage(this.Handle, strErr, MessageBoxIcon.None);
            }

            if (this.cbGL.SelectedName != strGLLayerPath && strGLLayerPath != "")
            {
                string strErr = RMW.GetStr("IDS_ERR_RESTORE_GEO_LEVEL_LAYER", this);
                strErr = strErr.Replace("@GEO_LEVEL_LYR@", strGLLayerPath);

                Utilities.ShowMessage(this.Handle, strErr, MessageBoxIcon.None);
            }

            oProf = GetProperty("SSCustUseSelected", "CustomersLayerUseSelected");
            if (oProf != null)
                cbUseSelected.Checked = (bool)oProf;

            oProf = GetProperty("SSAllZIPs", "UseAllZIPs");
            if (oProf != null)
                cbAllFeatures.Checked = (bool)oProf;

            oProf = GetProperty("SSCreateThematicMap");
            if (oProf != null)
                chkCreateThematic.Checked = (bool)oProf;
            
            // Repopulated on each load from m_fieldKeys, and the selection is restored from the
            // stored index or falls back to the first entry.
            cbThematicFields.BeginUpdate();
            cbThematicFields.Items.Clear();
            cbThematicFields.Items.AddRange(m_fieldKeys);
            cbThematicFields.EndUpdate();

            cbThematicFields.Enabled = chkCreateThematic.Checked;
            
            oProf = GetProperty("SSThematicFieldIndex");
            cbThematicFields.SelectedIndex = (oProf != null) ? (int)oProf : 0;            
            
            // Runs after the stored check state is restored, so the box is cleared again if the
            // restored customer layer has no selected features.
            UpDateCheckBoxUseSelected();

            // The handlers are called directly so that EP errors and the use-all text match the
            // restored layers.
            cbCustomers_OnSelectedDatasetChanged(this.cbCustomers, new EventArgs());
            cbGL_OnSelectedDatasetChanged(this.cbGL, new EventArgs());

            return bRes;
        }
    
        /// <summary>
        /// Returns false if the base fails, if either layer combo carries an EP error, or if a
        /// COMException is raised while storing values. Parameters are what OnLoad reads back;
        /// results carry the live datasets and the thematic field name, looked up from the selected
        /// display name, such as "%Core HHs" to "CoreHHs".
        /// </summary>
        public override bool OnDeactivate()
        {
            bool bRes = base.OnDeactivate();

            if (this.EP.GetError(this.cbCustomers) != "" ||
               this.EP.GetError(this.cbGL) != "")
                    bRes = false;

            // The layer names are stored outside the try, so they are kept even when a later call
            // throws.
            SetParameter("SSCustLayer", "CustomersLayerFile", this.cbCustomers.SelectedName);
            SetParameter("SSGeographyLevelLayer", "GLLayerFile", this.cbGL.SelectedName);

            try
            {
                SetParameter("SSCustUseSelected", "CustomersLayerUseSelected", cbUseSelected.Checked);
                SetParameter("SSAllZIPs", "UseAllZIPs", cbAllFeatures.Checked);
                SetParameter("SSCreateThematicMap", chkCreateThematic.Checked);
                SetParameter("SSThematicField", m_thematicFields[cbThematicFields.SelectedItem].ToString());
                SetParameter("SSThematicFieldIndex", cbThematicFields.SelectedIndex);

                SetResult("SSCustLayer", this.cbCustomers.SelectedDataset);
                SetResult("SSGeographyLevelLayer", this.cbGL.SelectedDataset);                
                SetResult("SSCustUseSelected", cbUseSelected.Checked);
                SetResult("SSAllZIPs", cbAllFeatures.Checked);
                SetResult("SSCreateThematicMap", chkCreateThematic.Checked);
                SetResult("SSThematicField", m_thematicFields[cbThematicFields.SelectedItem].ToString());
                SetResult("SSThematicFieldIndex", cbThematicFields.SelectedIndex);
                SetResult("SSProfilesBase", gpBasesCtrl.SelectedProfileBase);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                bRes = false;
            }

            return bRes;
        }

        #endregion
        

        /// <summary>
        /// An empty or none selection returns early without touching EP, so an error set for an
        /// earlier layer stays in place.
        /// </summary>
        private void cbCustomers_OnSelectedDatasetChanged(object sender, EventArgs e)
        {
            string strLayerName = this.cbCustomers.SelectedName;
            if ((String.IsNullOrEmpty(strLayerName)) ||
                (strLayerName == WizardUtilities.NoneStringLowercased)) return;
           
            UpDateCheckBoxUseSelected();

            //Check customer layer
            IFeatureClass custFC = ((IFeatureLayer)(this.cbCustomers.SelectedDataset)).FeatureClass;                                    
            string strErr = GPMarketAnalysisReportBase.CheckCustsLayerAndGetErrMessage(custFC);
            
            if (strErr != "")
                EP.SetError(this.cbCustomers, strErr);
            else                
                EP.SetError(this.cbCustomers, "");                        
        }

        /// <summary>
        /// With no geography layer selected, an error is set and the use-all text keeps its
        /// previous wording.
        /// </summary>
        private void cbGL_OnSelectedDatasetChanged(object sender, EventArgs e)
        {
            if ((this.cbGL.SelectedName == "") || (this.cbGL.SelectedName == null))
            {
                EP.SetError(this.cbGL, RMW.GetStr("IDS_ERR_SPECIFY_GEO_LEVEL_LYR", this));
                return;
            }

            IFeatureClass GLFC = ((IFeatureLayer)(this.cbGL.SelectedDataset)).FeatureClass;
            string strErr = OnCheckGLFeatureClass(GLFC);

            if (strErr != "")
                EP.SetError(this.cbGL, strErr);
            else
                EP.SetError(this.cbGL, "");

            //Update Use All text (Using the GL name as part of the Use all text
            string strGLName = this.cbGL.SelectedName;
            if ((strGLName == null) || (strGLName.Length == 0))
                strGLName = "...";
            this.cbAllFeatures.Text = string.Format(this.m_strCBAllUseName, strGLName);
        }
        
        /// <summary>
        /// Marks a candidate valid only if it is a feature layer whose feature class passes
        /// OnCheckGLFeatureClass, so unsuitable layers can be rejected before they are chosen.
        /// </summary>
        private void cbGL_ValidateDataset(object sender, LayersComboboxCtrl.ValidateDatasetEventArgs e)
        {            
            bool bIsValid = false;
            IDataset d = e.Dataset;

            if (d != null)
            {
                IFeatureLayer featLayer = d as IFeatureLayer;
                if (featLayer != null)
                {                  
                    string strErr = OnCheckGLFeatureClass(featLayer.FeatureClass);
                    if (strErr == null || strErr.Length == 0)
                    {
                        ILayer layer = featLayer as ILayer;
                        if (layer != null)
                            bIsValid = true;
                    }
                }
            }

            e.IsValidDataset = bIsValid;
        }

        /// <summary>
        /// The field list is usable only while a thematic map is requested.
        /// </summary>
        private void chkCreateThematic_CheckedChanged(object sender, EventArgs e)
        {
            this.cbThematicFields.Enabled = chkCreateThematic.Checked;
        }

        //Extended Demographic Profiles checking
        private void BaseProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Work runs only when the name actually changes, but FireSelectedTGOrProfileChanged is
            // raised on every index change.
            var strProf = cmbBaseProfile.SelectedItem as string;
            bool bProfileChanged = (m_strBaseProfile != strProf);
            m_strBaseProfile = strProf;
            if (bProfileChanged)
            {
                var path = SSUtilitiesDesktop.GetProfileFullPath(m_strBaseProfile);
                m_profBase = ProfileDataClass.DeserializeFromFile(path);

                var metadata = SegProfileMetadataClass.Deserialize(System.IO.Path.GetDirectoryName(path));
                // The bases mismatch message appears, and the profile's base is pushed into
                // gpBasesCtrl, only while the control is visible; the tag check below runs either
                // way.
                if (Visible)
                {
                    SSUtilitiesDesktop.CheckProfilesBasesAndShowWarningMsg(m_profBase, m_profTarget, this);
                    if (m_profBase.Base != null)
                        gpBasesCtrl.SelectedProfileBase = m_profBase.Base;
                }                
                m_segmSystemTagCheckerOfBaseProfile.Check(metadata);                
                
                // The volumetric warning is refreshed only when the base profile changes, unlike
                // the target handler.
                if (m_bCheckVolumeInfo)
                {                                        
                    //Print warning message
                    var ctrl = sender as Control;
                    if (!m_profBase.HasVolumetricData)
                        DisplayVolumetricInfoWarning(ctrl);                        
                    else
                        warningEP.SetError(ctrl, "");
                }
            }
            FireSelectedTGOrProfileChanged();
        }

        //Extended Demographic Profiles checking
        private void TargetProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Mirrors the base handler, but the target's base is not pushed into gpBasesCtrl.
            var strProf = cmbTargetProfile.SelectedItem as string;
            bool bProfileChanged = (m_strTargProfile != strProf);
            m_strTargProfile = strProf;
            if (bProfileChanged)
            {
                var path = SSUtilitiesDesktop.GetProfileFullPath(m_strTargProfile);
                m_profTarget = ProfileDataClass.DeserializeFromFile(path);

                var metadata = SegProfileMetadataClass.Deserialize(System.IO.Path.GetDirectoryName(path));                
                if (Visible)
                    SSUtilitiesDesktop.CheckProfilesBasesAndShowWarningMsg(m_profBase, m_profTarget, this);
                m_segmSystemTagCheckerOfProfile.Check(metadata);
            }

            // This check sits outside the change test, so it runs on every selection event, even
            // when the same profile is chosen again.
            if (m_bCheckVolumeInfo)
            {
                //Print warning message
                var ctrl = sender as Control;
                if (!m_profTarget.HasVolumetricData)
                    DisplayVolumetricInfoWarning(ctrl);
                else
                    warningEP.SetError(ctrl, "");
            }
            FireSelectedTGOrProfileChanged();
        }

        /// <summary>
        /// The geography layer is checked again because, without thresholds, OnCheckGLFeatureClass
        /// validates against gpBasesCtrl.SelectedProfileBase.
        /// </summary>
        private void gpBasesCtrl_ProfileBaseChanged(object sender, GPProfileBasesCtrl.ProfileBaseChangedEventArgs args)
        {
            cbGL_OnSelectedDatasetChanged(this, new EventArgs());
        }

        /// <summary>
        /// Attaches the localized warning to the given combo; the matching handler clears it once a
        /// profile with volumetric data is chosen.
        /// </summary>
        private void DisplayVolumetricInfoWarning(Control o)
        {
            string strErr = RMW.GetStr("IDS_NO_VOLUMETRIC_INFORMATION", this);
            warningEP.SetError(o, strErr);
        }


        /// <summary>
        /// The use-selected option is enabled only when the customer layer, cast to
        /// IFeatureSelection, has a selection set with at least one feature. Unchecking it when
        /// disabled keeps a stale true from being saved by OnDeactivate.
        /// </summary>
        private void UpDateCheckBoxUseSelected()
        {
            if (cbCustomers.SelectedDataset != null)
            {
                object oCustFC = cbCustomers.SelectedDataset;
                bool bSel = ((IFeatureSelection)oCustFC).SelectionSet != null && ((IFeatureSelection)oCustFC).SelectionSet.Count > 0;
                cbUseSelected.Enabled = bSel;
            }
            else
            {
                cbUseSelected.Enabled = false;
            }

            if (!cbUseSelected.Enabled)
                cbUseSelected.Checked = false;
        }

        private System.Collections.Hashtable m_thematicFields = new Hashtable();
        /// <summary>
        /// Pairs keys and values by index up to the shorter array: 6 keys and 5 values give 5
        /// entries, and a null array gives none. Hashtable.Add throws ArgumentException on a
        /// repeated key, so display names must be unique.
        /// </summary>
        private void UpdateThematicFields()
        {
            m_thematicFields.Clear();
            int nCount = 0;
            if (m_fieldValues == null || m_fieldKeys == null) 
                nCount = 0;
            else if (m_fieldKeys.Length > m_fieldValues.Length)
                nCount = m_fieldValues.Length;
            else
                nCount = m_fieldKeys.Length;
            for (int nCtr = 0; nCtr < nCount; nCtr++)
                m_thematicFields.Add(m_fieldKeys[nCtr], m_fieldValues[nCtr]);
        }

        #region private functions

        /// <summary>
        /// Until the constructor loads the resource format, this placeholder alone makes the
        /// use-all text show just the layer name.
        /// </summary>
        private string m_strCBAllUseName = "{0}";

        /// <summary>
        /// Returns an empty string when the layer is acceptable, which callers test with a
        /// comparison to "". A feature class that fails the IsFeatureClassBDS test is rejected
        /// first; otherwise the check uses the first segmentation base, or the user's profile base
        /// when thresholds are off.
        /// </summary>
        private string OnCheckGLFeatureClass(IFeatureClass fc)
        { 
            if (!Utilities.IsFeatureClassBDS(fc))
                return RMW.GetStr("IDS_GEOGRAPHY_LAYER_HAS_TO", typeof(GPCustDemoProfile));

            string strBaseName = ReportingRuntime.SegmentationBasesFieldsProvider.Bases[0];
            if (!m_bUsedThresholds)
                strBaseName = gpBasesCtrl.SelectedProfileBase;
            string strErr = GPMarketAnalysisReportBase.CheckGLAndGetErrMessage(fc, strBaseName);
            
            return strErr;
        }

        #endregion private functions

        #region Component Designer generated code

        /// <summary>
        /// EP and warningEP share the components container and never blink. The new market analysis
        /// panel is moved to child index 0 after the inherited threshold and profile panels, and
        /// gpBasesCtrl starts with "Total Adult Population" selected.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MarketAreaAnalysisControl));
            this.EP = new System.Windows.Forms.ErrorProvider(this.components);
            this.cbGL = new LayersComboboxCtrl();
            this.cbCustomers = new LayersComboboxCtrl();
            this.panelMarketAnalysis = new System.Windows.Forms.Panel();
            this.panelCustomers = new System.Windows.Forms.Panel();
            this.label21 = new System.Windows.Forms.Label();
            this.cbUseSelected = new System.Windows.Forms.CheckBox();
            this.cbThematicFields = new System.Windows.Forms.ComboBox();
            this.chkCreateThematic = new System.Windows.Forms.CheckBox();
            this.panelBases = new System.Windows.Forms.Panel();
            this.gpBasesCtrl = new GPProfileBasesCtrl();
            this.lblBases = new System.Windows.Forms.Label();
            this.cbAllFeatures = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.warningEP = new System.Windows.Forms.ErrorProvider(this.components);
            this.panelProfiles.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EP)).BeginInit();
            this.panelMarketAnalysis.SuspendLayout();
            this.panelCustomers.SuspendLayout();
            this.panelBases.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.warningEP)).BeginInit();
            this.SuspendLayout();
            // 
            // cmbTargetProfile
            // 
            resources.ApplyResources(this.cmbTargetProfile, "cmbTargetProfile");
            // 
            // cmbBaseProfile
            // 
            resources.ApplyResources(this.cmbBaseProfile, "cmbBaseProfile");
            // 
            // EP
            // 
            this.EP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.EP.ContainerControl = this;
            resources.ApplyResources(this.EP, "EP");
            // 
            // cbGL
            // 
            this.cbGL.BDSOnTop = false;
            this.cbGL.CanOpenFromFile = false;
            this.cbGL.DatasetType = DatasetTypes.Auto;
            this.cbGL.ExclusionItems = null;
            this.cbGL.ExpandGroupLayers = true;
            this.cbGL.FileType = 0;
            this.cbGL.Filter = 0;
            this.cbGL.HelpID = 0;
            this.EP.SetIconAlignment(this.cbGL, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cbGL.IconAlignment"))));
            this.cbGL.LayerComboName = null;
            resources.ApplyResources(this.cbGL, "cbGL");
            ((Control)this.cbGL).Name = "cbGL";
            this.cbGL.NoneItemText = null;
            this.cbGL.SelectedIndex = -1;
            this.cbGL.SelectedPath = null;
            this.cbGL.ShowNoneValue = false;
            this.cbGL.OnSelectedDatasetChanged += new LayersComboboxCtrl.SelectedDatasetChanged(this.cbGL_OnSelectedDatasetChanged);
            this.cbGL.ValidateDataset += new LayersComboboxCtrl.ValidateDatasetEventHandler(this.cbGL_ValidateDataset);
            // 
            // cbCustomers
            // 
            this.cbCustomers.BDSOnTop = false;
            this.cbCustomers.CanOpenFromFile = true;
            this.cbCustomers.DatasetType = DatasetTypes.Auto;
            this.cbCustomers.ExclusionItems = null;
            this.cbCustomers.ExpandGroupLayers = true;
            this.cbCustomers.FileType = 0;
            this.cbCustomers.Filter = 0;
            this.cbCustomers.HelpID = 0;
            this.EP.SetIconAlignment(this.cbCustomers, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cbCustomers.IconAlignment"))));
            this.cbCustomers.LayerComboName = null;
            resources.ApplyResources(this.cbCustomers, "cbCustomers");
            ((Control)this.cbCustomers).Name = "cbCustomers";
            this.cbCustomers.NoneItemText = null;
            this.cbCustomers.SelectedIndex = -1;
            this.cbCustomers.SelectedPath = null;
            this.cbCustomers.ShowNoneValue = false;
            this.cbCustomers.OnSelectedDatasetChanged += new LayersComboboxCtrl.SelectedDatasetChanged(this.cbCustomers_OnSelectedDatasetChanged);
            // 
            // panelMarketAnalysis
            // 
            this.panelMarketAnalysis.Controls.Add(this.panelCustomers);
            this.panelMarketAnalysis.Controls.Add(this.cbThematicFields);
            this.panelMarketAnalysis.Controls.Add(this.chkCreateThematic);
            this.panelMarketAnalysis.Controls.Add(this.panelBases);
            this.panelMarketAnalysis.Controls.Add(this.cbAllFeatures);
            this.panelMarketAnalysis.Controls.Add(this.label11);
            this.panelMarketAnalysis.Controls.Add(this.cbGL);
            resources.ApplyResources(this.panelMarketAnalysis, "panelMarketAnalysis");
            this.panelMarketAnalysis.Name = "panelMarketAnalysis";
            // 
            // panelCustomers
            // 
            this.panelCustomers.Controls.Add(this.label21);
            this.panelCustomers.Controls.Add(this.cbUseSelected);
            this.panelCustomers.Controls.Add(this.cbCustomers);
            resources.ApplyResources(this.panelCustomers, "panelCustomers");
            this.panelCustomers.Name = "panelCustomers";
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // cbUseSelected
            // 
            resources.ApplyResources(this.cbUseSelected, "cbUseSelected");
            this.cbUseSelected.Name = "cbUseSelected";
            // 
            // cbThematicFields
            // 
            this.cbThematicFields.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbThematicFields.FormattingEnabled = true;
            resources.ApplyResources(this.cbThematicFields, "cbThematicFields");
            this.cbThematicFields.Name = "cbThematicFields";
            // 
            // chkCreateThematic
            // 
            resources.ApplyResources(this.chkCreateThematic, "chkCreateThematic");
            this.chkCreateThematic.Name = "chkCreateThematic";
            this.chkCreateThematic.UseVisualStyleBackColor = true;
            this.chkCreateThematic.CheckedChanged += new System.EventHandler(this.chkCreateThematic_CheckedChanged);
            // 
            // panelBases
            // 
            this.panelBases.Controls.Add(this.gpBasesCtrl);
            this.panelBases.Controls.Add(this.lblBases);
            resources.ApplyResources(this.panelBases, "panelBases");
            this.panelBases.Name = "panelBases";
            // 
            // gpBasesCtrl
            // 
            resources.ApplyResources(this.gpBasesCtrl, "gpBasesCtrl");
            ((Control)this.gpBasesCtrl).Name = "gpBasesCtrl";
            this.gpBasesCtrl.SelectedProfileBase = "Total Adult Population";
            this.gpBasesCtrl.ProfileBaseChanged += new GPProfileBasesCtrl.ProfileBaseChangedEventHandler(this.gpBasesCtrl_ProfileBaseChanged);
            // 
            // lblBases
            // 
            resources.ApplyResources(this.lblBases, "lblBases");
            this.lblBases.Name = "lblBases";
            // 
            // cbAllFeatures
            // 
            resources.ApplyResources(this.cbAllFeatures, "cbAllFeatures");
            this.cbAllFeatures.Name = "cbAllFeatures";
            this.cbAllFeatures.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // warningEP
            // 
            this.warningEP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.warningEP.ContainerControl = this;
            resources.ApplyResources(this.warningEP, "warningEP");
            // 
            // MarketAreaAnalysisControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMarketAnalysis);
            this.Name = "MarketAreaAnalysisControl";
            this.Controls.SetChildIndex(this.panelThreshold, 0);
            this.Controls.SetChildIndex(this.panelProfiles, 0);
            this.Controls.SetChildIndex(this.panelMarketAnalysis, 0);
            this.panelProfiles.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.EP)).EndInit();
            this.panelMarketAnalysis.ResumeLayout(false);
            this.panelMarketAnalysis.PerformLayout();
            this.panelCustomers.ResumeLayout(false);
            this.panelBases.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.warningEP)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
