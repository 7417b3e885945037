using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

using BAInterfaces;
using dalraRa.Common;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// Manage Reports (Reports menu): opens the active project's reports folder, where the reports
	/// made by Run Reports and the wizards are kept, to open, rename or delete them.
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
			get { return null; }
		}

		public override void OnClick()
		{
			try
			{
				IBAProject project = Utilities.GetActiveProject(m_App);
				if (project == null)
					throw new BAUserInfoException("There is no active project.");
				string folder = project.ReportsFolder.Path;
				Directory.CreateDirectory(folder);
				Process.Start(new ProcessStartInfo(folder) { UseShellExecute = true });
			}
			catch (Exception ex)
			{
				MsgUtilities.ShowErrorMessage(m_App, ex.Message);
			}
		}
	}
}
