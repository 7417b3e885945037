/*
 * Provides a command that does not open a dialog. Instead, clicking it makes the point-on-map tool
 * the application's current tool. The command is always enabled, supplies no main component and
 * loads its icons and texts from embedded resources.
 */
using System;
using System.Runtime.InteropServices;
using dalraRa.Common;
using BaseComponents;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.BAExtension
{
	// Site Prospecting using the PointOnMap Tool
	[Guid("0E9ECD35-7C46-4742-A790-912D918A9F6D")]
	[ComVisible(true)]
	public class SiteProspectingPointOnMapCommand : Common.BaseCommand 
	{
        /// <summary>
        /// Overrides the base class with an unconditional true, so no license or document check
        /// applies.
        /// </summary>
        public override bool Enabled
        { 
            get
            {
                return true; 
            }
        }

        public SiteProspectingPointOnMapCommand()
		{
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessSPClickOnMap16.png"));
            this.m_bitmap = bmp.GetHbitmap();
            System.Drawing.Bitmap lbmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessSPClickOnMap32.png"));
            this.m_largeBitmap = lbmp.GetHbitmap();
            this.m_caption = Common.RMW.GetStr("IDS_SITEPROSPECTING_POINTONMAP_CAPTION", typeof(SiteProspectingPointOnMapCommand));
			this.m_name = "BA9SiteProspectingSelect";
			this.m_message = Common.RMW.GetStr("IDS_SITEPROSPECTING_POINTONMAP_MESSAGE", typeof(SiteProspectingPointOnMapCommand));
			try
			{
				m_helpContextID = int.Parse(Common.RMW.GetStr("IDS_SITEPROSPECTING_POINTONMAP_HELP_CONTEXT_ID", typeof(SiteProspectingPointOnMapCommand)));
			}
			catch
			{
				m_helpContextID = 0;
			}
		}

		protected override BAInterfaces.IBA9Component MainComponent { get { return null; } }

		#region Override BaseCommand Members

		public override void OnClick()
		{
			ESRI.ArcGIS.esriSystem.UID uid = new ESRI.ArcGIS.esriSystem.UID();
			// The tool's COM GUID is formatted with the "B" specifier, which wraps it in braces,
			// and that value is used to look the tool up among the document's command items.
			uid.Value = typeof(TradeArea.SelectPointOnMapTool).GUID.ToString("B");
			// The item Find returns becomes the application's current tool, which takes over the
			// following map interaction.
			m_App.CurrentTool = m_App.Document.CommandBars.Find(uid, false, false);
		}
		#endregion
	}
}
