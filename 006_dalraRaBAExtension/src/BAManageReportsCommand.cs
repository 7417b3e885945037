using System;
using System.Drawing;
using System.Runtime.InteropServices;

using BAInterfaces;
using dalraRa.Common;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// Manage Reports (Reports menu): the reports of the active project, made by Run Reports and
	/// the wizards, to open, rename or delete (BAManageReportsComponent).
	/// </summary>
	[Guid("9F3B6A2E-1C4D-4B7E-8A5F-0D2C3E4F5A6B")]
	[ComVisible(true)]
	public class BAManageReportsCommand : BaseCommand
	{
		public BAManageReportsCommand()
		{
			Bitmap bitmap = new Bitmap(this.GetType().Assembly.
				GetManifestResourceStream("dalraRa.BAExtension.res.BusinessReportSummary16.png"));
			this.m_bitmap = bitmap.GetHbitmap();

			Bitmap largeBitmap = new Bitmap(this.GetType().Assembly.
				GetManifestResourceStream("dalraRa.BAExtension.res.BusinessReportSummary32.png"));
			this.m_largeBitmap = largeBitmap.GetHbitmap();

			m_caption		= RMW.GetStr("IDS_MANAGE_REPORTS_CAPTION",     typeof(BAManageReportsCommand));
			m_name			= typeof(BAManageReportsCommand).Name;
			m_message		= RMW.GetStr("IDS_MANAGE_REPORTS_MESSAGE",     typeof(BAManageReportsCommand));
			m_tooltip		= RMW.GetStr("IDS_MANAGE_REPORTS_TOOLTIP",     typeof(BAManageReportsCommand));
			try { m_helpContextID = Int32.Parse(RMW.GetStr("IDS_MANAGE_REPORTS_HELP_CONTEXT_ID", typeof(BAManageReportsCommand))); }
			catch { m_helpContextID = 0; }
		}

		/// <summary>
		/// Available only while the extension license is checked out.
		/// </summary>
		public override bool Enabled
		{
			get { return Utilities.IsBAExtensionLicenseCheckedOut(); }
		}

		protected override IBA9Component MainComponent
		{
			get { return new BAManageReportsComponent(); }
		}
	}
}
