/*
 * Starts site prospecting from a graphic element selected in the focus map. It reuses the
 * find-command base class but overrides GetData, so the item comes from the map's graphics
 * selection rather than the context item set. GetPoint takes the element's geometry when it is a
 * point, and the site name is a fixed resource string.
 */
using System.Runtime.InteropServices;
using dalraRa.Common;
using BaseComponents;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using dalraRa.TradeArea;
using ESRI.ArcGIS.ArcMapUI;

namespace dalraRa.BAExtension
{
	// Site Prospecting using Graphic Elements
	[Guid("FB7D312B-B269-49a1-A6F8-084DEFB8B67B")]
	[ComVisible(true)]
	public class SiteProspectingGraphicElementCommand : SiteProspectingFindCommandBase
    {
        public SiteProspectingGraphicElementCommand()
        {
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessSPClickOnMap16_2.png"));
            this.m_bitmap = bmp.GetHbitmap();
            System.Drawing.Bitmap lbmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessSPClickOnMap32_2.png"));
            this.m_largeBitmap = lbmp.GetHbitmap();
			this.m_caption  = Common.RMW.GetStr("IDS_SITEPROSPECTING_GRAPHIC_ELEMENT_CAPTION", typeof(SiteProspectingGraphicElementCommand));
			this.m_name     = "BA9SiteProspectingGraphicElementCommand";
			this.m_message  = Common.RMW.GetStr("IDS_SITEPROSPECTING_GRAPHIC_ELEMENT_MESSAGE", typeof(SiteProspectingGraphicElementCommand));
			this.m_tooltip  = Common.RMW.GetStr("IDS_SITEPROSPECTING_GRAPHIC_ELEMENT_TOOLTIP", typeof(SiteProspectingGraphicElementCommand));
			try
			{
				m_helpContextID = int.Parse(Common.RMW.GetStr("IDS_SITEPROSPECTING_GRAPHIC_ELEMENT_HELP_CONTEXT_ID", typeof(SiteProspectingGraphicElementCommand)));
			}
			catch
			{
				m_helpContextID = 0;
			}
        }


        protected override object GetData(IMxDocument doc)
        {
            // A focus map that does not expose graphics selection yields null, which disables the
            // command.
            IGraphicsContainerSelect cont = doc.FocusMap as IGraphicsContainerSelect;
            if (cont == null)
            {
                return null;
            }
            // Exactly one selected element is required. Zero or several selected elements disable
            // the command.
            if (cont.ElementSelectionCount != 1)
            {
                return null;
            }
            cont.SelectedElements.Reset();
            return cont.SelectedElements.Next();
        }

        protected override IPoint GetPoint(object data)
        {
	        IElement element = data as IElement;
            if (element == null)
            {
                return null;
            }
            // Geometry that is not a point, such as a drawn rectangle, gives null and disables the
            // command.
            return element.Geometry as IPoint;
        }


        protected override string GetSiteName()
        {
            return Common.RMW.GetStr("IDS_GRAPHICAL", this);
        }
    }
}
