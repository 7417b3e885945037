/*
 * Lets the user pick the map layer or standalone table that holds the customer or store data, and
 * adds the wizard pages that follow it. OnLoad first tries to put a remembered dataset back into
 * the map, either by rebuilding an XY event layer from a table, its two coordinate fields and a
 * spatial reference factory code, or by opening a feature class from a stored path. It then fills
 * the layer combo and restores the earlier selection or picks a default. WriteToPropertySet stores
 * the selection, and how to rebuild it, under keys prefixed with PageName; ReadFromPropertySet
 * reads them back, and WriteResults passes the chosen name and dataset on as results.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using System.Reflection;

using ESRI.ArcGIS.esriSystem;

using ESRI.ArcGIS.ArcMapUI;

using ESRI.ArcGIS.Carto;

using ESRI.ArcGIS.Catalog;

using System.Runtime.InteropServices;
using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.Controls.Controls;
using dalraRa.Common.GEClient;
using dalraRa.Controls;

namespace dalraRa.CustomerStoreSetup
{
	/// <summary>
	/// Wizard page that selects the layer or table holding the customer or store data.
	/// </summary>
    [ClassInterface(ClassInterfaceType.None),
        Guid("BAA3EA61-8019-4831-8B1E-47960B7968D6")]		
	public class MapDatasetPage : BaseStaticTextImagePage
    {
        /// <summary>
        /// Kind of data the page asks about; compared case-insensitively with RMW.Customer and
        /// RMW.Store to choose the wording of the prompt and the default layer.
        /// </summary>
        protected string m_dataName;
        protected DatasetTypes m_datasetType;
        protected string m_datasetName;
        /// <summary>
        /// Combo position of the earlier selection; -1 means none is stored, and OnLoad then falls
        /// back to the default layer.
        /// </summary>
        protected int m_datasetIndex;
        /// <summary>
        /// Factory code used to rebuild the spatial reference of an XY event layer; -1 when none
        /// was read.
        /// </summary>
        protected int m_xyEventSRFactoryCode;

        /// <summary>
        /// Builds the pages that follow this one, chosen by LayerCreationSource. Existing data goes
        /// straight to the store or customer fields page. Address data puts a geocoding page in
        /// between, and coordinate data puts a lat/long fields page in between. In those two cases
        /// the fields page is a child of that middle page, so it comes after it.
        /// </summary>
        protected override void DefferedSubTreeLoading()
        {
            base.DefferedSubTreeLoading();

            switch (LayerCreationSource)
            {
                case LayerCreationBaseDataSource.ExistingData: 
                    if (SetupType == SetupTypes.Store)
                        this.AddPageInternally(new StoreSetupLayerFieldsPage());
                    else
                        this.AddPageInternally(new CustomerSetupLayerFieldsPage());
                    break;

                case LayerCreationBaseDataSource.Address:
                    dalraRa.Locators.TableGeocodingPage addressPage = new dalraRa.Locators.TableGeocodingPage();
                    AddPageInternally(addressPage);
                    if (SetupType == SetupTypes.Store)
                        addressPage.AddPageInternally(new StoreSetupLayerFieldsPage());
                    else
                        addressPage.AddPageInternally(new CustomerSetupLayerFieldsPage());
                    break;

                // Decimal-degree and degrees-minutes-seconds sources add no child pages here.
                case LayerCreationBaseDataSource.Coordinates_DD:
                case LayerCreationBaseDataSource.Coordinates_DMS:
                    break;

                case LayerCreationBaseDataSource.Coordinates:
                    
                   //Lat/long fields page
                    dalraRa.CustomerStoreSetup.LatLonFieldsPage page = new dalraRa.CustomerStoreSetup.LatLonFieldsPage();
                    page.SetupType = this.SetupType;
                    AddPageInternally(page);
                    if (SetupType == SetupTypes.Store)
                        page.AddPageInternally(new StoreSetupLayerFieldsPage());
                    else
                        page.AddPageInternally(new CustomerSetupLayerFieldsPage());
                    break;
            }
        }

        /// <summary>
        /// Defaults are a feature dataset, no stored selection (index and factory code -1) and
        /// address as the creation source.
        /// </summary>
        public MapDatasetPage()
        {
            m_dataName = "";
            m_datasetType = DatasetTypes.Feature;
            m_datasetName = "";
            m_datasetIndex = -1;
            m_xyEventSRFactoryCode = -1;
            m_layerCreationSource = LayerCreationBaseDataSource.Address;


            // Runs before InitializeComponent, which applies the resource strings to the controls.
            Utilities.InitUICulture();

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            Caption = RMW.GetStr("IDS_CUSTWIZARD_NAME", this);
            // PageName prefixes every property key this page reads and writes, e.g.
            // BA9CustomerStoreSetup.MapDatasetPage.BaseDatasetName.
            this.PageName = "BA9CustomerStoreSetup.MapDatasetPage";
        }

        public override bool OnLoad()
        {
            bool res = base.OnLoad();//does not touch your initialization code
            
            // Called before the combo is set up, so any layer it adds is already in the map
            // document.
            this.TryToAddDatasourceToMap();

            layersCombo.Application = m_application;
            layersCombo.ExpandGroupLayers = true;
            string layerDataName = "";
            // Example: m_dataName "CUSTOMER" matches RMW.Customer in any case, so the prompt shows
            // PluralCustomerAlias; any other name is shown as it is.
            if (m_dataName.ToUpper() == (dalraRa.Common.RMW.Customer).ToUpper())
                layerDataName = dalraRa.Common.RMW.PluralCustomerAlias;
            else if (m_dataName.ToUpper() == (dalraRa.Common.RMW.Store).ToUpper())
                layerDataName = dalraRa.Common.RMW.PluralStoreAlias;
            else
                layerDataName = m_dataName;

            if (m_datasetType == DatasetTypes.Feature)
            {
                invitationLabel.Text = string.Format(RMW.GetStr("IDS_WHICHLAYERCONTAINS", this), layerDataName);
                layersCombo.DatasetType = DatasetTypes.Feature;
                // Feature datasets are limited to line, point and polygon layers; standalone
                // tables keep the filter of 0 set in InitializeComponent.
                layersCombo.Filter = layersCombo.Filter = dalraRa.Controls.Controls.LayersComboboxCtrl.LayersComboboxFilter.FeatureLines | dalraRa.Controls.Controls.LayersComboboxCtrl.LayersComboboxFilter.FeaturePoints | dalraRa.Controls.Controls.LayersComboboxCtrl.LayersComboboxFilter.FeaturePolygon;
            }
            else if (m_datasetType == DatasetTypes.Standalone)
            {
                invitationLabel.Text = string.Format(RMW.GetStr("IDS_WHICHTABLECONTAINS", this), layerDataName);
                layersCombo.DatasetType = DatasetTypes.Standalone;
            }

            // A stored selection needs both a name and a non-negative index. The index is tried
            // first, and the name is also applied when the item at that index has a different
            // name.
            if (m_datasetName != "" && m_datasetName != null && m_datasetIndex >= 0)
            {
                // restore previous selection if it exists
                layersCombo.SelectedIndex = m_datasetIndex;
                if (!(layersCombo.SelectedName.Equals(m_datasetName)))
                    layersCombo.SelectedName = m_datasetName;
            }
            else if (m_dataName.ToUpper() == (dalraRa.Common.RMW.Customer).ToUpper())
                // the default dataset for customers is the 'customer points' layer
                ControlUtilities.SelectFirstLayer(layersCombo, m_application, MetadataValues.LayerTypes.CustomerPoints);
            else if (m_dataName.ToUpper() == (dalraRa.Common.RMW.Store).ToUpper())
                // the default dataset for stores is the 'store points' layer
                ControlUtilities.SelectFirstLayer(layersCombo, m_application, MetadataValues.LayerTypes.StorePoints);

            // Next starts enabled only if the combo lists something; the handler called at the end
            // of OnLoad then sets it from whether a dataset is selected.
            if (Wizard != null)
                Wizard.EnableNext((layersCombo.ListCount > 0));
            
            m_showCredits = false;
            // Credit use is shown only for address-based setup with credit display on, an online
            // locator and an organizational level-2 sign-in.
            if (this.LayerCreationSource == LayerCreationBaseDataSource.Address &&
                dalraRa.Common.GlobalProperties.DisplayCreditsConsumption)
            {	
                ILocator locator = null;
                // Uses the locator chosen earlier in the wizard under G_Locator, or the default
                // locator if none was stored.
                this.TryGetResultProperty("G_Locator", ref locator);
                if (locator == null)
                    locator = Common.LocatorUtilities.GetDefaultLocator();
                
                if ( CSSUtilitiesDesktop.IsOnlineLocator(locator)
                     && Common.AGOUtilities.SignedInWithOrganizationalLevel2Account)
                    m_showCredits = true;
            }

            // Runs the selection handler once by hand, so m_dataset, the credit display and Next
            // match the selection restored above.
            layersCombo_OnSelectedDatasetChanged(this, null);
            return res;
        }

        /// <summary>
        /// Re-adds the remembered dataset when a name is stored but no layer of that name is in the
        /// document. A stored XY event table path takes priority over a plain dataset path. Any
        /// exception is caught, and the page loads without the layer.
        /// </summary>
        private void TryToAddDatasourceToMap()
        {
            try
            {
                if (!string.IsNullOrEmpty(this.m_datasetName) && 
                    Common.UtilitiesDesktop.FindLayerInDocByName(this.m_datasetName, (IMxDocument)m_application.Document) == null)
                {
                    if (!string.IsNullOrEmpty(this.m_xyEventTablePath))
                    {
                        ITable xyEventSource = Common.DBUtilities.OpenDataset(this.m_xyEventTablePath) as ITable;
                        if (xyEventSource != null)
                        {
                            IXYEventSourceName eventName = new XYEventSourceNameClass() as IXYEventSourceName;
                            IXYEvent2FieldsProperties eventProps = new XYEvent2FieldsPropertiesClass() as IXYEvent2FieldsProperties;

                            eventProps.XFieldName = this.m_xyEventXField;
                            eventProps.YFieldName = this.m_xyEventYField;
                            // No Z field, so the event layer is built from X and Y only.
                            eventProps.ZFieldName = "";
                            ISpatialReferenceFactory sp = new SpatialReferenceEnvironmentClass();
                            // The projected flag picks which factory method reads the code,
                            // matching how WriteToPropertySet stored it.
                            ISpatialReference sr =
                                (this.m_xyEventSRProjected)
                                    ? sp.CreateProjectedCoordinateSystem(m_xyEventSRFactoryCode)
                                    : sp.CreateGeographicCoordinateSystem(m_xyEventSRFactoryCode);
                            eventName.EventProperties = (IXYEventProperties)eventProps;
                            // The event source refers to the table by its full name, not by the
                            // opened table object.
                            eventName.EventTableName = (xyEventSource as ESRI.ArcGIS.Geodatabase.IDataset).FullName;
                            eventName.SpatialReference = sr;

                            // Opening the event source name gives a point feature class, which is
                            // added under the stored layer name.
                            IFeatureClass fClass = (eventName as ESRI.ArcGIS.esriSystem.IName).Open() as IFeatureClass;
                            IFeatureLayer fLayer = new FeatureLayerClass();
                            fLayer.FeatureClass = fClass;
                            fLayer.Name = this.m_datasetName;
                            Utilities.AddLayerToDocument(fLayer);
                        }

                    }
                    else if (!string.IsNullOrEmpty(this.m_regularDatasetPath))
                    {
                        // A plain stored path is re-added only when the page expects feature data,
                        // and it is opened as a feature class.
                        if (m_datasetType != DatasetTypes.Standalone && m_datasetType == DatasetTypes.Feature)
                        {
                            if (Common.UtilitiesDesktop.FindLayerInDocByName(this.m_datasetName, (IMxDocument)m_application.Document) == null)
                            {
                                IFeatureClass fClass = Common.DBUtilities.OpenDataset(this.m_regularDatasetPath) as IFeatureClass;
                                IFeatureLayer fLayer = new FeatureLayerClass();
                                fLayer.FeatureClass = fClass;
                                fLayer.Name = this.m_datasetName;
                                Utilities.AddLayerToDocument(fLayer);
                            }
                        }
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// For address setups the base result is replaced by false when CheckLocatorLimits rejects
        /// the selected dataset, so the wizard stays on this page.
        /// </summary>
        public override bool OnNext()
        {
            bool res = base.OnNext();
            if (this.LayerCreationSource == LayerCreationBaseDataSource.Address &&
                !CSSUtilitiesDesktop.CheckLocatorLimits(m_dataset, this))
                return false;
            return res;
        }
        
        /// <summary>
        /// Each key is read in its own try block. A missing or wrongly typed value resets only that
        /// field (strings to "", index and factory code to -1, projected flag to false), and the
        /// others still load.
        /// </summary>
        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;

            try
            {
                this.m_dataset = (IDataset)propertySet.GetProperty(PageName + ".BaseMapDataset");
            }
            catch
            {
                this.m_dataset = null;
            }

            try
            {
                this.m_datasetIndex = (int)propertySet.GetProperty(PageName + ".BaseDatasetIndex");
            }
            catch
            {
                this.m_datasetIndex = -1;
            }
            
            try
            {
                this.m_datasetName = (string)propertySet.GetProperty(PageName + ".BaseDatasetName");
            }
            catch
            {
                this.m_datasetName = "";
            }

            try
            {
                this.m_xyEventTablePath = (string)propertySet.GetProperty(PageName + ".XYEventTablePath");
            }
            catch { this.m_xyEventTablePath = ""; }

            try
            {
                this.m_xyEventXField = (string)propertySet.GetProperty(PageName + ".XYEventXField");
            }
            catch { this.m_xyEventXField = ""; }

            try
            {
                this.m_xyEventYField = (string)propertySet.GetProperty(PageName + ".XYEventYField");
            }
            catch { this.m_xyEventYField = ""; }

            try { this.m_xyEventSRFactoryCode = (int)propertySet.GetProperty(PageName + ".XYEventSRFactoryCode"); }
            catch { this.m_xyEventSRFactoryCode = -1; }

            try { this.m_xyEventSRProjected = (bool)propertySet.GetProperty(PageName + ".XYEventSRProjected"); }
            catch { this.m_xyEventSRProjected = false; }

            try { this.m_regularDatasetPath = (string)propertySet.GetProperty(PageName + ".DatasetPath"); }
            catch { m_regularDatasetPath = ""; }
        }

        /// <summary>
        /// Stores the selection, then the data TryToAddDatasourceToMap needs to rebuild it: for an
        /// XY event layer, the table path, factory code, projected flag and X/Y field names; for
        /// any other layer or table, its file path.
        /// </summary>
        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            
            // The fields are refreshed from the combo first, so WriteResults later writes this
            // same selection.
            this.m_dataset = this.layersCombo.SelectedDataset;
            this.m_datasetIndex = this.layersCombo.SelectedIndex;
            this.m_datasetName = this.layersCombo.SelectedName;

            propertySet.SetProperty(PageName + ".BaseMapDataset", this.m_dataset);
            propertySet.SetProperty(PageName + ".BaseDatasetIndex", this.m_datasetIndex);
            propertySet.SetProperty(PageName + ".BaseDatasetName", this.m_datasetName);

            IDataset ds = null;
            // Only feature layers and standalone tables give a dataset; any other selection leaves
            // ds null, and no rebuild keys are written.
            if (m_dataset is IFeatureLayer)
                ds = (m_dataset as IFeatureLayer).FeatureClass as IDataset;
            if (m_dataset is IStandaloneTable)
                ds = (m_dataset as IStandaloneTable).Table as IDataset;

            if (ds != null)
            {
                var name = ds.FullName;
                // A name object that is an XY event source marks a layer built from a coordinate
                // table rather than a stored feature class.
                if (name is IXYEventSourceName)
                {
                    var eventName = (IXYEventSourceName)name;
                    int sridfc = eventName.SpatialReference.FactoryCode;
                    var tableName = eventName.EventTableName;
                    // The event table is opened only to get its file path; the fields and factory
                    // code come from the event name itself.
                    ITable fTable = tableName.Open() as ITable;
                    string fTablePath = Common.DBUtilities.GetDatasetFilePath(fTable as IDataset);

                    propertySet.SetProperty(PageName + ".XYEventTablePath", fTablePath);
                    propertySet.SetProperty(PageName + ".XYEventSRFactoryCode", sridfc);
                    // Tells the reader whether the factory code is a projected or a geographic
                    // system.
                    propertySet.SetProperty(PageName + ".XYEventSRProjected", eventName.SpatialReference is IProjectedCoordinateSystem);

                    var props = eventName.EventProperties as IXYEvent2FieldsProperties;

                    propertySet.SetProperty(PageName + ".XYEventXField", props.XFieldName);
                    propertySet.SetProperty(PageName + ".XYEventYField", props.YFieldName);
                }
                else
                {
                    string path = Common.DBUtilities.GetDatasetFilePath(ds);
                    propertySet.SetProperty(PageName + ".DatasetPath", path);
                }
            }
        }
        //These are the results to the Setup wizard. Base dataset for the Setup wizard.
        //Also several parameters to the BA manager.
        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;

            // DefaultName and BaseDataset carry the values from the last WriteToPropertySet or
            // ReadFromPropertySet; CS_BaseDatasetPath is written as an empty string.
            propertySet.SetProperty("DefaultName", this.m_datasetName);
            propertySet.SetProperty("BaseDataset", this.m_dataset);
            propertySet.SetProperty("CS_BaseDatasetPath", "");
        }

        public String DataName
        {
            get
            {
                return this.m_dataName;
            }
            set
            {
                this.m_dataName = value;
            }
        }

        public SetupTypes SetupType
        {
            get
            {
                return this.m_setupType;
            }
            set
            {
                // Setting the type also sets the page hint to the customer or store text; any
                // other value leaves the hint as it was.
                this.m_setupType = value;
                if (this.m_setupType == SetupTypes.Customer)
                    this.Hint = RMW.GetStr("IDS_SELECT_LAYER_THAT_CONTAINS_CUSTOMERS_HINT", this);
                else if (this.m_setupType == SetupTypes.Store)
                    this.Hint = RMW.GetStr("IDS_SELECT_LAYER_THAT_CONTAINS_STORES_HINT", this);
            }
        }
        public DatasetTypes DatasetType
        {
            get
            {
                return this.m_datasetType;
            }
            set
            {
                this.m_datasetType = value;
            }
        }

        protected LayerCreationBaseDataSource m_layerCreationSource;
        public LayerCreationBaseDataSource LayerCreationSource
        {
            get
            {
                return this.m_layerCreationSource;
            }
            set
            {
                this.m_layerCreationSource = value;
            }
        }

        public override bool HasChildPages()
        {
            // Returns true for every creation source.
            return true;
        }

        /// <summary>
        /// Keeps m_dataset in step with the combo. When credits are shown, it sends the row count
        /// of the selection, read as a table, to the credits display to show asynchronously. Next
        /// is enabled only while a dataset is selected.
        /// </summary>
        private void layersCombo_OnSelectedDatasetChanged(object sender, System.EventArgs e)
        {
            m_dataset = this.layersCombo.SelectedDataset;

            if (m_showCredits && m_dataset != null)
            {
                // RowCount(null) counts every row; e.g. a table of 250 addresses sends
                // AddressCount 250.
                int count = (m_dataset as ESRI.ArcGIS.Geodatabase.ITable).RowCount(null);
                this.CreditsDisplay.ShowAsync(new CreditConsumptionParameters { AddressCount = count });
            }

            if (Wizard != null)
                Wizard.EnableNext(m_dataset != null);
        }

		#region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapDatasetPage));
            this.invitationLabel = new System.Windows.Forms.Label();
            this.layersCombo = new dalraRa.Controls.Controls.LayersComboboxCtrl();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            this.SuspendLayout();
            // 
            // hintLabel
            // 
            resources.ApplyResources(this.hintLabel, "hintLabel");
            // 
            // invitationLabel
            // 
            resources.ApplyResources(this.invitationLabel, "invitationLabel");
            this.invitationLabel.Name = "invitationLabel";
            // 
            // layersCombo
            // 
            this.layersCombo.BDSOnTop = false;
            this.layersCombo.CanOpenFromFile = false;
            this.layersCombo.DatasetType = ((dalraRa.Common.DatasetTypes)(4));
            this.layersCombo.ExclusionItems = null;
            this.layersCombo.ExpandGroupLayers = true;
            this.layersCombo.FileType = dalraRa.Controls.Controls.LayersComboboxCtrl.LayerFileTypes.BAAcceptedFiles;
            this.layersCombo.Filter = 0;
            this.layersCombo.HelpID = 0;
            this.layersCombo.LayerComboName = null;
            resources.ApplyResources(this.layersCombo, "layersCombo");
            this.layersCombo.Name = "layersCombo";
            this.layersCombo.NoneItemText = null;
            this.layersCombo.SelectedIndex = -1;
            this.layersCombo.SelectedPath = null;
            this.layersCombo.ShowNoneValue = false;
            this.layersCombo.OnSelectedDatasetChanged += new dalraRa.Controls.Controls.LayersComboboxCtrl.SelectedDatasetChanged(this.layersCombo_OnSelectedDatasetChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.layersCombo);
            this.Controls.Add(this.invitationLabel);

            // 
            // MapDatasetPage
            //
            this.Name = "MapDatasetPage";
            this.Controls.SetChildIndex(this.invitationLabel, 0);
            this.Controls.SetChildIndex(this.layersCombo, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region member variables
        private System.Windows.Forms.Label invitationLabel;
        private LayersComboboxCtrl layersCombo;

        private System.ComponentModel.Container components;
        #endregion

        #region members
        protected bool m_xyEventSRProjected;
        /// <summary>
        /// Path of the table behind an XY event layer; when set, it is used instead of
        /// m_regularDatasetPath.
        /// </summary>
        protected string m_xyEventTablePath;
        protected string m_xyEventXField;
        protected string m_xyEventYField;

        /// <summary>
        /// The selected layer or table; checked against locator limits in OnNext and written out as
        /// BaseDataset.
        /// </summary>
        protected IDataset m_dataset;

        /// <summary>
        /// File path of a non-XY dataset, used to re-add it as a feature layer.
        /// </summary>
        protected string m_regularDatasetPath;

        protected SetupTypes m_setupType;
        /// <summary>
        /// Set in OnLoad; controls whether the selection handler asks for a credit estimate.
        /// </summary>
        protected bool m_showCredits;

        #endregion

    }
}
