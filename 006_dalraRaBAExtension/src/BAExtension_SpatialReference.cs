/*
 * Keeps the focus map in a spatial reference fitted to the current extent. UpdateSpatialReference
 * tracks the view's extent stack through m_extents, m_extentPosition and m_extentsStackSize. When
 * the stack content is unchanged, only the position moved (undo/redo), and the stored envelope at
 * that position is restored with its own spatial reference. Otherwise a new projection is built
 * for the current extent, and the stack is rebuilt with the projected extent on top. Events stay
 * suppressed throughout, m_transformationInProgress blocks re-entry, and the file also holds the
 * warning dialogs and the startup dialog.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;

using BASharedControls;
using BACommonInterfacesLib;

using dalraRa.Common;

namespace dalraRa.BAExtension
{
	public partial class BAExtension
	{
		/// <summary>
		/// Update spatial reference event handler.
		/// </summary>
		private void UpdateSpatialReference()
		{
			// Returns at once while a previous call is still rewriting the map, which blocks
			// recursive calls arriving through events raised during that work.
			if (m_transformationInProgress)
				return;

			Logger.Trace("UpdateSpatialReference enter", "dalraRa.BAExtension.UpdateSR", TraceLevel.Error);
			
			if (!m_App.Visible)
				return;

			bool readyToAsk = BAExtensionUtilities.IsBA9ExtEnabled(m_App);
			if (!readyToAsk)
				return;

			// askForUpdate is therefore always true in the rest of the method.
			bool askForUpdate = Utilities.IsBA9UpdateSR();
			if (!askForUpdate)
				return;

			IMxDocument mxDocument = m_App.Document as IMxDocument;
			IMap map = mxDocument.FocusMap;
			IActiveView activeView = map as IActiveView;
			double oldMapScale = mxDocument.FocusMap.MapScale;
			bool extentStackChanged = false;
			bool onlyAV = false;
			
			try
			{
				// A return here, like any return inside the try, still runs the finally, which
				// re-enables events and refreshes the view.
				int position = GetExtentStackPosition(activeView);
				if (position == m_extentPosition)
					return;
				m_transformationInProgress = true;
				SuppressEvents(true);
				activeView.ScreenDisplay.SuppressEvents = true;
				IDisplayTransformation displayTransformation = activeView.ScreenDisplay.DisplayTransformation;
				esriUnits oldDisplayUnits = mxDocument.FocusMap.DistanceUnits;

				// position is one-based, so the current extent sits at index position-1. An empty
				// stack falls back to the display's visible bounds.
				IEnvelope oldExtent = null;
				if (activeView.ExtentStack.Count == 0)
					oldExtent = displayTransformation.VisibleBounds;
				else
					oldExtent = activeView.ExtentStack[position - 1];

				// When neither the extent nor the map has a spatial reference, the first feature
				// layer that has one supplies it. The stack is copied before the map's reference
				// is set, then replayed afterwards with events enabled, and the display units are
				// restored to their old value.
				if (oldExtent.SpatialReference == null && mxDocument.FocusMap.SpatialReference == null)
				{		
					if (mxDocument.FocusMap.LayerCount > 0)	// b75094
					{
						Logger.Trace("Restore SR from Layer", "dalraRa.BAExtension.UpdateSR", TraceLevel.Error);
						UID geoDataLayerUID = new UIDClass();
						geoDataLayerUID.Value = "{E156D7E5-22AF-11D3-9F99-00C04F6BC78E}";

						IEnumLayer layers = (IEnumLayer)mxDocument.FocusMap.get_Layers(geoDataLayerUID, true);
						ILayer layer;
						while ((layer = layers.Next()) != null)
						{
							if (layer is IFeatureLayer && ((IGeoDataset)layer).SpatialReference != null)
								break;
						}
						if (layer != null)
						{
							Logger.Trace("Found layer: " + layer.Name, "dalraRa.BAExtension.UpdateSR", TraceLevel.Error);
							oldExtent.SpatialReference = ((IGeoDataset)layer).SpatialReference;

							ArrayList extents = new ArrayList();
							for (int i = 0; i < activeView.ExtentStack.Count; i++)
								extents.Add(activeView.ExtentStack[i]);

							mxDocument.FocusMap.SpatialReference = ((IGeoDataset)layer).SpatialReference;
							mxDocument.FocusMap.DistanceUnits = oldDisplayUnits;

							SuppressEvents(false);
							activeView.ExtentStack.Reset();
							for (int i = 0; i < extents.Count; i++)
								activeView.ExtentStack.Do((IEnvelope)extents[i]);
							SuppressEvents(true);
						}
					}
					else
					{
						// A map with no layers has nothing to take a spatial reference from, so
						// display events are re-enabled and the method returns.
						Logger.Trace("No layers in the map", "dalraRa.BAExtension.UpdateSR", TraceLevel.Error);
						activeView.ScreenDisplay.SuppressEvents = false;
						displayTransformation.SuppressEvents = false;
						return;
					}
				}
				// Treats the change as undo/redo when the stack has the recorded size and every
				// envelope equals the stored copy. Example: with four extents recorded and a step
				// back, the stack still holds the same four, so only the position moved. Zooming
				// from the top instead adds a fifth extent and fails the size check.
				if (!extentStackChanged && activeView.ExtentStack.Count == m_extentsStackSize && 
					m_extents.Count == m_extentsStackSize)	//  tre b88838
				{
					extentStackChanged = true;
					for (int i = 0; i < m_extents.Count; i++)
					{
						IEnvelope extent1 = (IEnvelope)m_extents[i];
						IClone clone = (IClone)activeView.ExtentStack[i];
						if (!clone.IsEqual((IClone)extent1))
						{
							extentStackChanged = false;
							break;
						}
					}
				}

				// An empty stack is always handled as new navigation.
				if (extentStackChanged && activeView.ExtentStack.Count == 0)	// for layers panning issue
					extentStackChanged = false;

				m_extentPosition = position;
				Logger.Trace("extent stack position: " + m_extentPosition.ToString(), "dalraRa.BAExtension.UpdateSR", TraceLevel.Verbose);

				if (!onlyAV)
				{ 
					if (!extentStackChanged && askForUpdate)
					{
						Logger.Trace("make new extent", "dalraRa.BAExtension.UpdateSR", TraceLevel.Verbose);
						Logger.Trace("old amount of extents: " + m_extents.Count.ToString(), "dalraRa.BAExtension.UpdateSR", TraceLevel.Verbose);

						int factoryCode;
						bool isCentered;
						bool isProjected;
						ISpatialReference newEquidistantSR = null;

						// Scales from 1 to 10,000,000 get an equidistant conic system built from
						// the extent. A scale of 0, a negative scale or one above 10,000,000 uses
						// the small-scale builder with the current dataset. Example: 1:250,000
						// takes the first branch and 1:20,000,000 the second.
						if (oldMapScale > 0 && oldMapScale <= 10000000)
						{
							newEquidistantSR = SRUtilities.CreateEquidistantConicCS(oldExtent, out factoryCode, out isCentered, out isProjected);
						}
						else
						{
							newEquidistantSR = SRUtilities.CreateSmallScaleSR(oldExtent, CurrentDataset, out factoryCode, out isCentered, out isProjected);
						}

						if (newEquidistantSR != null)
						{
							// Projects a clone so the stack's envelope is not altered; if
							// projecting throws, a fresh unprojected clone is used. An empty
							// result becomes null.
							IClone oldExtentClone = oldExtent as IClone;
							oldExtent = oldExtentClone.Clone() as IEnvelope;
							try
							{
								oldExtent.Project(newEquidistantSR);
							}
							catch
							{
								oldExtent = oldExtentClone.Clone() as IEnvelope;
								Logger.Trace("Can't project the extent", "dalraRa.BAExtension.UpdateSR", TraceLevel.Verbose);
							}
							
							if (oldExtent.IsEmpty)
								oldExtent = null;
							if (oldExtent != null)
								Logger.Trace("EXTENT TO CHANGE: " + oldExtent.XMin.ToString() + ", " + oldExtent.YMin.ToString() + ", " +
									oldExtent.XMax.ToString() + ", " + oldExtent.YMax.ToString(), "dalraRa.BAExtension.UpdateSR", TraceLevel.Verbose);
							else
								Logger.Trace("Empty extent", "dalraRa.BAExtension.UpdateSR", TraceLevel.Verbose);
						}
						// The factory code, centring and coordinate system type are stored in the
						// global properties only when an extent survived projection.
						if (oldExtent != null)
						{
							GlobalProperties.SetProperty("FactoryCode", factoryCode.ToString());
							GlobalProperties.SetProperty("IsCentered", isCentered.ToString());
							GlobalProperties.SetProperty("CoordinateSystemType", (isProjected) ? "Projected" : "Geographic");
						}
					
                        if (newEquidistantSR != null)
						{
							if (oldExtent != null)
							{	
								// Map units and scale are put back to their values from before the
								// spatial reference change.
								mxDocument.FocusMap.SpatialReference = newEquidistantSR;
								mxDocument.FocusMap.DistanceUnits = oldDisplayUnits;
								if (oldMapScale > 0)
									activeView.FocusMap.MapScale = oldMapScale;
							}

							// to fix Do-Undo-Do-don't come back
							if (extentStackChanged && m_extents.Count > 0)
								m_extents.RemoveAt(m_extents.Count - 1);
							else	// next time 'to increase extent stack size
							{
								if (m_extentPosition > 0)
									StoreExtentStack(activeView.ExtentStack, 1);
							}

							Logger.Trace("current amount of extents: " + activeView.ExtentStack.Count.ToString(), "dalraRa.BAExtension.UpdateSR", TraceLevel.Verbose);

							// With no usable new extent, the last stored envelope stands in and
							// the position moves to the end of the stored list.
							if (oldExtent == null && m_extents.Count > 0)
							{
								oldExtent = m_extents[m_extents.Count - 1] as IEnvelope;
								m_extentPosition = m_extents.Count;
							}
							if (oldExtent != null)
								m_extents.Add(oldExtent);
							// Rebuilds the stack from the stored envelopes with the projected
							// extent on top. Example: stored [E1, E2] plus the new E3 gives
							// m_extents [E1, E2, E3]; the loop pushes E1 and E2, and E3 is pushed
							// separately. Events are enabled only while pushing.
							SuppressEvents(false);
							activeView.ExtentStack.Reset();
							for (int i = 0; i < m_extents.Count - 1; i++)
								activeView.ExtentStack.Do((IEnvelope)m_extents[i]);
							if (oldExtent != null)
								activeView.ExtentStack.Do(oldExtent);
							SuppressEvents(true);
						}
						Logger.Trace("new amount of extents: " + m_extents.Count.ToString(), "dalraRa.BAExtension", TraceLevel.Verbose);
					}
					else if (!extentStackChanged)
					{
						Logger.Trace("memorize new extent", "dalraRa.BAExtension.UpdateSR", TraceLevel.Verbose);
						StoreExtentStack(activeView.ExtentStack);
						m_extents.Add(oldExtent);						
					}
					else if (extentStackChanged)
					{
						// Undo/redo branch. Example: with stored [E1, E2, E3] and position 2 after
						// a step back, E1 is pushed, the map takes E2's spatial reference and a
						// clone of E2 is pushed. E3 is then pushed and undone, leaving E2 current
						// with E3 available to redo.
						Logger.Trace("Unde/Redo", "dalraRa.BAExtension.UpdateSR", TraceLevel.Verbose);

						try
						{
							activeView.ExtentStack.Reset();
							int i;
							for (i = 0; i < m_extentPosition - 1; i++)
								activeView.ExtentStack.Do( (IEnvelope)m_extents[i] );
							Logger.Trace("step 1", "dalraRa.BAExtension.UpdateSR", TraceLevel.Verbose);
							IEnvelope newEnv = ((IClone)m_extents[m_extentPosition - 1]).Clone() as IEnvelope;
							if (oldMapScale > 0)
								activeView.FocusMap.MapScale = oldMapScale;
							activeView.FocusMap.DistanceUnits = oldDisplayUnits;
							mxDocument.FocusMap.SpatialReference = newEnv.SpatialReference;
							activeView.ExtentStack.Do(newEnv);
							Logger.Trace("current amount of extents remebered: " + m_extents.Count.ToString(), "dalraRa.BAExtension.UpdateSR", TraceLevel.Verbose);
							for (i = m_extentPosition; i < m_extents.Count; i++)
								activeView.ExtentStack.Do( (IEnvelope)m_extents[i] );
							for (i = m_extentPosition; i < m_extents.Count; i++)
								if (activeView.ExtentStack.CanUndo())
									activeView.ExtentStack.Undo();
							StoreExtentStack(activeView.ExtentStack);

							Logger.Trace("new amount of extents: " + m_extents.Count.ToString(), "dalraRa.BAExtension.UpdateSR", TraceLevel.Verbose);
						}

						catch (Exception ex)
						{
							Logger.Trace(ex.ToString(), "dalraRa.BAExtension.UpdateSR", TraceLevel.Error);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Trace(ex.ToString(), "dalraRa.BAExtension.UpdateSR", TraceLevel.Error);
			}
			finally
			{
				// Cleanup for every path: events are turned back on and the view refreshed. The
				// position is clamped to the stack count, the stack size is recorded for the next
				// comparison, and the re-entry flag is cleared.
				int n = activeView.ExtentStack.Count;
				SuppressEvents(false);

				Logger.Trace("final amount of extents: " + activeView.ExtentStack.Count.ToString(), "dalraRa.BAExtension.UpdateSR", TraceLevel.Verbose);

				activeView.Refresh();
				if (m_extentPosition > activeView.ExtentStack.Count)
					m_extentPosition = activeView.ExtentStack.Count;

				m_extentsStackSize = activeView.ExtentStack.Count;
				m_transformationInProgress = false;
				mxDocument.DelayUpdateContents = false;
				map.DelayDrawing(false);
				m_oldMapScale = oldMapScale;
				Logger.Trace("UpdateSpatialReference exit", "dalraRa.BAExtension.UpdateSR", TraceLevel.Error);
			}
		}

		/// <summary>
		/// Suppress or not events for the active view
		/// </summary>
		/// <param name="suppress">If true events will be suppressed otherwise enabled</param>
		private void SuppressEvents(bool suppress)
		{
			// Toggles all five switches together. UpdateSpatialReference pairs each true call with
			// a false one, and its finally ends with false.
			IMxDocument mxDocument = m_App.Document as IMxDocument;
			IMap map = mxDocument.FocusMap;
			IActiveView activeView = map as IActiveView;
			activeView.ScreenDisplay.SuppressEvents = suppress;
			activeView.ScreenDisplay.DisplayTransformation.SuppressEvents = suppress;
			((IDelayEvents)activeView.ScreenDisplay.DisplayTransformation).DelayEvents = suppress;

			mxDocument.DelayUpdateContents = suppress;
			map.DelayDrawing(suppress);
		}

		/// <summary>
		/// Updates properties which are neccessary to update the active view geometries according to
		/// the current spatial reference.
		/// </summary>
		/// <param name="activeView">Pointer to the active view interface</param>
		private void UpdateUpdateSRRequiredProperties(IActiveView activeView)
		{
			// Records the position, stored extents and stack size for the active view, with the
			// display's events suppressed and delayed while GetExtentStackPosition walks the
			// stack.
			activeView.ScreenDisplay.SuppressEvents = true;
			IDisplayTransformation displayTransformation = activeView.ScreenDisplay.DisplayTransformation;
			displayTransformation.SuppressEvents = true;
			((IDelayEvents)activeView.ScreenDisplay.DisplayTransformation).DelayEvents = true;
			m_extentPosition = GetExtentStackPosition(activeView);
			StoreExtentStack(activeView.ExtentStack);
			m_extentsStackSize = activeView.ExtentStack.Count;
			activeView.ScreenDisplay.SuppressEvents = false;
			activeView.ScreenDisplay.DisplayTransformation.SuppressEvents = false;
			((IDelayEvents)activeView.ScreenDisplay.DisplayTransformation).DelayEvents = false;
		}

		/// <summary>
		/// Stored the position of extent stack.
		/// </summary>
		/// <param name="extentStack">Pointer to extent stack</param>
		private void StoreExtentStack(IExtentStack extentStack)
		{
			StoreExtentStack(extentStack, 0);
		}

		/// <summary>
		/// Copies all but the last notIncludeTailLength entries. Example: five extents with a tail
		/// of 1 stores the first four.
		/// </summary>
		private void StoreExtentStack(IExtentStack extentStack, int notIncludeTailLength)
		{
			m_extents.Clear();
			for (int i = 0; i < extentStack.Count - notIncludeTailLength; i++)
				m_extents.Add(extentStack[i]);
		}

		/// <summary>
		/// Gets current extent stack position.
		/// </summary>
		/// <param name="AV">Pointer to the active view interface</param>
		/// <returns>Position position.</returns>
		private int GetExtentStackPosition(IActiveView AV)
		{
			// Counts the current extent plus every extent that Undo can reach, then redoes the
			// same number of steps to leave the view where it was. Returns -1 when any stack call
			// throws.
			try
			{
				IExtentStack aStack = AV.ExtentStack;
				int position = 1;
				while (aStack.CanUndo())
				{
					aStack.Undo();
					position++;
				}
				for (int i = 1; i < position; i++)
					aStack.Redo();
				return position;
			}
			catch {}
			return -1;
		}

		/// <summary>
		/// Show the warning message about autoprojection turned on
		/// </summary>
		private void ShowAutoprojectionWarning()
		{
			Logger.Trace("ShowAutoprojectionWarning enter", "dalraRa.BAExtension", TraceLevel.Error);
			try
			{
				if (!BAExtensionUtilities.IsBA9ExtEnabled(m_App))
					return;
				if (!Utilities.IsBA9UpdateSR())
					return;

				bool showAutoProjectionWarning = false;
				try
				{
					// A missing or unparsable ShowAutoProjectionWarning counts as true and is
					// written back as "True".
					showAutoProjectionWarning = bool.Parse((string)GlobalProperties.GetProperty("ShowAutoProjectionWarning"));
				}
				catch	// convert error 
				{
					showAutoProjectionWarning = true;
					GlobalProperties.SetProperty("ShowAutoProjectionWarning", true.ToString());
				}

				if (!showAutoProjectionWarning)
					return;

				AutoProjectionWarningDialog dialog = new AutoProjectionWarningDialog();
				dialog.UpdateSpatialReference = Utilities.IsBA9UpdateSR();

				dialog.ShowDialog(new WindowObject(m_App.hWnd));
				// Cancelling changes nothing. OK saves the suppress choice and applies the
				// dialog's update choice through SetUpdateSRFlag.
				if (dialog.DialogResult == DialogResult.OK)
				{
					if (dialog.SupressWarning)
						GlobalProperties.SetProperty("ShowAutoProjectionWarning", false.ToString());
					bool updateSR = dialog.UpdateSpatialReference;
					BAExtensionUtilities.SetUpdateSRFlag(updateSR);
				}
			}
			finally
			{
				Logger.Trace("ShowAutoprojectionWarning exit", "dalraRa.BAExtension", TraceLevel.Error);
			}
		}

        /// <summary>
        /// Show any misconfiguration warnings that may exist
        /// </summary>
        private void ShowMisconfigurationWarnings()
        {
            if (!BAExtensionUtilities.IsBA9ExtEnabled(m_App))
                return;

            // On a 32-bit operating system, the warning appears unless DoNotShow32BitWarning is
            // exactly "True". On 64-bit, a warning appears when the first install check fails;
            // otherwise the second check runs, and any exception from it is ignored. Each WPF
            // window is owned by the application window through WindowInteropHelper.
            if (!Environment.Is64BitOperatingSystem)
            {
                var value = GlobalProperties.GetProperty("DoNotShow32BitWarning");
                string prop = value as string;
                bool showMsgBox = ((true.ToString()) != prop);

                if (showMsgBox == true)
                {
                    var access64 = new MisconfigurationWarnings.ThirtyTwoBitWarningWindow();
                    var wih = new System.Windows.Interop.WindowInteropHelper(access64);
                    wih.Owner = new System.IntPtr(m_App.hWnd);
                    if (true == access64.ShowDialog())
                        if (true == access64.DoNotShowAgain)
                            GlobalProperties.SetProperty("DoNotShow32BitWarning", true.ToString());
                }
            }
            else
            {
                if (false == Common.Utilities.IsArcGISBG64Installed())
                {
                    var agbg64 = new MisconfigurationWarnings.MissingAGBG64WarningWindow();
                    var wih = new System.Windows.Interop.WindowInteropHelper(agbg64);
                    wih.Owner = new System.IntPtr(m_App.hWnd);
                    agbg64.ShowDialog();
                }
                else
                {
                    try
                    {
                        if (false == Common.Utilities.IsBABG64Installed())
                        {
                            var bg64 = new MisconfigurationWarnings.MissingBABG64WarningWindow();
                            var wih = new System.Windows.Interop.WindowInteropHelper(bg64);
                            wih.Owner = new System.IntPtr(m_App.hWnd);
                            bg64.ShowDialog();
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

		/// <summary>
		/// Show the BA dialog during the ArcMap session start.
		/// </summary>
		/// <returns>True if the BA startup dialog was shown. Otherwise returns false.</returns>
        public bool ShowQuickStartTutorialDialog(bool show)
        {
            // Returns true whenever show is true, even when ShowMessageCenter returns early
            // without showing anything.
            if (!show)
                return false;
            ShowMessageCenter();
            return true;
        }
		/// <summary>
		/// Shows the startup dialog at most once per session. A missing CurrentUserFirstWelcome
		/// value, or one equal to "true" ignoring case, sets ArcMap's GettingStarted ShowStartup to
		/// 1. The dialog appears only when ShowStartup is a positive integer, and a file the user
		/// picks is opened if it exists. m_startupDialogExecuted is set only after the dialog has
		/// run.
		/// </summary>
		public void ShowMessageCenter()
		{
			Logger.Trace("TryShowQuickStartTutorial enter", "dalraRa.BAExtension", TraceLevel.Error);
			try
			{
				if (m_startupDialogExecuted)
					return;

				bool firstToDo;		// first time to show SQt

				string firstWelcome = BARegistryUtilities.GetValue(
					BARegistryUtilities.BA_REG_ROOT_GLOBAL_PROPERTIES,
					BARegistryUtilities.BA_KEY_PATH,
					"CurrentUserFirstWelcome") as string;

				if (!string.IsNullOrEmpty(firstWelcome))
					firstToDo = (string.Compare(firstWelcome, true.ToString(), true) == 0);
				else
					firstToDo = true;
				if (firstToDo)
					BARegistryUtilities.SetValue(
						RegistryRoots.CurrentUser,
						"Software\\ESRI\\" + ArcGIS.Product + "\\ArcMap\\Settings\\GettingStarted",
						"ShowStartup",
						1);
				var showMessageCenter = BARegistryUtilities.GetValue(
					RegistryRoots.CurrentUser,
					"Software\\ESRI\\" + ArcGIS.Product + "\\ArcMap\\Settings\\GettingStarted",
					"ShowStartup");
				// A non-integer registry value makes the cast throw; the catch logs it and nothing
				// is shown.
				bool showIt = showMessageCenter != null ? (int)showMessageCenter > 0 : false;
				if (!showIt)
					return;

				IDocument document = m_App.Document;
				ICommandBars commandBars = document.CommandBars;
				UID uid = new UIDClass();
				uid.Value = "Map.MessageCenterCommand";
				object o = Activator.CreateInstance(Type.GetTypeFromProgID("Map.Start"), false);
				IStartupDialog startup = o as IStartupDialog;

				startup.DoModal((int)m_App.hWnd);
				if (System.IO.File.Exists(startup.FilePath))
					m_App.OpenDocument(startup.FilePath);
				m_startupDialogExecuted = true;
			}
			catch (Exception ex)
			{
				Logger.Trace(ex.ToString());
			}
			finally
			{
				Logger.Trace("TryShowQuickStartTutorial exit\n", "dalraRa.BAExtension", TraceLevel.Verbose);
			}
		}

        /// <summary>
        /// Raised by OnVisibleBoundsUpdated after UpdateSpatialReference whenever no transformation
        /// is in progress.
        /// </summary>
        public event OnSpatialReferenceUpdated SpatialReferenceUpdated;
	}
}
