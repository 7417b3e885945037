/*
 * The Active project menu: a dynamic list of project names, followed by the new-project and
 * manage-projects commands. Items are registered by full type name in display order, and only the
 * new-project entry passes true.
 */
using System;

using System.Runtime.InteropServices;

using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Framework;

using dalraRa.Common;

namespace dalraRa.BAExtension
{
	[Guid("2C431ADB-3043-4cbe-A257-194F4EEA7443")]
	[ComVisible(true)]
	public class BAProjectsExtentMenu : BABaseMenu
	{
		public BAProjectsExtentMenu()
		{
			m_caption = RMW.GetStr("IDS_ACTIVE",this);
			m_name = "ActiveProject";
			AddItem("dalraRa.BAExtension.BAProjectsMultiItem", false);
			AddItem("dalraRa.BAExtension.BANewProjectCommand", true);
			AddItem("dalraRa.BAExtension.BAManageProjectsCommand", false);
		}
	}
}
