/*
 * Defines a site-prospecting command that loads its icons and texts from embedded resources and
 * supplies a new site address component as its main component. Checked is fixed at true. Enabled
 * is true when the level-2 organizational sign-in flag is set or when the base class enables the
 * command.
 */
using System.Runtime.InteropServices;
using dalraRa.Common;
using BaseComponents;

namespace dalraRa.BAExtension
{
	//***********************************SiteProspectingAddress Command***********************
	[Guid("47E5E787-4156-4deb-9658-738334021F9B")]
	[ComVisible(true)]
	public class SiteProspectingAddressCommand : Common.BaseCommand 
	{
		public SiteProspectingAddressCommand()
		{
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessSPAddressMany16.png"));
            this.m_bitmap = bmp.GetHbitmap();
            System.Drawing.Bitmap lbmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessSPAddressMany32.png"));
            this.m_largeBitmap = lbmp.GetHbitmap();
			this.m_caption = Common.RMW.GetStr("IDS_SITEPROSPECTING_ADDRESS_CAPTION", typeof(SiteProspectingAddressCommand));
			this.m_name = "BA9SiteProspectingFind";
			this.m_message = Common.RMW.GetStr("IDS_SITEPROSPECTING_ADDRESS_MESSAGE", typeof(SiteProspectingAddressCommand));
			try
			{
				// A missing or non-numeric help context string makes int.Parse throw, and the id
				// then falls back to 0.
				m_helpContextID = int.Parse(Common.RMW.GetStr("IDS_SITEPROSPECTING_ADDRESS_HELP_CONTEXT_ID", typeof(SiteProspectingAddressCommand)));
			}
			catch
			{
				m_helpContextID = 0;
			}
		}
        public override bool Checked
		{
			get {return true;}
		}
        public override bool Enabled
        {
			// The sign-in flag is evaluated first, so when it is true the base Enabled is not
			// consulted.
			get { return Common.AGOUtilities.SignedInWithOrganizationalLevel2Account || base.Enabled; }
		}

		protected override BAInterfaces.IBA9Component MainComponent { get { return new TradeArea.SiteAddressComponent(); } }
	}
}
