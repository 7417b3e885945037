/*
 * A top-level menu with a localized caption that holds a single item, the data pack import
 * command, referenced by its ProgID string.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;

namespace dalraRa.BAExtension
{
    [Guid("4C91594F-1B22-4415-9D08-240AE04D3AD2")]
    [ComVisible(true)]
    public class DataMenu : Common.BABaseMenu, IRootLevelMenu
    {
        public DataMenu()
        {
            m_caption = Common.RMW.GetStr("IDS_DATA_CAPTION", typeof(DataMenu));
            m_name = "BA9DataMenu";
            AddItem("dalraRa.BAExtension.ImportDataPackCommand", false);
        }
    }
}
