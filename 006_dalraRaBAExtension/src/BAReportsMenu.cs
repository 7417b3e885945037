/*
 * The reports menu lists the run, manage and report designer commands in that order. It names them
 * with typeof(...).FullName so the entries follow the class names.
 */
using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;

using dalraRa.Common;
using dalraRa.BAExtension.res;

namespace dalraRa.BAExtension
{
	[Guid("E07B1F02-D8E9-4A2A-A616-7E9EF8BF03FC")]
	[ComVisible(true)]
	public class BAReportsMenu : BABaseMenu
	{
		public BAReportsMenu()
		{
			m_name = "BAReportsMenu";
			m_caption = localization.IDS_REPORTS_MENU_TITLE;
			AddItem(typeof(BARunReportsCommand).FullName, false);
			AddItem(typeof(BAManageReportsCommand).FullName, false);
			AddItem(typeof(BAOpenReportDesignerCommand).FullName, false);
		}
	}
}
