/*
 * Defines a COM-visible root-level menu. Its constructor sets the caption and name and then
 * registers each entry by a string identifier.
 */
using ESRI.ArcGIS.ArcMapUI;
using dalraRa.Common;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Framework;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// Summary description for ToolsMenu.
	/// </summary>
	[Guid("4C5D943D-020F-4949-B4F8-3C65EE1ECFE9")]
	[ComVisible(true)]
	public class ToolsMenu : BABaseMenu, IRootLevelMenu
	{
		#region Methods

		public ToolsMenu()
		{
			m_caption = RMW.GetStr("IDS_TOOLS_CAPTION", typeof(ToolsMenu));
			this.m_name = "BA9ToolsMenu";
			
			// Add the commands to the menu
			this.AddItem("dalraRa.BAExtension.ThematicMappingCommand", false);
			// Each entry is named by a namespace-qualified class name, like the two command
			// classes above.
			this.AddItem("dalraRa.BAExtension.ToolsRemoveOverlappingCommand", false);
			this.AddItem("dalraRa.BAExtension.GridsCommand", false);
			// This one entry is given as a GUID string in braces instead of a class name.
			this.AddItem("{BDC68B11-B152-4933-A870-3E4271BC42CA}", false);
			// This is the only entry added with the second argument set to true.
			this.AddItem("dalraRa.BAExtension.ToolsCreateContoursCommand", true );
			this.AddItem("dalraRa.BAExtension.BASpatialOverlayCommand", false);
			this.AddItem("dalraRa.BAExtension.BAFindSimilarCommand", false);
			this.AddItem("dalraRa.BAExtension.MarketRankingCommand", false);
			this.AddItem("dalraRa.BAExtension.SiteProspectingMenu", false);
			this.AddItem("dalraRa.BAExtension.StoreProspectingMenu", false);
		}

		#endregion Methods
	}
}
