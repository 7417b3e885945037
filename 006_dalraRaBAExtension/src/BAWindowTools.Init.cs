using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;

using dalraRa.Common;

namespace dalraRa.BAExtension
{
	public partial class BAWindowTools
	{
		/// <summary>
		/// Runs when the control is created: takes the application, makes the event handlers that
		/// Link/Unlink attach and detach, follows the document and its focus map, and sets up the
		/// tool buttons. Running it again (a re-created handle) detaches the previous handlers first.
		/// </summary>
		private void Init()
		{
			m_app = UtilitiesDesktop.GetApplication();
			if (m_app == null)
				return;

			UnlinkDocEvents();
			UnlinkAVEvents();

			m_AVChangedHandler = OnActiveViewChanged;
			m_MapsChangedHandler = OnMapsChanged;
			m_NewDocHandler = OnNewDocument;
			m_OpenDocHandler = OnOpenDocument;
			m_ItemAddedHandler = OnItemAdded;
			m_ItemDeletedHandler = OnItemDeleted;
			m_swipeToolChecked = OnSwipeToolCheckedChanged;
			m_colorCodedCommandChecked = OnColorCodedCheckedChanged;
			m_territoryDesignCommandChecked = OnTerritoryDesignCheckedChanged;
			m_baToolbarVisibleChanged = OnBAToolbarVisibleChanged;

			LinkDocEvents();

			m_mxDoc = m_app.Document as IMxDocument;
			IMap activeMap = m_mxDoc != null ? m_mxDoc.FocusMap : null;
			m_mapEvent = activeMap as IActiveViewEvents_Event;
			LinkAVEvents();

			SetupTools();
		}
	}
}
