/*
 * Builds a root-level menu with a caption from a resource string. It lists four site-prospecting
 * commands by ProgID in a fixed order: address, coordinates, point on map, selected point.
 */
using System.Runtime.InteropServices;
using dalraRa.Common;
using ESRI.ArcGIS.Framework;

namespace dalraRa.BAExtension
{
	//***********************************Site Prospecting Menu ***********************
	[Guid("962300F5-4F58-41f9-B0DA-E1920225370E")]
	[ComVisible(true)]
	public class SiteProspectingMenu : Common.BABaseMenu, IRootLevelMenu
	{
		public SiteProspectingMenu()
		{
			m_caption = Common.RMW.GetStr("IDS_SITEPROSPECTING_CAPTION", typeof(SiteProspectingMenu));
			m_name = "BA9SiteProspectingMenu";

			// Items appear in the order they are added, each with the same false flag.
			AddItem("dalraRa.BAExtension.SiteProspectingAddressCommand", false);
			AddItem("dalraRa.BAExtension.SiteProspectingCoordinatesCommand", false);
			AddItem("dalraRa.BAExtension.SiteProspectingPointOnMapCommand", false);
			AddItem("dalraRa.BAExtension.SiteProspectingSelectedPointCommand", false);
		}
	}
}
