/*
 * Defines a site-prospecting command for entering coordinates. Its icons and texts come from
 * embedded resources, and each read of MainComponent builds a new site coordinates component.
 * Enabled does not consult the base class; it requires both an enabled BA extension and a passed
 * default license check for required layers.
 */
using System;
using System.Runtime.InteropServices;
using dalraRa.Common;
using BaseComponents;

namespace dalraRa.BAExtension
{
	[Guid("0A326B9B-33B1-41ea-8FC9-98AC6DE1C9E2")]
	[ComVisible(true)]
	public class SiteProspectingCoordinatesCommand : Common.BaseCommand 
	{
		public SiteProspectingCoordinatesCommand()
		{
		    System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessSPCoordinates16.png"));
		    this.m_bitmap = bmp.GetHbitmap();
		    System.Drawing.Bitmap lbmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessSPCoordinates32.png"));
		    this.m_largeBitmap = lbmp.GetHbitmap();
			this.m_caption = Common.RMW.GetStr("IDS_SITEPROSPECTING_COORDINATES_CAPTION", typeof(SiteProspectingCoordinatesCommand));
			this.m_name = "BA9SiteProspectingInput";
			this.m_message = Common.RMW.GetStr("IDS_SITEPROSPECTING_COORDINATES_MESSAGE", typeof(SiteProspectingCoordinatesCommand));
			try
			{
				// A missing or non-numeric help context string makes int.Parse throw, and the id
				// then falls back to 0.
				m_helpContextID = int.Parse(Common.RMW.GetStr("IDS_SITEPROSPECTING_COORDINATES_HELP_CONTEXT_ID", typeof(SiteProspectingCoordinatesCommand)));
			}
			catch
			{
				m_helpContextID = 0;
			}
		}
		#region Override Help
		protected override BAInterfaces.IBA9Component MainComponent { get { return new TradeArea.SiteCoordinatesComponent(); } }
        public override bool Enabled
        {
            get
            {
                // Because of short-circuiting, the license flag is only read when the extension
                // check returns true.
                return UtilitiesDesktop.IsBAExtensionEnabled() && LicenseCheckerForRequiredLayers.IsDefaultCheckSucceeded;
            }
        }
        #endregion
	}
}
