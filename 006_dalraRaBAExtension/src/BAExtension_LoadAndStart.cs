/*
 * Places the extension's commands into ArcMap's context menus and Window menu, and shows, hides
 * and locates its toolbars. Docking with persist true wraps the call in BAApplicationAdmin mode
 * changes: non-temporary mode and document context 0, then back to temporary and -1. The static
 * OnBAToolbarVisibleChanged callback reports the resulting visibility.
 */
using System;
using System.Diagnostics;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.LocationUI;

using BA9UnmanagedTools;
using BACommonInterfacesLib;
using BDSLib;

using dalraRa.Common;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// BAExtension partial class
	/// </summary>
	public partial class BAExtension
	{
		/// <summary>
		/// Adds B40 context menu commands for a graphic element.
		/// </summary>
		private void AddSPCommandsToContextMenus()
		{
			ICommandBar cContextMenu = null;
		
			FindAddressesClass pTempFAC = new FindAddressesClass();
			string toolTip;
			UID menuUid = new UIDClass();
			menuUid.Value = "esriArcMapUI.FeatureFindContextMenu";
			// If the menu is not found, the cast gives null and the following Find throws
			// NullReferenceException, which the callers log.
			cContextMenu = (ICommandBar)FindCommandItem(m_App.Document, menuUid);
			toolTip = "{" + typeof(SiteProspectingFindAddressCommand).GUID.ToString() + "}";
			UID commandUid = new UIDClass();
			commandUid.Value = toolTip; //id of the command (GUID)
			// The command is looked up by its braced GUID string and inserted at index 2 only when
			// absent, so reopening documents does not add it twice.
			ICommandItem cmdItem = cContextMenu.Find(toolTip, true);
			object missedParameter;
			if (cmdItem == null)
			{
				missedParameter = 2;
				cContextMenu.Add(commandUid, ref missedParameter);
			}

			menuUid = new UIDClass();
			menuUid.Value = "{BD43551C-5313-11D2-87B8-0000F8751720}";
			cContextMenu = (ICommandBar)FindCommandItem(m_App.Document, menuUid);
			toolTip = "{" + typeof(SiteProspectingGraphicElementCommand).GUID.ToString() + "}";
			AddCommand(cContextMenu, toolTip);
		}

		/// <summary>
		/// Adds Customer/Network Analyst barrier command to 
		/// Graphic Element context menu and to Feature Layer context menu.
		/// </summary>
		private void AddBarrierCommandToContextMenu()
		{
			// Same pattern as above for the feature layer context menu and the graphic element
			// menu; AddCommand receives each command's braced GUID string.
			IDocument document = m_App.Document;
			ICommandBars commandBars = document.CommandBars;

			UID menuUid = new UIDClass();
			menuUid.Value = "esriArcMapUI.FeatureLayerContextMenu";
			ICommandBar contextMenu = (ICommandBar)FindCommandItem(m_App.Document, menuUid);
			AddCommand(contextMenu, "{" + typeof(AddLayerAsBarrierCommand).GUID.ToString() + "}");

			menuUid = new UIDClass();
			menuUid.Value = "{BD43551C-5313-11D2-87B8-0000F8751720}";
			ICommandBar cContextMenu = (ICommandBar)FindCommandItem(m_App.Document, menuUid);
			AddCommand(cContextMenu, "{" + typeof(AddGraphicElementAsBarrierCommand).GUID.ToString() + "}");
		}

		/// <summary>
		/// Adds the BA window command to the ArcMap Window menu.
		/// </summary>
		private void AddBAToolbarToWindowMenu()
		{
			IDocument document = m_App.Document;
			ICommandBars commandBars = document.CommandBars;

			UID menuUid = new UIDClass();
			menuUid.Value = "esriArcMapUI.MxWindowMenu";
			ICommandBar windowMenu = (ICommandBar)FindCommandItem(m_App.Document, menuUid);
			AddCommand(windowMenu, "{" + typeof(BAWindowCommand).GUID.ToString() + "}");
		}

		/// <summary>
		/// Finds a command item in the document command bars.
		/// </summary>
		/// <param name="doc">Document</param>
		/// <param name="menuUID">Identifier of the item</param>
		/// <returns>Found command item or null</returns>
		public static ICommandItem FindCommandItem(IDocument doc, UID menuUID)
		{
			// Returns whatever the command bars' Find gives for the UID, which is null when
			// nothing matches.
			return doc.CommandBars.Find(menuUID, false, false);
		}

		/// <summary>
		/// Shows the BA toolbars the first time BA is started.
		/// </summary>
		private void PopupToolBar()
		{
			// Runs only until DoNotPopupToolbar reads exactly "True". The property is written
			// before the toolbars are shown, so a failure while showing them does not cause
			// another popup later. The catch retries the three calls once and logs a second
			// failure.
			Logger.Trace("Entering PopupToolbar", "dalraRa.BAExtension", TraceLevel.Error);
			try
			{
				if ((string)m_globalProp.GetProperty("DoNotPopupToolbar") != "True")
					m_globalProp.SetProperty("DoNotPopupToolbar", "True");
				else
					return;

				Logger.Trace("Before ShowToolbar", "dalraRa.BAExtension", TraceLevel.Error);
				ShowToolbar(m_App, true);
				ShowToolbar(m_App, c_addressCoderToolbarId, true);
				ShowTDToolbar(true);
				Logger.Trace("After ShowToolbar", "dalraRa.BAExtension", TraceLevel.Error);
			}
			catch (Exception ex)
			{
				Logger.Trace("First time exception in Popup Toolbar: " + ex.ToString(), "dalraRa.BAExtension", TraceLevel.Error);
				try
				{
					ShowToolbar(m_App, true);
					ShowToolbar(m_App, c_addressCoderToolbarId, true);
					ShowTDToolbar(true);
				}
				catch (Exception retryEx)
				{
					Logger.Trace("Second time exception in Popup Toolbar: " + retryEx.ToString(), "dalraRa.BAExtension", TraceLevel.Error);
				}
			}
		}

		/// <summary>
		/// Checks whether the BA toolbar is visible.
		/// </summary>
		public static bool IsToolbarVisible()
		{
			// Returns false when the toolbar cannot be found or the lookup throws.
			UID toolbarUid = new UIDClass();
			toolbarUid.Value = "dalraRa.BAExtension.BAToolbar";
			IDocument document = (IDocument)UtilitiesDesktop.GetDocument();
			ICommandBar toolbar = null;
			try
			{
				toolbar = (ICommandBar)document.CommandBars.Find(toolbarUid, false, true);
			}
			catch
			{
				toolbar = null;
			}
			if (toolbar == null)
				return false;

			return toolbar.IsVisible();
		}

		public static void ShowToolbar(IApplication app, bool persist)
		{
			ShowToolbar(app, "dalraRa.BAExtension.BAToolbar", persist);
		}

		/// <summary>
		/// Docks and shows the toolbar.
		/// </summary>
		/// <param name="app">ArcMap application</param>
		/// <param name="toolbarIdentifier">Toolbar identifier</param>
		/// <param name="persist">If true the toolbar state is saved to the normal template</param>
		public static void ShowToolbar(IApplication app, string toolbarIdentifier, bool persist)
		{
			Logger.Trace("Enter ShowToolbar", "dalraRa.BAExtension", TraceLevel.Error);
			UID toolbarUid = new UIDClass();
			// If assigning the identifier throws, the method returns without doing anything.
			try
			{
				toolbarUid.Value = toolbarIdentifier;
			}
			catch
			{
				return;
			}

			IDocument document = (IDocument)UtilitiesDesktop.GetDocument();
			ICommandBar toolbar = (ICommandBar)document.CommandBars.Find(toolbarUid, true, false);
			if (toolbar == null)
				return;

			// A toolbar that is already visible is docked again only when persist is true, so
			// that, per the parameter, its shown state is saved.
			if (!toolbar.IsVisible() || persist)
			{
				IBAApplicationAdmin appAdmin = new BAApplicationAdminClass();
				appAdmin.Application = (AppRef)app;
				if (persist)
				{
					appAdmin.SetTemporaryMode(false);
					appAdmin.SetDocContext(0);
				}
				Logger.Trace("Docking Toolbar - show", "dalraRa.BAExtension", TraceLevel.Error);
				toolbar.Dock(esriDockFlags.esriDockShow, null);
				if (persist)
				{
					appAdmin.SetTemporaryMode(true);
					appAdmin.SetDocContext(-1);
				}
			}

			// The match is case-insensitive, and only the main toolbar triggers the callback here.
			bool isBAToolbar = string.Compare(toolbarIdentifier, "dalraRa.BAExtension.BAToolbar", true) == 0;
			if (isBAToolbar && OnBAToolbarVisibleChanged != null)
				OnBAToolbarVisibleChanged(toolbar.IsVisible());
			Logger.Trace("Exit ShowToolbar", "dalraRa.BAExtension", TraceLevel.Error);
		}

		public static void HideToolbar(IApplication app, bool persist)
		{
			HideToolbar(app, "dalraRa.BAExtension.BAToolbar", persist);
		}

		/// <summary>
		/// Hides the toolbar.
		/// </summary>
		/// <param name="app">ArcMap application</param>
		/// <param name="toolbarIdentifier">Toolbar identifier</param>
		/// <param name="persist">If true the toolbar state is saved to the normal template</param>
		public static void HideToolbar(IApplication app, string toolbarIdentifier, bool persist)
		{
			// Unlike ShowToolbar, a missing toolbar throws BAException, and the callback fires for
			// whatever identifier was hidden.
			Logger.Trace("Enter HideToolbar", "dalraRa.BAExtension", TraceLevel.Error);
			UID toolbarUid = new UIDClass();
			toolbarUid.Value = toolbarIdentifier;
			IDocument document = (IDocument)UtilitiesDesktop.GetDocument();
			ICommandBar toolbar = (ICommandBar)document.CommandBars.Find(toolbarUid, true, true);
			if (toolbar == null)
				throw new BAException("BA Toolbar not found");

			if (toolbar.IsVisible())
			{
				IBAApplicationAdmin appAdmin = new BAApplicationAdminClass();
				appAdmin.Application = (AppRef)app;
				if (persist)
				{
					appAdmin.SetTemporaryMode(false);
					appAdmin.SetDocContext(0);
				}
				Logger.Trace("Docking Toolbar - hide", "dalraRa.BAExtension", TraceLevel.Error);
				toolbar.Dock(esriDockFlags.esriDockHide, null);
				if (persist)
				{
					appAdmin.SetTemporaryMode(true);
					appAdmin.SetDocContext(-1);
				}
			}

			if (OnBAToolbarVisibleChanged != null)
				OnBAToolbarVisibleChanged(toolbar.IsVisible());
			Logger.Trace("Exit HideToolbar", "dalraRa.BAExtension", TraceLevel.Error);
		}

		/// <summary>
		/// Finds the Territory Design toolbar.
		/// </summary>
		/// <param name="noCreate">If false the toolbar is created (hidden) when it doesn't exist</param>
		public void FindTDToolbar(bool noCreate)
		{
			// Caches the lookup result in m_territoryDesignToolBar. When noCreate is false and the
			// first lookup finds nothing, a second lookup with the last argument false is tried,
			// and any toolbar it returns is docked hidden.
			IDocument document = m_App.Document;
			ICommandBars commandBars = document.CommandBars;
			UID tdToolbarUid = new UIDClass();
			tdToolbarUid.Value = "{29C1890F-45DE-48A5-859B-F4BA297F118C}";
			m_territoryDesignToolBar = commandBars.Find(tdToolbarUid, false, true) as ICommandBar;
			if (!noCreate && m_territoryDesignToolBar == null)
			{
				m_territoryDesignToolBar = commandBars.Find(tdToolbarUid, false, false) as ICommandBar;
				if (m_territoryDesignToolBar != null)
					m_territoryDesignToolBar.Dock(esriDockFlags.esriDockHide, null);
			}
		}

		public ICommandBar TerritoryDesignToolbar
		{
			get
			{
				return m_territoryDesignToolBar;
			}
		}

		private void ShowTDToolbar(bool persist)
		{
			// Looks the toolbar up if it is not cached, and throws BAException when it still
			// cannot be found. An already visible toolbar is left as it is.
			if (TerritoryDesignToolbar == null)
				FindTDToolbar(false);
			if (TerritoryDesignToolbar == null)
				throw new BAException("Can't create Territory Design toolbar.");

			if (!TerritoryDesignToolbar.IsVisible())
			{
				IBAApplicationAdmin appAdmin = new BAApplicationAdminClass();
				appAdmin.Application = (AppRef)m_App;
				if (persist)
				{
					appAdmin.SetTemporaryMode(false);
					appAdmin.SetDocContext(0);
				}
				TerritoryDesignToolbar.Dock(esriDockFlags.esriDockShow, null);
				if (persist)
				{
					appAdmin.SetTemporaryMode(true);
					appAdmin.SetDocContext(-1);
				}
			}
		}
	}
}
