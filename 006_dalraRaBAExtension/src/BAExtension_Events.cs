/*
 * Handles document and application events. OnNewDocument and OnOpenDocument measure the extent
 * stack, then, when the extension is enabled, run warnings, locators, startup repairs, menu and
 * toolbar setup, the jump-to menu and license dialogs. Each step sits in its own try, and both
 * handlers mark the document clean in finally. OnItemAdded and OnItemDeleted keep aliases, BDS
 * datasources, custom data collections and feature service layer properties in step with the table
 * of contents. OnVisibleBoundsUpdated drives UpdateSpatialReference.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.GISClient;

using BA9UnmanagedTools;

using dalraRa.Common;
using dalraRa.Reports.ReportTemplates.PortalReports;


namespace dalraRa.BAExtension
{
	public partial class BAExtension
	{
		//b62725
		/// <summary>
		/// Event handler for the OnNewDocument event.
		/// </summary>
		private void OnNewDocument()
		{
            // ExecuteAtBAStarting sits outside the try, so an exception from it leaves the handler
            // before anything else runs, including the final SetClean.
            Logger.WriteHeapProfile("OnNewDocument - 1");
            Utilities.ExecuteAtBAStarting();
            Logger.WriteHeapProfile("OnNewDocument - 2");
			try
			{
                if (BAExtensionUtilities.ApplyBASRToNewDoc())
                    ApplyDefaultSpatialReference();
                Logger.WriteHeapProfile("OnNewDocument - 3");

				Logger.Trace("\n>>>>>>> OnNewDocument enter", "dalraRa.BAExtension", TraceLevel.Verbose);
			
				IMxDocument mxDocument = m_App.Document as IMxDocument;
				IActiveView activeView = mxDocument.FocusMap as IActiveView;			

				try
				{
                    // Snapshots the extent stack, then measures the current position by undoing to
                    // the start and redoing the same number of steps, with display transformation
                    // events delayed during the walk. Example: with three extents and the last one
                    // current, two undos give m_extentPosition = 3, and two redos restore the
                    // view.
                    m_extents.Clear();
					for (int i = 0; i < activeView.ExtentStack.Count; i++)
						m_extents.Add(activeView.ExtentStack[i]);
					m_extentsStackSize = m_extents.Count;

					((IDelayEvents)activeView.ScreenDisplay.DisplayTransformation).DelayEvents = true;
					m_extentPosition = 1;
					while (activeView.ExtentStack.CanUndo())
					{
						activeView.ExtentStack.Undo();
						m_extentPosition++;
					}
					for (int i = 1; i < m_extentPosition; i++)
						activeView.ExtentStack.Redo();
					((IDelayEvents)activeView.ScreenDisplay.DisplayTransformation).DelayEvents = false;
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}
                
                Logger.WriteHeapProfile("OnNewDocument - 4");
                Logger.WriteHeapProfile("OnNewDocument - 5");

				// Everything after this needs the extension enabled. Returning here still runs the
				// finally that marks the document clean.
				if (!BAExtensionUtilities.IsBA9ExtEnabled(m_App))
					return;

                Logger.WriteHeapProfile("OnNewDocument - 6");
				// Cleared before the repairs in ExecuteStartUpTasks, so the broken-links warning
				// reflects only this document.
				m_failedToRepairLayer = false;

				try
				{
					ShowAutoprojectionWarning();
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}

                try
                {
                    ShowMisconfigurationWarnings();
                }
                catch (Exception ex)
                {
                    Logger.Trace(ex.ToString());
                }

                Logger.WriteHeapProfile("OnNewDocument - 7");
				try
				{
					AddLocatorToDocument();
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}
                Logger.WriteHeapProfile("OnNewDocument - 8");

				// Not wrapped here because ExecuteStartUpTasks catches and logs its own
				// exceptions.
				ExecuteStartUpTasks();

                Logger.WriteHeapProfile("OnNewDocument - 9");
				WakeUpStreetmap();
                Logger.WriteHeapProfile("OnNewDocument - 10");

				try
				{
					TurnNAOnIfBAEnabled();
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}

                Logger.WriteHeapProfile("OnNewDocument - 11");
                Logger.WriteHeapProfile("OnNewDocument - 13");
				
				try
				{
					// A missing or unparsable ShowQuickStartTutorial value counts as false. When
					// it is true, ArcMap's GettingStarted ShowStartup value is set to 1 and the
					// property is switched off, so this happens once.
					bool showQuickStartTutorial = false;
					try
					{
						showQuickStartTutorial = bool.Parse((string)GlobalProperties.GetProperty("ShowQuickStartTutorial"));
					}
					catch  // convert error 
					{
						showQuickStartTutorial = false;
					}
					if (showQuickStartTutorial)
					{
						BARegistryUtilities.SetValue(
							RegistryRoots.CurrentUser,
							"Software\\ESRI\\" + ArcGIS.Product + "\\ArcMap\\Settings\\GettingStarted",
							"ShowStartup",
							1);
						GlobalProperties.SetProperty("ShowQuickStartTutorial", false);
					}
                    Logger.WriteHeapProfile("OnNewDocument - 14");

				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}
					
				try
				{
					AddSPCommandsToContextMenus();
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}

				try
				{
					AddBarrierCommandToContextMenu();
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}

                Logger.WriteHeapProfile("OnNewDocument - 15");
				
				try
				{
					AddBAToolbarToWindowMenu();
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}

                Logger.WriteHeapProfile("OnNewDocument - 16");

				try
				{
					FindTDToolbar(true);
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}
				
				try
				{
					PopupToolBar();
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}

                Logger.WriteHeapProfile("OnNewDocument - 17");
				
				try
				{
                    // The menu is built here only once the application has finished initialising;
                    // OnAppInitialized makes the same call.
                    if (((IApplicationStatus)m_App).Initialized)
                        AddJumpToLocationCommands(m_App);
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}

                Logger.WriteHeapProfile("OnNewDocument - 18");

                Logger.WriteHeapProfile("OnNewDocument - 19");
				try
				{
					UtilitiesDesktop.UpdateDatumCheck();
				}
				catch(Exception ex)
				{
					Logger.Trace(ex.ToString());
				}

                Logger.WriteHeapProfile("OnNewDocument - 20");
				// The three warnings have no individual try, so an exception in one skips the
				// others and is logged by the outer catch.
				DisplayUnlicensedDataWarning();

                DisplayBrokenLinksWarning();

                DisplayAGOSignInWarning();

                Logger.WriteHeapProfile("OnNewDocument - 21");
			}
			catch(Exception ex)
			{
				Logger.Trace(ex.ToString());
			}
			finally
			{
                // Runs on every path out of the try, so changes made while preparing the document
                // leave it marked clean.
                Logger.Trace("IDocumentDirty2.SetClean() enter", "dalraRa.BAExtension", TraceLevel.Verbose);
				IDocumentDirty2 docDirty2 = m_App.Document as IDocumentDirty2;
				docDirty2.SetClean();
                Logger.Trace("IDocumentDirty2.SetClean() exit", "dalraRa.BAExtension", TraceLevel.Verbose);
			}

            Logger.WriteHeapProfile("OnNewDocument - 22");
			Logger.Trace("\n<<<<<< OnNewDocument exit", "dalraRa.BAExtension", TraceLevel.Verbose);
		}

		//b62725
		/// <summary>
		/// Event handler for the OnOpenDocument event.
		/// </summary>
		private void OnOpenDocument()
		{
			// Differs from OnNewDocument in several ways. There is no ExecuteAtBAStarting call,
			// and the startup tasks are additionally wrapped. UpdateSpatialReference runs once
			// after them, ShowMessageCenter runs whether or not the extension is enabled, and
			// EnableDRAToolIfNecessary runs at the end.
			try
			{
				Logger.Trace("\n>>>>>>> OnOpenDocument enter", "dalraRa.BAExtension", TraceLevel.Verbose);

                if (BAExtensionUtilities.ApplyBASRToOpenedDoc())
                    ApplyDefaultSpatialReference();
				IMxDocument mxDocument = m_App.Document as IMxDocument;
				IActiveView activeView = mxDocument.FocusMap as IActiveView;

				try
				{
                    m_extents.Clear();
					for (int i = 0; i < activeView.ExtentStack.Count; i++)
						m_extents.Add(activeView.ExtentStack[i]);
					m_extentsStackSize = m_extents.Count;

					((IDelayEvents)activeView.ScreenDisplay.DisplayTransformation).DelayEvents = true;
					m_extentPosition = 1;
					while (activeView.ExtentStack.CanUndo())
					{
						activeView.ExtentStack.Undo();
						m_extentPosition++;
					}
					for (int i = 1; i < m_extentPosition; i++)
						activeView.ExtentStack.Redo();
					((IDelayEvents)activeView.ScreenDisplay.DisplayTransformation).DelayEvents = false;
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}

				// The enabled check happens twice. This block is skipped when the extension is
				// disabled, and the second check below also stops the menu and toolbar setup.
				if (BAExtensionUtilities.IsBA9ExtEnabled(m_App))
				{
					m_failedToRepairLayer = false;

					try
					{
						ShowAutoprojectionWarning();
					}
					catch (Exception ex)
					{
						Logger.Trace(ex.ToString());
					}
					
                    try
                    {
                        ShowMisconfigurationWarnings();
                    }
                    catch (Exception ex)
                    {
                        Logger.Trace(ex.ToString());
                    }
					try
					{
						AddLocatorToDocument();
					}
					catch (Exception ex)
					{
						Logger.Trace(ex.ToString());
					}

					try
					{
						ExecuteStartUpTasks();
					}
					catch (Exception ex)
					{
						Logger.Trace(ex.ToString());
					}

					try
					{
						WakeUpStreetmap();
						TurnNAOnIfBAEnabled();
					}
					catch
					{}

					try
					{
						Logger.Trace("UpdateSpatialReference enter", "dalraRa.BAExtension", TraceLevel.Verbose);
						// Fits the spatial reference to the opened document's extent right away
						// rather than waiting for the first visible bounds change.
						UpdateSpatialReference();
						Logger.Trace("UpdateSpatialReference exit", "dalraRa.BAExtension", TraceLevel.Verbose);
					}
					catch (Exception ex)
					{
						Logger.Trace(ex.ToString());
					}
				}

				try
				{
					ShowMessageCenter();
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}

				// b75066 - don't create toolbar items if still not licensed
				if (!BAExtensionUtilities.IsBA9ExtEnabled(m_App))
					return;


				try
				{
					AddSPCommandsToContextMenus();
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}

				try
				{
					AddBarrierCommandToContextMenu();
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}
				
				try
				{
					AddBAToolbarToWindowMenu();
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}

				try
				{
					PopupToolBar();
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}

				try
				{
					FindTDToolbar(true);
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}
				
				try
				{
					UtilitiesDesktop.UpdateDatumCheck();
				}
				catch(Exception ex)
				{
					Logger.Trace(ex.ToString());
				}

				try
				{
                    if (((IApplicationStatus)m_App).Initialized)
                        AddJumpToLocationCommands(m_App);
				}
				catch (Exception ex)
				{
					Logger.Trace(ex.ToString());
				}

                DisplayUnlicensedDataWarning();

                DisplayBrokenLinksWarning();

                DisplayAGOSignInWarning();

                EnableDRAToolIfNecessary();
			}
			catch(Exception ex)
			{
				Logger.Trace(ex.ToString());
			}
			finally
			{
                Logger.Trace("IDocumentDirty2.SetClean() enter", "dalraRa.BAExtension", TraceLevel.Verbose);
				IDocumentDirty2 docDirty2 = m_App.Document as IDocumentDirty2;
				docDirty2.SetClean();
                Logger.Trace("IDocumentDirty2.SetClean() exit", "dalraRa.BAExtension", TraceLevel.Verbose);
			}

			Logger.Trace("\n<<<<<< OnOpenDocument exit", "dalraRa.BAExtension", TraceLevel.Verbose);
		}

		/// <summary>
		/// When the dockable window with this id is visible, makes the command with the DRA tool
		/// ProgID the current tool. The same UID object is reused for the second lookup by changing
		/// its Value.
		/// </summary>
		private void EnableDRAToolIfNecessary()
		{
			UID dockWindowId = new UIDClass();
			dockWindowId.Value = "{AB672C94-0636-42bd-88B4-EFAD64BAC54C}";

            IDockableWindow window = (((IDockableWindowManager)(m_App as object)).GetDockableWindow(dockWindowId)) as IDockableWindow;
			if (window == null)
				return;
			if (window.IsVisible())
			{
				dockWindowId.Value = "dalraRa.DynamicRingAnalysis.DRATool";

				ICommandItem dynamicRingAnalysisCommandItem = m_App.Document.CommandBars.Find(dockWindowId, false, false);
				m_App.CurrentTool = dynamicRingAnalysisCommandItem;
			}
		}

        /// <summary>
        /// Handles item added event
        /// </summary>
        /// <param name="Item">Layer added</param>
		public void OnItemAdded(object Item)
		{
            // Runs in a fixed order: aliases first, then the generalized/detailed datasource swap,
            // then data collections for a custom BDS, then feature service properties. An
            // exception at any point is logged and the later steps are skipped. A standalone table
            // is not an ILayer, so UpdateDatasource receives null and does nothing.
            Logger.Trace("OnItemAdded enter", "dalraRa.BAExtension", TraceLevel.Verbose);
			try
			{
                Logger.WriteHeapProfile("OnItemAdded - 1");
				ProcessItem(Item);
                Logger.WriteHeapProfile("OnItemAdded - 2");
                UpdateDatasource(Item as ILayer);
                Logger.WriteHeapProfile("OnItemAdded - 3");
			    IFeatureLayer fl = Item as IFeatureLayer;
                if (IsCustomBDS(fl) && 
                    DataCollectionHelper.CreateDataCollectionsForCustomBDS(Utilities.GetBDSPath(fl.FeatureClass)))
                    UpdateDataCollections();
                Logger.WriteHeapProfile("OnItemAdded - 4");

                UpdatePortalItem(Item);
			}
			catch (Exception ex)
			{
				Logger.Trace(ex.ToString());
			}
            Logger.Trace("OnItemAdded exit", "dalraRa.BAExtension", TraceLevel.Verbose);
		}

		/// <summary>
		/// A null layer or a null feature class (a broken link) counts as not custom. Otherwise a
		/// BDS feature class is custom when the report framework does not classify it as standard.
		/// </summary>
		private bool IsCustomBDS(IFeatureLayer featureLayer)
		{
            if (featureLayer == null)
                return false;

			IFeatureClass featureClass = featureLayer.FeatureClass;
            if (featureClass == null)
                return false;

			if(!Utilities.IsFeatureClassBDS(featureClass))
				return false;

			return !ReportingRuntime.ReportFrameworkUtilities.FeatureClassIsStandardBDS(featureClass);
		}

		/// <summary>
		/// Data collections are refreshed only when the delete helper returns true. There is no
		/// catch, so exceptions reach the event source.
		/// </summary>
		private void OnItemDeleted(object obj)
		{
			IFeatureLayer fl = obj as IFeatureLayer;

			if (IsCustomBDS(fl) && 
                DataCollectionHelper.DeleteCustomDataCollectionsForCustomBDS(Utilities.GetBDSPath(fl.FeatureClass)))
                    UpdateDataCollections();
		}

		/// <summary>
		/// Restores the original layer properties of an added feature service layer or table.
		/// </summary>
		/// <param name="Item">Layer or table added</param>
		private void UpdatePortalItem(object Item)
		{
			// Acts only on layers and tables from a feature service workspace. The service's layer
			// info is fetched synchronously, because .Result blocks the calling thread until the
			// request completes. A null result ends the method without changes.
			IDataset dataset = null;
			if (Item is IFeatureLayer)
				dataset = ((IFeatureLayer)Item).FeatureClass as IDataset;
			else if (Item is IStandaloneTable)
				dataset = ((IStandaloneTable)Item).Table as IDataset;

			if (dataset != null && dataset.Workspace.WorkspaceFactory is FeatureServiceWorkspaceFactory)
			{
				string serviceUrl = dataset.Workspace.PathName;
				string layerName = dataset.Name;
				PortalConnection portalConnection = new PortalConnection();
				PortalConnection.ServiceInfo.LayerInfo layerInfo = portalConnection.GetLayerInfoAsync(serviceUrl, layerName).Result;
				if (layerInfo == null)
					return;

				if (Item is IFeatureLayer)
				{
					IPropertySet connectionProperties = new PropertySetClass();
					string servicesUrl = serviceUrl;
					// Trims the last path segment until the URL ends with "/services". Example:
					// ".../rest/services/Folder/Svc/FeatureServer" yields ".../rest/services", and
					// the remainder "Folder/Svc/FeatureServer" then loses its trailing
					// FeatureServer segment, giving the service name "Folder/Svc". Without a
					// "/services" segment, the loop stops once no slash remains past position 0.
					while (servicesUrl.LastIndexOf('/') > 0 && !servicesUrl.EndsWith("/services"))
						servicesUrl = servicesUrl.Substring(0, servicesUrl.LastIndexOf('/'));
					connectionProperties.SetProperty("url", servicesUrl);

					string serviceName = serviceUrl.Replace(servicesUrl, "");
					serviceName = serviceName.Trim('/');
					if (serviceName.EndsWith("/featureserver", StringComparison.InvariantCultureIgnoreCase))
						serviceName = serviceName.Substring(0, serviceName.LastIndexOf('/'));

					IAGSServerConnectionName2 connectionName = new AGSServerConnectionNameClass();
					connectionName.ConnectionProperties = connectionProperties;
					IAGSServerObjectName3 serverObjectName = new AGSServerObjectNameClass();
					serverObjectName.Name = serviceName;
					serverObjectName.Type = "FeatureServer";
					serverObjectName.URL = serviceUrl;
					serverObjectName.AGSServerConnectionName = (IAGSServerConnectionName)connectionName;

					IFeatureServiceLayerFactory layerFactory = new FeatureServerLayerFactoryClass() as IFeatureServiceLayerFactory;
					IEnumTable tables = null;
					IEnumLayer layers = null;
					try
					{
						layers = layerFactory.CreateSubLayer(serverObjectName, layerName, out tables);
					}
					catch
					{
						// A second attempt is made with "/rest/" removed from the URL. If that
						// also throws, the exception goes to the catch in OnItemAdded.
						serverObjectName.URL = serverObjectName.URL.Replace("/rest/", "/");
						layers = layerFactory.CreateSubLayer(serverObjectName, layerName, out tables);
					}
					layers.Reset();
					ILayer serviceLayer = layers.Next();
					// A composite result is reduced to its first child so the copy below works on
					// a single layer.
					if (serviceLayer is ICompositeLayer)
						serviceLayer = ((ICompositeLayer)serviceLayer).get_Layer(0);

					IObjectCopy objectCopy = new ObjectCopyClass();
					try
					{
						object targetLayer = Item as IFeatureLayer;
						// Overwrites the added layer with every property of the service layer.
						// When that throws, only the renderer and its property page class are
						// copied over.
						objectCopy.Overwrite(serviceLayer, ref targetLayer);
					}
					catch
					{
						IFeatureRenderer renderer = null;
						UID rendererPageId = null;
						if (serviceLayer is IGeoFeatureLayer)
						{
							renderer = ((IGeoFeatureLayer)serviceLayer).Renderer;
							rendererPageId = ((IGeoFeatureLayer)serviceLayer).RendererPropertyPageClassID;
						}
						if (renderer != null)
						{
							((IGeoFeatureLayer)Item).Renderer = objectCopy.Copy(renderer) as IFeatureRenderer;
							((IGeoFeatureLayer)Item).RendererPropertyPageClassID = rendererPageId;
						}
					}
					((IMxDocument)m_App.Document).ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeography, Item, null);
					return;
				}

				// Tables only get the name reported by the service.
				if (Item is IStandaloneTable)
					((IStandaloneTable)Item).Name = layerInfo.name;
			}
		}

		/// <summary>
		/// Disables the sender's events for the duration and always restores them in finally.
		/// VisibleBoundsUpdated is raised only while a transformation is running, and
		/// UpdateSpatialReference returns immediately in that case. SpatialReferenceUpdated is
		/// raised only when no transformation is running.
		/// </summary>
		private void OnVisibleBoundsUpdated(IDisplayTransformation sender)
		{
            Logger.WriteHeapProfile("OnVisibleBoundsUpdated - 1");

			if (!BAExtensionUtilities.IsBA9ExtEnabled(m_App))
				return;

            Logger.WriteHeapProfile("OnVisibleBoundsUpdated - 2");
			Logger.Trace("OnVisibleBoundsUpdated enter", "dalraRa.BAExtension.UpdateSR", TraceLevel.Verbose);

			IMxDocument mxDocument = m_App.Document as IMxDocument;
			IMap map = mxDocument.FocusMap;
			IActiveView activeView = map as IActiveView;

			try
			{
				if(sender != null)
					sender.SuppressEvents = true;

                if (m_transformationInProgress && VisibleBoundsUpdated != null)
                    VisibleBoundsUpdated(this, EventArgs.Empty);

                Logger.WriteHeapProfile("OnVisibleBoundsUpdated - 3");
				UpdateSpatialReference();
                Logger.WriteHeapProfile("OnVisibleBoundsUpdated - 4");
				if (!m_transformationInProgress && SpatialReferenceUpdated != null)
					SpatialReferenceUpdated();
                Logger.WriteHeapProfile("OnVisibleBoundsUpdated - 5");
			}
			catch (Exception ex)
			{
				Logger.Trace(ex.ToString());
			}
			finally
			{
				if(sender != null)
					sender.SuppressEvents = false;
			}

            Logger.WriteHeapProfile("OnVisibleBoundsUpdated - 6");
			Logger.Trace("OnVisibleBoundsUpdated exit", "dalraRa.BAExtension.UpdateSR", TraceLevel.Verbose);
		}

		/// <summary>
		/// Builds the jump-to menu once the application is initialised; failures are logged at
		/// Verbose level.
		/// </summary>
		private void OnAppInitialized()
		{
			try
			{
                Logger.WriteHeapProfile("OnAppInitialized - 1");
                bool initialized = ((IApplicationStatus)m_App).Initialized;
				AddJumpToLocationCommands(m_App);
                Logger.WriteHeapProfile("OnAppInitialized - 2");
			}
			catch(Exception ex)
			{
				Logger.Trace("Exception in generating BA Module: " + ex.ToString(), "dalraRa.BAExtension", TraceLevel.Verbose);
			}
		}

		private void DisplayUnlicensedDataWarning()
		{
			// Shown when any layer was found unlicensed or the default required-layer check
			// failed; the dialog is opened without an owner window.
			if (m_unlicensedLayers.Count > 0 || !LicenseCheckerForRequiredLayers.IsDefaultCheckSucceeded)
			{
				LicenseCheckErrorDlg dialog = new LicenseCheckErrorDlg();
				dialog.UnlicensedLayers = m_unlicensedLayers;
				dialog.ShowDialog();
			}
		}

		private void DisplayBrokenLinksWarning()
		{
			// Shown only when repairing failed and there are no license problems, so this dialog
			// and the unlicensed-data dialog never both appear.
			if (m_failedToRepairLayer && m_unlicensedLayers.Count == 0 && LicenseCheckerForRequiredLayers.IsDefaultCheckSucceeded)
			{
				string message = RMW.GetStr("IDS_BROKENLINKSWARNING", this);
				// The resource string marks line breaks with "%nl%".
				message = message.Replace("%nl%", "\n");
				Win32.MessageBox(new IntPtr(m_App.hWnd), message, RMW.GetStr("IDS_BUSINESSANALYST", this), Win32.MB_ICONWARNING);
			}
		}

		private void DisplayAGOSignInWarning()
		{
			// Only considered when no dataset is current and the user is not signed in with the
			// required account level. A missing or unparsable ShowSignInWarning counts as true and
			// is written back as "True". The warning is suppressed for later runs only when the
			// user closes it with OK and ticks the suppress option.
			if (DatasetUtilities.CurrentDataset == null && !AGOUtilities.SignedInWithOrganizationalLevel2Account)
			{
				Logger.Trace("DisplayAGOSignInWarning enter", "dalraRa.BAExtension", TraceLevel.Error);
				try
				{
					if (!BAExtensionUtilities.IsBA9ExtEnabled(m_App))
						return;

					bool showSignInWarning = false;
					try
					{
						showSignInWarning = bool.Parse((string)GlobalProperties.GetProperty("ShowSignInWarning"));
					}
					catch	// convert error 
					{
						showSignInWarning = true;
						GlobalProperties.SetProperty("ShowSignInWarning", true.ToString());
					}

					if (!showSignInWarning)
						return;

					BASignInWarningDialog dialog = new BASignInWarningDialog();
					dialog.ShowDialog(new WindowObject(m_App.hWnd));
					if (dialog.DialogResult == DialogResult.OK && dialog.SupressWarning)
						GlobalProperties.SetProperty("ShowSignInWarning", false.ToString());
				}
				finally
				{
					Logger.Trace("DisplayAGOSignInWarning exit", "dalraRa.BAExtension", TraceLevel.Error);
				}
			}
		}
	}
}
