using System.Runtime.InteropServices;
using ESRI.ArcGIS.SystemUI;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// The main toolbar. BAExtension finds it by its ProgID ("dalraRa.BAExtension.BAToolbar") and
	/// ShowBACommand by its GUID. It carries the analysis extent menu, which the extension needs to
	/// build the "Jump To" submenu.
	/// </summary>
	[Guid("C6DEF175-54E8-4ea2-8301-8886E4017E20")]
	[ComVisible(true)]
	[ProgId("dalraRa.BAExtension.BAToolbar")]
	public class BAToolbar : IToolBarDef
	{
		// Item IDs (ProgIDs) and whether each starts a new group.
		private static readonly object[,] m_items = new object[,]
		{
			{ "dalraRa.BAExtension.BABusinessMenu", false },
			{ "dalraRa.BAExtension.BAActiveExtentMenu", true },
			{ "dalraRa.BAExtension.BAProjectsExtentMenu", false },
			{ "dalraRa.BAExtension.BAAFOLMapsMenuForToolbar", true },
			{ "dalraRa.BAExtension.BAWindowCommand", true },
			{ "dalraRa.BAExtension.BASearchCommand", true },
		};

		public string Caption
		{
			get { return res.localization.IDS_BA_TOOLBAR_CAPTION; }
		}

		public string Name
		{
			get { return "BAToolbar"; }
		}

		public int ItemCount
		{
			get { return m_items.GetLength(0); }
		}

		public void GetItemInfo(int pos, IItemDef itemDef)
		{
			itemDef.ID = (string)m_items[pos, 0];
			itemDef.Group = (bool)m_items[pos, 1];
		}
	}
}
