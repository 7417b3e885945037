using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.DataSourcesOleDB;
using ESRI.ArcGIS.Geoprocessing;
using BAInterfaces;
using ESRI.ArcGIS.CatalogUI;
using esriBA;
using BA9.Locators.WinUI;
using dalraRa.CommonControls;
using dalraRa.Controls;
using dalraRa.Common;

namespace dalraRa.CustomerStoreSetup
{
	/// <summary>
	/// Summary description for DatasetLocationTypePage.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), 
	Guid("97C81558-DF60-4a43-B46D-2FB345AA4C29")]
	public class DatasetLocationTypePage : CommonPages.BaseStaticTextImagePage
	{
		public DatasetLocationTypePage()
		{
			//
			// Required for Windows Form Designer support
			//
			m_datasetLocation = Common.DatasetLocationTypes.BA_DATASET_LOCATION_FILE;
			// Defaults apply until ReadFromPropertySet or the property setters replace them.
			// OnLoad builds the prompt text from m_dataName.
			m_dataName = "customer";
			m_datasetType = Common.DatasetTypes.BA9_DATASET_TYPE_LAYER;
			m_layerCreationSource = LayerCreationBaseDataSource.BA_LAYER_CREATION_TABLE;
			Utilities.InitUICulture();
			InitializeComponent();
			
			// Caption
			Caption = RMW.GetStr("IDS_CUSTWIZARD_NAME", this);
			// page name
			PageName = @"BA9CustomerStoreSetup.DatasetLocationTypePage";
		}

		#region Windows Form Designer generated code
		private System.Windows.Forms.RadioButton fileOption;
		private System.Windows.Forms.RadioButton loadedOption;
		private System.Windows.Forms.Label invitationLabel;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		protected Common.SetupTypes m_setupType = Common.SetupTypes.BA_SETUP_UNDEFINED;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatasetLocationTypePage));
            this.loadedOption = new System.Windows.Forms.RadioButton();
            this.fileOption = new System.Windows.Forms.RadioButton();
            this.invitationLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            this.SuspendLayout();
            // 
            // loadedOption
            // 
            resources.ApplyResources(this.loadedOption, "loadedOption");
            this.loadedOption.Name = "loadedOption";
            this.loadedOption.CheckedChanged += new System.EventHandler(this.loadedOption_CheckedChanged);
            // 
            // fileOption
            // 
            this.fileOption.Checked = true;
            resources.ApplyResources(this.fileOption, "fileOption");
            this.fileOption.Name = "fileOption";
            this.fileOption.TabStop = true;
            // 
            // invitationLabel
            // 
            resources.ApplyResources(this.invitationLabel, "invitationLabel");
            this.invitationLabel.Name = "invitationLabel";
            // 
            // DatasetLocationTypePage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.fileOption);
            this.Controls.Add(this.loadedOption);
            this.Controls.Add(this.invitationLabel);
            this.Name = "DatasetLocationTypePage";
            this.Controls.SetChildIndex(this.invitationLabel, 0);
            this.Controls.SetChildIndex(this.loadedOption, 0);
            this.Controls.SetChildIndex(this.fileOption, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
		#endregion

		#region Protected members

		protected Common.DatasetLocationTypes m_datasetLocation;
		protected string m_dataName;
		protected Common.DatasetTypes m_datasetType;
		protected LayerCreationBaseDataSource m_layerCreationSource;

		#endregion

		#region Interfaces methods and properties implementation

		/// <summary>
		/// Use this method to perform initialization just before the page will be
		/// displayed.
		/// </summary>
		public override bool OnLoad()
		{
			bool retVal = base.OnLoad();
			IMxDocument mxDocument = (IMxDocument)m_application.Document;
			// Enabling the "loaded" option depends on the dataset type: a layer needs a point
			// layer in the focus map, and a table needs at least one standalone table. For any
			// other type, Enabled keeps its previous value.
			switch (DatasetType)
			{
				case Common.DatasetTypes.BA9_DATASET_TYPE_LAYER: // We need a point layer
				loadedOption.Text = RMW.GetStr("IDS_INTHETOC", this);
				loadedOption.Enabled =
					UtilitiesDesktop.IsLayerOfTheTypeExists(mxDocument.FocusMap, esriGeometryType.esriGeometryPoint);
				// Always elnable this option in BranchBuild
				if (ManageBranch)
					loadedOption.Enabled = true;
				break;
				case Common.DatasetTypes.BA9_DATASET_TYPE_TABLE:
				loadedOption.Text = RMW.GetStr("IDS_INTHETABLE", this);
				IStandaloneTableCollection standaloneTableCollection = (IStandaloneTableCollection)mxDocument.FocusMap;
				loadedOption.Enabled = (standaloneTableCollection.StandaloneTableCount > 0);
				break;
			}
			invitationLabel.Text = RMW.GetStr("IDS_WHEREISYOUR", this) + RMW.ReplaceCustAndStoreToAlias(m_dataName) + RMW.GetStr("IDS_DATALOCATED", this);
			// Restores the saved choice. A saved LOADED falls back to the file option when
			// "loaded" is disabled, so a disabled radio button is never left checked.
			switch (m_datasetLocation)
			{
				case Common.DatasetLocationTypes.BA_DATASET_LOCATION_FILE:
				fileOption.Checked = true;
				break;
				case Common.DatasetLocationTypes.BA_DATASET_LOCATION_LOADED:
				if (loadedOption.Enabled)
					loadedOption.Checked = true;
				else
					fileOption.Checked = true;
				break;
			}
			LoadHint();

			return retVal;
		}

		/// <summary>
		/// Reads the designated property from a PropertySet.
		/// </summary>
		/// <param name="propertySet">Name/Value pairs from which to retrieve a named 
		/// value.</param>
		protected override void ReadFromPropertySet(ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
		{
			// Checking for nulls
			if (propertySet == null)
				return;
			try
			{
				// The key is scoped by PageName. A missing property or a value that does not cast
				// falls to the catch, which resets the choice to FILE.
				m_datasetLocation = (Common.DatasetLocationTypes)propertySet.GetProperty(PageName + ".BaseDatasetLocationType");
			}
			catch
			{
				m_datasetLocation = Common.DatasetLocationTypes.BA_DATASET_LOCATION_FILE;
			}
		}

		/// <summary>
		/// Writes values from this wizard's controls into a PropertySet.
		/// </summary>
		/// <param name="propertySet">Name/Value pairs to receive data from wizard.</param>
		protected override void WriteToPropertySet(ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
		{
			// Checking for nulls
			if (propertySet == null)
				return;
			{
				// Checking if something is changed
				if (fileOption.Checked)
					m_datasetLocation = Common.DatasetLocationTypes.BA_DATASET_LOCATION_FILE;
				else
					if (loadedOption.Checked)
					m_datasetLocation = Common.DatasetLocationTypes.BA_DATASET_LOCATION_LOADED;
			}
			// Saving page state in property set
			propertySet.SetProperty(PageName + ".BaseDatasetLocationType", (int)m_datasetLocation);
		}

        /// <summary>
        /// This is a separate, unscoped key for downstream consumers. It stores the same int as the
        /// page-scoped key in WriteToPropertySet.
        /// </summary>
        protected override void WriteResults(IPropertySet propertySet)
        {
            // Checking for nulls
            if (propertySet == null)
                return;

            propertySet.SetProperty("CS_BaseDatasetLocationType", (int)m_datasetLocation);
        }

		public string DataName
		{
			get { return m_dataName; }
			set
			{
				m_dataName = value;
			}
		}

		public Common.SetupTypes SetupType
		{
			get { return m_setupType; }
			set 
			{
				m_setupType = value;
			}
		}

		public Common.DatasetTypes DatasetType
		{
			get { return m_datasetType; }
			set 
			{
				m_datasetType = value;
			}
		}

		public LayerCreationBaseDataSource LayerCreationSource
		{
			get { return m_layerCreationSource; }
			set 
			{
				m_layerCreationSource = value;
			}
		}

		#endregion

		#region Page methods

		/// <summary>
		/// This method created additional pages and inserts them(in order of visibility)
		/// in the list of the wizard pages.
		/// </summary>
		protected override void DefferedSubTreeLoading()
		{
			// Load the base method
			base.DefferedSubTreeLoading();

			// Child pages copy DataName, SetupType, DatasetType and LayerCreationSource once, at
			// creation. Setting these properties on this page afterwards does not reach the
			// children.
			DatasetFilePage datasetFilePage = new DatasetFilePage();
			
			datasetFilePage.DataName = DataName;
			datasetFilePage.SetupType = SetupType;
			datasetFilePage.DatasetType = DatasetType;
			datasetFilePage.LayerCreationSource = LayerCreationSource;

			// Add to the tree (this object is going to be the parent)
			AddPageInternally(datasetFilePage,"BaseDatasetLocationType",(int)Common.DatasetLocationTypes.BA_DATASET_LOCATION_FILE);

			// Each child is registered under "BaseDatasetLocationType" with one location value:
			// FILE for the file page, LOADED for this one. That name matches the suffix
			// WriteToPropertySet saves, so the two must change together.
			MapDatasetPage mapDatasetPage = new MapDatasetPage();
			
			mapDatasetPage.DataName = DataName;
			mapDatasetPage.SetupType = SetupType;
			mapDatasetPage.DatasetType = DatasetType;
			mapDatasetPage.LayerCreationSource = LayerCreationSource;

			// Add to the tree (this object is going to be the parent)
			AddPageInternally(mapDatasetPage,"BaseDatasetLocationType",(int)Common.DatasetLocationTypes.BA_DATASET_LOCATION_LOADED);

		}

		/// <summary>
		/// Indicates if this page has wizard pages which depend from it.
		/// </summary>
		/// <returns></returns>
		/// <remarks>See IBA9WizardPage.HasChildPages method in the BaseWizardPage.cs file.</remarks>
		public override bool HasChildPages()
		{
			// Always true, because DefferedSubTreeLoading always adds two child pages.
			return true;
		}
		#endregion

		private void loadedOption_CheckedChanged(object sender, EventArgs e)
		{
			// The hint is refreshed only when one was already set; an empty or null Hint is left
			// alone.
			if (Hint != "" && Hint != null) LoadHint();
		}

		private void LoadHint()
		{
			// Only store and customer setups with a table or layer dataset set a hint. Any other
			// combination keeps the current Hint.
			if (m_setupType == Common.SetupTypes.BA_SETUP_STORE)
			{
				if (m_datasetType == Common.DatasetTypes.BA9_DATASET_TYPE_TABLE)
					Hint = RMW.GetStr("IDS_SELECT_STORE_DATA_FROM_TABLE_HINT", this);
				else if (m_datasetType == Common.DatasetTypes.BA9_DATASET_TYPE_LAYER)
					Hint = RMW.GetStr("IDS_SELECT_STORE_DATA_FROM_LAYER_HINT", this);
			}
			else if (m_setupType == Common.SetupTypes.BA_SETUP_CUSTOMER)
			{
				if (m_datasetType == Common.DatasetTypes.BA9_DATASET_TYPE_TABLE)
					Hint = RMW.GetStr("IDS_SELECT_CUSTOMER_DATA_FROM_TABLE_HINT", this);
				else if (m_datasetType == Common.DatasetTypes.BA9_DATASET_TYPE_LAYER)
					Hint = RMW.GetStr("IDS_SELECT_CUSTOMER_DATA_FROM_LAYER_HINT", this);
			}
		}
	}
}
