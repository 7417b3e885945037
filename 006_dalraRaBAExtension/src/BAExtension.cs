/*
 * Serves as the COM-registered ArcMap extension around which the rest of this partial class is
 * built. It holds the application, the three property sets, the document and status event
 * delegates, and the state for extent tracking, report names and unlicensed layers.
 * ExecuteStartUpTasks runs independent startup steps: it marks the document clean, brings the
 * window forward, repairs layers, adds aliases and prepares barriers, and a failure in one is
 * logged without stopping the next. The jump-to-location menu is built from a dataset task's
 * feature class, and its captions feed LocationCount and get_LocationCaption.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using Microsoft.Win32;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.LocationUI;

using BASharedControls;
using BA9UnmanagedTools;
using BACommonInterfacesLib;
using BADatasetsManagerLib;
using BDSLib;

using BAInterfaces;
using dalraRa.Repository;
using dalraRa.Common;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// Summary description for BAExtension.
	/// </summary>
	[Guid("2E8F4FFA-0930-4b6b-8653-344C6BBEE568")]
	[ComVisible(true)]
	[ComSourceInterfaces("dalraRa.BAExtension.BAExtensionEvents")]
	public partial class BAExtension : IExtension, IExtensionAccelerators, IBA9Properties, IPersistVariant,
							   IBAExtension, IBAExtension2, IBAExtension3, IBAExtension4, IBAComponentManager, IJumpToLocation,
							   IBANetworkBarriers,
							   IGUIManager,
							   IBAKeyProvider,
							   IBAReportsAdds,
							   IBALogger
	{
		/// <summary>
		/// PopupToolBar hands this identifier to ShowToolbar so that this toolbar is docked along
		/// with the main one. It is static but not readonly, so any code can reassign it before
		/// that call.
		/// </summary>
		public static string c_addressCoderToolbarId = "Address_Coder_102_Toolbar_Address_Coder_Toolbar";

		/// <summary>
		/// Tool names passed to BAComponentProcess: the first by RunStartUpProcess, the second by
		/// UpdateDataCollections.
		/// </summary>
		public static readonly string c_startUpToolName = "BAStartUp";
		public static readonly string c_updateToolName = "UpdateDataCollections";

		/// <summary>
		/// ShowToolbar and HideToolbar invoke this static callback with the toolbar's visibility
		/// after docking. ShowToolbar fires it only for the main toolbar identifier, HideToolbar
		/// for any identifier, and a null value means nobody is notified.
		/// </summary>
		public static BAToolbarVisibleChanged OnBAToolbarVisibleChanged;

		/// <summary>
		/// Replaces the stored report names with the array contents rather than merging them. If
		/// repNames is not a string array, the as cast yields null and the foreach throws
		/// NullReferenceException after the list has already been cleared.
		/// </summary>
		public void AddGeneratedReports(Object repNames)
		{
			string[] repNamesArray = repNames as string[];
			m_generatedReports.Clear();
			foreach (string rep in repNamesArray)
				m_generatedReports.Add(rep);
		}

		/// <summary>
		/// Returns a new array, so a caller changing it leaves m_generatedReports untouched.
		/// </summary>
		public System.Object GetGeneratedReports()
		{
			string[] repArray = new string[m_generatedReports.Count];
			m_generatedReports.CopyTo(repArray);
			return repArray;
		}

		public void ClearGeneratedReports()
		{
			m_generatedReports.Clear();
		}

		[DllImport("user32.dll")]
		public static extern int SetForegroundWindow(IntPtr hWndMain);

		private IApplication                    m_App;
		private IBA9PropertySet                 m_persistentProp;
		private IBA9PropertySet                 m_runtimeProp;
		private IBA9PropertySet                 m_globalProp;

		/// <summary>
		/// Report names in the order last given to AddGeneratedReports.
		/// </summary>
		private List<string> m_generatedReports                 = new List<string>();
		/// <summary>
		/// Layer names that RepairBA9Layers found unlicensed. It clears the set at the start of
		/// each run, and the set drops duplicates. DisplayUnlicensedDataWarning and
		/// DisplayBrokenLinksWarning read its count.
		/// </summary>
		private HashSet<string> m_unlicensedLayers              = new HashSet<string>();

		/// <summary>
		/// Set while UpdateSpatialReference rewrites the map's spatial reference and extent stack.
		/// UpdateSpatialReference returns at once when it is already true, and
		/// OnVisibleBoundsUpdated uses it to pick which event to raise.
		/// </summary>
		private bool                            m_transformationInProgress      = false;
		/// <summary>
		/// Default barrier limit. InitNetworkBarriersLayer replaces it with the task's
		/// MaxBarrierFeatures value, or with 100 when there is no barriers task.
		/// </summary>
		private int                             m_maxBarriers                   = 1000;
		private List<IEnvelope>                 m_oldExtensionStack             = new List<IEnvelope>();
		/// <summary>
		/// One-based position of the current extent in the active view's extent stack, as counted
		/// by GetExtentStackPosition. UpdateSpatialReference compares a fresh count against it to
		/// tell whether navigation happened.
		/// </summary>
		private int                             m_extentPosition;
		/// <summary>
		/// ShowMessageCenter sets this after the startup dialog has been shown, which makes later
		/// calls return early. FirstShowAssistant exposes its negation.
		/// </summary>
		private bool                            m_startupDialogExecuted         = false;
		/// <summary>
		/// Copy of the extent stack envelopes. UpdateSpatialReference uses it both to detect
		/// undo/redo and to rebuild the stack after changing the spatial reference.
		/// </summary>
		private ArrayList                       m_extents                       = new ArrayList();
		/// <summary>
		/// Cleared at the start of each new or opened document and set whenever a broken layer
		/// could not be relinked; DisplayBrokenLinksWarning reads it.
		/// </summary>
		private bool                            m_failedToRepairLayer		    = false;
		/// <summary>
		/// Extent stack count recorded at the last snapshot. It is -1 until the first one, so the
		/// undo/redo comparison in UpdateSpatialReference cannot match before then.
		/// </summary>
		private int                             m_extentsStackSize              = -1;
		private QuickStartTutorialComponent     m_qstComponent                  = null;
		/// <summary>
		/// Baseline tick count for the elapsed-time traces in AddJumpToLocationCommands. A tick is
		/// 100 ns, so dividing the difference by 10000 gives milliseconds.
		/// </summary>
		private long                            m_ticks0                        = 0;
		private IDSManagerFactory               m_dsManagerFactory              = new DSManagerFactoryClass();
		/// <summary>
		/// Cached by FindTDToolbar and read through TerritoryDesignToolbar; it stays null until a
		/// lookup finds the toolbar.
		/// </summary>
		private ICommandBar				        m_territoryDesignToolBar	    = null;
		private IBAComponentProcessor           m_baComponentProcessror			= new BAComponentProcessor();
		/// <summary>
		/// Set by InitNetworkBarriersLayer and reset to null when that method fails.
		/// </summary>
		private IGroupLayer                     m_networkBarriers				= null;
		private IApplicationStatusEvents_Event	m_appStatusEvent;
		private IEditEvents_Event               m_editEvent = null;

		/// <summary>
		/// These delegates are kept in fields so that LinkDocEvents and UnlinkDocEvents add and
		/// remove the very same delegate objects.
		/// </summary>
		private Action m_NewDocHandler;
		private Action m_OpenDocHandler;
		private Action m_AVChangedHandler;
		private Action m_CloseDocumentHandler;

		/// <summary>
		/// Kept in a field for the same reason, and used by LinkAppStatusEvents and
		/// UnlinkAppStatusEvents.
		/// </summary>
		private IApplicationStatusEvents_InitializedEventHandler m_AppInitializedHandler;

		/// <summary>
		/// Holds one caption per jump-to command, appended in cursor order by
		/// AddJumpToLocationCommands. That method never clears it, so each call adds to the list.
		/// </summary>
		private ArrayList                       m_locationCaptions             = new ArrayList();
		/// <summary>
		/// Map scale recorded when UpdateSpatialReference finishes; -1 until then.
		/// </summary>
		private double                          m_oldMapScale                  = -1;

		/// <summary>
		/// True from just before the background startup component is executed until its
		/// ComponentExecuted callback runs or Execute throws. AreStartUpActionsFinished reports its
		/// negation.
		/// </summary>
		private bool _baStartUpRunning;

		/// <summary>
		/// Cached dataset that CurrentDataset reuses while its ID still matches
		/// DatasetUtilities.CurrentDatasetID.
		/// </summary>
		private IDSDataset m_currentDataset;

		/// <summary>
		/// Raised by OnVisibleBoundsUpdated only while m_transformationInProgress is true.
		/// </summary>
		public event EventHandler VisibleBoundsUpdated;

		public BAExtension()
		{
		}

		#region IExtension Members

		public string Name
		{
			get
			{
				return "Business Analyst 9.3";
			}
		}

		/// <summary>
		/// Tears down in a fixed order. The property sets are released and the background helpers
		/// cleared. Document and status events are detached before m_App is cleared, since every
		/// handler reads m_App. Empty project folders are then removed, and only after that is the
		/// application dropped and MxDoc shut down. An exception from any step, including a missing
		/// Projects folder under BARepository.HomePath, is logged and the remaining steps are
		/// skipped.
		/// </summary>
		public void Shutdown()
		{
			try
			{
				m_runtimeProp = null;
				m_persistentProp = null;
				m_globalProp = null;
				BgExecutionHelper.Clear();

				UnlinkDocEvents();
				UnlinkAppStatusEvents();

				EraseEmptyDirectories(BARepository.HomePath + @"\Projects");

				m_App = null;
				MxDoc.Shutdown();
			}
			catch (Exception ex)
			{
				Logger.Trace(ex.ToString());
			}
		}

		/// <summary>
		/// Runs the startup work in one of two ways. With background geoprocessing enabled, the
		/// startup tool runs as a component and _baStartUpRunning tracks it. Otherwise the two
		/// BAPythonUtilities updates run synchronously on the caller's thread and the flag stays
		/// false.
		/// </summary>
		private void RunStartUpProcess()
		{
            if (UtilitiesDesktop.IsGeoprocessingBackgroundEnabled)
			{
				// The empty argument array means the startup tool is called without parameters.
				BAComponentProcess baStartupProcess = new BAComponentProcess(c_startUpToolName, new VarArrayClass() as IVariantArray);

				baStartupProcess.ComponentExecuted += (o, e) =>
				{
					_baStartUpRunning = false;

					if (e.GPResult.Status != ESRI.ArcGIS.esriSystem.esriJobStatus.esriJobSucceeded)
						Logger.Trace("BAStartUp failed", "dalraRa.BAExtension", TraceLevel.Error);
				};

				// The flag is raised before Execute, so a ComponentExecuted callback that fires
				// during Execute still leaves it false rather than being overwritten afterwards.
				// If Execute throws, the flag is cleared and the exception is rethrown to the
				// caller.
				_baStartUpRunning = true;
				try
				{
					ComponentProcessor.Execute(baStartupProcess);
				}
				catch
				{
					_baStartUpRunning = false;
					throw;
				}
			}
            else
            {
                IBAPythonUtilities pythonUtilities = new BAPythonUtilities();
                pythonUtilities.UpdateDataCollections();
                pythonUtilities.UpdateOidIndexes();
            }
		}

		/// <summary>
		/// Creates a new COM object from the class id on every read and returns its Catalog;
		/// nothing is cached. If the created object does not implement IGxApplication, gxApp is
		/// null and reading Catalog throws NullReferenceException.
		/// </summary>
		public static IGxCatalog Catalog
		{
			get
			{
				Type type = System.Type.GetTypeFromCLSID(new Guid("e1740ec5-9513-11d2-a2df-0000f8774fb5"));
				IGxApplication gxApp = System.Activator.CreateInstance(type) as IGxApplication;
				IGxCatalog catalog = gxApp.Catalog;

				return catalog;
			}
		}

		/// <summary>
		/// Obtains the dataset manager and hands it to a new BDSReferenceHolderClass, together with
		/// the alternative alias set from the global properties. Any exception is logged at Error
		/// level and swallowed.
		/// </summary>
		private static void LoadDatasetManager()
		{
			try
			{
				Logger.Trace("LoadDatasets enter", "dalraRa.BAExtension", TraceLevel.Error);
				IDSManager dsManager = DatasetUtilities.GetDSManager() as IDSManager;
				Logger.Trace("LoadDatasets exit", "dalraRa.BAExtension", TraceLevel.Error);

				IBDSReferenceHolder referenceHolder = new BDSReferenceHolderClass();
				referenceHolder.DSManager = dsManager;
				referenceHolder.DefaultAliasSet = Common.GlobalProperties.AlternativeAliasSet;
			}
			catch (Exception e)
			{
				Logger.Trace("Exception in LoadDatasetManager: " + e.ToString(), "dalraRa.BAExtension", TraceLevel.Error);
			}
		}

		/// <summary>
		/// Seeds HKEY_CURRENT_USER\Software from the template key under HKEY_LOCAL_MACHINE,
		/// returning quietly when the template key is absent. Existing user values are kept because
		/// CopyRegistryKeyContents only writes names the target lacks.
		/// </summary>
		private void WriteDefaultCurrentUserSettings()
		{
			RegistryKey currentUserRoot = Registry.CurrentUser;
			RegistryKey localMachineRoot = Registry.LocalMachine;
			RegistryKey sourceRoot = localMachineRoot.OpenSubKey(@"SOFTWARE\ESRI\BusinessAnalyst\TemplateCUSettings");
			if (sourceRoot == null)
				return; //not installed

			RegistryKey targetRoot = currentUserRoot.OpenSubKey("Software", true);
			CopyRegistryKeyContents(sourceRoot, targetRoot);
		}

        private static void EnsureDefaultOutputFormat()
        {
            IBA9PropertySet props = BA9RepositoryUtilities.GetGlobalProperties();
            string outFormat = props.GetProperty("Data Format") as string;
            if (string.IsNullOrEmpty(outFormat))
                props.SetProperty("Data Format", BAOutputFormatTypes.FILE_GEODATABASE.Name);
        }

		/// <summary>
		/// Recursively merges source into target without overwriting. Example: the source holds
		/// A=1, B=2 and subkey S, and the target holds A=9. Afterwards the target has A=9 and B=2,
		/// and S is created with ReadWriteSubTree and filled the same way. A subkey already in the
		/// target is opened writable and merged rather than replaced.
		/// </summary>
		private void CopyRegistryKeyContents(RegistryKey source, RegistryKey target)
		{
			string[] targetKeys = target.GetValueNames();
			Hashtable targetKeysHashtable = new Hashtable();
			foreach (string key in targetKeys)
				targetKeysHashtable.Add(key, key);

			string[] keyValuesObjects = source.GetValueNames();
			foreach (string key in keyValuesObjects)
			{
				if (!targetKeysHashtable.Contains(key))
				{
					object valueObject = source.GetValue(key);
					target.SetValue(key, valueObject);
				}
			}

			// Existing target subkey names are hashed up front so each source subkey can choose
			// between opening and creating.
			string[] subKeys = source.GetSubKeyNames();
			string[] targetSubKeys = target.GetSubKeyNames();
			Hashtable targetSubKeysHashtable = new Hashtable();
			foreach (string subKey in targetSubKeys)
				targetSubKeysHashtable.Add(subKey, subKey);

			RegistryKey sourceKey;
			RegistryKey targetKey;

			foreach (string subKey in subKeys)
			{
				sourceKey = source.OpenSubKey(subKey);
				targetKey = targetSubKeysHashtable.Contains(subKey) ?
					target.OpenSubKey(subKey, true) : target.CreateSubKey(subKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
				CopyRegistryKeyContents(sourceKey, targetKey);
			}
		}

		/// <summary>
		/// Walks the folder tree depth first. A folder that has subfolders is only descended into
		/// and is never deleted in this pass, even if its children are removed. A leaf folder with
		/// no files is opened as a workspace, its datasets are deleted, and then the folder is
		/// removed. Any failure in that sequence silently leaves the folder in place.
		/// </summary>
		private void EraseEmptyDirectories(string strPath)
		{
			foreach (string strDir in Directory.GetDirectories(strPath))
			{
				if (Directory.GetDirectories(strDir).Length > 0)
					EraseEmptyDirectories(strDir);
				else
				{
					if (Directory.GetFiles(strDir).Length == 0)
					{
						try
						{
                            IWorkspace ws = DBUtilities.OpenWorkspace(strDir, DBUtilities.WorkspaceType.None);
                            DBUtilitiesDesktop.DeleteDataset(ws.get_Datasets(esriDatasetType.esriDTAny) as IDataset);
							Directory.Delete(strDir);
						}
						catch
						{
						}
					}
				}
			}
		}
		#endregion

		#region IExtensionAccelerators members		
		/// <summary>
		/// Binds Ctrl+B to the menu command with the given ProgID, but only when no accelerator
		/// already uses Ctrl+B, so an existing binding is never replaced.
		/// </summary>
		public void CreateAccelerators()
		{
			IDocument document = m_App.Document as IDocument;
			IAcceleratorTable accelerators = document.Accelerators;
			IAccelerator accelerator = accelerators.FindByKey((int)'B', true, false, false);

			if (accelerator == null)
			{
				UID accelId = new UIDClass();
				accelId.Value = "dalraRa.BAExtension.BABusinessMenu";
				accelerators.Add(accelId, (int)'B', true, false, false);
			}
		}
		#endregion

		[ComRegisterFunction][ComVisible(false)]
		public static void RegisterFunction(Type t) 
		{
			String keyName = "CLSID\\{" + t.GUID.ToString() + "}\\Implemented Categories";
			// Get the registry root for the extensions component category:
			RegistryKey rkRequired = Registry.ClassesRoot.OpenSubKey(keyName, true);
			// If the category key exists, write to subkey:
			if (rkRequired != null)
			{
				//IExtension
				rkRequired.CreateSubKey("{B56A7C45-83D4-11D2-A2E9-080009B6F22B}");
				//IExtensionAccelerators
				rkRequired.CreateSubKey("{4531C69D-DC07-11D2-9F2F-00C04F6BC69E}");
			}
		}

		[ComUnregisterFunction][ComVisible(false)]
		public static void UnregisterFunction(Type t) 
		{
			// RegistryKey.DeleteSubKey throws ArgumentException when a subkey is absent, so
			// unregistering a class whose category subkeys are already gone fails.
			String keyName = "CLSID\\{" + t.GUID.ToString() + "}\\Implemented Categories";
			// Get the registry root for the extensions component category:
			RegistryKey rkRequired = Registry.ClassesRoot.OpenSubKey(keyName, true);
			// If the category key exists, write to subkey:
			if(rkRequired != null)
			{
				//IExtension
				rkRequired.DeleteSubKey("{B56A7C45-83D4-11D2-A2E9-080009B6F22B}");
				//IExtensionAccelerators
				rkRequired.DeleteSubKey("{4531C69D-DC07-11D2-9F2F-00C04F6BC69E}");
			}
		}

		#region IBA9Properties Members
		/// <summary>
		/// Return persistent properties of the extension.
		/// </summary>
		public IBA9PropertySet PersistentProperties
		{
			get
			{
				return m_persistentProp;
			}
		}

		/// <summary>
		/// Return run-time properties of the extension (not persistent between sessions).
		/// </summary>
		public IBA9PropertySet RunTimeProperties
		{
			get
			{
				return m_runtimeProp;
			}
		}

		/// <summary>
		/// Return global properties of Businesss Analyst 9.
		/// </summary>
		public IBA9PropertySet GlobalProperties
		{
			get
			{
				return m_globalProp;
			}
		}
	
		/// <summary>
		/// Return dataset properties of Business Analyst 9.
		/// </summary>
		/// <param name="datasetID">The ID of the dataset. If empty string the properties of
		/// the current dataset are returned.</param>
		/// <returns></returns>
		public IBA9PropertySet get_DatasetProperties(string datasetID)
		{
			// Returns a fresh BADatasetProperties wrapper on every call.
			return new BADatasetProperties(datasetID);
		}

		/// <summary>
		/// Inverse view of m_startupDialogExecuted: setting it to true clears the flag, so
		/// ShowMessageCenter may show the dialog again.
		/// </summary>
		public bool FirstShowAssistant
		{
			get
			{
				return !m_startupDialogExecuted;
			}
			set
			{
				m_startupDialogExecuted = !value;
			}
		}

		#endregion

		#region IPersistVariant members
		public UID ID
		{
			get
			{
				UID id = new UIDClass();
				id.Value = "dalraRa.BAExtension.BAExtension";
				return id;
			}
		}

		/// <summary>
		/// Restores the persistent property set from the stream first, then reads the project
		/// property and pushes it to the application through SetProjectProperty.
		/// </summary>
		public void Load(IVariantStream stream)
		{			
			string projectName = "";
			IPersistVariant persist = (IPersistVariant)m_persistentProp;
			persist.Load(stream);

			projectName = Utilities.GetProjectProperty();

			UtilitiesDesktop.SetProjectProperty(m_App, projectName);
		}

		/// <summary>
		/// Pushes the project property to the application before the persistent property set is
		/// written, the reverse of Load's order.
		/// </summary>
		public void Save(IVariantStream stream)
		{			
			string projectName = "";
			IPersistVariant persist = (IPersistVariant)m_persistentProp;
			
			projectName = Utilities.GetProjectProperty();

			UtilitiesDesktop.SetProjectProperty(m_App, projectName);			

			persist.Save(stream);
		}
		#endregion

		#region IBAExtions members
		public IDataQuery DataQueryObject
		{
			get
			{
				return DatasetUtilities.GetBADataQuery();
			}
		}

		/// <summary>
		/// Re-fetches the dataset only when nothing is cached or the cached ID differs from the
		/// current one. The setter writes straight through to DatasetUtilities, and the next get
		/// picks up the change through the ID check.
		/// </summary>
		public IDSDataset CurrentDataset
		{
			get
			{
				string idCurrentDataset = DatasetUtilities.CurrentDatasetID;
				if (m_currentDataset == null || m_currentDataset.ID != idCurrentDataset)
					m_currentDataset = DatasetUtilities.GetDataset(idCurrentDataset);
				return m_currentDataset;
			}
			set
			{
				DatasetUtilities.CurrentDataset = value;
			}
		}

		public IGeometry AnalysisExtent
		{
			get
			{
				return GetAnalysisExtent(null);
			}
		}

		/// <summary>
		/// The CurrentExtent persistent property chooses the source. Null, empty or
		/// ":CurrentExtent" gives the map extent, and ":FullExtent" returns null without
		/// projecting. Any other value is a study area ID whose layer file supplies the first
		/// feature's shape. Any exception resets the property to ":CurrentExtent" and falls back to
		/// the map extent.
		/// </summary>
		public IGeometry GetAnalysisExtent(ISpatialReference pSR)
		{
			IGeometry extent = null;
			try
			{
				string studyAreaId = PersistentProperties.GetProperty("CurrentExtent") as string;
				switch (studyAreaId)
				{
					case null:
					case ":CurrentExtent":
					case "":
						extent = UtilitiesDesktop.GetMapExtent(m_App, pSR);
						break;
					case ":FullExtent":
						return null;
					default:
						BAInterfaces.IBARepository repository = BARepository.Default;
						BAInterfaces.IBAProject currentProject = repository.GetProject(Utilities.GetProjectProperty((object)m_App) as string);
						BAInterfaces.IBAStudyAreaItem studyAreaItem =
							currentProject.StudyAreasFolder.GetItem(studyAreaId, "") as BAInterfaces.IBAStudyAreaItem;
						if (studyAreaItem == null)
						{
							PersistentProperties.SetProperty("CurrentExtent", ":CurrentExtent");
							extent = UtilitiesDesktop.GetMapExtent(m_App, pSR);
						}

						ILayer layer = UtilitiesDesktop.FindLayerInDoc(MultiLayerItemUtilities.GetItemMainLayer((BAInterfaces.IBAMultiLayerItem)studyAreaItem) as IFeatureLayer,
							m_App.Document as IMxDocument, null, false);
						if (layer == null)
						{
							PersistentProperties.SetProperty("CurrentExtent", ":CurrentExtent");
							extent = UtilitiesDesktop.GetMapExtent(m_App, pSR);
						}

						// The layer file is opened directly and only the shape field is fetched;
						// the first feature's shape copy becomes the extent. If the cursor is
						// empty, NextFeature returns null, the dereference throws, and the catch
						// below takes over.
						IFeatureLayer saLayer = DBUtilities.OpenLayerFile(((BAInterfaces.IBAMultiLayerItem)studyAreaItem).MainLayerPath) as IFeatureLayer;
						IQueryFilter queryFilter = new QueryFilterClass();
						queryFilter.SubFields = saLayer.FeatureClass.ShapeFieldName;
						IFeatureCursor featureCursor = saLayer.FeatureClass.Search(queryFilter, true);
						extent = featureCursor.NextFeature().ShapeCopy;
						break;
				}
			}
			catch
			{
				// This fallback covers every failure above, and resetting the property also stops
				// later calls from retrying the same study area.
				PersistentProperties.SetProperty("CurrentExtent", ":CurrentExtent");
				extent = UtilitiesDesktop.GetMapExtent(m_App, pSR);
			}

			// The comparison is by reference, so an equal spatial reference held in a different
			// object still leads to a projection. A clone is projected so the source geometry is
			// not altered. If projecting throws, the exception is ignored and extent stays the
			// clone.
			if (extent != null && pSR != null && pSR != extent.SpatialReference)
			{
				try
				{
					IClone clone = extent as IClone;
					extent = clone.Clone() as IGeometry;
					extent.Project(pSR);
				}
				catch (System.Exception)
				{
				}
			}

			return extent;
		}

		/// <summary>
		/// Looked up from the repository by the application's project property on every read.
		/// </summary>
		public BAInterfaces.IBAProject ActiveProject
		{
			get
			{
				BAInterfaces.IBARepository repository = BARepository.Default;
				return repository.GetProject(Utilities.GetProjectProperty((object)m_App) as string);
			}
		}

		public IDSManager DatasetManager
		{
			get
			{
				return DatasetUtilities.GetDSManager();
			}
		}
		#endregion

		#region IBAExtensions2 members
		/// <summary>
		/// Does nothing when there is no project explorer; otherwise the watcher is enabled before
		/// the tree is reloaded.
		/// </summary>
		public void ReloadProjectExplorer()
		{
			BAInterfaces.IProjectExplorer projectExplorer = UtilitiesDesktop.ProjectExplorer;
			if (projectExplorer != null)
			{
				projectExplorer.EnableWatcher(true);
				projectExplorer.ReloadTree();
			}
		}

		public void UpdateAliases(ILayer pLayer)
		{
			UtilitiesDesktop.UpdateAliases(pLayer);
		}
		#endregion

		#region IBAExtensions3 members
		/// <summary>
		/// Checks the status of start-up background tasks.
		/// </summary>
		/// <returns>true if all tasks are complete; otherwise false</returns>
		public bool AreStartUpActionsFinished
		{
			get { return !_baStartUpRunning; }
		}

		/// <summary>
		/// Reinitialises the data collections in-process, then runs the update tool through the
		/// component processor.
		/// </summary>
		public void UpdateDataCollections()
		{
			DataCollectionHelper.ReinitDataCollections();

			IVariantArray args = new VarArrayClass();

			BAComponentProcess baUpdateProcess = new BAComponentProcess(c_updateToolName, args);
			IBAComponentProcessor componentProcessor = ComponentProcessor;
			componentProcessor.Execute(baUpdateProcess);
		}

		#endregion

		#region IBAExtensions4 members

		public string Key
		{
			get
			{
				return "{1A251640-894C-4684-8934-B52C9EC34488}";
			}
		}
		#endregion

		/// <summary>
		/// Snapshots the extent stack state of the newly active view so UpdateSpatialReference
		/// compares against the view now shown; exceptions are logged.
		/// </summary>
		private void OnActiveViewChanged()
		{
			try
			{
				IMxDocument mxDocument = m_App.Document as IMxDocument;
				IActiveView activeView = null;
				if (mxDocument != null)
					activeView = mxDocument.ActiveView;
				if (activeView != null)
				{
					UpdateUpdateSRRequiredProperties(activeView);
				}
			}
			catch (Exception ex)
			{
				Logger.Trace(ex.ToString());
			}
		}

		/// <summary>
		/// There is no catch here. An exception from closing the tutorial or from saving, including
		/// one caused by a null ActiveProject, goes back to the event source.
		/// </summary>
		private void OnCloseDocument()
		{
			CloseQST();

			UtilitiesDesktop.SaveProjectMXD(ActiveProject.ProjectName);
		}

		private void CloseQST()
		{
			// The instance is kept in m_qstComponent before it is disposed.
			m_qstComponent = QuickStartTutorialComponent.Instance;
			m_qstComponent.Dispose(); // QST will be closed, if opened
		}

		void ApplyDefaultSpatialReference()
		{
		}

		/// <summary>
		/// Each removal sits in its own try, so one failure does not leave the remaining handlers
		/// attached.
		/// </summary>
		private void UnlinkDocEvents()
		{
			try
			{
				MxDoc.NewDocument -= m_NewDocHandler;
			}
			catch { }

			try
			{
				MxDoc.OpenDocument -= m_OpenDocHandler;
			}
			catch { }

			try
			{
				MxDoc.ActiveViewChanged -= m_AVChangedHandler;
			}
			catch { }

			try
			{
				MxDoc.CloseDocument -= m_CloseDocumentHandler;
			}
			catch { }

		}

		/// <summary>
		/// Mirror of UnlinkDocEvents; each subscription is independent of the others.
		/// </summary>
		private void LinkDocEvents()
		{
			try
			{
				MxDoc.NewDocument += m_NewDocHandler;
			}
			catch {}
			
			try
			{
				MxDoc.OpenDocument += m_OpenDocHandler;
			}
			catch {}

			try
			{
				MxDoc.ActiveViewChanged += m_AVChangedHandler;
			}
			catch {}
            try
            {
                MxDoc.CloseDocument += m_CloseDocumentHandler;
            }
            catch { }

		}

		private void LinkAppStatusEvents()
		{
			try
			{
				m_appStatusEvent.Initialized += m_AppInitializedHandler;
			}
			catch {}
		}

		private void UnlinkAppStatusEvents()
		{
			try
			{
				m_appStatusEvent.Initialized -= m_AppInitializedHandler;
			}
			catch {}
		}

		/// <summary>
		/// Looks up a command by class id across all command bars and, when one is found, reads its
		/// command's Enabled state. Any exception is ignored.
		/// </summary>
		public void WakeUpStreetmap()
		{
			UID uid = new UIDClass();
			ICommandItem ci = null;

			uid.Value = "{BDC68B11-B152-4933-A870-3E4271BC42CA}";
			try
			{
				IDocument document = m_App.Document;
				ci =  document.CommandBars.Find(uid, true, false);
				if (ci != null)
				{
					ESRI.ArcGIS.SystemUI.ICommand streetmapToolCommand = ci.Command;
					if (streetmapToolCommand != null)
					{
						if(streetmapToolCommand.Enabled);
						if(streetmapToolCommand.Enabled);
					}
				}
			}
			catch{}
		}

		private void TurnNAOnIfBAEnabled()
		{
            if (UtilitiesDesktop.IsBAExtensionEnabled(m_App))
				BAExtensionUtilities.TurnOnNetworkAnalyst();
		}

		/// <summary>
		/// Each step has its own try, so a failure in RepairBA9Layers, for example, is logged and
		/// RepairVirtualStoreLayers still runs. The order is fixed: dataset-based relinking comes
		/// first, then VirtualStore path rewriting for layers still broken, then aliases, then the
		/// barrier layer.
		/// </summary>
		public void ExecuteStartUpTasks()
		{
Logger.Trace("ExecuteStartUpTasks enter", "dalraRa.BAExtension", TraceLevel.Error);
			try
			{
				try
				{
Logger.Trace("JumpToLocation generation enter", "dalraRa.BAExtension", TraceLevel.Error);
					// Marks the document clean before the steps below; the repairs themselves may
					// save it or set it dirty again.
					IDocumentDirty2 docDirty2 = m_App.Document as IDocumentDirty2;
					docDirty2.SetClean();
				}
				catch(Exception ex)
				{
					Logger.Trace(ex.ToString());
				}
				finally
				{
Logger.Trace("JumpToLocation generation exit", "dalraRa.BAExtension", TraceLevel.Error);
				}

                try
                {
                    // hWnd is the application's main window handle. Bringing it forward is best
                    // effort, and failures are only logged.
                    SetForegroundWindow(new IntPtr(m_App.hWnd));
                }
                catch (Exception ex)
                {
                    Logger.Trace(ex.ToString());
                }

				try
				{
					RepairBA9Layers();
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}

                try
                {
                    RepairVirtualStoreLayers();
                }
                catch (Exception ex)
                {
                    Logger.Trace(ex.ToString());
                }
				
                try
				{
Logger.Trace("AddAliases enter", "dalraRa.BAExtension", TraceLevel.Error);
					AddAliases();
				}
				catch(Exception ex)
				{
					Logger.Trace(ex.ToString());
				}
				finally
				{
Logger.Trace("AddAliases exit", "dalraRa.BAExtension", TraceLevel.Error);
				}

				try
				{
Logger.Trace("AddAliases enter", "dalraRa.BAExtension", TraceLevel.Error);
					// A failure here leaves m_networkBarriers null, because
					// InitNetworkBarriersLayer clears it before rethrowing.
					InitNetworkBarriersLayer();
				}
				catch(Exception ex)
				{
					Logger.Trace(ex.ToString());
				}
			}
			catch (Exception ex)
			{
				Logger.Trace(ex.ToString());
			}
			finally
			{		
Logger.Trace("ExecuteStartUpTasks exit\n", "dalraRa.BAExtension", TraceLevel.Error);
			}
		}

		/// <summary>
		/// Adds custom jump-to commands to the BA toolbar.
		/// </summary>
		/// <param name="app">Pointer to the ArcMap application</param>
		private void AddJumpToLocationCommands(IApplication app)
		{
Logger.Trace("AddJumpToLocationCommands Enter", "dalraRa.BAExtension", TraceLevel.Error);
Logger.Trace("1 - " + ((DateTime.Now.Ticks - m_ticks0)/10000).ToString(), "dalraRa.BAExtension", TraceLevel.Error);
			// Access the toolbar
			IDataQuery dataQuery = DataQueryObject;
			IDSDataset dataset = CurrentDataset;
			IDSTask task = dataset.Tasks.FindTaskByID("JumpToLocation");
Logger.Trace("2 - " + ((DateTime.Now.Ticks - m_ticks0)/10000).ToString(), "dalraRa.BAExtension", TraceLevel.Error);
			
			string layerName = task.ComplexProperties.GetProperty(0).Name;
			string formatName1 = task.ComplexProperties.GetProperty(0).SimpleProperties.GetValueByName("Category1Field");
			string formatName2 = task.ComplexProperties.GetProperty(0).SimpleProperties.GetValueByName("Category2Field");
			string captionName = task.ComplexProperties.GetProperty(0).SimpleProperties.GetValueByName("CaptionField");
Logger.Trace("2.5 - " + ((DateTime.Now.Ticks - m_ticks0)/10000).ToString(), "dalraRa.BAExtension", TraceLevel.Error);

			IFeatureClass featureClass = dataQuery.get_FeatureClass(layerName, CurrentDataset.ID);
Logger.Trace("3 - " + ((DateTime.Now.Ticks - m_ticks0)/10000).ToString(), "dalraRa.BAExtension", TraceLevel.Error);
			int formatIndex1 = featureClass.Fields.FindField(formatName1);
			int formatIndex2 = featureClass.Fields.FindField(formatName2);
			int captionIndex = featureClass.Fields.FindField(captionName);
Logger.Trace("4 - " + ((DateTime.Now.Ticks - m_ticks0)/10000).ToString(), "dalraRa.BAExtension", TraceLevel.Error);

			string format1 = string.Empty;
			string format2 = string.Empty;
			string tempString = string.Empty;

			// The toolbar is shown temporarily, with persist false, while the active extent menu
			// is looked up, and hidden again afterwards if it was hidden before. A missing menu
			// throws BAException, which skips the re-hide.
			bool visible = IsToolbarVisible();
Logger.Trace("Toolbar is shown: " + visible.ToString(), "dalraRa.BAExtension", TraceLevel.Error);
			if (!visible)
				ShowToolbar(app, false);
			UID analysisMenuId = new UIDClass();
			analysisMenuId.Value = "dalraRa.BAExtension.BAActiveExtentMenu";
			IDocument document = app.Document;
			ICommandBar activeExtentCommandBar = document.CommandBars.Find(analysisMenuId, false, false) as ICommandBar;
			if (activeExtentCommandBar == null)
				throw new BAException("Can't find Active Extent Bar");
			if (!visible)
				HideToolbar(app, false);

			// Passed by ref to CreateMenu and Add, so it is reset to Type.Missing before every
			// call in case the callee changed it.
			object missedParameter = Type.Missing;
			ICommandBar jumpToMenu = activeExtentCommandBar.CreateMenu(RMW.GetStr("IDS_JUMP_TO", this), ref missedParameter);

			ICommandBar pFormatMenu1 = null;
			ICommandBar pFormatMenu2 = null;
Logger.Trace("5 - " + ((DateTime.Now.Ticks - m_ticks0)/10000).ToString(), "dalraRa.BAExtension", TraceLevel.Error);
			IFeatureCursor featureCursor = featureClass.Search(new QueryFilterClass(), true);
			IFeature feature = featureCursor.NextFeature();
Logger.Trace("6 - " + ((DateTime.Now.Ticks - m_ticks0)/10000).ToString(), "dalraRa.BAExtension", TraceLevel.Error);
			while (feature != null)
			{
				tempString = ((Object)feature.get_Value(formatIndex1)).ToString();
				if (tempString != format1)
				{
					format1 = tempString;
					// Resetting the second level forces a new second-level submenu under every new
					// first-level one, even when the second value repeats the previous row's.
					format2 = null;
					missedParameter = Type.Missing;
					if (format1 == "<none>")
						pFormatMenu1 = jumpToMenu;
					else
						pFormatMenu1 = jumpToMenu.CreateMenu(format1, ref missedParameter);
				}

				tempString = ((Object)feature.get_Value(formatIndex2)).ToString();
				if (tempString != format2)
				{	
					missedParameter = Type.Missing;
					format2 = tempString;
					if (format2 == "<none>")
						pFormatMenu2 = pFormatMenu1;	// if second category is unused then use first category menu
					else
						pFormatMenu2 = pFormatMenu1.CreateMenu(format2, ref missedParameter);
				}

				tempString = ((Object)feature.get_Value(captionIndex)).ToString();
				missedParameter = Type.Missing;
				// Every command is of one class with the feature's OID as SubType, which tells the
				// instances apart.
				UID jumpId = new UIDClass();
				jumpId.Value = "dalraRa.BAExtension.BAJumpToLocationCommand";
				jumpId.SubType = feature.OID;
				pFormatMenu2.Add(jumpId, ref missedParameter);

				// The caption index follows cursor order, matching the order in which the commands
				// were added.
				m_locationCaptions.Add(tempString);

				feature = featureCursor.NextFeature();
			}
Logger.Trace("7 - " + ((DateTime.Now.Ticks - m_ticks0)/10000).ToString(), "dalraRa.BAExtension", TraceLevel.Error);
Logger.Trace("AddJumpToLocationCommands Exit", "dalraRa.BAExtension", TraceLevel.Error);
		}

		public int LocationCount
		{
			get
			{
				return m_locationCaptions.Count;
			}
		}

		public string get_LocationCaption(int i)
		{
			// Indexes the ArrayList directly, so an index outside 0..LocationCount-1 throws
			// ArgumentOutOfRangeException.
			return (string)m_locationCaptions[i];
		}

		/// <summary>
		/// Treats i as an object ID for GetFeature and zooms the focus map to that feature's
		/// envelope. It then resets CurrentExtent to ":CurrentExtent" so GetAnalysisExtent uses the
		/// map extent. Finally it renames the analysis group layer, redraws study area outlines and
		/// refreshes the contents view.
		/// </summary>
		public void JumpToLocation(int i)
		{
			IMxDocument pMxDoc = (IMxDocument)m_App.Document;
			IDataQuery dataQuery = DataQueryObject;
			IDSDataset dataset = CurrentDataset;
			IDSTask task = dataset.Tasks.FindTaskByID("JumpToLocation");
			string layerName = task.ComplexProperties.GetProperty(0).Name;

			IFeatureClass featureClass = dataQuery.get_FeatureClass(layerName, CurrentDataset.ID);
			IFeature feature = featureClass.GetFeature(i);
			IEnvelope env = feature.ShapeCopy.Envelope;

			// The envelope comes from ShapeCopy, so projecting it leaves the stored feature
			// geometry unchanged.
			env.Project(pMxDoc.FocusMap.SpatialReference);
			IActiveView activeView = (IActiveView)pMxDoc.FocusMap;
			activeView.Extent = env;
			activeView.Refresh();

			UtilitiesDesktop.SetPersistProperty(m_App, "CurrentExtent", ":CurrentExtent");
			UtilitiesDesktop.RenameAnalysisGroupLayer(m_App, RMW.GetStr("IDS_CURRENT_EXTENT_OF", this));
			BAInterfaces.IBARepository repository = BARepository.Default;
			BAInterfaces.IBAProject currentProject = repository.GetProject(Utilities.GetProjectProperty((object)m_App) as string);
			UtilitiesDesktop.SetSAOutlines(m_App, currentProject);

			IContentsView pContentsView = pMxDoc.CurrentContentsView;
			pContentsView.Refresh(null);
		}

		/// <summary>
		/// For each map, enumerates the layers matching the given UID, descending into groups
		/// because the recursive flag is true, and updates their aliases. A map whose enumeration
		/// throws is logged and skipped.
		/// </summary>
		private void AddAliases()
		{
			try
			{
				IMxDocument pMxDoc = m_App.Document as IMxDocument;
				IMaps pMaps = pMxDoc.Maps;
				for (int i = 0; i < pMaps.Count; i++)
				{
					IMap pMap = pMxDoc.Maps[i];
					UID uiID2 = new UIDClass();
					uiID2.Value = "{6CA416B1-E160-11D2-9F4E-00C04F6BC78E}";
            
					IEnumLayer pEnumLayer = null;
					try
					{
						pEnumLayer = pMap.get_Layers(uiID2, true);
					}
					catch (Exception ex)
					{
						Logger.Trace(ex.ToString());
					}
					if (pEnumLayer != null)
					{
						ILayer pLayer = pEnumLayer.Next();
						while (pLayer != null)
						{
							UpdateAliases(pLayer);
							pLayer = pEnumLayer.Next();
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Trace(ex.ToString());
			}
		}

		/// <summary>
		/// Feature layers get their aliases updated directly, and group layers are walked,
		/// recursing into nested groups. Any other item type is ignored.
		/// </summary>
		private void ProcessItem(object item)
		{
			try
			{
				if (item is IFeatureLayer)
					UpdateAliases(item as ILayer);
				else if (item is IGroupLayer)
				{
					ICompositeLayer pCompositeLayer = item as ICompositeLayer;
					for (int i = 0; i < pCompositeLayer.Count; i++)
					{
						ILayer pTempLayer = pCompositeLayer.get_Layer(i);
						if (pTempLayer is IGroupLayer)	// dive into nested group layers
							ProcessItem(pTempLayer);
						else
							UpdateAliases(pTempLayer);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Trace(ex.ToString());
			}
		}

		public void AddLocatorToDocument()
		{
Logger.Trace("Enter AddLocatorToDocument", "dalraRa.BAExtension", TraceLevel.Error);
			try
			{
                // The early return happens only for the exact lowercase string "false". A missing
                // property (null) or "False" goes on to add locators.
                if ((string)GlobalProperties.GetProperty("AddLocatorToDocument") == "false")      // b101118 
					return;
				ILocatorExtension locatorExtension = LocatorUtilitiesDesktop.GetLocatorExtension(m_App);

				IBALocatorManager locatorManager = LocatorUtilities.GetBALocatorManager();
				List<ILocator> locatorsToAdd = new List<ILocator>();
				string[] locatorNames = LocatorUtilities.GetLocators();
				
				// An explicit locator list takes priority. Otherwise the current dataset's locator
				// is used, then the default locator, and the method returns with nothing added
				// when neither exists.
				if (locatorNames != null)
				{
					foreach (string name in locatorNames)
						locatorsToAdd.Add(locatorManager.GetLocatorFromString(name));
				}
				else
				{
					ILocator locatorToAdd = locatorManager.GetLocatorByDataset(CurrentDataset.ID);
Logger.Trace("1", "dalraRa.BAExtension", TraceLevel.Error);
					if (locatorToAdd == null)	// no locators in the current dataset 
						locatorToAdd = locatorManager.GetDefaultLocator();

					if (locatorToAdd == null)
						return;

					locatorsToAdd.Add(locatorToAdd);
				}

Logger.Trace("2", "dalraRa.BAExtension", TraceLevel.Error);
				int locatorCount = locatorExtension.get_LocatorCount("Address");
				ILocator locator;

				// Drops every candidate already among the extension's "Address" locators. After
				// RemoveAt, --i makes the outer loop retest the element that moved into slot i.
				// Example: with candidates [L1, L2] and L1 already present, L1 is removed, i
				// returns to 0, and L2 is compared and kept.
				for (int i = 0; i < locatorsToAdd.Count; i++)
				{
					for (int j = 0; j < locatorCount; j++)
					{
						locator = locatorExtension.get_Locator("Address", j);

						if (LocatorUtilities.AreLocatorsEqual(locator, locatorsToAdd[i]))
						{
							// if locator already exists, don't add it and never write the document
							locatorsToAdd.RemoveAt(i);
							--i;
							break;
						}
					}
				}

				foreach (ILocator locatorToAdd in locatorsToAdd)
				{
					locatorExtension.AddLocator(locatorToAdd);
				}

Logger.Trace("3", "dalraRa.BAExtension", TraceLevel.Error);
				// Marks the document clean so adding locators does not leave it dirty.
				IDocumentDirty2 pDocDirty2 = m_App.Document as IDocumentDirty2;
				pDocDirty2.SetClean();
Logger.Trace("4", "dalraRa.BAExtension", TraceLevel.Error);
			}
			catch (Exception ex)
			{
				Logger.Trace(ex.ToString());
			}
			finally
			{
Logger.Trace("Exit AddLocatorToDocument", "dalraRa.BAExtension", TraceLevel.Error);
			}
		}

		/// <summary>
		/// Caches the barrier group layer and reads the barrier limit from the task.
		/// MaxBarrierFeatures is parsed as a short, so a missing value or one above 32767 throws.
		/// Any exception clears m_networkBarriers and is rethrown.
		/// </summary>
		private void InitNetworkBarriersLayer()
		{
			try
			{
				m_networkBarriers = BABarrierWriter.GetBarrierLayer(m_App) as IGroupLayer;
				IDSTask barriersTask = BABarrierWriter.GetBarriersTask();
				if (barriersTask != null)
					m_maxBarriers = short.Parse(barriersTask.SimpleProperties.GetValueByName("MaxBarrierFeatures"));
				else
					m_maxBarriers = 100;
			}
			catch
			{
				m_networkBarriers = null;
				throw;
			}
		}

		/// <summary>
		/// Returns unless the UpdateSpatialReference global property holds something other than
		/// "false", compared case-insensitively. The warning dialog is modal to the application
		/// window. Once the user ticks its don't-show option, DontShowEditSessionWarning is stored
		/// as "True", which the case-insensitive check accepts next time.
		/// </summary>
		private void m_editEvent_OnStartEditing()
		{
			object updateSR = m_globalProp.GetProperty("UpdateSpatialReference");
			if (updateSR == null || updateSR.ToString().ToLower() == "false")
				return;

			object dontShowWarning = m_globalProp.GetProperty("DontShowEditSessionWarning");
			bool showWarning = true;
			if (dontShowWarning != null && dontShowWarning.ToString().ToLower() == "true")
				showWarning = false;

			if (showWarning)
			{
				StartEditSessionWarningDialog dialog = new StartEditSessionWarningDialog();
				dialog.ShowDialog(new WindowObject(m_App.hWnd));
				if (dialog.DontShowDialogAgain)
					m_globalProp.SetProperty("DontShowEditSessionWarning", true.ToString());
			}
		}

		#region IBALogger members
		/// <summary>
		/// This and the next three members pass straight through to the static Logger's performance
		/// log.
		/// </summary>
		public void ClearPerformanceLog()
		{
			Logger.ClearPerformanceLog();
		}

		public void StartPerformanceLog()
		{
			Logger.StartPerformanceLog();
		}

		public void StopPerformanceLog()
		{
			Logger.StopPerformanceLog();
		}

		public void WritePerformanceLog()
		{
			Logger.WritePerformanceLog();
		}
		#endregion

	}
}
