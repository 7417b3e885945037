using System;
using System.Diagnostics;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Editor;

using dalraRa.Common;
using dalraRa.Repository;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// BAExtension partial class: start-up.
	/// </summary>
	public partial class BAExtension
	{
		/// <summary>
		/// The host passes its application as the initialization data. Start-up sets up what
		/// Shutdown takes down again (property sets, document and application events) and then runs
		/// the per-user defaults, the dataset manager and the start-up tool. Each step has its own
		/// try block and only traces a failure, so a broken step never stops the host.
		/// </summary>
		public void Startup(ref object initializationData)
		{
			m_ticks0 = DateTime.Now.Ticks;
			Logger.Trace("Startup enter", "dalraRa.BAExtension", TraceLevel.Error);

			m_App = initializationData as IApplication;
			if (m_App == null)
				return;

			try
			{
				WriteDefaultCurrentUserSettings();
			}
			catch (Exception ex)
			{
				Logger.Trace(ex.ToString());
			}

			// Global properties live in the user's registry; persistent ones are loaded from and
			// saved with the document (Load/Save); run-time ones last for this session only.
			m_globalProp = BA9RepositoryUtilities.GetGlobalProperties();
			m_persistentProp = new BA9PropertySet();
			m_runtimeProp = new BA9PropertySet();

			try
			{
				EnsureDefaultOutputFormat();
			}
			catch (Exception ex)
			{
				Logger.Trace(ex.ToString());
			}

			try
			{
				AuxiliaryStartupActions.OnExtensionStartup();
			}
			catch (Exception ex)
			{
				Logger.Trace(ex.ToString());
			}

			LoadDatasetManager();

			// The document events reach the extension through MxDoc, which follows whatever
			// document the application holds. The handlers are kept in fields so that Shutdown
			// can detach exactly these delegates.
			MxDoc.Startup(m_App);
			m_NewDocHandler = OnNewDocument;
			m_OpenDocHandler = OnOpenDocument;
			m_AVChangedHandler = OnActiveViewChanged;
			m_CloseDocumentHandler = OnCloseDocument;
			LinkDocEvents();

			MxDoc.ItemAdded += OnItemAdded;
			MxDoc.ItemDeleted += OnItemDeleted;
			MxDoc.VisibleBoundsUpdated += OnVisibleBoundsUpdated;

			m_appStatusEvent = m_App as IApplicationStatusEvents_Event;
			m_AppInitializedHandler = new IApplicationStatusEvents_InitializedEventHandler(OnAppInitialized);
			LinkAppStatusEvents();

			LinkEditEvents();

			try
			{
				RunStartUpProcess();
			}
			catch (Exception ex)
			{
				Logger.Trace("BAStartUp failed: " + ex.ToString(), "dalraRa.BAExtension", TraceLevel.Error);
			}

			Logger.Trace("Startup exit", "dalraRa.BAExtension", TraceLevel.Error);
		}

		/// <summary>
		/// Appends the command (GUID or ProgID) to the menu unless the menu already holds it, so that
		/// handling every new or opened document adds it only once.
		/// </summary>
		private static void AddCommand(ICommandBar menu, string commandId)
		{
			if (menu == null || menu.Find(commandId, true) != null)
				return;
			UID commandUid = new UIDClass();
			commandUid.Value = commandId;
			object missedParameter = Type.Missing;
			menu.Add(commandUid, ref missedParameter);
		}

		/// <summary>
		/// The edit-session warning needs the editor's start-editing event. Without an editor
		/// extension there is no edit session to warn about, so nothing is linked.
		/// </summary>
		private void LinkEditEvents()
		{
			try
			{
				UID editorUid = new UIDClass();
				editorUid.Value = "esriEditor.Editor";
				m_editEvent = m_App.FindExtensionByCLSID(editorUid) as IEditEvents_Event;
				if (m_editEvent != null)
					m_editEvent.OnStartEditing += m_editEvent_OnStartEditing;
			}
			catch (Exception ex)
			{
				m_editEvent = null;
				Logger.Trace(ex.ToString());
			}
		}
	}
}
