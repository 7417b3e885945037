/*
 * A toolbar command that starts a separate report editor executable placed beside this assembly,
 * or brings the editor's window back if it is still running. The launched process is kept in a
 * static field, so every instance of the command shares one editor process. Icons and localized
 * texts are set up once in the constructor.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Drawing;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;

using dalraRa.Common;
using BAInterfaces;
using dalraRa.Repository;

namespace dalraRa.BAExtension
{
	[Guid("1F919331-AC81-43B5-B6A6-842F682C0BB8")]
	[ComVisible(true)]
	public class BAOpenReportDesignerCommand : BaseCommand
	{
		/// <summary>
		/// Shared by every instance of the command. It is null until the first click, and HasExited
		/// is checked so that a closed editor is started again.
		/// </summary>
		static private Process editorProcess;

		public BAOpenReportDesignerCommand()
		{
			Bitmap bitmap = new Bitmap(this.GetType().Assembly.
				GetManifestResourceStream("dalraRa.BAExtension.res.ReportEditor16.png"));
			this.m_bitmap = bitmap.GetHbitmap();

			Bitmap largeBitmap = new Bitmap(this.GetType().Assembly.
				GetManifestResourceStream("dalraRa.BAExtension.res.ReportEditor32.png"));
			this.m_largeBitmap = largeBitmap.GetHbitmap();

			m_caption        = RMW.GetStr("IDS_OPEN_REPORT_DESIGNER_CAPTION", typeof(BAOpenReportDesignerCommand));
			m_name           = typeof(BAOpenReportDesignerCommand).Name;
			m_message        = RMW.GetStr("IDS_OPEN_REPORT_DESIGNER_MESSAGE", typeof(BAOpenReportDesignerCommand));
			m_tooltip        = RMW.GetStr("IDS_OPEN_REPORT_DESIGNER_TOOLTIP", typeof(BAOpenReportDesignerCommand));
			// Int32.Parse throws on a missing, non-numeric or out-of-range resource string, and
			// any such failure leaves the help context at 0.
			try { m_helpContextID = Int32.Parse(RMW.GetStr("IDS_OPEN_REPORT_DESIGNER_HELP_CONTEXT_ID", typeof(BAOpenReportDesignerCommand))); }
			catch { m_helpContextID = 0; }
		}

		public override void OnClick()
		{
			if ((editorProcess == null) || (editorProcess.HasExited))
			{
				string exePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "BAReportEditor.exe");
				editorProcess = Process.Start(exePath);
			}
			else
			{
				IntPtr hwnd = editorProcess.MainWindowHandle;
				Win32.WINDOWPLACEMENT wpl = Win32.WINDOWPLACEMENT.Default;
				Win32.GetWindowPlacement(hwnd, ref wpl);
				// A minimized window is restored to its previous state: maximized if
				// WPF_RESTORETOMAXIMIZED is set, otherwise normal. A window that is not minimized
				// is only brought to the foreground.
				if (wpl.showCmd == Win32.WINDOWPLACEMENT.SW_SHOWMINIMIZED)
				{
					if ((wpl.flags & Win32.WINDOWPLACEMENT.WPF_RESTORETOMAXIMIZED) != 0)
						Win32.ShowWindow(hwnd, Win32.WINDOWPLACEMENT.SW_MAXIMIZE);
					else
						Win32.ShowWindow(hwnd, Win32.WINDOWPLACEMENT.SW_RESTORE);
				}
				else
				{
					Win32.SetForegroundWindow(hwnd);
				} 			
			}
		}

		public override bool Enabled
		{
			get
			{
				// && binds tighter than ||, so this reads: extension enabled AND (dataset
				// available OR (signed in with a level 2 organizational account AND reports
				// metadata discovery supported)).
				return UtilitiesDesktop.IsBAExtensionEnabled() && 
					(DatasetUtilities.IsDatasetAvailable || AGOUtilities.SignedInWithOrganizationalLevel2Account && Common.GEClient.Geoenrichment.IsReportsMetadataDiscoverySupported);
			}
		}
		/// <summary>
		/// No component is supplied for this command; its action is the OnClick override above.
		/// </summary>
		protected override IBA9Component MainComponent
		{
			get { return null; }
		}
	}
}
