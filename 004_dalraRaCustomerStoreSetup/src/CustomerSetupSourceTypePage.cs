/*
 * Wizard page where the user picks which kind of source the customer layer is built from, using
 * seven radio buttons. SourceType converts between the checked button and an int value of
 * LayerCreationBaseDataSource, and it is linked to the shared result "CS_CreationBaseDatasetType".
 * Init builds the controls before base.Init runs. OnLoad then narrows which options are enabled or
 * visible, in a fixed order: the install checks, the replace-dataset rules, the address coder
 * flag, and last the locator check. Most options' CheckedChanged handlers swap the Hint text, and
 * the CCoder handler also drives the wizard's Finish button.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using dalraRa.Controls;
using dalraRa.Common;
using dalraRa.Locators;
using dalraRa.Controls.Controls;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Catalog;
using dalraRa.CommonPages;
using ESRI.ArcGIS.Location;
using ESRI.ArcGIS.CatalogUI;

namespace dalraRa.CustomerStoreSetup
{
	/// <summary>
	/// Summary description for CustomerSetupSourceTypePage.
	/// </summary>
	/// 
	 [System.Runtime.InteropServices.GuidAttribute("1C5FBDC7-7A78-4e5f-83C9-D6968C22685C")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class CustomerSetupSourceTypePage : BaseStaticTextImagePage
	{
		private System.Windows.Forms.RadioButton emptyLayerOption;
		private System.Windows.Forms.RadioButton mapReadyDataOption;
		private System.Windows.Forms.RadioButton tabularDataOption;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton listOfAddressesOption;
		private System.Windows.Forms.RadioButton xyDataOption;
		private System.Windows.Forms.RadioButton ccoderOption;
		private System.Windows.Forms.RadioButton olapDataOption;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Exposed as a wizard parameter and shared result, stored as the int value of the enum
		/// rather than the enum itself.
		/// </summary>
		[SharedResultProperty(LinkedTo = "CS_CreationBaseDatasetType"), WizardParamProperty]
		public int SourceType
		{
			get
			{
				// Falls back to tabular data when no option is checked. The getter and the setter
				// below must stay in step whenever an option is added.
				LayerCreationBaseDataSource result = LayerCreationBaseDataSource.lbdsTabulatedData;
				if (tabularDataOption.Checked)
					result = LayerCreationBaseDataSource.lbdsTabulatedData;
				else if (mapReadyDataOption.Checked)
					result = LayerCreationBaseDataSource.lbdsExistingLayer;
				else if (emptyLayerOption.Checked)
					result = LayerCreationBaseDataSource.lbdsNone;
				else if (listOfAddressesOption.Checked)
					result = LayerCreationBaseDataSource.lbdsListOfAddresses;
				else if (xyDataOption.Checked)
					result = LayerCreationBaseDataSource.lbdsCoordinateData;
                else if (ccoderOption.Checked)
                    result = LayerCreationBaseDataSource.lbdsCCoder;
				else if (olapDataOption.Checked)
					result = LayerCreationBaseDataSource.lbdsSOLAPOData;
				return (int) result;
			}
			set
			{
				int newVal = value;
				// Any value not matched below, including lbdsTabulatedData itself and unknown
				// ints, checks the tabular option. Checking one radio button unchecks its siblings
				// in the same container.
				switch (newVal)
				{
					case (int) LayerCreationBaseDataSource.lbdsExistingLayer:
						mapReadyDataOption.Checked = true;
						break;
					case (int) LayerCreationBaseDataSource.lbdsNone:
						emptyLayerOption.Checked = true;
						break;
					case (int) LayerCreationBaseDataSource.lbdsListOfAddresses:
						listOfAddressesOption.Checked = true;
						break;
					case (int) LayerCreationBaseDataSource.lbdsCoordinateData:
						xyDataOption.Checked = true;
						break;
					case (int) LayerCreationBaseDataSource.lbdsCCoder:
						ccoderOption.Checked = true;
						break;
					case (int) LayerCreationBaseDataSource.lbdsSOLAPOData:
						olapDataOption.Checked = true;
						break;
					default:
						tabularDataOption.Checked = true;
						break;
				}
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomerSetupSourceTypePage));
			this.emptyLayerOption = new System.Windows.Forms.RadioButton();
			this.mapReadyDataOption = new System.Windows.Forms.RadioButton();
			this.tabularDataOption = new System.Windows.Forms.RadioButton();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.listOfAddressesOption = new System.Windows.Forms.RadioButton();
			this.xyDataOption = new System.Windows.Forms.RadioButton();
			this.ccoderOption = new System.Windows.Forms.RadioButton();
			this.olapDataOption = new System.Windows.Forms.RadioButton();
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
			this.SuspendLayout();
			// 
			// emptyLayerOption
			// 
			resources.ApplyResources(this.emptyLayerOption, "emptyLayerOption");
			this.emptyLayerOption.Name = "emptyLayerOption";
			this.emptyLayerOption.CheckedChanged += new System.EventHandler(this.emptyLayerOption_CheckedChanged);
			// 
			// mapReadyDataOption
			// 
			resources.ApplyResources(this.mapReadyDataOption, "mapReadyDataOption");
			this.mapReadyDataOption.Name = "mapReadyDataOption";
			this.mapReadyDataOption.CheckedChanged += new System.EventHandler(this.mapReadyDataOption_CheckedChanged);
			// 
			// tabularDataOption
			// 
			this.tabularDataOption.Checked = true;
			resources.ApplyResources(this.tabularDataOption, "tabularDataOption");
			this.tabularDataOption.Name = "tabularDataOption";
			this.tabularDataOption.TabStop = true;
			this.tabularDataOption.CheckedChanged += new System.EventHandler(this.tabularDataOption_CheckedChanged);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// listOfAddressesOption
			// 
			resources.ApplyResources(this.listOfAddressesOption, "listOfAddressesOption");
			this.listOfAddressesOption.Name = "listOfAddressesOption";
			this.listOfAddressesOption.CheckedChanged += new System.EventHandler(this.listOfAddressesOption_CheckedChanged);
			// 
			// xyDataOption
			// 
			resources.ApplyResources(this.xyDataOption, "xyDataOption");
			this.xyDataOption.Name = "xyDataOption";
			this.xyDataOption.CheckedChanged += new System.EventHandler(this.xyDataOption_CheckedChanged);
			// 
			// ccoderOption
			// 
			resources.ApplyResources(this.ccoderOption, "ccoderOption");
			this.ccoderOption.Name = "ccoderOption";
			this.ccoderOption.CheckedChanged += new System.EventHandler(this.ccoderOption_CheckedChanged);
			// 
			// olapDataOption
			// 
			resources.ApplyResources(this.olapDataOption, "olapDataOption");
			this.olapDataOption.Name = "olapDataOption";
			// 
			// CustomerSetupSourceTypePage
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.olapDataOption);
			this.Controls.Add(this.ccoderOption);
			this.Controls.Add(this.xyDataOption);
			this.Controls.Add(this.tabularDataOption);
			this.Controls.Add(this.mapReadyDataOption);
			this.Controls.Add(this.emptyLayerOption);
			this.Controls.Add(this.listOfAddressesOption);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Name = "CustomerSetupSourceTypePage";
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.listOfAddressesOption, 0);
			this.Controls.SetChildIndex(this.emptyLayerOption, 0);
			this.Controls.SetChildIndex(this.mapReadyDataOption, 0);
			this.Controls.SetChildIndex(this.tabularDataOption, 0);
			this.Controls.SetChildIndex(this.xyDataOption, 0);
			this.Controls.SetChildIndex(this.ccoderOption, 0);
			this.Controls.SetChildIndex(this.olapDataOption, 0);
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
			this.ResumeLayout(false);

            Hint = RMW.GetStr("IDS_TABULAR_DATA_CUSTOMER_SETUP_HINT", this);
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// The controls are created here rather than in a constructor, so every option field is
		/// null until Init has run. The UI culture is set first so that ApplyResources picks
		/// strings for that culture. The SOLAP caption then replaces the text loaded from
		/// resources.
		/// </summary>
		public override void Init(object application, ESRI.ArcGIS.esriSystem.IPropertySet wizardParams, ESRI.ArcGIS.esriSystem.IPropertySet resultProperties)
		{			
			Utilities.InitUICulture();
			InitializeComponent();

			// Set the SOLAP customer layer name
			olapDataOption.Text = CSSOLAPUtilities.GetSOLAPCustomerDataSourceName();

			base.Init(application, wizardParams, resultProperties);
		}

		public override bool OnLoad()
		{
            bool res = base.OnLoad();          

			// The CCoder option starts enabled only when CCoder is installed. The later blocks can
			// re-enable it or narrow it further.
			ccoderOption.Enabled = RunACoderComponent.IsCCoderInstalled;

            // The SOLAP option is hidden, not just disabled, when its component can't be created
            // (the factory returns null).
            olapDataOption.Visible = CSSOLAPUtilities.CreateSOLAPCustomerSetupComponent() != null;

			// Finish is only offered while CCoder is the chosen source;
			// ccoderOption_CheckedChanged keeps this in step afterwards.
			this.Wizard.EnableFinish(ccoderOption.Checked);

			// Only the change-dataset flow with a replace action locks the choice around the
			// current SourceType. Other flows keep the states set above.
			ItemActions action = (ItemActions)m_resultProperties.GetProperty("MainWay");
			if (action == ItemActions.changeDataset)
			{
				DatasetActions datasetAction = (DatasetActions)m_resultProperties.GetProperty("ManageAction");
				if (datasetAction == DatasetActions.replaceDataset) 
				{
					if (SourceType == (int)LayerCreationBaseDataSource.lbdsSOLAPOData)
					{
						// SOLAP component cannot handle any other layer types, so disable all other options
						emptyLayerOption.Enabled = false;
						mapReadyDataOption.Enabled = false;
						tabularDataOption.Enabled = false;
						listOfAddressesOption.Enabled = false;
						xyDataOption.Enabled = false;
						ccoderOption.Enabled = false;

						olapDataOption.Enabled = true;
					}
					else
					{
						emptyLayerOption.Enabled = true;
						mapReadyDataOption.Enabled = true;
						tabularDataOption.Enabled = true;
						// Always allow to create/use table from X Y Data
						xyDataOption.Enabled = true;
						// Always allow to use CCoder
						ccoderOption.Enabled = true;
						// For example, if the replaced dataset came from a table, the
						// list-of-addresses option is disabled while the other options stay
						// enabled.
						if (SourceType == (int)LayerCreationBaseDataSource.lbdsTabulatedData)
						{
							listOfAddressesOption.Enabled = false;
						}
						else
						{
							listOfAddressesOption.Enabled = true;
						}
						olapDataOption.Enabled = false;
					}
				}				
			}

			#region [-- check address coder functionality --]
			// This can only narrow the earlier ccoderOption.Enabled assignments, so the install
			// check and the replace-mode settings still hold. Any exception while reading the flag disables
			// the option.
			try
			{
				ccoderOption.Enabled = ccoderOption.Enabled && Utilities.IsAddressCoderOptionEnabled;
			}
			catch
			{
				ccoderOption.Enabled = false;
			}
			#endregion

            // This runs last, so it overrides the Enabled = true that the replace branch gave the
            // tabular option. The selection moves to map-ready data before the two options that
            // need a locator are disabled, so no disabled option is left checked.
            bool hasLocator = LocatorUtilities.GetDefaultLocator() != null;
            if (!hasLocator)
            {
                if (tabularDataOption.Checked || listOfAddressesOption.Checked)
                {//filter the options list to not contain ones that require a locator   
                    mapReadyDataOption.Checked = true;
                }
                listOfAddressesOption.Enabled = false;
                tabularDataOption.Enabled = false;
            }

            return res;
		}		

		/// <summary>
		/// CheckedChanged fires on both check and uncheck, so Finish tracks the current CCoder
		/// state either way.
		/// </summary>
		private void ccoderOption_CheckedChanged(object sender, System.EventArgs e)
		{
			this.Wizard.EnableFinish(ccoderOption.Checked);
			Hint = RMW.GetStr("IDS_CCODER_CUSTOMER_SETUP_HINT", this);
		}

		private void tabularDataOption_CheckedChanged(object sender, System.EventArgs e)
		{
			Hint = RMW.GetStr("IDS_TABULAR_DATA_CUSTOMER_SETUP_HINT", this);
		}

		private void mapReadyDataOption_CheckedChanged(object sender, System.EventArgs e)
		{
			Hint = RMW.GetStr("IDS_MAP_READY_DATA_CUSTOMER_SETUP_HINT", this);
		}

		private void emptyLayerOption_CheckedChanged(object sender, System.EventArgs e)
		{
			Hint = RMW.GetStr("IDS_CREATE_AN_EMPRY_LAYER_CUSTOMER_SETUP_HINT", this);
		}

		private void listOfAddressesOption_CheckedChanged(object sender, System.EventArgs e)
		{
			Hint = RMW.GetStr("IDS_ENTER_CUSTOMERS_ADDRESSES_HINT", this);
		}

		private void xyDataOption_CheckedChanged(object sender, System.EventArgs e)
		{
			Hint = RMW.GetStr("IDS_X_Y_GPS_DATA_CUSTOMER_SETUP_HINT", this);
		}
		#endregion
	}
}
