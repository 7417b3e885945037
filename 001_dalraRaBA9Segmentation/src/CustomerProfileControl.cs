/*
 * A wizard page that lets the user pick a point customers layer and whether to use only its
 * selected features. When advanced parameters are checked, it also takes a base profile, a target
 * profile and a polygon geography layer. OnLoad reads the saved properties and fills the controls.
 * Changes to the layer pickers, the profile boxes and the advanced checkbox run UpdateControls,
 * which re-validates, reloads changed profiles, shows errors and sets m_disableNext. OnDeactivate
 * validates again and, unless blocked, saves parameters and results. Two tag checkers, one per
 * profile box, can also stop the user leaving the page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

using dalraRa.Common;
using dalraRa.Controls;
using dalraRa.Controls.Controls;
using dalraRa.GpFunctions;
using dalraRa.GpFunctions.GPAnalysis;
using dalraRa.ReportingRuntime;

namespace dalraRa.BA9Segmentation
{
    [Guid("0A37900E-932C-466d-9AA9-925065276F9F")]
    [ClassInterface(ClassInterfaceType.None)]

    /// <summary>
    /// Page for selecting the customers layer and, optionally, the segmentation profiles and the geography level layer.
    /// </summary>
    public class CustomerProfileControl : CustomizationControlBase
    {
        /// <summary>
        /// The saved state of the advanced checkbox; it is only read in OnLoad to decide whether
        /// the saved profiles and geography layer are restored.
        /// </summary>
        private bool m_showAdvancedParams = false;
        private bool m_useSelectedCustomers = false;
        private string m_custLayerName;
        /// <summary>
        /// The profile names as shown in the comboboxes; they stay empty when advanced parameters
        /// are off.
        /// </summary>
        private string m_bProfile = "";
        private string m_tProfile = "";
        /// <summary>
        /// The full path of the last deserialized base profile, kept in step with m_baseProfile so
        /// UpdateControls reloads the file only when the comparison reports a change.
        /// </summary>
        private string m_strBaseProfileFullName;
        private string m_strTargetProfileFullName;
        private ProfileDataClass m_baseProfile = null;
        /// <summary>
        /// The Base of the loaded target profile is passed to the geography layer check.
        /// </summary>
        private ProfileDataClass m_targetProfile = null;
        private string m_glLayerName;
        /// <summary>
        /// Set by UpdateControls when any check fails; OnDeactivate then returns false before
        /// saving anything.
        /// </summary>
        private bool m_disableNext = false;

        private ProfileSegmSystemTagChecker m_segmSystemTagCheckerOfTargetProfile;
        private ProfileSegmSystemTagChecker m_segmSystemTagCheckerOfBaseProfile;

        private IContainer components;
        private CheckBox chkUseSelectedFeaturesOnly;
        private LayersComboboxCtrl cbCustomers;
        private Label label2;
        private ErrorProvider EP;
        private Panel panel1;
        private GroupBox groupBox1;
        private ComboBox cmbTargetProfile;
        private LayersComboboxCtrl cbGL;
        private ComboBox cmbBaseProfile;
        private Label label1;
        private Label label3;
        private Label label4;
        private CheckBox chkSetAdvancedParameters;
        
        public CustomerProfileControl()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // The checkers are built after InitializeComponent because they need the combobox and
            // ErrorProvider instances it creates.
            m_segmSystemTagCheckerOfTargetProfile = new ProfileSegmSystemTagChecker(cmbTargetProfile, this, EP);
            m_segmSystemTagCheckerOfBaseProfile = new ProfileSegmSystemTagChecker(cmbBaseProfile, this, EP);
        }

        public override bool OnLoad()
        {
            bool ret = base.OnLoad();
            // Any failure while reading or casting the saved properties is swallowed, so the
            // fields keep their current values and the defaults below apply.
            try
            {
                m_custLayerName = (string)GetProperty(Strings.GP_SSCSP_CUSTOMERS_LAYER, Strings.PP_CUSTOMERS_LAYER_FILE);
                m_useSelectedCustomers = (bool)GetProperty(Strings.GP_SSCSP_CUST_USE_SELECTED, Strings.PP_CUSTOMERS_LAYER_USE_SELECTED);
                m_showAdvancedParams = (bool)GetProperty(Strings.SET_ADVANCED_PARAMETERS);

                // With advanced parameters off, saved profiles are ignored and the profile boxes
                // fall back to their first item.
                if (m_showAdvancedParams)
                {
                    m_tProfile = (string)GetProperty(Strings.GP_SSCSP_TARGET_PROFILE, Strings.PP_TARGET_PROFILE);
                    m_bProfile = (string)GetProperty(Strings.GP_SSCSP_BASE_PROFILE, Strings.PP_BASE_PROFILE);
                    m_glLayerName = (string)GetProperty(Strings.GP_SSGEOGRAPHYLEVEL_LAYER, Strings.PP_GL_LAYER_FILE);
                }
                else
                {
                    m_tProfile = "";
                    m_bProfile = "";
                    m_glLayerName = "";
                }

            }
            catch { }

            cbCustomers.Application = m_application;
            cbCustomers.DatasetType = DatasetTypes.FeatureClass;
            cbCustomers.ExpandGroupLayers = true;
            // Only point feature classes are offered for customers, with group layers expanded.
            cbCustomers.Filter = DatasetCBFilter.FCTypePoint;
            if (!string.IsNullOrEmpty(m_custLayerName))
            {
                cbCustomers.SelectedName = m_custLayerName;
            }
            else
            {
                ControlUtilities.SelectFirstLayer(cbCustomers, m_application, Common.MetadataValues.LayerTypes.Displacement);
            }

            chkUseSelectedFeaturesOnly.Checked = m_useSelectedCustomers;

            chkSetAdvancedParameters.Checked = m_showAdvancedParams;

            // Fill two comboboxes with segmentation profiles.
            string[] segmentationProfiles = SSUtilitiesDesktop.GetSegmentationProfilesNames();

            cmbBaseProfile.Items.Clear();
            cmbBaseProfile.Items.AddRange(segmentationProfiles);

            cmbTargetProfile.Items.Clear();
            cmbTargetProfile.Items.AddRange(segmentationProfiles);

            // Setting SelectedItem to a name that is not in the list leaves SelectedIndex at -1.
            // For example, a saved "" gives -1, and the fallback below picks item 0. Each change
            // raises SelectedIndexChanged, which runs UpdateControls and the tag check.
            cmbBaseProfile.SelectedItem = m_bProfile;
            cmbTargetProfile.SelectedItem = m_tProfile;

            if (cmbBaseProfile.SelectedIndex == -1 && cmbBaseProfile.Items.Count > 0)
            {
                cmbBaseProfile.SelectedIndex = 0;
            }

            if (cmbTargetProfile.SelectedIndex == -1 && cmbTargetProfile.Items.Count > 0)
            {
                cmbTargetProfile.SelectedIndex = 0;
            }

            // Set up GL combobox.
            cbGL.Application = m_application;
            cbGL.DatasetType = DatasetTypes.FeatureClass;
            cbGL.ExpandGroupLayers = true;
            // The geography layer must be a polygon feature class.
            cbGL.Filter = DatasetCBFilter.FCTypePoly;
            // An empty saved name leaves the geography picker without a selection, which
            // UpdateControls reports as an invalid dataset when advanced is on.
            if (m_glLayerName != string.Empty)
            {
                cbGL.SelectedName = m_glLayerName;
            }

            UpdateControls();
            return ret;
        }


        public override bool OnDeactivate()
        {
            bool ret = base.OnDeactivate();

            // Validation is rerun so m_disableNext reflects the controls as they are now.
            UpdateControls();

            if (m_disableNext)
                return false;

            m_useSelectedCustomers = chkUseSelectedFeaturesOnly.Checked;
            // Parameters keep layer names for the next OnLoad, while results pass the dataset
            // objects on.
            SetParameter(Strings.GP_SSCSP_CUST_USE_SELECTED, Strings.PP_CUSTOMERS_LAYER_USE_SELECTED, m_useSelectedCustomers); ;
            SetParameter(Strings.GP_SSCSP_CUSTOMERS_LAYER, Strings.PP_CUSTOMERS_LAYER_FILE, cbCustomers.SelectedName);

            SetResult(Strings.GP_SSCSP_CUSTOMERS_LAYER, cbCustomers.SelectedDataset);
            SetResult(Strings.GP_SSCSP_CUST_USE_SELECTED, m_useSelectedCustomers);

            SetParameter(Strings.SET_ADVANCED_PARAMETERS, chkSetAdvancedParameters.Checked);

            // With advanced off, both the stored parameters and the results are cleared so a later
            // load and later consumers see no profiles or geography layer.
            if (!chkSetAdvancedParameters.Checked)
            {
                SetParameter(Strings.GP_SSCSP_TARGET_PROFILE, Strings.PP_TARGET_PROFILE, "");
                SetParameter(Strings.GP_SSCSP_BASE_PROFILE, Strings.PP_BASE_PROFILE, "");
                SetParameter(Strings.GP_SSGEOGRAPHYLEVEL_LAYER, Strings.PP_GL_LAYER_FILE, "");

                SetResult(Strings.GP_SSCSP_TARGET_PROFILE, "");
                SetResult(Strings.GP_SSCSP_BASE_PROFILE, "");
                SetResult(Strings.GP_SSGEOGRAPHYLEVEL_LAYER, null);
            }
            else
            {
                // A profile box with no selection is saved as an empty string.
                if (cmbTargetProfile.SelectedItem != null)
                {
                    m_tProfile = cmbTargetProfile.SelectedItem.ToString();
                }
                else
                {
                    m_tProfile = "";
                }

                if (cmbBaseProfile.SelectedItem != null)
                {
                    m_bProfile = cmbBaseProfile.SelectedItem.ToString();
                }
                else
                {
                    m_bProfile = "";
                }

                SetParameter(Strings.GP_SSCSP_TARGET_PROFILE, Strings.PP_TARGET_PROFILE, m_tProfile);
                SetParameter(Strings.GP_SSCSP_BASE_PROFILE, Strings.PP_BASE_PROFILE, m_bProfile);
                SetParameter(Strings.GP_SSGEOGRAPHYLEVEL_LAYER, Strings.PP_GL_LAYER_FILE, cbGL.SelectedName);

                SetResult(Strings.GP_SSCSP_TARGET_PROFILE, m_tProfile);
                SetResult(Strings.GP_SSCSP_BASE_PROFILE, m_bProfile);
                SetResult(Strings.GP_SSGEOGRAPHYLEVEL_LAYER, cbGL.SelectedDataset);
            }
            // A failed tag check blocks leaving the page, even though the parameters above were
            // already written.
            if (!m_segmSystemTagCheckerOfTargetProfile.IsOK() || !m_segmSystemTagCheckerOfBaseProfile.IsOK())
            {
                ret = false;
            }

            return ret;
        }

        private void chkSetAdvancedParameters_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void UpdateControls()
        {
            // The flag is cleared first, and every failing check below sets it again.
            m_disableNext = false;
            panel1.Visible = chkSetAdvancedParameters.Checked;

            // Enable/disable "Use selected customers Only" checkbox.
            IFeatureSelection fs;
            if (cbCustomers.SelectedDataset != null)
            {
                // The checkbox is enabled only when the layer has a non-empty selection; when it
                // is disabled, its Checked state is forced to false.
                fs = cbCustomers.SelectedDataset as IFeatureSelection;
                chkUseSelectedFeaturesOnly.Enabled = (fs.SelectionSet != null) && (fs.SelectionSet.Count > 0);
                chkUseSelectedFeaturesOnly.Checked = chkUseSelectedFeaturesOnly.Enabled && chkUseSelectedFeaturesOnly.Checked;
            }
            else
            {
                chkUseSelectedFeaturesOnly.Checked = false;
                chkUseSelectedFeaturesOnly.Enabled = false;
            }

            // Validate comboboxes.
            string sTProfile = "";
            string sBProfile = "";
            string sGL = "";

            // Profiles are only checked while the advanced panel is shown.
            if (chkSetAdvancedParameters.Checked)
            {
                // Check base profile.
                if (cmbBaseProfile.SelectedIndex == -1)
                {
                    sBProfile = RMW.GetStr("IDS_ERR_SPECIFY_PROFILE", this);
                    m_disableNext = true;
                }

                // Check target profile.
                if (cmbTargetProfile.SelectedIndex == -1)
                {
                    sTProfile = RMW.GetStr("IDS_ERR_SPECIFY_PROFILE", this);
                    m_disableNext = true;
                }

                // If there are no errors so far, check it's loadabililt.
                if ((sTProfile == "") && (sBProfile == ""))
                {
                    // The stored full path is compared with the combobox name, and a mismatch
                    // triggers deserialization from the resolved path.
                    bool bChanged = (m_strBaseProfileFullName != (cmbBaseProfile.SelectedItem as string));
                    bool tChanged = (m_strTargetProfileFullName != (cmbTargetProfile.SelectedItem as string));

                    if (bChanged)
                    {
                        string sBase = cmbBaseProfile.SelectedItem as string;
                        m_strBaseProfileFullName = SSUtilitiesDesktop.GetProfileFullPath(sBase);

                        // Load base profile.
                        m_baseProfile = ProfileDataClass.DeserializeFromFile(m_strBaseProfileFullName);
                    }

                    if (tChanged)
                    {
                        string sTarget = cmbTargetProfile.SelectedItem as string;
                        m_strTargetProfileFullName = SSUtilitiesDesktop.GetProfileFullPath(sTarget);

                        // Load target profile.
                        m_targetProfile = ProfileDataClass.DeserializeFromFile(m_strTargetProfileFullName);
                    }

                    // Check, if profiles are equal.
                    if (cmbBaseProfile.SelectedItem == cmbTargetProfile.SelectedItem)
                    {
                        sBProfile = RMW.GetStr("IDS_ERR_DIFF_PROFILES", this);
                        sTProfile = RMW.GetStr("IDS_ERR_DIFF_PROFILES", this);
                        m_disableNext = true;
                    }
                }
            }

            // This is null when nothing is selected or the dataset is not a feature layer.
            IFeatureLayer gL = cbGL.SelectedDataset as IFeatureLayer;
            string baseNameToError = null;
            
            // If reading Base throws, baseNameToError stays null, and the check below falls back
            // to the first segmentation base.
            try
            {
                if (m_targetProfile != null)
                    baseNameToError = m_targetProfile.Base;
            }
            catch
            { }

            // With advanced on, a selected layer is checked and a missing layer gets an
            // invalid-dataset error; with advanced off, sGL stays "" and any earlier error is
            // cleared.
            if (gL != null && chkSetAdvancedParameters.Checked)
            {
                sGL = CheckGLFeatureClassUsingSegmentationBase(gL.FeatureClass, baseNameToError);
            }
            else if (chkSetAdvancedParameters.Checked)
            {
                sGL = RMW.GetStr("IDS_ERR_INVALID_DS", this);
            }

            if (!string.IsNullOrEmpty(sGL))
            {
                m_disableNext = true;
            }

            // An empty string clears the error icon on that control.
            EP.SetError(cmbTargetProfile, sTProfile);
            EP.SetError(cmbBaseProfile, sBProfile);
            EP.SetError(cbGL, sGL);
        }

        /// <summary>
        /// Returns "" when the feature class passes, otherwise a message. It first rejects classes
        /// that are not BDS, then checks against segBase, or against Bases[0] when segBase is null
        /// or empty. If that is still empty, it returns "" without checking.
        /// </summary>
        public static string CheckGLFeatureClassUsingSegmentationBase(IFeatureClass fc, string segBase)
        {
            if (!Common.Utilities.IsFeatureClassBDS(fc))
            {
            // The message is looked up in the resources of CPSelectCLandGLPage, not of this class.
            return RMW.GetStr("IDS_GEOGRAPHY_LAYER_HAS_TO", typeof(CPSelectCLandGLPage));
                
            }

            if (string.IsNullOrEmpty(segBase))
            {
                segBase = SegmentationBasesFieldsProvider.Bases[0];
            }

            if (!string.IsNullOrEmpty(segBase))
            {
                return GPMarketAnalysisReportBase.CheckGLAndGetErrMessage(fc, segBase);
            }

            return "";
        }
        private void cbCustomers_OnSelectedDatasetChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void cbGL_OnSelectedDatasetChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void cmbTargetProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            // UpdateControls runs first, then the tag checker re-checks the new selection.
            UpdateControls();
            m_segmSystemTagCheckerOfTargetProfile.Check();
        }

        private void cmbBaseProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControls();
            m_segmSystemTagCheckerOfBaseProfile.Check();
        }

        /// <summary>
        /// Only the tag checkers decide the state here; m_disableNext is not consulted.
        /// </summary>
        public override bool ValidateState()
        {
            return m_segmSystemTagCheckerOfBaseProfile.IsOK() && m_segmSystemTagCheckerOfTargetProfile.IsOK();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout, with text and positions taken from resources. The customers
        /// picker may open files but the geography picker may not. DatasetType and Filter set here
        /// are overridden in OnLoad.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CustomerProfileControl));
            chkUseSelectedFeaturesOnly = new CheckBox();
            cbCustomers = new LayersComboboxCtrl();
            label2 = new Label();
            EP = new ErrorProvider(components);
            panel1 = new Panel();
            groupBox1 = new GroupBox();
            cmbTargetProfile = new ComboBox();
            cbGL = new LayersComboboxCtrl();
            cmbBaseProfile = new ComboBox();
            label1 = new Label();
            label3 = new Label();
            label4 = new Label();
            chkSetAdvancedParameters = new CheckBox();
            ((ISupportInitialize)EP).BeginInit();
            panel1.SuspendLayout();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // chkUseSelectedFeaturesOnly
            // 
            resources.ApplyResources(chkUseSelectedFeaturesOnly, "chkUseSelectedFeaturesOnly");
            chkUseSelectedFeaturesOnly.Name = "chkUseSelectedFeaturesOnly";
            // 
            // cbCustomers
            // 
            resources.ApplyResources(cbCustomers, "cbCustomers");
            cbCustomers.BDSOnTop = false;
            cbCustomers.CanOpenFromFile = true;
            cbCustomers.DatasetType = DatasetTypes.Any;
            cbCustomers.ExclusionItems = null;
            cbCustomers.ExpandGroupLayers = true;
            cbCustomers.FileType = 0;
            cbCustomers.Filter = 0;
            cbCustomers.HelpID = 0;
            cbCustomers.LayerComboName = null;
            cbCustomers.Name = "cbCustomers";
            cbCustomers.NoneItemText = null;
            cbCustomers.SelectedIndex = -1;
            cbCustomers.SelectedName = "";
            cbCustomers.SelectedPath = null;
            cbCustomers.ShowNoneValue = false;
            cbCustomers.OnSelectedDatasetChanged += new LayersComboboxCtrl.SelectedDatasetChanged(cbCustomers_OnSelectedDatasetChanged);
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // EP
            // 
            EP.ContainerControl = this;
            // 
            // panel1
            // 
            panel1.Controls.Add(groupBox1);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(cmbTargetProfile);
            groupBox1.Controls.Add(cbGL);
            groupBox1.Controls.Add(cmbBaseProfile);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(label4);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // cmbTargetProfile
            // 
            resources.ApplyResources(cmbTargetProfile, "cmbTargetProfile");
            cmbTargetProfile.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTargetProfile.Name = "cmbTargetProfile";
            cmbTargetProfile.SelectedIndexChanged += new EventHandler(cmbTargetProfile_SelectedIndexChanged);
            // 
            // cbGL
            // 
            resources.ApplyResources(cbGL, "cbGL");
            cbGL.BDSOnTop = false;
            cbGL.CanOpenFromFile = false;
            cbGL.DatasetType = DatasetTypes.Any;
            cbGL.ExclusionItems = null;
            cbGL.ExpandGroupLayers = true;
            cbGL.FileType = 0;
            cbGL.Filter = 0;
            cbGL.HelpID = 0;
            cbGL.LayerComboName = null;
            cbGL.Name = "cbGL";
            cbGL.NoneItemText = null;
            cbGL.SelectedIndex = -1;
            cbGL.SelectedName = "";
            cbGL.SelectedPath = null;
            cbGL.ShowNoneValue = false;
            cbGL.OnSelectedDatasetChanged += new LayersComboboxCtrl.SelectedDatasetChanged(cbGL_OnSelectedDatasetChanged);
            // 
            // cmbBaseProfile
            // 
            resources.ApplyResources(cmbBaseProfile, "cmbBaseProfile");
            cmbBaseProfile.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbBaseProfile.Name = "cmbBaseProfile";
            cmbBaseProfile.SelectedIndexChanged += new EventHandler(cmbBaseProfile_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // chkSetAdvancedParameters
            // 
            resources.ApplyResources(chkSetAdvancedParameters, "chkSetAdvancedParameters");
            chkSetAdvancedParameters.Name = "chkSetAdvancedParameters";
            chkSetAdvancedParameters.UseVisualStyleBackColor = true;
            chkSetAdvancedParameters.CheckedChanged += new EventHandler(chkSetAdvancedParameters_CheckedChanged);
            // 
            // CustomerProfileControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panel1);
            Controls.Add(chkSetAdvancedParameters);
            Controls.Add(chkUseSelectedFeaturesOnly);
            Controls.Add(cbCustomers);
            Controls.Add(label2);
            Name = "CustomerProfileControl";
            ((ISupportInitialize)EP).EndInit();
            panel1.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
