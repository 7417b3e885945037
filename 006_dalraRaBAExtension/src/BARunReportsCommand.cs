/*
 * The run reports command. It loads embedded icons and localized texts, is enabled only while the
 * extension license is checked out, and gives the base command a new RunReportsComponent each time
 * one is requested.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;


using BAInterfaces;
using dalraRa.Common;
using dalraRa.Repository;
using dalraRa.Reports;
using System.Drawing;

namespace dalraRa.BAExtension
{
	[Guid("53228D9B-5DA5-47B5-9EF6-8A8A061528DB")]
	[ComVisible(true)]
	public class BARunReportsCommand : BaseCommand
	{
		public BARunReportsCommand()
		{
			Bitmap bitmap = new Bitmap(this.GetType().Assembly.
				GetManifestResourceStream("dalraRa.BAExtension.res.BusinessReportSummary16.png"));
			this.m_bitmap = bitmap.GetHbitmap();

			Bitmap largeBitmap = new Bitmap(this.GetType().Assembly.
				GetManifestResourceStream("dalraRa.BAExtension.res.BusinessReportSummary32.png"));
			this.m_largeBitmap = largeBitmap.GetHbitmap();

			m_caption		= RMW.GetStr("IDS_REPORTS_CAPTION",     typeof(BARunReportsCommand));
			// The internal name is the type name, BARunReportsCommand.
			m_name			= typeof(BARunReportsCommand).Name;
			m_message		= RMW.GetStr("IDS_REPORTS_MESSAGE",     typeof(BARunReportsCommand));
			m_tooltip		= RMW.GetStr("IDS_REPORTS_TOOLTIP",     typeof(BARunReportsCommand));
			// A help context ID string that is missing or not an integer makes Int32.Parse throw,
			// and the help context stays 0.
			try { m_helpContextID = Int32.Parse(RMW.GetStr("IDS_REPORTS_HELP_CONTEXT_ID", typeof(BARunReportsCommand))); }
			catch { m_helpContextID = 0; }
		}
		
		public override bool Enabled
		{
			get { return Utilities.IsBAExtensionLicenseCheckedOut(); }
		}
		protected override IBA9Component MainComponent
		{
			get { return new RunReportsComponent(); }
		}
	}
}
