/*
 * Runs the store setup wizard. Init builds a tree of wizard pages, each attached under a parent
 * page with a key and the value that selects it, and registers one creation component per source
 * type in m_components. Execute later reads the user's choices from the result property set. It
 * either hands creation to the registered component matching CS_CreationBaseDatasetType, or opens,
 * deletes, renames, re-geocodes or restyles the selected existing items. Init must run before
 * Execute, because Execute looks for components only among those Init registered. When creation
 * fails, the code tries to delete the item named by ItemName before passing the error on.
 */
using System;
using System.Diagnostics;
using dalraRa.Common;
using BAInterfaces;
using System.ComponentModel;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesGDB;
using dalraRa.GpFunctions;
using ESRI.ArcGIS.Display;

namespace dalraRa.CustomerStoreSetup
{
	/// <summary>
	/// ClassInterfaceType.None means COM gets no generated class interface, so COM clients reach
	/// the object only through the interfaces it implements; the fixed Guid is its CLSID.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.Guid("B5C9EEBF-694A-4662-ADBA-00352909CD42")]
	public class StoreSetupComponent:BaseComponent
	{
		#region Overridden Execute method
		/// <summary>
		/// Branches first on MainWay and then, on the manage path, on ManageAction. A value with no
		/// matching case does nothing and returns without error.
		/// </summary>
		public override void Execute(ESRI.ArcGIS.esriSystem.IPropertySet resultProperties, 
                                      ESRI.ArcGIS.esriSystem.IPropertySet wizardParams)
		{
			ItemActions mainWayAction = (ItemActions)base.GetProperty("MainWay", resultProperties);

			switch(mainWayAction)
			{
				case ItemActions.CreateNewItem :		//new
					this.ExecuteComponent(resultProperties, wizardParams);
					break;

				case ItemActions.ViewExistingItem :	//view
					// Viewing from the main page opens only the first selected name and passes a
					// null project name; an empty ManageItems array throws
					// IndexOutOfRangeException here.
					string[] items = (string[])base.GetProperty("ManageItems", resultProperties);
					string itemToView = items[0];
					StoreUtilities.OpenItem(itemToView, m_application,null);
					break;

				case ItemActions.ManageExistingItems:	//manage
					DatasetActions datasetAction = (DatasetActions)((int)base.GetProperty("ManageAction", resultProperties));
					string[] manageItems = (string[])base.GetProperty("ManageItems", resultProperties);
					// ProjectName is passed to the open, delete and rename calls below.
					string projectName = (string)base.GetProperty("ProjectName", resultProperties);

					switch(datasetAction)
					{
						case DatasetActions.View :
						{
							bool hasError = false;
							string itemsNames = "";
							// Every selected item is tried rather than stopping at the first
							// failure, and the failed names are joined with "; ". For example, if
							// items A and C fail, "A; C" is appended to the localized prefix in a
							// single message.
							foreach(string itemName in manageItems)
							{
								if(!StoreUtilities.OpenItem(itemName, m_application,projectName))
								{
									hasError = true;
									if(itemsNames != "")
										itemsNames+="; ";

									itemsNames += itemName;
								}
							}

							//alert fail to open some item/s
							if(hasError)
								Utilities.ShowErrorMessage(RMW.GetStr("IDS_FAILEDTOOPENSTORE", this) + itemsNames);
						}
							break;
						case DatasetActions.Delete :
							// All selected names are passed in one call.
							StoreUtilities.DeleteItems(manageItems, m_application,projectName);
							break;

						case DatasetActions.Rename :
						{
							string newName = (string)base.GetProperty("ItemName", resultProperties);
							string newComment = (string)base.GetProperty("ItemComments", resultProperties);
							// Rename touches only the first selected item, giving it the name and
							// comment entered on the layer name page.
							StoreUtilities.RenameItem(manageItems[0], newName, newComment, m_application,projectName);
						}
							break;
						case DatasetActions.CreateNew:
                            LayerCreationBaseDataSource baseType = (LayerCreationBaseDataSource)(int)base.GetProperty("CS_CreationBaseDatasetType", resultProperties);
                            // When the new source is anything other than an existing layer, the
                            // selected items are deleted before creation runs. With an existing
                            // layer as the source, they are left in place.
                            if (baseType != LayerCreationBaseDataSource.eCSS_BDT_ExistingLayer)
								StoreUtilities.DeleteItems(manageItems, m_application,projectName);

							this.ExecuteComponent(resultProperties, wizardParams);
							break;
                        case DatasetActions.RecreateGeocoding:
                            // Re-geocoding and logo assignment act only on the first selected
                            // item.
                            this.ReviewGeocoding(manageItems[0]);
                            break;
                        case DatasetActions.AssignLogo:
                            this.AssignLogo(manageItems[0]);
                            break;
					} //switch(datasetAction)
					break;
			}	//switch(mainWayAction)
		}
		#endregion

		#region Overridden Init()
		/// <summary>
		/// Builds the page tree and registers components. Each page after the first is added with a
		/// parent page, a caption, a key of the form parent PageName plus ".Field", and the value
		/// of that key which selects it. Returns 0 unless a call throws.
		/// </summary>
		public override int Init(object Application, ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
		{
            // Ticks are 100-nanosecond units, so a difference divided by 10000 gives milliseconds;
            // for example, 35,000,000 ticks becomes 3500 ms. lastTime marks the end of the
            // previous timed step and startTime marks the start of Init.
            long time = DateTime.Now.Ticks;
			long lastTime = time;
			long startTime = time;

			base.Init (Application, propertySet);

			// The switch level is checked after each step, so no trace text is built when
			// performance tracing is off.
			if (Logger.GetTraceSwitch("dalraRa.CustomerStoreSetup.Performance").Level > TraceLevel.Off)
			{
				time = DateTime.Now.Ticks;
				Logger.TraceUnconditionally("base.Init took " + (time - lastTime)/10000 + " millisecs");
				lastTime = time;
			}

			string wizardName = RMW.GetStr("IDS_STOREWIZARDNAME", this);

			StoreSetupMainPage mainPage = new StoreSetupMainPage();
            // The main page is the root of the tree and has no parent.
            base.AddPage(mainPage, null, wizardName);

			StoreSetupSourceTypePage sourceTypePage = new StoreSetupSourceTypePage();
			// The source type page is reached when the main page's Way value is CreateNewItem.
			base.AddPage(sourceTypePage, mainPage, wizardName,
				mainPage.PageName+".Way", ItemActions.CreateNewItem);
			if (Logger.GetTraceSwitch("dalraRa.CustomerStoreSetup.Performance").Level > TraceLevel.Off)
			{
				time = DateTime.Now.Ticks;
				Logger.TraceUnconditionally("StoreSetupSourceTypePage took " + (time - lastTime)/10000 + " millisecs");
				lastTime = time;
			}
			BAInterfaces.IBA9Component createComponent = null;

			//Layer Based
			createComponent = new StoreSetupByLayerComponent();
			// Each creation component is registered before its Init. Its first wizard page is then
			// placed under the source type page, keyed by the SourceType value it handles.
			// ExecuteComponent later finds this same instance by Name.
			m_components.Add(createComponent);
			createComponent.Init(Application, this.m_propertySet);
			base.AddPage(createComponent.FirstWizardPage, sourceTypePage,
				createComponent.FirstWizardPage.Caption, sourceTypePage.PageName+".SourceType", LayerCreationBaseDataSource.eCSS_BDT_ExistingLayer);
			if (Logger.GetTraceSwitch("dalraRa.CustomerStoreSetup.Performance").Level > TraceLevel.Off)
			{
				time = DateTime.Now.Ticks;
				Logger.TraceUnconditionally("StoreSetupByLayerComponent took " + (time - lastTime)/10000 + " millisecs");
				lastTime = time;
			}
            //Table based
            createComponent = new StoreSetupByTableComponent();
            m_components.Add(createComponent);
            createComponent.Init(Application, this.m_propertySet);
            base.AddPage(createComponent.FirstWizardPage, sourceTypePage,
                createComponent.FirstWizardPage.Caption, sourceTypePage.PageName + ".SourceType", LayerCreationBaseDataSource.eCSS_BDT_FlatTable);
			if (Logger.GetTraceSwitch("dalraRa.CustomerStoreSetup.Performance").Level > TraceLevel.Off)
			{
				time = DateTime.Now.Ticks;
				Logger.TraceUnconditionally("StoreSetupByTableComponent took " + (time - lastTime) / 10000 + " millisecs");
				lastTime = time;
			}
            //Empty
            createComponent = new StoreSetupByEmptyLayerComponent();
            m_components.Add(createComponent);
            createComponent.Init(Application, this.m_propertySet);
            base.AddPage(createComponent.FirstWizardPage, sourceTypePage,
                createComponent.FirstWizardPage.Caption, sourceTypePage.PageName + ".SourceType", LayerCreationBaseDataSource.eCSS_BDT_EmptyLayer);
			if (Logger.GetTraceSwitch("dalraRa.CustomerStoreSetup.Performance").Level > TraceLevel.Off)
			{
				time = DateTime.Now.Ticks;
				Logger.TraceUnconditionally("StoreSetupByEmptyLayerComponent took " + (time - lastTime) / 10000 + " millisecs");
				lastTime = time;
			}
			//Addresses
			createComponent = new StoreSetupByAddressesComponent();
			m_components.Add(createComponent);
			createComponent.Init(Application, this.m_propertySet);
			base.AddPage(createComponent.FirstWizardPage, sourceTypePage,
				createComponent.FirstWizardPage.Caption, sourceTypePage.PageName+".SourceType", LayerCreationBaseDataSource.eCSS_BDT_Addresses);
			if (Logger.GetTraceSwitch("dalraRa.CustomerStoreSetup.Performance").Level > TraceLevel.Off)
			{
				time = DateTime.Now.Ticks;
				Logger.TraceUnconditionally("StoreSetupByAddressesComponent took " + (time - lastTime)/10000 + " millisecs");
				lastTime = time;
			}
			//XY Data
			createComponent = new StoreSetupByXYDataComponent();
			m_components.Add(createComponent);
			createComponent.Init(Application, this.m_propertySet);
			base.AddPage(createComponent.FirstWizardPage, sourceTypePage,
				createComponent.FirstWizardPage.Caption, sourceTypePage.PageName+".SourceType", LayerCreationBaseDataSource.eCSS_BDT_XYData);
			if (Logger.GetTraceSwitch("dalraRa.CustomerStoreSetup.Performance").Level > TraceLevel.Off)
			{
				time = DateTime.Now.Ticks;
				Logger.TraceUnconditionally("StoreSetupByXYDataComponent took " + (time - lastTime)/10000 + " millisecs");
				lastTime = time;
			}
			//Lat/Long from acoder
			createComponent = new StoreSetupRunACoderComponent();
			// The RunACoder component is registered and initialised, but no page of its own is
			// added under the source type page.
			m_components.Add(createComponent);
			createComponent.Init(Application, this.m_propertySet);

			//SOLAP
			createComponent = (BAInterfaces.IBA9Component)CSSOLAPUtilities.CreateSOLAPStoreSetupComponent();
			// The SOLAP factory may return null; in that case no SOLAP option is offered.
			if(createComponent != null)
			{
				m_components.Add(createComponent);
				createComponent.Init(Application, this.m_propertySet);
				base.AddPage(createComponent.FirstWizardPage, sourceTypePage,
					createComponent.FirstWizardPage.Caption, sourceTypePage.PageName+".SourceType", LayerCreationBaseDataSource.eCSS_BDT_SOLAP);
			}
			if (Logger.GetTraceSwitch("dalraRa.CustomerStoreSetup.Performance").Level > TraceLevel.Off)
			{
				time = DateTime.Now.Ticks;
				Logger.TraceUnconditionally("StoreSetupRunACoderComponent " + (time - lastTime)/10000 + " millisecs");
				lastTime = time;
			}

			// Manage branch	
			StoreSetupManagePage manageTypePage = new StoreSetupManagePage();
			// The manage page is reached when Way is ManageExistingItems. Its child pages are
			// keyed by the ManageAction value the user picks.
			base.AddPage(manageTypePage, mainPage, wizardName, 
						mainPage.PageName+".Way", ItemActions.ManageExistingItems);

            StoreLayerNamePage layerNamePage = new StoreLayerNamePage();
			base.AddPage(layerNamePage, manageTypePage, wizardName, 
				manageTypePage.PageName+".ManageAction", DatasetActions.Rename);
            AssignLogoPage assignLogoPage = new AssignLogoPage();
            base.AddPage(assignLogoPage, manageTypePage, wizardName, 
				manageTypePage.PageName+".ManageAction", DatasetActions.AssignLogo);

			// We want a brand new source page that will set its component in the
			// <IsManageBranch> mode
			StoreSetupSourceTypePage sourceTypePageManage = new StoreSetupSourceTypePage();
			sourceTypePageManage.ManageBranch = true;
			base.AddPage(sourceTypePageManage, manageTypePage, wizardName,
				manageTypePage.PageName+".ManageAction", DatasetActions.CreateNew);

			// A fresh instance is built only to read its Name. If a component with that name was
			// registered above, that registered instance is initialised again and its first page
			// is also placed under the manage source page, so both branches use one component.
			// Otherwise the fresh instance is used, but it is not added to m_components.
			StoreSetupByLayerComponent sblComponent = new StoreSetupByLayerComponent();
			createComponent = GetComponentByName(sblComponent.Name);
			if(createComponent == null)
				createComponent = sblComponent;
			createComponent.Init(Application, this.m_propertySet);
			base.AddPage(createComponent.FirstWizardPage, sourceTypePageManage,
				createComponent.FirstWizardPage.Caption, sourceTypePageManage.PageName+".SourceType", LayerCreationBaseDataSource.eCSS_BDT_ExistingLayer);

            StoreSetupByTableComponent ssbtComponent = new StoreSetupByTableComponent();
            createComponent = GetComponentByName(ssbtComponent.Name);
            if (createComponent == null)
                createComponent = ssbtComponent;
            createComponent.Init(Application, this.m_propertySet);
            base.AddPage(createComponent.FirstWizardPage, sourceTypePageManage,
                createComponent.FirstWizardPage.Caption, sourceTypePageManage.PageName + ".SourceType", LayerCreationBaseDataSource.eCSS_BDT_FlatTable);

			StoreSetupByEmptyLayerComponent sbelComponent = new StoreSetupByEmptyLayerComponent();
			createComponent = GetComponentByName(sbelComponent.Name);
			if(createComponent == null)
				createComponent = sbelComponent;
			createComponent.Init(Application, this.m_propertySet);
			base.AddPage(createComponent.FirstWizardPage, sourceTypePageManage,
				createComponent.FirstWizardPage.Caption, sourceTypePageManage.PageName+".SourceType", LayerCreationBaseDataSource.eCSS_BDT_EmptyLayer);
	
			StoreSetupByAddressesComponent ssbaComponent = new StoreSetupByAddressesComponent();
			createComponent = GetComponentByName(ssbaComponent.Name);
			if(createComponent == null)
				createComponent = ssbaComponent;
			createComponent.Init(Application, this.m_propertySet);
			base.AddPage(createComponent.FirstWizardPage, sourceTypePageManage,
				createComponent.FirstWizardPage.Caption, sourceTypePageManage.PageName+".SourceType", LayerCreationBaseDataSource.eCSS_BDT_Addresses);

			StoreSetupByXYDataComponent ssbxyComponent = new StoreSetupByXYDataComponent();
			createComponent = GetComponentByName(ssbxyComponent.Name);
			if(createComponent == null)
				createComponent = ssbxyComponent;
			createComponent.Init(Application, this.m_propertySet);
			base.AddPage(createComponent.FirstWizardPage, sourceTypePageManage,
				createComponent.FirstWizardPage.Caption, sourceTypePageManage.PageName+".SourceType", LayerCreationBaseDataSource.eCSS_BDT_XYData);

			//SOLAP
			createComponent = (BAInterfaces.IBA9Component)CSSOLAPUtilities.CreateSOLAPStoreSetupComponent();
			if(createComponent != null)
			{
				// Unlike the other components in the manage branch, a SOLAP component that is not
				// yet registered is added to m_components here.
				BAInterfaces.IBA9Component registeredSolap = GetComponentByName(((BaseComponent)createComponent).Name);
				if(registeredSolap != null)
					createComponent = registeredSolap;
				else
					m_components.Add(createComponent);
				createComponent.Init(Application, this.m_propertySet);
				base.AddPage(createComponent.FirstWizardPage, sourceTypePageManage,
					createComponent.FirstWizardPage.Caption, sourceTypePageManage.PageName+".SourceType", LayerCreationBaseDataSource.eCSS_BDT_SOLAP);
			}

			if (Logger.GetTraceSwitch("dalraRa.CustomerStoreSetup.Performance").Level > TraceLevel.Off)
			{
				time = DateTime.Now.Ticks;
				Logger.TraceUnconditionally("Create manage branch took " + (time - lastTime)/10000 + " millisecs");
				// The total is measured from startTime, so it includes base.Init and every step
				// above.
				Logger.TraceUnconditionally("Totally Init took " + (time - startTime)/10000 + " millisecs");
				lastTime = time;
			}
			return 0;
		}
       
		#endregion
	
		#region Registry (and other)

		#region Overidden LoadBitmap, Category, SubCategory, Index.
		/// <summary>
		/// Reads the bitmap embedded under this manifest name and returns its GDI handle as an int.
		/// GetManifestResourceStream returns null for a missing resource, and the Bitmap
		/// constructor then throws.
		/// </summary>
		public override int LoadBitmap
		{
			get
			{
				string sBmp = "dalraRa.CustomerStoreSetup.res.Store_Setup.bmp";
				System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream(sBmp));
				return bmp.GetHbitmap().ToInt32();
			}
		}
		public override string Category
		{
            get { return "Store Setup"; }
		}
		public override string Subcategory
		{
            get { return "Store Setup"; }
		}
		public override uint Index
		{
			get{ return 0;}
		}
        public override string DefaultItemName { get { return null; } }
		#endregion
		#endregion

		/// <summary>
		/// Call the execute method of the components
		/// </summary>
		/// <param name="resultProperties">Are the same properties of the global execute</param>
		/// <param name="wizardParams">Are the same properties of the global execute</param>
		protected void ExecuteComponent(ESRI.ArcGIS.esriSystem.IPropertySet resultProperties, ESRI.ArcGIS.esriSystem.IPropertySet wizardParams)
		{
			try
			{
                // The stored value is unboxed as int and then converted to the enum.
                LayerCreationBaseDataSource baseType = (LayerCreationBaseDataSource)((int)base.GetProperty("CS_CreationBaseDatasetType", resultProperties));

				string name = "";
				BAInterfaces.IBA9Component createComponent = null;
                // Each case creates a new instance only to learn the name to look up. That
                // instance is discarded; the one actually executed is the registered instance
                // found by that name.
                switch (baseType)
				{
					case LayerCreationBaseDataSource.eCSS_BDT_ExistingLayer:
                        createComponent = new StoreSetupByLayerComponent();
                        name = ((BaseComponent)createComponent).Name; break;
                    case LayerCreationBaseDataSource.eCSS_BDT_FlatTable:
                        createComponent = new StoreSetupByTableComponent();
                        name = ((BaseComponent)createComponent).Name; break;
                    case LayerCreationBaseDataSource.eCSS_BDT_EmptyLayer:
                        createComponent = new StoreSetupByEmptyLayerComponent();
                        name = ((BaseComponent)createComponent).Name; break;
                    case LayerCreationBaseDataSource.eCSS_BDT_Addresses:
                        createComponent = new StoreSetupByAddressesComponent();
                        name = ((BaseComponent)createComponent).Name; break;
                    case LayerCreationBaseDataSource.eCSS_BDT_XYData:
                        createComponent = new StoreSetupByXYDataComponent();
                        name = ((BaseComponent)createComponent).Name; break;
                    case LayerCreationBaseDataSource.eCSS_BDT_RunACoder:
                        createComponent = new StoreSetupRunACoderComponent();
                        name = ((BaseComponent)createComponent).Name; break;
                    case LayerCreationBaseDataSource.eCSS_BDT_SOLAP:
                        createComponent = (BAInterfaces.IBA9Component)CSSOLAPUtilities.CreateSOLAPStoreSetupComponent();
                        // If the SOLAP factory returns null, reading Name throws a
                        // NullReferenceException, which is handled by the catch below.
                        name = ((BaseComponent)createComponent).Name; break;
				}

				// A source type with no case leaves name empty, so the lookup normally finds
				// nothing and BAException is raised.
				createComponent = GetComponentByName(name);
				if(createComponent == null)
					throw new BAException("Couldn't find component");

				createComponent.Execute(resultProperties, wizardParams);
			}
			catch(Exception ex)
			{
				// Any failure, including the BAException above, first tries to remove the output
				// and then rethrows to Execute's caller.
				this.DeleteOutput(resultProperties);
				throw ex;
			}
		}

		/// <summary>
		/// Get one of the components by it's name
		/// </summary>
		/// <param name="componentName">Can be StoreSetupByLayerComponent, StoreSetupByAddressesComponent, StoreSetupByXYDataComponent or StoreSetupRunACoderComponent</param>
		/// <returns></returns>
		private BAInterfaces.IBA9Component GetComponentByName(string componentName)
		{
			// A linear search that returns the first component whose Name matches, or null if none
			// does. Every entry in m_components must be a BaseComponent, or the cast throws
			// InvalidCastException.
			BAInterfaces.IBA9Component result = null;
			for (int i=0; i<m_components.Count; i++)
			{
				if(componentName == ((BaseComponent)this.m_components[i]).Name)
				{
					result = this.m_components[i];
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Deletes any Dataset created by this Component in the
		/// case of an exception.
		/// </summary>
		/// <param name="resultProperties">The IPropertySet
		/// that contains properties necessary to search for
		/// files created by this component.</param>
		protected void DeleteOutput(ESRI.ArcGIS.esriSystem.IPropertySet resultProperties)
		{
			try
			{
				// The folder comes from the one-argument GetProperty, not from resultProperties.
				BAInterfaces.IBAFolder folder = (BAInterfaces.IBAFolder)base.GetProperty("Folder");
				string name = "";
				// If reading ItemName throws, name keeps its initial value and DeleteItem is still
				// called with it.
				try
				{
					name = (string)base.GetProperty("ItemName", resultProperties);
				}
				catch
				{}
				MultiLayerItemUtilities.DeleteItem(name, folder, m_application);
			}
			catch(Exception ex)
			{
				Logger.Trace(ex.ToString());
			}
		}

        /// <summary>
        /// Finds the named item in the configured folder, takes its first layer as a feature layer,
        /// and passes that layer's feature class to the geocoding review. A missing layer or
        /// feature class raises a user-facing warning instead.
        /// </summary>
        private void ReviewGeocoding(string name)
        {
            BAInterfaces.IBAFolder folder = (BAInterfaces.IBAFolder)base.GetProperty("Folder");
            BAInterfaces.IBAFolderItem item = folder.GetItem(name, "");
            string emptyLayerWarning = "";
            // The warning text depends on whether the folder is the same object as the active
            // project's CustomersFolder; any other folder gets the store-layer message.
            if(folder == Utilities.GetActiveProject().CustomersFolder)
                emptyLayerWarning = RMW.GetStr("IDS_INVALIDCUSTLAYER", this);
            else
                emptyLayerWarning = RMW.GetStr("IDS_INVALIDSTORELAYER", this);

            ILayer []layers = MultiLayerItemUtilities.GetItemLayers
                (item as BAInterfaces.IBAMultiLayerItem);
            IFeatureLayer custLayer = null;
            // Indexing a null or empty layer array throws, and the exception is caught and traced.
            // Both that case and a first layer that is not an IFeatureLayer leave custLayer null,
            // which raises the warning below.
            try
            {
                custLayer = layers[0] as IFeatureLayer;
            }
            catch
            {
                Logger.Trace("Couldn't get Customer Layer from Repository Item");
            }
            if(custLayer == null)
                throw new BAUserInfoException(emptyLayerWarning);


            ESRI.ArcGIS.Geodatabase.IFeatureClass custFClass = custLayer.FeatureClass;
            if(custFClass == null)
                throw new BAUserInfoException(emptyLayerWarning);

            // The review works on the feature class itself, not on the layer or its file.
            CSSUtilitiesDesktop.ReviewGeocoding(custFClass, m_application);
        }
        /// <summary>
        /// Gives the named item's first layer a new renderer, either picture-marker or default,
        /// saves the layer file and adds the item to the map. Layer lookup and its warnings work
        /// the same way as in ReviewGeocoding.
        /// </summary>
        private void AssignLogo(string name)
        {
            BAInterfaces.IBAFolder folder = (BAInterfaces.IBAFolder)base.GetProperty("Folder");
            BAInterfaces.IBAFolderItem item = folder.GetItem(name, "");
            string emptyLayerWarning = "";
            if(folder == Utilities.GetActiveProject().CustomersFolder)
                emptyLayerWarning = RMW.GetStr("IDS_INVALIDCUSTLAYER", this);
            else
                emptyLayerWarning = RMW.GetStr("IDS_INVALIDSTORELAYER", this);

            ILayer []layers = MultiLayerItemUtilities.GetItemLayers
                (item as BAInterfaces.IBAMultiLayerItem);
            IFeatureLayer custLayer = null;
            try
            {
                custLayer = layers[0] as IFeatureLayer;
            }
            catch
            {
                Logger.Trace("Couldn't get Customer Layer from Repository Item");
            }
            if(custLayer == null)
                throw new BAUserInfoException(emptyLayerWarning);

            IGeoFeatureLayer geoFeatLayer = custLayer as IGeoFeatureLayer;

            // The picture settings are read with the one-argument GetProperty. The image path and
            // size build a picture marker symbol, which is wrapped in the store renderer;
            // otherwise the default store renderer is used.
            bool usePictureSymbol = (bool)base.GetProperty("CS_UsePictureSymbol");
            if(usePictureSymbol)
            {
                string imagepath = (string)base.GetProperty("CS_ImageFilePath");
                int symbolSize = (int)base.GetProperty("CS_PictureSymbolSize");
                IPictureMarkerSymbol pictureSymbol = CSSUtilities.CreatePictureMarkerSymbol(imagepath, symbolSize); 
			    IFeatureRenderer custRenderer = RendererUtilities.CreateSymbolsStoreSetup(pictureSymbol as ISymbol); 
                geoFeatLayer.Renderer = custRenderer;
            }
            else
            {
			    IFeatureRenderer custRenderer = RendererUtilities.CreateSymbolsStoreSetup (); 
                geoFeatLayer.Renderer = custRenderer;
            }

            BAInterfaces.IBAMultiLayerItem multiLayerItem = item as IBAMultiLayerItem;
            // The renderer is set before saving, so the layer file written to MainLayerPath
            // includes it. If saving returns false, a user message is raised and the item is not
            // added to the map.
            bool bSave = dalraRa.Common.DBUtilities.SaveLayerFile(custLayer, multiLayerItem.MainLayerPath);
		    if(!bSave)
            {
                throw new BAUserInfoException(RMW.GetStr("IDS_ERR_FAIL_SAVE_LAYERFILE", this));
			}
            // Adding the item to the map comes last, after the save succeeds.
            MultiLayerItemUtilities.AddItemToMap((BAInterfaces.IBAFolderItem)multiLayerItem, m_application);
        }
    }
}
