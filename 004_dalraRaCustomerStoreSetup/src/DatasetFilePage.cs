/*
 * Wizard page where the user browses to the dataset (a layer, a table or an XY table) for customer
 * or store setup. Before the page loads, the caller sets SetupType, LayerCreationSource,
 * DatasetType and DataName, which shape the browse caption, the invitation text and the child
 * pages. The selected dataset moves along one path: ReadFromPropertySet restores it, OnLoad pushes
 * it into the OpenDatasetCtrl, the control's change event updates m_dataset and the Next button,
 * WriteToPropertySet pulls it back, and WriteResults publishes it. For geocoding a table with an
 * online locator, the page also shows the estimated credit use, based on the table's row count.
 */
using System;
using System.Windows.Forms;
using dalraRa.Locators;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Controls.Controls;
using dalraRa.Common;
using dalraRa.CommonPages;
using BAInterfaces;

using GEClient = dalraRa.Common.GEClient;
using CreditConsumptionParameters = dalraRa.Common.GEClient.CreditConsumptionParameters;

namespace dalraRa.CustomerStoreSetup
{
	/// <summary>
	/// Summary description for DatasetFilePage.
	/// </summary>
	/// 
	[System.Runtime.InteropServices.GuidAttribute("3676A0AA-67B0-4817-A060-019BABA6C648")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class DatasetFilePage : BaseStaticTextImagePage
	{
		#region Variables
		private System.Windows.Forms.Label invitationLabel;
        private OpenDatasetCtrl openDatasetCtrl;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Persisted in the page's own property set under PageName + ".BaseDatasetPath".
        /// </summary>
        protected string m_datasetPath = "";
        protected string m_dataName = "";
        protected string m_gxDialogText = "";
        /// <summary>
        /// The current selection. It is only published to the shared results by WriteResults.
        /// </summary>
        protected IDataset m_dataset;
        protected DatasetTypes m_datasetType = DatasetTypes.dtFeatureDataset;
        /// <summary>
        /// This value and SetupType decide the browse caption, the locator checks and which child
        /// pages are attached.
        /// </summary>
        protected LayerCreationBaseDataSource m_layerCreationSource = LayerCreationBaseDataSource.lbdsTabulatedData;
        protected SetupTypes m_setupType;
        #endregion
		#region Properties

		public string BrowseDialogCaption 
		{
			get { return m_gxDialogText; }
			set { m_gxDialogText = value; }
		}

		public string DataName 
		{
			get { return m_dataName; }
			set { m_dataName = value; }
		}

        /// <summary>
        /// Setting the type also sets the Hint. Values other than customer or store leave the Hint
        /// unchanged.
        /// </summary>
        public SetupTypes SetupType
        {
            get { return m_setupType; }
            set
            {
                m_setupType = value;
                if (m_setupType == SetupTypes.stCustomer)
                    Hint = Common.RMW.GetStr("IDS_BROWSE_TO_CUSTOMER_DATA_HINT", this);
                else if (m_setupType == SetupTypes.stStore)
                    Hint = Common.RMW.GetStr("IDS_BROWSE_TO_STORE_DATA_HINT", this);
            }
        }

		public DatasetTypes DatasetType 
		{
			get { return m_datasetType; }
			set { m_datasetType = value; }
		}

		public LayerCreationBaseDataSource LayerCreationSource 
		{
			get { return m_layerCreationSource; }
			set { m_layerCreationSource = value; }
		}
		#endregion
		#region Component Designer generated code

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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatasetFilePage));
            this.invitationLabel = new System.Windows.Forms.Label();
            this.openDatasetCtrl = new dalraRa.Controls.Controls.OpenDatasetCtrl();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            this.SuspendLayout();
            // 
            // invitationLabel
            // 
            resources.ApplyResources(this.invitationLabel, "invitationLabel");
            this.invitationLabel.Name = "invitationLabel";
            // 
            // openDatasetCtrl
            // 
            this.openDatasetCtrl.BrowseDialogText = "Add Layer";
            this.openDatasetCtrl.DatasetType = dalraRa.Common.DatasetTypes.dtFeatureDataset;
            resources.ApplyResources(this.openDatasetCtrl, "openDatasetCtrl");
            this.openDatasetCtrl.Name = "openDatasetCtrl";
            this.openDatasetCtrl.SelectedDataset = null;
            this.openDatasetCtrl.SelectedDatasetPath = "";
            this.openDatasetCtrl.OnSelectedDatasetChanged += new dalraRa.Controls.Controls.OpenDatasetCtrl.SelectedDatasetChanged(this.openDatasetCtrl_OnSelectedDatasetChanged);
            // 
            // DatasetFilePage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.openDatasetCtrl);
            this.Controls.Add(this.invitationLabel);
            this.Name = "DatasetFilePage";
            this.Controls.SetChildIndex(this.invitationLabel, 0);
            this.Controls.SetChildIndex(this.openDatasetCtrl, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
		#region Public Methods

		/// <summary>
		/// PageName prefixes the stored path key, so renaming it would make earlier saved paths
		/// unreachable.
		/// </summary>
		public DatasetFilePage()
		{
			Utilities.InitUICulture();
			//
			// Required for Windows Form Designer support
			//			
			InitializeComponent();

            this.Caption = Common.RMW.GetStr("IDS_CUSTWIZARD_NAME", this);
            this.PageName = "BA9CustomerStoreSetup.DatasetFilePage";
		}

		public override bool OnLoad()
		{
            bool res = base.OnLoad();

			// Only existing-layer, tabular and coordinate sources set a caption. Other sources
			// keep whatever BrowseDialogCaption already holds.
			switch(this.LayerCreationSource) 
			{
				case LayerCreationBaseDataSource.lbdsExistingLayer:
					if (this.SetupType == SetupTypes.stStore)
						this.BrowseDialogCaption = RMW.GetStr("IDS_ADDSTORELAYER", this);
					else					
						this.BrowseDialogCaption = RMW.GetStr("IDS_ADDCUSTLAYER", this);
					break;
				case LayerCreationBaseDataSource.lbdsTabulatedData:
					if (this.SetupType == SetupTypes.stStore)
						this.BrowseDialogCaption = RMW.GetStr("IDS_ADDSTORETABLE", this);
					else					
						this.BrowseDialogCaption = RMW.GetStr("IDS_ADDCUSTTABLE", this);
					break;
				case LayerCreationBaseDataSource.lbdsCoordinateData:
					if (this.SetupType == SetupTypes.stStore)
						this.BrowseDialogCaption = RMW.GetStr("IDS_ADDSTOREXYTABLE", this);
					else					
						this.BrowseDialogCaption = RMW.GetStr("IDS_ADDCUSTXYTABLE", this);
					break;
			}


            // Cached state is pushed into the control. The path is then cleared when there is no
            // dataset, so a path is never shown without one.
            this.openDatasetCtrl.DatasetType = this.m_datasetType;
            this.openDatasetCtrl.BrowseDialogText = this.m_gxDialogText;
            this.openDatasetCtrl.SelectedDataset = this.m_dataset;
            this.openDatasetCtrl.SelectedDatasetPath = this.m_datasetPath;

            if (this.openDatasetCtrl.SelectedDataset == null)
                this.openDatasetCtrl.SelectedDatasetPath = "";

            string dataName = "";

            // The match is case-insensitive: a DataName equal to the customer or store word
            // becomes its plural alias. Any other name is used as given.
            if (this.m_dataName.ToUpper() == RMW.Customer.ToUpper())
                dataName = RMW.PluralCustomerAlias;
            else if (this.m_dataName.ToUpper() == RMW.Store.ToUpper())
                dataName = RMW.PluralStoreAlias;
            else
                dataName = this.m_dataName;


            this.invitationLabel.Text = string.Format(RMW.GetStr("IDS_WHICHFILECONTAINS", this), dataName);

            // Reset on every load. It is set again only for tabular data, with credit display on
            // and an online locator, after a successful sign-in.
            m_showCredits = false;

            if (LayerCreationBaseDataSource.lbdsTabulatedData == this.LayerCreationSource
                 && GlobalProperties.DisplayCreditsConsumption)
            {
                ILocator locator = null;
                // The locator chosen earlier in the wizard ("G_Locator") takes priority, and the
                // default locator is only the fallback.
                TryGetResultProperty("G_Locator", ref locator);
                if (locator == null)
                    locator = LocatorUtilities.GetDefaultLocator();

                if (CSSUtilitiesDesktop.IsOnlineLocator(locator))
                { //If this page will result in a geocoding operation, show credit usage information
                    if (!AGOUtilities.SignedInWithOrganizationalLevel2Account)
                    {
                        // If sign-in is not completed, OnLoad returns false before the credit
                        // display is enabled.
                        if (!AGOUtilities.AttemptSignIn(true, true))
                            return false;
                    }

              
                    m_showCredits = true;
                }
            }

            //Call the reaction event to update(e.g. show) the credit consumption display
            this.openDatasetCtrl_OnSelectedDatasetChanged(this, null);

            return res;
		}

		/// <summary>
		/// base.OnNext runs first. A missing dataset blocks moving on with an error box, and table
		/// input must also pass the locator size limits.
		/// </summary>
		public override bool OnNext()
		{
            bool res = base.OnNext();

            if (m_dataset == null)
			{
				Win32.MessageBox(this.Handle,RMW.GetStr("IDS_NODATASELECTED", this), 
					RMW.GetStr("IDS_BA", this), 16/*MBS_ERROR*/);
				return false;
			}

			// Performance issue, check the size of the input table
			if (LayerCreationBaseDataSource.lbdsTabulatedData == this.LayerCreationSource)
			{
				if (!CSSUtilitiesDesktop.CheckLocatorLimits(m_dataset, this))
				{
					return false;
				}
			}

			return res;
		}

		/// <summary>
		/// The dataset comes from the shared results and the path from this page's own key. A
		/// failed read on either falls back to null or an empty string.
		/// </summary>
		protected override void ReadFromPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;

            try
            {
                m_dataset = (IDataset)GetResultProperty("BaseDataset");
            }
            catch
            {
                m_dataset = null;
            }

            try
            {
                m_datasetPath = (string)propertySet.GetProperty(this.PageName + ".BaseDatasetPath");
            }
            catch
            {
                m_datasetPath = "";
            }
		}

		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;

            // The control is the source of truth at save time, so both cached fields are refreshed
            // from it before the path is stored.
            m_datasetPath = openDatasetCtrl.SelectedDatasetPath;
            m_dataset = openDatasetCtrl.SelectedDataset;

            propertySet.SetProperty(this.PageName + ".BaseDatasetPath", m_datasetPath);
		}

		/// <summary>
		/// DefaultName is written only when a dataset exists. BaseDataset and CS_BaseDatasetPath
		/// are always written, possibly as null or empty.
		/// </summary>
		protected override void WriteResults(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;

            if (m_dataset != null)
            {
                string name = m_dataset.Name;
                propertySet.SetProperty("DefaultName", name);
            }

            propertySet.SetProperty("BaseDataset", m_dataset);
            propertySet.SetProperty("CS_BaseDatasetPath", m_datasetPath);
		}
        /// <summary>
        /// Child pages chain by source. An existing layer goes straight to the fields page. A table
        /// goes to a geocoding page whose child is the fields page. Coordinates go to a lat/lon
        /// page, given this SetupType, whose child is the fields page. A list of addresses attaches
        /// nothing.
        /// </summary>
        protected override void DefferedSubTreeLoading()
        {
            base.DefferedSubTreeLoading();

            switch (LayerCreationSource)
            {
                case LayerCreationBaseDataSource.lbdsExistingLayer:
                    if (SetupType == SetupTypes.stStore)
                        AddPageInternally(new StoreSetupLayerFieldsPage(), "", "");
                    else
                        AddPageInternally(new CustomerSetupLayerFieldsPage(), "", "");
                    break;
                case LayerCreationBaseDataSource.lbdsTabulatedData:
                    TableGeocodingPage tablePage = new TableGeocodingPage();
                    AddPageInternally(tablePage, "", "");

                    if (SetupType == SetupTypes.stStore)
                        tablePage.AddPageInternally(new StoreSetupLayerFieldsPage(), "", "");
                    else
                        tablePage.AddPageInternally(new CustomerSetupLayerFieldsPage(), "", "");
                    break;
                case LayerCreationBaseDataSource.lbdsCoordinateData:
                    LatLonFieldsPage latLonPage = new LatLonFieldsPage();
                    latLonPage.SetupType = this.SetupType;
                    AddPageInternally(latLonPage, "", "");
                    if (SetupType == SetupTypes.stStore)
                        latLonPage.AddPageInternally(new StoreSetupLayerFieldsPage(), "", "");
                    else
                        latLonPage.AddPageInternally(new CustomerSetupLayerFieldsPage(), "", "");
                    break;
                case LayerCreationBaseDataSource.lbdsListOfAddresses:
                    break;
            }
        }
		public override bool HasChildPages() { return true; }
		#endregion

		#region Private Event Handlers

        protected bool m_showCredits = false;

		/// <summary>
		/// Next is enabled only when a dataset is selected, and this is skipped while no Wizard is
		/// attached. With credits shown, the count of all rows (null filter) is passed as
		/// AddressCount to the async display. Any exception in this handler is swallowed.
		/// </summary>
		private void openDatasetCtrl_OnSelectedDatasetChanged(object sender, System.EventArgs e)
		{
            try
            {
                m_dataset = openDatasetCtrl.SelectedDataset;
                if (this.Wizard != null)
                    this.Wizard.EnableNext(m_dataset != null);

                if (m_showCredits)
                {
                    ITable t = m_dataset as ITable;
                    int rowCount = t.RowCount(null);

                    CreditConsumptionParameters paramz = new CreditConsumptionParameters();
                    paramz.AddressCount = rowCount;
                    this.CreditsDisplay.ShowAsync(paramz);
                }
            }
            catch
            {
            }
		}

		#endregion
	}
}
