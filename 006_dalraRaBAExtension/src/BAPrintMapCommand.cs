/*
 * A command for the map layout report. Its texts come from the strongly typed localization
 * resource class and its icons from embedded PNGs, and it is enabled only while the extension
 * license is checked out.
 */
using System;
using System.Runtime.InteropServices;


using ESRI.ArcGIS.SystemUI;

using dalraRa.Common;
using BAInterfaces;

using System.Reflection;
using System.Drawing;

using dalraRa.Reports;
using dalraRa.BAExtension.res;

namespace dalraRa.BAExtension
{
	[Guid("DD742789-D51D-4306-AA94-F17A8903BE74")]
	[ComVisible(true)]
	public class BAPrintMapCommand : BaseCommand
	{
		public BAPrintMapCommand()
		{
			m_caption	= localization.IDS_PRINTMAP_COMMAND_CAPTION;
			m_message	= localization.IDS_PRINTMAP_COMMAND_MESSAGE;
			m_tooltip	= localization.IDS_PRINTMAP_COMMAND_TOOLTIP;
			m_name		= "BAPrintMapCommand";   

			Bitmap bitmap = new Bitmap(this.GetType().Assembly.
				GetManifestResourceStream("dalraRa.BAExtension.res.BusinessMapLayoutReport16.png"));
			this.m_bitmap = bitmap.GetHbitmap();

			Bitmap largeBitmap = new Bitmap(this.GetType().Assembly.
				GetManifestResourceStream("dalraRa.BAExtension.res.BusinessMapLayoutReport32.png"));
			this.m_largeBitmap = largeBitmap.GetHbitmap();
		}

		public override bool Enabled
		{
			get { return Utilities.IsBAExtensionLicenseCheckedOut(); }
		}
		protected override IBA9Component MainComponent
		{
			// Each read returns a new MapLayoutReportComponent; no instance is cached.
			get { return new MapLayoutReportComponent(); }
		}
	}
}
