/*
 * Defines the trade-area wizard command. It sets its icons and localized strings in the
 * constructor and is enabled only while the extension licence is checked out. Each read of
 * MainComponent returns a new TradeAreaMainComponent.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

using dalraRa.Common;
using dalraRa.TradeArea;
using BAInterfaces;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// Main-menu item that opens the trade-area wizard: the trade-area components to choose from,
	/// then the chosen one's pages.
	/// </summary>
	[Guid("5B8C3D1E-7F2A-4B6C-9D8E-0A1B2C3D4E5F")]
	[ComVisible(true)]
	public class BATradeAreaCommand : BaseCommand
	{
		public override bool Enabled
		{
			get
			{
				// This is checked on each Enabled read, so the command follows licence checkout
				// and return as they happen.
				return Utilities.IsBAExtensionLicenseCheckedOut();
			}
		}

		public BATradeAreaCommand() : base()
		{
			Bitmap bmp = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessTradeArea16.png"));
			m_bitmap = bmp.GetHbitmap();
			Bitmap bmp2 = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessTradeArea32.png"));
			m_largeBitmap = bmp2.GetHbitmap();

			m_caption = RMW.GetStr("IDS_TRADEAREA", this);
			m_message = RMW.GetStr("IDS_WIZARD_TO_STEP_YOU", this);
			m_name = "BA9TradeArea";
			// The tooltip uses the same string as the caption.
			m_tooltip = RMW.GetStr("IDS_TRADEAREA", this);
		}

		protected override IBA9Component MainComponent
		{
			get
			{
				return new TradeAreaMainComponent();
			}
		}
	}
}
