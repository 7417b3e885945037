/*
 * A wizard page in which the user picks, from a set of radio buttons, the source that a customer
 * store layer is built from, and which publishes that choice as the integer SourceType, linked to
 * the shared result property. Init must run before the controls or SourceType are used, because it
 * builds the controls through InitializeComponent and then sets the OLAP option's caption. OnLoad
 * then enables, disables, hides or re-selects options based on installed components, the workflow
 * stored in the result properties, and whether a default locator exists. Each option's
 * CheckedChanged handler except the OLAP one replaces the page hint, and the community coder
 * handler also switches the wizard's Finish button.
 */
using System;
using System.Windows.Forms;
using System.Resources;

using dalraRa.Common;
using ESRI.ArcGIS.esriSystem;
using dalraRa.CommonPages;

namespace dalraRa.CustomerStoreSetup
{
	/// <summary>
	/// Add customer store setup (one of the main workflow way) source type dataset wizard page.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.Guid("B6EE37A0-A15F-49da-A6D7-F6022811FE6B")]
    public class StoreSetupSourceTypePage : BaseStaticTextImagePage
	{
        #region "Control windows members."

		/// <summary>
		/// Each radio button stands for one LayerCreationBaseDataSource value in SourceType, and
		/// all of them sit in the page's own Controls collection, so checking one unchecks the
		/// others.
		/// </summary>
		private RadioButton emptyLayerOption;
		private RadioButton mapReadyDataOption;
		private RadioButton tabularDataOption;
		private Label label2;
		private Label label1;
		private RadioButton listOfAddressesOption;
		private RadioButton xyDataOption;
        private RadioButton ccoderOption;
        private RadioButton olapDataOption;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region "Constructor, properties and methods."
		/// <summary>
		/// The tabular hint matches tabularDataOption, which InitializeComponent checks by default;
		/// the controls themselves do not exist until Init runs.
		/// </summary>
		public StoreSetupSourceTypePage()
		{
			Hint = RMW.GetStr("IDS_TABULAR_DATA_HINT", this);
		}

		/// <summary>
		/// Getter/setter that indicates the selected source type for the customer store.
		/// </summary>
		[SharedResultProperty(LinkedTo = "CS_CreationBaseDatasetType"), WizardParamProperty]
        public int SourceType
		{
			// The options are tested in a fixed order and the first checked one wins; if none is
			// checked, the result falls back to TabularData. For example, with xyDataOption
			// checked the XYData value is cast to int.
			get 
			{
                LayerCreationBaseDataSource srcType = LayerCreationBaseDataSource.LayerCreationBaseDataSource_TabularData;

				if (tabularDataOption.Checked)
				{
                    srcType = LayerCreationBaseDataSource.LayerCreationBaseDataSource_TabularData;
				}
				else if (mapReadyDataOption.Checked)
				{
                    srcType = LayerCreationBaseDataSource.LayerCreationBaseDataSource_MapReadyData;
				}
				else if (emptyLayerOption.Checked)
				{
                    srcType = LayerCreationBaseDataSource.LayerCreationBaseDataSource_EmptyLayer;
				}
				else if (listOfAddressesOption.Checked)
				{
                    srcType = LayerCreationBaseDataSource.LayerCreationBaseDataSource_AddressList;
				}
				else if (xyDataOption.Checked)
				{
                    srcType = LayerCreationBaseDataSource.LayerCreationBaseDataSource_XYData;
				}
				else if (ccoderOption.Checked)
				{
					srcType = LayerCreationBaseDataSource.LayerCreationBaseDataSource_UseCCLocator;
				}
                else if (olapDataOption.Checked)
				{
                    srcType = LayerCreationBaseDataSource.LayerCreationBaseDataSource_OlapData;
				}
				return (int) srcType;
			}
			// The int is cast to the enum without a range check, so any value not matched below,
			// including TabularData itself or an unknown number, checks tabularDataOption;
			// checking an option also raises its CheckedChanged handler, which updates Hint.
			set
			{
                LayerCreationBaseDataSource srcType = (LayerCreationBaseDataSource)value;
				switch (srcType)
				{
                    case LayerCreationBaseDataSource.LayerCreationBaseDataSource_MapReadyData:
						mapReadyDataOption.Checked = true;
                        break;
                    case LayerCreationBaseDataSource.LayerCreationBaseDataSource_EmptyLayer:
						emptyLayerOption.Checked = true;
						break;
                    case LayerCreationBaseDataSource.LayerCreationBaseDataSource_AddressList:
						listOfAddressesOption.Checked = true;
						break;
                    case LayerCreationBaseDataSource.LayerCreationBaseDataSource_XYData:
						xyDataOption.Checked = true;
						break;
					case LayerCreationBaseDataSource.LayerCreationBaseDataSource_UseCCLocator:
						ccoderOption.Checked = true;
						break;
                    case LayerCreationBaseDataSource.LayerCreationBaseDataSource_OlapData:
						olapDataOption.Checked = true;
						break;
					default:
						tabularDataOption.Checked = true;
						break;
				}
			}
		}

		/// <summary>
		/// Required method for Designer support - do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
        	System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StoreSetupSourceTypePage));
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
            // StoreSetupSourceTypePage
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
            this.Name = "StoreSetupSourceTypePage";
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
		/// Overrides Init from BasePage.cs/vb
		/// </summary>
		public override void Init(object application, ESRI.ArcGIS.esriSystem.IPropertySet wizardParams, IPropertySet resultProperties)
		{
			// Called before InitializeComponent, so the ApplyResources calls there run after any
			// UI culture change made here.
			Utilities.InitUICulture();
			InitializeComponent();
            // Must follow InitializeComponent, otherwise ApplyResources would overwrite this
            // caption with the resource text.
            olapDataOption.Text = CSSOLAPUtilities.GetSOLAPStoreDataSourceName();
			base.Init (application, wizardParams, resultProperties);
		}

		public override bool OnLoad()
		{
			bool bRes = base.OnLoad();

			// This value is overwritten later in OnLoad by the update-workflow branch and narrowed
			// by the AddressCoder check, so it is not final.
			ccoderOption.Enabled = RunACoderComponent.IsCCoderInstalled;            
            
            //The Option is visible if there is a SOLAP Client
            olapDataOption.Visible = (CSSOLAPUtilities.CreateSOLAPStoreSetupComponent() != null);

            // Finish is offered only while the community coder option is checked, the same rule
            // ccoderOption_CheckedChanged applies later.
            Wizard.EnableFinish(ccoderOption.Checked);

		    ItemActions selectedAction = (ItemActions) m_resultProperties.GetProperty("MainWay");
			if (selectedAction == ItemActions.Customers_AddToMap)
			{
				// Check selection
				DatasetActions updateAction = (DatasetActions) m_resultProperties.GetProperty("ManageAction");
				if (updateAction == DatasetActions.Customers_UpdateInMap)
				{
                    // When updating an existing store, an OLAP-based store locks the page to OLAP,
                    // and any other source excludes OLAP. For example, a tabular store keeps every
                    // option enabled except the address list and OLAP options.
                    if (SourceType == (int)LayerCreationBaseDataSource.LayerCreationBaseDataSource_OlapData)
					{
						// Force selection to olap data set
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
						// Enable all except address list data choice
						emptyLayerOption.Enabled = true;
						mapReadyDataOption.Enabled = true;
						tabularDataOption.Enabled = true;
						xyDataOption.Enabled = true;
						ccoderOption.Enabled = true;
                        if (SourceType == (int)LayerCreationBaseDataSource.LayerCreationBaseDataSource_TabularData)
						{
							listOfAddressesOption.Enabled = false;
						}
						else
						{
							listOfAddressesOption.Enabled = true;
						}

						// Do not enable olap data set
						olapDataOption.Enabled = false;
					}
				}
			}

            // If AddressCoder is not installed disable ccoderOption
            try
            {
                // Any exception while querying the option is treated as the option being
                // unavailable.
                ccoderOption.Enabled = ccoderOption.Enabled && Utilities.IsAddressCoderOptionEnabled;
            }
            catch
            {
                ccoderOption.Enabled = false;
            }

			// This check runs last, so it overrides the enables set above. Without a default
			// locator, the tabular and address list sources are disabled, and a selection on
			// either moves to map-ready data so that no disabled option stays checked.
			if (LocatorUtilities.GetDefaultLocator() == null)
			{
				if (tabularDataOption.Checked || listOfAddressesOption.Checked)
				{
					mapReadyDataOption.Checked = true;
				}

				listOfAddressesOption.Enabled = false;
				tabularDataOption.Enabled = false;
			}

			// The base class's OnLoad result is passed through unchanged; the checks above never
			// alter it.
			return bRes;
		}

        /// <summary>
        /// This fires both when the option is checked and when it is unchecked, and EnableFinish
        /// reads the new state, so unchecking it disables Finish again.
        /// </summary>
        private void ccoderOption_CheckedChanged(object sender, EventArgs e)
        {
            Wizard.EnableFinish(ccoderOption.Checked);
            Hint = RMW.GetStr("IDS_STORE_CCODER_DATA_HINT", this);
        }

		private void tabularDataOption_CheckedChanged(object sender, EventArgs e)
		{
			Hint = RMW.GetStr("IDS_TABULAR_DATA_HINT", this);
		}

		private void mapReadyDataOption_CheckedChanged(object sender, EventArgs e)
		{
			Hint = RMW.GetStr("IDS_MAP_READY_DATA_HINT", this);
		}

		private void emptyLayerOption_CheckedChanged(object sender, EventArgs e)
		{
			Hint = RMW.GetStr("IDS_CREATE_AN_EMPTY_LAYER_HINT", this);
		}

		private void listOfAddressesOption_CheckedChanged(object sender, EventArgs e)
		{
			Hint = RMW.GetStr("IDS_ENTER_STORES_ADRESSES_HINT", this);
		}

		private void xyDataOption_CheckedChanged(object sender, EventArgs e)
		{
			Hint = RMW.GetStr("IDS_X_Y_GPS_DATA_HINT", this);
		}	
		#endregion
	}
}
