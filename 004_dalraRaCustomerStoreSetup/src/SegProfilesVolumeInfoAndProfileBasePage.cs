using System;
using System.Windows.Forms;
using System.ComponentModel;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.Controls.GPControls;

namespace dalraRa.CustomerStoreSetup
{
	/// <summary>
	/// Summary description for SegProfilesVolumeInfoAndProfileBasePage.
	/// </summary>
	public class SegProfilesVolumeInfoAndProfileBasePage : BaseStaticTextImagePage
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox m_checkBoxUseVolumeInfo;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label5;
		private GPProfileBasesCtrl m_cmbProfileBase;
		private TVCombobox m_volumeFieldCtrl;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		// result properties
		bool m_bUseVolumeInfo;
		string m_volumeFieldName;
		string m_ProfileBaseName;

		private ESRI.ArcGIS.Geodatabase.IDataset m_CustDataset;
		private CustomersDataSource m_selAction;

		/// <summary>
		/// The page starts with volume info off; a restored wizard param or the checkbox can turn
		/// it on before results are written.
		/// </summary>
		public SegProfilesVolumeInfoAndProfileBasePage()
		{
			Common.Utilities.InitUICulture();

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			m_bUseVolumeInfo = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null) 
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SegProfilesVolumeInfoAndProfileBasePage));
			label1 = new System.Windows.Forms.Label();
			m_checkBoxUseVolumeInfo = new System.Windows.Forms.CheckBox();
			label3 = new System.Windows.Forms.Label();
			m_volumeFieldCtrl = new dalraRa.Controls.GPControls.TVCombobox();
			label5 = new System.Windows.Forms.Label();
			m_cmbProfileBase = new dalraRa.Controls.GPControls.GPProfileBasesCtrl();
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// m_checkBoxUseVolumeInfo
			// 
			resources.ApplyResources(this.m_checkBoxUseVolumeInfo, "m_checkBoxUseVolumeInfo");
			this.m_checkBoxUseVolumeInfo.Name = "m_checkBoxUseVolumeInfo";
			this.m_checkBoxUseVolumeInfo.CheckedChanged += new System.EventHandler(this.m_checkBoxUseVolumeInfo_CheckedChanged);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// m_volumeFieldCtrl
			// 
			this.m_volumeFieldCtrl.CausesValidation = false;
			resources.ApplyResources(this.m_volumeFieldCtrl, "m_volumeFieldCtrl");
			this.m_volumeFieldCtrl.Fields = null;
			this.m_volumeFieldCtrl.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.ftInteger;
			this.m_volumeFieldCtrl.Name = "m_volumeFieldCtrl";
			this.m_volumeFieldCtrl.NoneFieldPresent = false;
			this.m_volumeFieldCtrl.SelectedFieldName = "";
			this.m_volumeFieldCtrl.SelectedIndex = -1;
			this.m_volumeFieldCtrl.SelectedName = "";
			this.m_volumeFieldCtrl.ShowBDSSummarizations = false;
			this.m_volumeFieldCtrl.ShowSummarizations = false;
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// m_cmbProfileBase
			// 
			resources.ApplyResources(this.m_cmbProfileBase, "m_cmbProfileBase");
			this.m_cmbProfileBase.Name = "m_cmbProfileBase";
			this.m_cmbProfileBase.SelectedProfileBase = "Total Households";
			// 
			// SegProfilesVolumeInfoAndProfileBasePage
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.label5);
			this.Controls.Add(this.m_cmbProfileBase);
			this.Controls.Add(this.m_volumeFieldCtrl);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.m_checkBoxUseVolumeInfo);
			this.Controls.Add(this.label1);
			this.Name = "SegProfilesVolumeInfoAndProfileBasePage";
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.m_checkBoxUseVolumeInfo, 0);
			this.Controls.SetChildIndex(this.label3, 0);
			this.Controls.SetChildIndex(this.m_volumeFieldCtrl, 0);
			this.Controls.SetChildIndex(this.m_cmbProfileBase, 0);
			this.Controls.SetChildIndex(this.label5, 0);
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		protected override void DefferedSubTreeLoading()
		{
			base.DefferedSubTreeLoading ();

			// add the next layer name page.
			BAInterfaces.IBA9WizardPage pageNextStep = 
				new CustomerLayerNamePage();

			AddPageInternally( pageNextStep, "", "" );
		}

		/// <summary>
		/// Specifies whether or not  a new wizard page should be created and added to the
		/// wizard (as a child) before the browsing or execution continues to the next 
		/// wizard component.
		/// </summary>
		/// <remarks>
		/// This method allows components of runtime specification types, 
		/// to skip the page creation stage, when creating the wizard.
		/// (e.g. Components of the "Server - Server" type, which do not involve user input and
		/// therefore their execution does not need confermation by the user.)
		/// </remarks>
		public override bool HasChildPages() 
		{
			// Always create a page (provision for future use).
			return true;
		}

		/// <summary>
		/// Gets WizardImpl of the dalraRa.Common.BAManagedWizardImpl Type
		/// </summary>
		private dalraRa.Common.BAManagedWizardImpl WizardImpl
		{
			get { return this.Wizard as dalraRa.Common.BAManagedWizardImpl; }
		}
		/// <summary>
		///  This method is called before the wizard creates the UI. 
		///  The method gives the page a place to do any runtime initialization.
		///  If all the conditions for the page are not met, the method
		///  may return false in which case the wizard skips this page.
		/// </summary>
		/// <returns>
		///  true if the page conditions are met
		///  false if the wizard should skip this page
		/// </returns>
		public override bool OnActivate()
		{
			try
			{
				// When no customer profile is requested this page is passed over in the direction
				// the user came from: back if the previous page was not the layer fields page,
				// forward otherwise.
				if (!(bool) m_resultProperties.GetProperty("CS_CreateCustomerProfile"))
				{
					bool isStorePage = ((this.WizardImpl != null) 
						&& ((this.WizardImpl.PageFrom as CustomerSetupLayerFieldsPage)!= null));
					if (!isStorePage)
						base.GoToPreviousPage();
					else 
						base.GoToNextPage();
					return true;
				}
			}
			catch{}

			return true;
		}

		public override bool OnLoad()
		{
			base.OnLoad ();

			// The customers data source decides which dataset supplies the volume fields; for any
			// other source the dataset stays as it was and may be null.
			m_selAction = (CustomersDataSource)GetResultProperty ("SegmentationProfilesCustomersDataSource");
			switch (m_selAction)
			{
				case CustomersDataSource.POINT_LAYER:
					m_CustDataset = GetResultProperty ("SegmentationProfilesCustomersLayer") as IDataset;
					break;
				case CustomersDataSource.GEOCODE_TABLE:
					m_CustDataset = GetResultProperty ("BaseDataset") as IDataset;
					break;
				default:
					break;
			}
		
			// This replaces the integer filter set in the designer, so only double fields are
			// offered as volume fields.
			m_volumeFieldCtrl.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.ftDouble;
			m_volumeFieldCtrl.NoneFieldPresent = false;
			m_volumeFieldCtrl.Fields = m_CustDataset as ITableFields;

			// A field name restored from wizard params is reapplied only if it was set; an unset
			// name is null, not empty, so it still passes this test.
			if (m_volumeFieldName != "")
				m_volumeFieldCtrl.SelectedFieldName = m_volumeFieldName;

			// Set the Profile Base
			if (m_ProfileBaseName != "")
			{
				m_cmbProfileBase.SelectedProfileBase = m_ProfileBaseName;
			}

			// With no candidate fields the checkbox is forced off and disabled, so the written
			// result is never "use volume info" without a field.
			if (m_volumeFieldCtrl.FieldsCount > 0)
			{
				m_checkBoxUseVolumeInfo.Enabled = (m_volumeFieldCtrl.FieldsCount > 0);
				m_checkBoxUseVolumeInfo.Checked = m_bUseVolumeInfo;
				SetUseVolumeInfo(m_bUseVolumeInfo);
			}
			else
			{
				m_checkBoxUseVolumeInfo.Enabled = false;
				m_checkBoxUseVolumeInfo.Checked = false;
				SetUseVolumeInfo(false);
			}

			Hint = RMW.GetStr("IDS_CHOOSE_PROFILE_OPTIONS", this);

			return true;
		}


		protected override void WriteResults(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;

			propertySet.SetProperty("SegmentationProfilesUseVolumeInfo", m_bUseVolumeInfo);

			// The field name is written only when volume info is used; otherwise an empty string
			// keeps the property present.
			if (m_bUseVolumeInfo)
				propertySet.SetProperty("SegmentationProfilesVolumeInfoField", 
					m_volumeFieldCtrl.SelectedFieldName);
			else
				propertySet.SetProperty("SegmentationProfilesVolumeInfoField", "");

			// Retreive the selected profile base
			// into the Page instance for the persistence into params property 
			m_ProfileBaseName =	m_cmbProfileBase.SelectedProfileBase;

			propertySet.SetProperty("SegmentationProfilesBaseName",	m_ProfileBaseName);
	
		}


		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;

			// The volume field name is not saved under the page name here; it comes back through
			// volumeInfoFieldName.
			propertySet.SetProperty(PageName+".UseVolumeInfo", m_bUseVolumeInfo);
			propertySet.SetProperty(PageName+".SegProfileBaseName", m_ProfileBaseName);
		}

		[WizardParamProperty(DefaultValue=false)]
		public bool useVolumeInfo
		{
			get{return m_bUseVolumeInfo;}
			set{m_bUseVolumeInfo = value;}
		}

		[WizardParamProperty(DefaultValue="")]
		public string volumeInfoFieldName
		{
			// Reads the live selection but writes only the pending name, which OnLoad applies once
			// the field list is filled.
			get{return m_volumeFieldCtrl.SelectedFieldName;}
			set{m_volumeFieldName = value;}
		}

		// Read/write  name of the profile base (the base to use when calculating profiles),
		// from the wizard param properties
		[WizardParamProperty(DefaultValue="")]
		public string profileBaseName
		{
			get{return m_cmbProfileBase.SelectedProfileBase;}
			set{m_ProfileBaseName = value;}
		}

		private void m_checkBoxUseVolumeInfo_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_checkBoxUseVolumeInfo.Checked)
			{
				SetUseVolumeInfo(true);
			}
			else
			{
				SetUseVolumeInfo(false);
			}
		}
		/// <summary>
		/// Keeps the field control's enabled state and the result flag in step; both the checkbox
		/// handler and OnLoad go through here.
		/// </summary>
		private void SetUseVolumeInfo(bool enable)
		{
			m_volumeFieldCtrl.Enabled = enable;
			m_bUseVolumeInfo = enable;
		}
	}
}
