/*
 * Two COM-visible menus share one item list: the root-level menu adds the internet-layer
 * multi-item and MoreFromAGOLCommand by name, and the toolbar subclass keeps those items but
 * changes caption and name.
 */
using BAInterfaces;
using System;

namespace dalraRa.BAExtension
{
    [System.Runtime.InteropServices.Guid("40F67F65-F947-4475-8F7E-EE0E14CA7BAE")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BAAGOLMapsMenu : Common.BABaseMenu, ESRI.ArcGIS.Framework.IRootLevelMenu
    {
        public BAAGOLMapsMenu()
        {
            m_caption = Common.RMW.GetStr("IDS_AGOLMAPS_CAPTION",this);
            m_name = "BAAGOLMapsMenu";
            AddItem("dalraRa.BAExtension.BAInternetLayerMultiItems", false);
            AddItem("dalraRa.BAExtension.MoreFromAGOLCommand", false);
        }

    }

    [System.Runtime.InteropServices.Guid("1DFF246B-691D-41fe-8842-77E3A9B0F52B")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BAAFOLMapsMenuForToolbar : dalraRa.BAExtension.BAAGOLMapsMenu
    {
        #region DalraRaMenu
        /// <summary>
        /// The base constructor runs first and adds both items; this body only overwrites the
        /// caption and name it set.
        /// </summary>
        public BAAFOLMapsMenuForToolbar()
        {
            m_caption = Common.RMW.GetStr("IDS_TOOLBARAGOLMAPS_CAPTION",this);
            m_name = "BAAGOLMapsMenuForToolbar";
        }
        #endregion
    }

}
