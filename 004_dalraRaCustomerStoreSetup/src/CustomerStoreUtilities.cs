using System.Windows.Forms;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using dalraRa.Common;
using dalraRa.Repository;
using BAInterfaces;

namespace dalraRa.CustomerStoreSetup
{
	public abstract class CustomerUtilities 
	{
		/// <summary>
		/// Deletes run before any refresh, so the tree and catalog windows show the folder after
		/// the items are gone.
		/// </summary>
		public static void DeleteItems(string[] names, IApplication app, string projectName)
		{
			// Get the Customers for the project specified by projectName
			IBARepository rep = BARepository.Default;
			IBAFolder customers = rep.GetProject(projectName).CustomersFolder;

			// Call function to do delete
			MultiLayerItemUtilities.DeleteItems(names, customers, app);

			// The project explorer may be absent, in which case the tree is not reloaded and the
			// call still succeeds.
			IProjectExplorer explorer = UtilitiesDesktop.ProjectExplorer;
			if (explorer != null)
				explorer.ReloadTree();

			// We want to get the gxObject for the customers folder
			IGxObject customersgxobject = customers as IGxObject;
			if (customersgxobject != null)
				GPFunctionUtilitiesDesktop.RefreshArcCatalogsForGxObject(customersgxobject.FullName);

			// Refresh all ArcCatalog Instances On This Machine That Are Based On A Folder Connection
			try
			{
				// The running object table lists every open application on this machine; only
				// entries that are ArcCatalog applications are refreshed, others are skipped.
				ESRI.ArcGIS.Framework.IAppROT rot = new ESRI.ArcGIS.Framework.AppROTClass();
				for(int i = 0; i < rot.Count; i++) 
				{
					ESRI.ArcGIS.CatalogUI.IGxApplication gxApp = rot[i] as ESRI.ArcGIS.CatalogUI.IGxApplication;
					if(gxApp != null) 
					{
						ESRI.ArcGIS.Catalog.IGxCatalog gx = gxApp.Catalog;
						int count;
						// GetObjectFromFullName reports how many matches it found: with one, ob is
						// a single IGxObject; with more than one, ob is an IEnumGxObject, so the
						// two branches must cast it differently.
						object ob = gx.GetObjectFromFullName(customers.Path, out count);
						if(count == 1 && ob != null) 
						{
							ESRI.ArcGIS.Catalog.IGxObject gxobject= ob as ESRI.ArcGIS.Catalog.IGxObject;
							gxobject.Refresh();
						}
						else if(count > 1) 
						{
							// Refresh All Objects
							((ESRI.ArcGIS.Catalog.IEnumGxObject)ob).Reset();
							ESRI.ArcGIS.Catalog.IGxObject gxobject= null;
							while((gxobject = ((ESRI.ArcGIS.Catalog.IEnumGxObject)ob).Next()) != null) 
							{
								gxobject.Refresh();
							}
						}
					}
				}
			}
			catch{}
		}

		public static void RenameItem(string itemName, string newName, string newComments, IApplication app, string projectName)
		{
			// Get the Customers for the project specified by projectName
			IBARepository rep = BARepository.Default;
			IBAFolder customers = rep.GetProject(projectName).CustomersFolder;


			// Call function to do the rename
			MultiLayerItemUtilities.RenameItem(itemName, newName, newComments, customers, app);

			IProjectExplorer explorer = UtilitiesDesktop.ProjectExplorer;
			if (explorer != null)
				explorer.ReloadTree();
		}

		public static bool OpenItem(string itemName, IApplication app, string projectName)
		{
			// Get the Customers for the project specified by projectName
			IBARepository rep = BARepository.Default;
			IBAProject project;
			// A null project name means the active project of the given application; a non-null
			// name is looked up in the default repository instead.
			if (projectName == null)
				project = Utilities.GetActiveProject(app);
			else
				project = rep.GetProject(projectName);

			IBAFolder customers = project.CustomersFolder;


			// Open the customer that we are concerned with
			return MultiLayerItemUtilities.AddItemToMap(itemName, customers, app);
	
		}




	}

	public abstract class StoreUtilities 
	{
		/// <summary>
		/// Unlike the customer delete, only the project tree is reloaded here; open catalog windows
		/// are not refreshed.
		/// </summary>
		public static void DeleteItems(string[] names, IApplication app, string projectName)
		{
			// Get the Stores for the project specified by projectName
			IBARepository rep = BARepository.Default;
			IBAFolder stores = rep.GetProject(projectName).StoresFolder;

			// Call function to do delete
			MultiLayerItemUtilities.DeleteItems(names, stores, app);

			IProjectExplorer explorer = UtilitiesDesktop.ProjectExplorer;
			if (explorer != null)
				explorer.ReloadTree();
		}

		public static void RenameItem(string itemName, string newName, string newComments, IApplication app, string projectName)
		{
			// Get the Stores for the project specified by projectName
			IBARepository rep = BARepository.Default;
			IBAFolder stores = rep.GetProject(projectName).StoresFolder;


			// Call function to do the rename
			MultiLayerItemUtilities.RenameItem(itemName, newName, newComments, stores, app);

			IProjectExplorer explorer = UtilitiesDesktop.ProjectExplorer;
			if (explorer != null)
				explorer.ReloadTree();
		}

		public static bool OpenItem(string itemName, IApplication app, string projectName)
		{
			// Get the Stores for the project specified by projectName
			IBARepository rep = BARepository.Default;
			IBAProject project;
			if (projectName == null)
				project = Utilities.GetActiveProject(app);
			else
				project = rep.GetProject(projectName);

			IBAFolder stores = project.StoresFolder;


			// Open the Store that we are concerned with
			return MultiLayerItemUtilities.AddItemToMap(itemName, stores, app);
	
		}




	}


}
