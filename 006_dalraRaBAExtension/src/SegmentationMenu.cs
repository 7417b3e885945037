/*
 * Menu whose caption comes from RMW.GetStr, holding four segmentation commands added by ProgID:
 * SegmentationProfilesCommand, SegmentationTGsCommand, SegmentationAnalysesCommand and
 * SegmentationStudiesCommand.
 */
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;

namespace dalraRa.BAExtension
{
    [GuidAttribute("E731A964-32D6-41a5-AFE4-271761C3B2B9")]
    [ComVisible(true)]
    public class SegmentationMenu : BABaseMenu
    {
        public SegmentationMenu()
        {
            m_caption = RMW.GetStr("IDS_SEGMENU_CAPTION", typeof(SegmentationMenu));
            m_name = "BA9SegmentationMenu";

            AddItem("dalraRa.BAExtension.SegmentationProfilesCommand", false);

            AddItem("dalraRa.BAExtension.SegmentationTGsCommand", false);

            AddItem("dalraRa.BAExtension.SegmentationAnalysesCommand", false);
            AddItem("dalraRa.BAExtension.SegmentationStudiesCommand", false);
        }
    }
}
