/*
 * Provides a command that shows one particular toolbar in the host application. OnClick looks the
 * toolbar up by its UID in the document's command bars, caches it after the first successful find,
 * and docks it with the show flag. The command supplies no main component and reports zero
 * subtypes.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using dalraRa.Common;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.SystemUI;

namespace dalraRa.BAExtension
{
	[Guid("5B5CE088-346E-4b1f-8556-FA63D8797EED")]
	[ProgId("dalraRa.BAExtension.ShowBACommand")]
	[ComVisible(true)]
	public sealed class ShowBACommand : BaseCommand, ICommandSubType 
	{
		public ShowBACommand()
		{
			this.m_caption = Common.RMW.GetStr("IDS_SHOW_BA", this); 
			this.m_message = Common.RMW.GetStr("IDS_SHOW_BA", this); 
			this.m_tooltip = Common.RMW.GetStr("IDS_SHOW_BA", this); 
			this.m_name = "ShowBUsinessAnalyst";
			// Icon loading is wrapped so that a missing or unreadable resource only writes a trace
			// line and does not stop construction.
			try
			{
                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessAnalystIcon16.png"));
                this.m_bitmap = bmp.GetHbitmap();
                System.Drawing.Bitmap lbmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessAnalystIcon32.png"));
                this.m_largeBitmap = lbmp.GetHbitmap();
			}
			catch ( Exception e )
			{
				Trace.WriteLine(e.Message, "Invalid Bitmap");
			}
		}
		public override void OnClick()
		{
			ICommandBar toolBar = GetBAToolbar();
			// When the toolbar cannot be found, the click does nothing.
			if (toolBar == null)
				return;

			toolBar.Dock(esriDockFlags.esriDockShow, null);
		}
		#region Override Help
		protected override BAInterfaces.IBA9Component MainComponent { get { return null; } }

		#endregion
		#region ICommandSubType Members

		/// <summary>
		/// Zero subtypes are reported, and SetSubType ignores its argument.
		/// </summary>
		public int GetCount()
		{
			return 0;
		}

		public void SetSubType(int SubType)
		{
		}

		#endregion

		ICommandBar m_baToolbar;

		private ICommandBar GetBAToolbar()
		{
			// The search only runs while nothing is cached. A failed Find leaves the field null,
			// so the next click searches again.
			if (m_baToolbar == null)
			{
				IDocument doc = m_App.Document;
				ICommandBars bars = doc.CommandBars;
				IUID uid = new UIDClass();
				uid.Value = "{C6DEF175-54E8-4ea2-8301-8886E4017E20}";
				m_baToolbar = bars.Find(uid, false, false) as ICommandBar;
			}
			return m_baToolbar;
		}
	}
}
