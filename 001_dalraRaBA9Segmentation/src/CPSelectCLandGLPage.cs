/*
 * Wizard page where the user picks a customer layer and whether to use only its selected features.
 * An optional advanced panel adds a base profile, a target profile and a polygon geography-level
 * layer. Values the wizard sets through the properties are applied to the controls in OnLoad, and
 * after that the getters read the controls directly. UpdateControls reloads profile data and
 * metadata into fields and sets the error icons. The profile combos' handler then uses those
 * fields for a base-consistency warning and per-combo tag checks, and from these decides whether
 * Next is enabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.GpFunctions;
using dalraRa.Controls;
using dalraRa.Controls.Controls;
using Microsoft.Win32;

namespace dalraRa.BA9Segmentation
{
  public class CPSelectCLandGLPage : BaseStaticImagePage
  {
    /// <summary>
    /// Backing fields take values pushed in before OnLoad, which copies them into the controls.
    /// Each getter then overwrites its field from the control, so the controls are the source of
    /// truth once loaded.
    /// </summary>
    private bool m_showAdvancedParams = false;
    private bool m_useSelectedCustomers = false;
    private string m_custLayerName;
    /// <summary>
    /// Paths resolved from the chosen profile names. UpdateControls compares them with the combo
    /// selection to decide whether to read the profile files again.
    /// </summary>
    private string m_strBaseProfileFullName;
    private string m_strTargetProfileFullName;
    /// <summary>
    /// Profile data and metadata loaded by UpdateControls. cmbProfile_SelectedIndexChanged reads
    /// them after calling UpdateControls, so they reflect the current selection.
    /// </summary>
    private ProfileDataClass m_baseProfile;
    private ProfileDataClass m_targetProfile;
    private SegProfileMetadataClass m_targetProfileMeta;
    private SegProfileMetadataClass m_baseProfileMeta;
    /// <summary>
    /// One checker per profile combo, both reporting through EP. Next is enabled only when both
    /// report OK.
    /// </summary>
    private ProfileSegmSystemTagChecker m_segmSystemTagCheckerOfProfile;
    private ProfileSegmSystemTagChecker m_segmSystemTagCheckerOfBaseProfile;
    private string m_glLayerName;
    private string m_bProfile = "";
    private string m_tProfile = "";
    private System.ComponentModel.IContainer components;
    private LayersComboboxCtrl cbCustomers;
    private Label label1;
    private CheckBox chkUseSelectedFeaturesOnly;
    private CheckBox chkSetAdvancedParameters;
    private Panel panel1;
    private ComboBox cmbTargetProfile;
    private LayersComboboxCtrl cbGL;
    private Label label4;
    private Label label3;
    private Label label2;
    private ComboBox cmbBaseProfile;
    private ErrorProvider warningEP;
    private ErrorProvider EP;
    private GroupBox groupBox1;

		/// <summary>
		/// Gets or sets the selected Customer Layer
		/// </summary>
    [WizardParamProperty]
    public string CustomerLayerName
    {
      // Returns the live combo selection. A value set through the setter is only used by OnLoad to
      // preselect a layer.
      get
      {
        m_custLayerName = this.cbCustomers.SelectedName;
        return this.m_custLayerName;
      }
      set
      {
        m_custLayerName = value;
      }
    }

    /// <summary>
    /// Controls whether the advanced panel is shown. The set value is applied to the checkbox in
    /// OnLoad.
    /// </summary>
    [WizardParamProperty]
		public bool ShowAdvancedParameters
    {
      get
      {
        this.m_showAdvancedParams = this.chkSetAdvancedParameters.Checked;
        return this.m_showAdvancedParams;
      }
      set
      {
        this.m_showAdvancedParams = value;
      }
    }

		/// <summary>
		/// Gets or sets whether the page should use all or just the selected 
		/// features in the Customer Layer
		/// </summary>
		[WizardParamProperty]
		[ResultProperty(LinkedTo = "SSCustUseSelected")]
		public bool UseSelectedCustomers
		{
			get
			{
				this.m_useSelectedCustomers = this.chkUseSelectedFeaturesOnly.Checked;
				return this.m_useSelectedCustomers;
			}
			set
			{
				this.m_useSelectedCustomers = value;
			}
		}

    /// <summary>
    /// Same pattern as CustomerLayerName. A set value preselects the geography layer in OnLoad if
    /// it is not empty.
    /// </summary>
    [WizardParamProperty]
    public string GLLayerName
    {
      get
      {
        m_glLayerName = this.cbGL.SelectedName;
        return this.m_glLayerName;
      }
      set
      {
        m_glLayerName = value;
      }
    }

		/// <summary>
		/// Gets or sets the Profile name
		/// </summary>
    [WizardParamProperty]
    [ResultProperty(LinkedTo="SSTargetProfile")]
		public string TargetProfileName
		{
			get
			{
				// With the advanced panel off, an empty name is reported instead of whatever the
				// hidden combo holds.
				if (!this.chkSetAdvancedParameters.Checked)
					return "";
				if (this.cmbTargetProfile.SelectedItem != null)
					m_tProfile = this.cmbTargetProfile.SelectedItem.ToString();
				else
					m_tProfile = "";
				return m_tProfile;
			}
			set
			{
				m_tProfile = value;
			}
		}

    [WizardParamProperty]
    [ResultProperty(LinkedTo="SSBaseProfile")]
    public string BaseProfileName
    {
      get
      {
        // Same rule as TargetProfileName: empty when advanced parameters are off or nothing is
        // selected.
        if (!this.chkSetAdvancedParameters.Checked)
          return "";
        if (this.cmbBaseProfile.SelectedItem != null)
          m_bProfile = this.cmbBaseProfile.SelectedItem.ToString();
        else
          m_bProfile = "";
        return m_bProfile;
      }
      set
      {
        m_bProfile = value;
      }
    }


		/// <summary>
		/// Gets the Customer Dataset
		/// </summary>
    [ResultProperty(LinkedTo = "SSCustLayer")]
		public ESRI.ArcGIS.Geodatabase.IDataset CustomerLayer
		{
			get { return this.cbCustomers.SelectedDataset; }
		}

		/// <summary>
		/// Gets the Geography Level
		/// </summary>
    [ResultProperty(LinkedTo="SSGeographyLevelLayer")]
		public IDataset GeographyLevel
		{
			get 
			{ 
				// The geography level is reported only when advanced parameters are on.
				if (!this.chkSetAdvancedParameters.Checked)
					return null;
				return this.cbGL.SelectedDataset; 
			}
		}

    private void chkSetAdvancedParameters_CheckedChanged(object sender, EventArgs e)
    {
      this.UpdateControls();
    }

    public CPSelectCLandGLPage()
    {
      // Must run first, because the tag checkers are given the combos and the error provider that
      // it creates.
      InitializeComponent();
 
      m_segmSystemTagCheckerOfProfile = new ProfileSegmSystemTagChecker(cmbTargetProfile,
                                            this,
                                            EP);

      m_segmSystemTagCheckerOfBaseProfile = new ProfileSegmSystemTagChecker(cmbBaseProfile,
                                                          this,
                                                          EP);
    }

    /// <summary>
    /// Restores saved choices into the controls, then validates. If setting the profile selections
    /// changes their index, SelectedIndexChanged fires and the profile handler can run before this
    /// method ends.
    /// </summary>
    public override bool OnLoad()
    {
      bool retVal = base.OnLoad();
      this.cbCustomers.Application = this.m_application;
      this.cbCustomers.DatasetType = DatasetTypes.Feature;
      this.cbCustomers.ExpandGroupLayers = true;
      this.cbCustomers.Filter = LayersComboboxCtrl.DatasetDataType.Features;
      if (!string.IsNullOrEmpty(m_custLayerName))
      {
        this.cbCustomers.SelectedName = m_custLayerName;
      }
      else
      {
        // With no saved name, the first layer of the customer type is selected.
        ControlUtilities.SelectFirstLayer(this.cbCustomers, this.m_application, MetadataValues.LayerTypes.Customer);
      }

      this.chkUseSelectedFeaturesOnly.Checked = this.m_useSelectedCustomers;
      this.chkSetAdvancedParameters.Checked = this.m_showAdvancedParams;

      // Both combos get the same list of profile names.
      string[] profs = SSUtilitiesDesktop.GetSegmentationProfilesNames();
      this.cmbBaseProfile.Items.Clear();
      this.cmbBaseProfile.Items.AddRange(profs);

      this.cmbTargetProfile.Items.Clear();
      this.cmbTargetProfile.Items.AddRange(profs);

      // A saved name that is not in the list, for example "", leaves the index at -1. The checks
      // below then fall back to the first profile, if there is one.
      this.cmbBaseProfile.SelectedItem = m_bProfile;
      this.cmbTargetProfile.SelectedItem = m_tProfile;

      if ((this.cmbBaseProfile.SelectedIndex == -1) && (this.cmbBaseProfile.Items.Count > 0))
      {
        this.cmbBaseProfile.SelectedIndex = 0;
      }
      if ((this.cmbTargetProfile.SelectedIndex == -1) && (this.cmbTargetProfile.Items.Count > 0))
      {
        this.cmbTargetProfile.SelectedIndex = 0;
      }

      this.cbGL.Application = this.m_application;
      this.cbGL.DatasetType = DatasetTypes.Feature;
      this.cbGL.ExpandGroupLayers = true;
      this.cbGL.Filter = LayersComboboxCtrl.DatasetDataType.Polygon;

      // Restores the geography layer only when a name was saved.
      if (this.m_glLayerName != string.Empty)
      {
        this.cbGL.SelectedName = this.m_glLayerName;
      }
      // Runs once at the end so the panel visibility and error icons match the restored state.
      this.UpdateControls();
      return retVal;
    }

    /// <summary>
    /// Does nothing until the page belongs to a wizard.
    /// </summary>
    private void UpdateNextEnableStatus()
    {
      if (this.Wizard != null)
      {
          this.Wizard.EnableNext(m_segmSystemTagCheckerOfProfile.IsOK() &&
                                 m_segmSystemTagCheckerOfBaseProfile.IsOK());
      }
    }

    /// <summary>
    /// Shows or hides the advanced panel, keeps the selected-only option consistent with the
    /// customer layer, reloads the profiles that changed and sets an error message (empty means
    /// none) on each combo.
    /// </summary>
    private void UpdateControls()
    {
      panel1.Visible = chkSetAdvancedParameters.Checked;
      // Enable or disable the UseSelectedCustomers checkbox based
      // on if the customer layer has a selection set
      if (this.cbCustomers.SelectedDataset != null)
      {
        // The customer entry is read as a feature selection. The option is enabled only when at
        // least one feature is selected, and it is unchecked whenever it becomes disabled.
        IFeatureSelection featureSelection = (IFeatureSelection)this.cbCustomers.SelectedDataset;
        this.chkUseSelectedFeaturesOnly.Enabled = ((featureSelection.SelectionSet != null) && (featureSelection.SelectionSet.Count > 0));
        this.chkUseSelectedFeaturesOnly.Checked = this.chkUseSelectedFeaturesOnly.Enabled && this.chkUseSelectedFeaturesOnly.Checked;
      }
      else
      {
        this.chkUseSelectedFeaturesOnly.Checked = false;
        this.chkUseSelectedFeaturesOnly.Enabled = false;
      }

      //check and update controls:
      string error = "";
      // The base profile error goes in `error`, the target error in `errProfile` and the geography
      // error in `errGL`. An empty string clears the icon.
      string errProfile = "";
      string errGL = "";
      if (chkSetAdvancedParameters.Checked)
      {
        //Profiles:
        if (cmbBaseProfile.SelectedIndex == -1)
        {
          error = RMW.GetStr("IDS_ERR_SPECIFY_PROFILE", this);
        }
        if (cmbTargetProfile.SelectedIndex == -1)
        {
            errProfile = RMW.GetStr("IDS_ERR_SPECIFY_PROFILE", this);
        }
        // Profiles are loaded only when both combos have a selection.
        if (errProfile == "" && error == "")
        {
          bool baseProfileChanged = m_strBaseProfileFullName != (cmbBaseProfile.SelectedItem as string);
          bool targetProfileChanged = m_strTargetProfileFullName != (cmbTargetProfile.SelectedItem as string);

          if (baseProfileChanged)
          {
            string profileName = cmbBaseProfile.SelectedItem as string;
            // The name resolves to the profile data file. The metadata is read from that file's
            // directory.
            m_strBaseProfileFullName = SSUtilitiesDesktop.GetProfileFullPath(profileName);
            m_baseProfile = ProfileDataClass.DeserializeFromFile(m_strBaseProfileFullName);
            m_baseProfileMeta = SegProfileMetadataClass.Deserialize(System.IO.Path.GetDirectoryName(m_strBaseProfileFullName));
          }

          if (targetProfileChanged)
          {
            string profileName = cmbTargetProfile.SelectedItem as string;
            m_strTargetProfileFullName = SSUtilitiesDesktop.GetProfileFullPath(profileName);
            m_targetProfile = ProfileDataClass.DeserializeFromFile(m_strTargetProfileFullName);
            m_targetProfileMeta = SegProfileMetadataClass.Deserialize(System.IO.Path.GetDirectoryName(m_strTargetProfileFullName));
          }

          // Choosing the same profile for both marks both combos.
          if (cmbBaseProfile.SelectedItem == cmbTargetProfile.SelectedItem)
          {
            error = RMW.GetStr("IDS_ERR_DIFF_PROFILES", this);
            errProfile = RMW.GetStr("IDS_ERR_DIFF_PROFILES", this);
          }
        }

      }

      //Geographies:

      IFeatureLayer glFeatLyr = cbGL.SelectedDataset as IFeatureLayer;
      // Reading the target profile's base is guarded, so a failure there checks the geography
      // layer with a null base.
      string targetProfileBase = null;
      if (m_targetProfile != null)
      {
          try
          {
              targetProfileBase = m_targetProfile.Base;
          }
          catch { }
      }
      // The geography check runs even when the advanced panel is hidden.
      if (glFeatLyr != null)
      {
        errGL = CustomerProfileControl.CheckGLFeatureClassUsingSegmentationBase(glFeatLyr.FeatureClass, targetProfileBase);
      }
      else
      {
        errGL = RMW.GetStr("IDS_ERR_INVALID_DS", this);
      }

      // Every call sets all three errors, so fixed problems are cleared.
      this.EP.SetError(cmbTargetProfile, errProfile);
      this.EP.SetError(cmbBaseProfile, error);
      this.EP.SetError(this.cbGL, errGL);


    }

    private void cbCustomers_OnSelectedDatasetChanged(object sender, EventArgs e)
    {
      this.UpdateControls();
    }

    /// <summary>
    /// Shared by both profile combos. UpdateControls must come first so the profile fields reflect
    /// the new choice. Only the checker for the combo that changed is rerun, and then Next is
    /// updated.
    /// </summary>
    private void cmbProfile_SelectedIndexChanged(object sender, EventArgs e)
    {
        UpdateControls();
        //check profiles are consistent (warn if not):
       if (m_targetProfile != null && m_baseProfile != null)
          SSUtilitiesDesktop.CheckProfilesBasesAndShowWarningMsg(m_baseProfile, m_targetProfile, this);
        if (sender == cmbTargetProfile)
          m_segmSystemTagCheckerOfProfile.Check(m_targetProfileMeta);
          else if (sender == cmbBaseProfile)
              m_segmSystemTagCheckerOfBaseProfile.Check(m_baseProfileMeta);

        UpdateNextEnableStatus();

    }

    private void cbGL_OnSelectedDatasetChanged(object sender, EventArgs e)
    {
      this.UpdateControls();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. It also wires both profile combos to one handler, and the two layer combos
    /// and the advanced checkbox to their refresh handlers.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CPSelectCLandGLPage));
        this.cbCustomers = new dalraRa.Controls.Controls.LayersComboboxCtrl();
        this.label1 = new System.Windows.Forms.Label();
        this.chkUseSelectedFeaturesOnly = new System.Windows.Forms.CheckBox();
        this.chkSetAdvancedParameters = new System.Windows.Forms.CheckBox();
        this.panel1 = new System.Windows.Forms.Panel();
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this.cmbTargetProfile = new System.Windows.Forms.ComboBox();
        this.cbGL = new dalraRa.Controls.Controls.LayersComboboxCtrl();
        this.cmbBaseProfile = new System.Windows.Forms.ComboBox();
        this.label2 = new System.Windows.Forms.Label();
        this.label3 = new System.Windows.Forms.Label();
        this.label4 = new System.Windows.Forms.Label();
        this.warningEP = new System.Windows.Forms.ErrorProvider(this.components);
        this.EP = new System.Windows.Forms.ErrorProvider(this.components);
        this.panel1.SuspendLayout();
        this.groupBox1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.warningEP)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.EP)).BeginInit();
        this.SuspendLayout();
        // 
        // cbCustomers
        // 
        this.cbCustomers.BDSOnTop = false;
        this.cbCustomers.CanOpenFromFile = false;
        this.cbCustomers.DatasetType = dalraRa.Common.DatasetTypes.All;
        this.cbCustomers.ExclusionItems = null;
        this.cbCustomers.ExpandGroupLayers = true;
        this.cbCustomers.FileType = 0;
        this.cbCustomers.Filter = 0;
        this.cbCustomers.HelpID = 0;
        this.cbCustomers.LayerComboName = null;
        resources.ApplyResources(this.cbCustomers, "cbCustomers");
        this.cbCustomers.Name = "cbCustomers";
        this.cbCustomers.NoneItemText = null;
        this.cbCustomers.SelectedIndex = -1;
        this.cbCustomers.SelectedPath = null;
        this.cbCustomers.ShowNoneValue = false;
        this.cbCustomers.OnSelectedDatasetChanged += new dalraRa.Controls.Controls.LayersComboboxCtrl.SelectedDatasetChanged(this.cbCustomers_OnSelectedDatasetChanged);
        // 
        // label1
        // 
        resources.ApplyResources(this.label1, "label1");
        this.label1.Name = "label1";
        // 
        // chkUseSelectedFeaturesOnly
        // 
        resources.ApplyResources(this.chkUseSelectedFeaturesOnly, "chkUseSelectedFeaturesOnly");
        this.chkUseSelectedFeaturesOnly.Name = "chkUseSelectedFeaturesOnly";
        this.chkUseSelectedFeaturesOnly.UseVisualStyleBackColor = true;
        // 
        // chkSetAdvancedParameters
        // 
        resources.ApplyResources(this.chkSetAdvancedParameters, "chkSetAdvancedParameters");
        this.chkSetAdvancedParameters.Name = "chkSetAdvancedParameters";
        this.chkSetAdvancedParameters.UseVisualStyleBackColor = true;
        this.chkSetAdvancedParameters.CheckedChanged += new System.EventHandler(this.chkSetAdvancedParameters_CheckedChanged);
        // 
        // panel1
        // 
        this.panel1.Controls.Add(this.groupBox1);
        resources.ApplyResources(this.panel1, "panel1");
        this.panel1.Name = "panel1";
        // 
        // groupBox1
        // 
        this.groupBox1.Controls.Add(this.cmbTargetProfile);
        this.groupBox1.Controls.Add(this.cbGL);
        this.groupBox1.Controls.Add(this.cmbBaseProfile);
        this.groupBox1.Controls.Add(this.label2);
        this.groupBox1.Controls.Add(this.label3);
        this.groupBox1.Controls.Add(this.label4);
        resources.ApplyResources(this.groupBox1, "groupBox1");
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.TabStop = false;
        // 
        // cmbTargetProfile
        // 
        this.cmbTargetProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        resources.ApplyResources(this.cmbTargetProfile, "cmbTargetProfile");
        this.cmbTargetProfile.Name = "cmbTargetProfile";
        this.cmbTargetProfile.SelectedIndexChanged += new System.EventHandler(this.cmbProfile_SelectedIndexChanged);
        // 
        // cbGL
        // 
        this.cbGL.BDSOnTop = false;
        this.cbGL.CanOpenFromFile = false;
        this.cbGL.DatasetType = dalraRa.Common.DatasetTypes.All;
        this.cbGL.ExclusionItems = null;
        this.cbGL.ExpandGroupLayers = true;
        this.cbGL.FileType = 0;
        this.cbGL.Filter = 0;
        this.cbGL.HelpID = 0;
        this.cbGL.LayerComboName = null;
        resources.ApplyResources(this.cbGL, "cbGL");
        this.cbGL.Name = "cbGL";
        this.cbGL.NoneItemText = null;
        this.cbGL.SelectedIndex = -1;
        this.cbGL.SelectedPath = null;
        this.cbGL.ShowNoneValue = false;
        this.cbGL.OnSelectedDatasetChanged += new dalraRa.Controls.Controls.LayersComboboxCtrl.SelectedDatasetChanged(this.cbGL_OnSelectedDatasetChanged);
        // 
        // cmbBaseProfile
        // 
        this.cmbBaseProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        resources.ApplyResources(this.cmbBaseProfile, "cmbBaseProfile");
        this.cmbBaseProfile.Name = "cmbBaseProfile";
        this.cmbBaseProfile.SelectedIndexChanged += new System.EventHandler(this.cmbProfile_SelectedIndexChanged);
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
        // label4
        // 
        resources.ApplyResources(this.label4, "label4");
        this.label4.Name = "label4";
        // 
        // warningEP
        // 
        this.warningEP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
        this.warningEP.ContainerControl = this;
        resources.ApplyResources(this.warningEP, "warningEP");
        // 
        // EP
        // 
        this.EP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
        this.EP.ContainerControl = this;
        resources.ApplyResources(this.EP, "EP");
        // 
        // CPSelectCLandGLPage
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.panel1);
        this.Controls.Add(this.chkSetAdvancedParameters);
        this.Controls.Add(this.chkUseSelectedFeaturesOnly);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.cbCustomers);
        this.Name = "CPSelectCLandGLPage";
        this.Controls.SetChildIndex(this.cbCustomers, 0);
        this.Controls.SetChildIndex(this.label1, 0);
        this.Controls.SetChildIndex(this.chkUseSelectedFeaturesOnly, 0);
        this.Controls.SetChildIndex(this.chkSetAdvancedParameters, 0);
        this.Controls.SetChildIndex(this.panel1, 0);
        this.panel1.ResumeLayout(false);
        this.groupBox1.ResumeLayout(false);
        this.groupBox1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.warningEP)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.EP)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
  }
}
