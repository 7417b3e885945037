/*
 * Defines a toolbar command that loads its 16- and 32-pixel icons from embedded resources and
 * reads its caption, message and tooltip from resource strings. The base class receives a grid
 * component whose FromWizard is false, together with a property set that supplies the default
 * result name.
 */
using System;
using System.Runtime.InteropServices;
using dalraRa.Common;
using dalraRa.BAInterfaces;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.BAExtension
{
	[Guid("01F32B9A-7F7D-4be4-9BE7-7CB8803B0DAB")]
	[ComVisible(true)]
	public class GridsCommand:BaseCommand
	{
		public GridsCommand()
		{
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessTradeGrid16.png"));
            m_bitmap = bmp.GetHbitmap();

            System.Drawing.Bitmap bmpL = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessTradeGrid32.png"));
            m_largeBitmap = bmpL.GetHbitmap();

            m_caption = RMW.GetStr("IDS_GRID_CAPTION", typeof(GridsCommand));
            m_name = "BA9ModelingOriginal";
			m_message = RMW.GetStr("IDS_GRID_MESSAGE", typeof(GridsCommand));
			m_tooltip = RMW.GetStr("IDS_GRID_TOOLTIP", typeof(GridsCommand));
			try
			{
				// If the help context string is missing or not a number, the parse throws and the
				// context ID falls back to 0.
				m_helpContextID = int.Parse(RMW.GetStr("IDS_GRID_HELP_CONTEXT_ID", typeof(GridsCommand)));
			}
			catch
			{
				m_helpContextID = 0; 
			}

		}
		protected override IBA9Component MainComponent
		{
			// Each access builds a new component, so no state carries over between runs.
			get { return new dalraRa.TradeArea.GrigComponent() { FromWizard = false }; }
		}
		protected override IPropertySet ResultProperties
		{
			get
			{
				// A new property set is built on each access, with DefaultName taken from the
				// IDS_GRIDS resource string.
				IPropertySet pSet = new PropertySetClass();
				pSet.SetProperty("DefaultName", RMW.GetStr("IDS_GRIDS",this));
				return pSet;
			}
		}
	}
}
