/*
 * Defines a toolbar command that loads its 16- and 32-pixel icons from embedded resources, reads
 * its caption, message and tooltip from resource strings, and hands the base class an
 * ImportDataPackComponent as the component to run.
 */
using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Framework;
using dalraRa.Common;
using dalraRa.BAInterfaces;
using dalraRa.Controls;

namespace dalraRa.BAExtension
{
	[Guid("3F139876-A2A6-4a96-AE8D-F11FD8496C86")]
	[ComVisible(true)]
	public class ImportDataPackCommand:BaseCommand
	{
		public ImportDataPackCommand()
		{
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessAddOnDataPack16.png"));
            m_bitmap = bmp.GetHbitmap();

            System.Drawing.Bitmap bmpL = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessAddOnDataPack32.png"));
            m_largeBitmap = bmpL.GetHbitmap();

			m_caption = RMW.GetStr("IDS_IMPORT_ADDON_DATA", this);
			m_message = RMW.GetStr("IDS_ALLOWS_IMPORTING_ADDON", this);
            m_name = "BA9ImportDataPack";
            m_tooltip = RMW.GetStr("IDS_IMPORT_ADDON_DATA2", this);
		}

		/// <summary>
		/// Each access returns a new ImportDataPackComponent, so every run of the command starts
		/// with a fresh component.
		/// </summary>
		protected override IBA9Component MainComponent
		{
			get { return new dalraRa.LoadData.ImportDataPackComponent(); }
		}
	}
}
