/*
 * Wizard page where the user chooses the total market count source: a layer field, a local
 * summarization paired with a geography layer, or an online summarization. Wizard parameters only
 * record pending choices in m_ fields. OnLoad applies them by checking a radio button and
 * selecting combo items. Checking a radio button raises RadioButton_CheckedChanged, which reloads
 * the matching summarization list and calls UpdateEnabledStatus. That method enables or disables
 * the controls and the Next button. OnNext repeats the same validation, and derived pages supply
 * the field choice through the virtual TMCFieldName and EnableFieldsControl.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

using dalraRa.Controls.Controls;
using dalraRa.Controls.GPControls;
using dalraRa.Common;
using dalraRa.Common.GEClient;

using BAInterfaces;

namespace dalraRa.TradeArea
{
	//*******
	/// <summary>
	/// This is a Wizard Page
	/// It takes Geography Layers and allows a Layer-based / Summarization-based TMC result, based on flag
	/// </summary>
	[Guid("FF638D71-3A76-4641-B3A9-65673E4B670B"), ClassInterface(ClassInterfaceType.None)]
	public class SelectTotalMarketCountsBasePage : CommonPages.BaseStaticTextImagePage
	{
		//*******
		public const string OUTPUT_FIELDS = "DistanceDecayResultantFields";

		/// <summary>
		/// Each constant value is also the name that a result property links to.
		/// </summary>
		public const string MARKET_PENETRATION_TMC_FIELD_NOT_SUMMARIZATION = "TMCUsesFieldNotSummarization"; //boolean, true(field)/false(summarization)
		public const string MARKET_PENETRATION_TMC_FIELD_NAME = "TMCFieldName";
		public const string MARKET_PENETRATION_GEOGRAPHY_LAYER = "GeographyLevel";
		public const string MARKET_PENETRATION_TMC_SUMMARIZATION_NAME = "TMCSummarizationName";

		// Winform objects
		private System.Windows.Forms.RadioButton summarizationRbt;
		private System.Windows.Forms.RadioButton fieldRbt;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private TVCombobox summarizationCombo;
		private LayersComboboxCtrl glCombo;
		private System.Windows.Forms.RadioButton useOnlineDataRadioButton;
		private TVCombobox onlineSummarizationTVCombobox;

		//******* Declarations / Definitions

		private System.ComponentModel.IContainer components = null;	// Required designer variable.

		private bool m_usingOnlineData;
		/// <summary>
		/// Field mode is the default until a wizard parameter or OnLoad changes it.
		/// </summary>
		private bool m_usingField = true;
		/// <summary>
		/// These hold pending selections from wizard parameters; OnLoad applies them once the
		/// combos are filled.
		/// </summary>
		protected string m_fieldNameToSelect = "";
		private string m_glLayerNameToSelect = "";
		private string m_summarizationNameToSelect = "";
		private string m_defaultSummarizationNameToSelect = "";

		//*******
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

		//*******
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectTotalMarketCountsBasePage));
			this.summarizationRbt = new System.Windows.Forms.RadioButton();
			this.fieldRbt = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.summarizationCombo = new dalraRa.Controls.GPControls.TVCombobox();
			this.glCombo = new dalraRa.Controls.Controls.LayersComboboxCtrl();
			this.useOnlineDataRadioButton = new System.Windows.Forms.RadioButton();
			this.onlineSummarizationTVCombobox = new dalraRa.Controls.GPControls.TVCombobox();
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// summarizationRbt
			// 
			resources.ApplyResources(this.summarizationRbt, "summarizationRbt");
			this.summarizationRbt.Name = "summarizationRbt";
			this.summarizationRbt.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
			// 
			// fieldRbt
			// 
			resources.ApplyResources(this.fieldRbt, "fieldRbt");
			this.fieldRbt.Name = "fieldRbt";
			this.fieldRbt.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			resources.ApplyResources(this.errorProvider, "errorProvider");
			// 
			// summarizationCombo
			// 
			this.summarizationCombo.CausesValidation = false;
			resources.ApplyResources(this.summarizationCombo, "summarizationCombo");
			this.summarizationCombo.Fields = null;
			this.summarizationCombo.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvcNumericFieldsOnly;
			this.summarizationCombo.Name = "summarizationCombo";
			this.summarizationCombo.NoneFieldPresent = false;
			this.summarizationCombo.SelectedFieldName = "";
			this.summarizationCombo.SelectedIndex = -1;
			this.summarizationCombo.SelectedName = "";
			this.summarizationCombo.ShowBDSSummarizations = true;
			this.summarizationCombo.ShowSummarizations = true;
			this.summarizationCombo.Variables = null;
			// 
			// glCombo
			// 
			this.glCombo.CanOpenFromFile = false;
			this.glCombo.DatasetType = dalraRa.Common.DatasetTypes.esriGeomTableLayer;
			resources.ApplyResources(this.glCombo, "glCombo");
			this.glCombo.ExclusionItems = null;
			this.glCombo.ExpandGroupLayers = true;
			this.glCombo.FileType = 0;
			this.glCombo.Filter = 0;
			this.glCombo.HelpID = 0;
			this.glCombo.LayerComboName = null;
			this.glCombo.Name = "glCombo";
			this.glCombo.NoneItemText = null;
			this.glCombo.SelectedIndex = -1;
			this.glCombo.SelectedName = "";
			this.glCombo.SelectedPath = null;
			this.glCombo.ShowNoneValue = false;
			this.glCombo.OnSelectedDatasetChanged += new dalraRa.Controls.Controls.LayersComboboxCtrl.SelectedDatasetChanged(this.glCombo_OnSelectedDatasetChanged);
			// 
			// useOnlineDataRadioButton
			// 
			resources.ApplyResources(this.useOnlineDataRadioButton, "useOnlineDataRadioButton");
			this.useOnlineDataRadioButton.Name = "useOnlineDataRadioButton";
			this.useOnlineDataRadioButton.UseVisualStyleBackColor = true;
			this.useOnlineDataRadioButton.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
			// 
			// onlineSummarizationTVCombobox
			// 
			this.onlineSummarizationTVCombobox.CausesValidation = false;
			resources.ApplyResources(this.onlineSummarizationTVCombobox, "onlineSummarizationTVCombobox");
			this.onlineSummarizationTVCombobox.Fields = null;
			this.onlineSummarizationTVCombobox.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvcNumericFieldsOnly;
			this.onlineSummarizationTVCombobox.Name = "onlineSummarizationTVCombobox";
			this.onlineSummarizationTVCombobox.NoneFieldPresent = false;
			this.onlineSummarizationTVCombobox.SelectedFieldName = "";
			this.onlineSummarizationTVCombobox.SelectedIndex = -1;
			this.onlineSummarizationTVCombobox.SelectedName = "";
			this.onlineSummarizationTVCombobox.ShowBDSSummarizations = true;
			this.onlineSummarizationTVCombobox.ShowSummarizations = true;
			this.onlineSummarizationTVCombobox.Variables = null;
			// 
			// SelectTotalMarketCountsBasePage
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.onlineSummarizationTVCombobox);
			this.Controls.Add(this.useOnlineDataRadioButton);
			this.Controls.Add(this.summarizationCombo);
			this.Controls.Add(this.glCombo);
			this.Controls.Add(this.fieldRbt);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.summarizationRbt);
			this.Name = "SelectTotalMarketCountsBasePage";
			this.Controls.SetChildIndex(this.summarizationRbt, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.fieldRbt, 0);
			this.Controls.SetChildIndex(this.glCombo, 0);
			this.Controls.SetChildIndex(this.summarizationCombo, 0);
			this.Controls.SetChildIndex(this.useOnlineDataRadioButton, 0);
			this.Controls.SetChildIndex(this.onlineSummarizationTVCombobox, 0);
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		//******* Methods / Functions

		//*******
		public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
			Utilities.InitUICulture();

			//*******
			InitializeComponent();

			//
			base.Init(application, wizardParams, resultProperties);

			//*******
			this.Hint = RMW.GetStr("IDS_SELTOTALMARKETCOUNTSBASE_HINT", this);
			
			this.useOnlineDataRadioButton.Visible = true;
			this.onlineSummarizationTVCombobox.Visible = true;

			// Local summarization controls stay usable only when a local dataset exists.
			if(DatasetUtilities.IsDatasetAvailable)
			{
				summarizationRbt.Enabled = true;
				summarizationCombo.Enabled = true;
			}
			else
			{
				summarizationRbt.Enabled = false;
				summarizationCombo.Enabled = false;
			}

			// Online data can be chosen only when signed in with the required account.
			this.useOnlineDataRadioButton.Enabled = AGOUtilities.SignedInWithOrganizationalLevel2Account;
		}

		/// <summary>
		/// Unchecks the field option as well as disabling it, so a derived page without layer
		/// fields cannot stay in field mode.
		/// </summary>
		protected void DisableLayerFields()
		{
			fieldRbt.Enabled=false;
			
			if(fieldRbt.Checked)
				fieldRbt.Checked = false;
		}

		//******
		protected void OnlyUseFieldWay()
		{
			fieldRbt.Checked = true;
			summarizationRbt.Enabled = false;
			this.useOnlineDataRadioButton.Enabled = false;
			glCombo.Enabled = false;
			this.onlineSummarizationTVCombobox.Enabled = false;
			summarizationCombo.Enabled = false;
		}
		public override bool OnLoad()
		{
			bool bRetVal = base.OnLoad();			// <--Always does its thing to find out if this page has a previous page, so always call it

			UtilitiesDesktop.AddAllBDSLayersOnMap();

			//*******
			glCombo.Application = m_application;
			glCombo.DatasetType = DatasetTypes.esriGeomFeatureLayer;		// Note:  Always must be set
			glCombo.Filter = LayerFilter.BA_FeatureOrTable | LayerFilter.BA_Processing | LayerFilter.BA_Repository;
			glCombo.ExpandGroupLayers = true;

			// Online mode is dropped when not signed in. With neither a local dataset nor online
			// data, the page falls back to field mode.
			if (!AGOUtilities.SignedInWithOrganizationalLevel2Account)
			{
				this.m_usingOnlineData = false;
			}
			if (!DatasetUtilities.IsDatasetAvailable && !m_usingOnlineData)
			{
				this.m_usingField = true;
			}

			// Priority is field, then online, then local summarization. For example, m_usingField
			// false and m_usingOnlineData true checks the online button, which fires the change
			// handler.
			if (this.m_usingField)
				fieldRbt.Checked = true;
			else if (this.m_usingOnlineData)
				this.useOnlineDataRadioButton.Checked = true;
			else
				summarizationRbt.Checked = true;

			if (!m_usingField)
			{
				try
				{
					// An empty saved name selects the first layer. Selection errors are swallowed,
					// leaving the combo as it was.
					if (m_glLayerNameToSelect != "")
						glCombo.SelectedName = m_glLayerNameToSelect;
					else
						glCombo.SelectedIndex = 0;	// always use the first!
				}
				catch
				{ }
			}

			if (!m_usingField)
			{
				try
				{
					// Pick order is the saved name, then the default name, then the first item, in
					// whichever combo matches the online state.
					TVCombobox tvCombobox = this.UseOnlineData == true ? this.onlineSummarizationTVCombobox : this.summarizationCombo;

					if (m_summarizationNameToSelect != "")
						tvCombobox.SelectedFieldName = m_summarizationNameToSelect;
					else if (m_defaultSummarizationNameToSelect != null && m_defaultSummarizationNameToSelect != "")
						tvCombobox.SelectedFieldName = m_defaultSummarizationNameToSelect;
					else
						tvCombobox.SelectedIndex = 0;	// always use the first!
				}
				catch
				{ }
			}

			if (!DatasetUtilities.IsDatasetAvailable && AGOUtilities.SignedInWithOrganizationalLevel2Account)
			{
				Wizard.EnableNext(false);
			}

			return bRetVal;
		}

		//*******
		public override bool OnNext()
		{
			bool bRetVal = base.OnNext();

			//*****
			if (this.TMCUsesFieldNotSummarization)
			{
				// The base TMCFieldName always returns "", so field mode fails here unless a
				// derived page overrides it.
				bRetVal &= this.TMCFieldName != "";
			}
			else
			{
				// This check fails only when online data is used and no geography layer is
				// selected. Local mode with no layer passes it.
				bRetVal &=( GeographyLevel == null && this.UseOnlineData ==true) ?false:true;
				bRetVal &= (TMCSummarizationName != "");
			}

			return bRetVal;
		}

		[ResultProperty(LinkedTo = MARKET_PENETRATION_TMC_FIELD_NOT_SUMMARIZATION)]
		[WizardParamProperty()]
		public virtual bool TMCUsesFieldNotSummarization
		{
			get
			{
				// The getter reads the radio button while the setter only stores a pending value,
				// so a set value is seen only after OnLoad.
				return fieldRbt.Checked;
			}
			set
			{
                m_usingField = value;
			}
		}

		[WizardParamProperty(DefaultValue = "")]
		public string GeographyLevelName
		{
			get
			{
				return this.glCombo.SelectedName;
			}
			set
			{
				this.m_glLayerNameToSelect = value;
			}
		}

		[ResultProperty(LinkedTo = MARKET_PENETRATION_GEOGRAPHY_LAYER)]
		public IFeatureLayer GeographyLevel
		{
			get
			{
				return glCombo.SelectedDataset as IFeatureLayer;
			}
		}

		[WizardParamProperty(DefaultValue = "")]
		[ResultProperty(LinkedTo = MARKET_PENETRATION_TMC_SUMMARIZATION_NAME)]
		public string TMCSummarizationName
		{
			get
			{
				if (this.UseOnlineData == true)
					return this.onlineSummarizationTVCombobox.SelectedFieldName;
				else
					return this.summarizationCombo.SelectedFieldName;
			}
			set
			{
				this.m_summarizationNameToSelect = value;
			}
		}

		[ResultProperty(LinkedTo = MARKET_PENETRATION_TMC_FIELD_NAME)]
		[WizardParamProperty(DefaultValue = "")]
		public virtual string TMCFieldName
		{	
			get
			{
				return "";
			}
			set
			{
			}
		}

        [WizardParamProperty(DefaultValue = null)]
        [ResultProperty(LinkedTo = "UseOnlineData")]
        public bool? UseOnlineData
        {
            get
            {
                // Always returns a non-null value, even though the type is nullable.
                return this.useOnlineDataRadioButton.Checked;
            }
            set
            {
                // A null value defers to DatasetUtilities.UseOnlineData.
                m_usingOnlineData = value == null ? DatasetUtilities.UseOnlineData : value.Value;
            }
        }

		//*******
		protected void UpdateEnabledStatus()
		{
			// Lets a derived page enable its own field control whenever field mode is checked.
			EnableFieldsControl = fieldRbt.Checked;

			glCombo.Enabled = summarizationRbt.Checked;
			this.summarizationCombo.Enabled = summarizationRbt.Checked;

			// When no local dataset exists, the online combo stays enabled regardless of mode.
			if (DatasetUtilities.IsDatasetAvailable)
				this.onlineSummarizationTVCombobox.Enabled = this.UseOnlineData == true;
			else
				this.onlineSummarizationTVCombobox.Enabled = true;

			// Same rules as OnNext, applied live to the Next button.
			if (this.Wizard != null)
			{
				if (this.TMCUsesFieldNotSummarization)
				{
					this.Wizard.EnableNext(this.TMCFieldName != "");
				}
				else
				{
					bool bRetVal = (GeographyLevel == null && this.UseOnlineData == true) ? false : true;
					bRetVal &= (TMCSummarizationName != "");
					this.Wizard.EnableNext(bRetVal);
				}
			}
		}

		protected virtual bool EnableFieldsControl
		{ 
			get
			{
				return false;
			} 
			set 
			{
			} 
		}

		//*******
		private void UpdateFields()
		{
			// The local summarization list comes from the selected layer's fields. It becomes null
			// when that dataset is not ITableFields.
			summarizationCombo.Fields = glCombo.SelectedDataset as ITableFields;
		}

        private void UpdateFieldsFromBao()
        {
            try
            {
                // Loads every summarization for the default country. A BAUserInfoException is
                // shown to the user and leaves the previous list in place.
                this.onlineSummarizationTVCombobox.Variables = Geoenrichment.GetAllCountrySummarizations(Geoenrichment.DefaultCountryInfo).ToArray();
            }
            catch (BAUserInfoException uiException)
            {
                System.Windows.Forms.MessageBox.Show(uiException.Message, WizardUtilities.BAMessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

		//*******
		private void RadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			// The button being unchecked also raises this event; skipping it lets only the newly
			// checked button act.
			if(!((RadioButton)sender).Checked)
				return;

			if (!this.TMCUsesFieldNotSummarization)
			{
                if (this.UseOnlineData == true)
                    this.UpdateFieldsFromBao();
                else
				    this.UpdateFields();
			}
			this.UpdateEnabledStatus();
		}

		//*******
		private void  glCombo_OnSelectedDatasetChanged(object sender, System.EventArgs e)
		{
			// A layer change refreshes only the local list, which depends on the layer.
			if(this.UseOnlineData == null || this.UseOnlineData == false)
				UpdateFields();
		}

		public string DefaultTMCSummarizationName
		{
			set
			{
				// A null default is stored as "", which OnLoad treats as no default.
				if (value != null)
				{
					m_defaultSummarizationNameToSelect = value;
				}
				else
				{
					m_defaultSummarizationNameToSelect = "";
				}
			}
		}
	}
}
