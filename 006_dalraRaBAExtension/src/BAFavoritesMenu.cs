/*
 * Defines a favorites menu whose caption comes from a localized string and whose only entry is the
 * dynamic BAFavoritesContextMenuCommands item list.
 */
using System;
using System.Runtime.InteropServices;
using dalraRa.Common;



namespace dalraRa.BAExtension
{
    [ComVisible(true)]
    [Guid("9A2C3C4B-1471-44a1-A880-E0697CF19F9C")]
    public class BAFavoritesMenu : BABaseMenu
    {
        public BAFavoritesMenu()
        {
            m_caption = RMW.GetStr("IDS_FAVORITES_MENU", this);
            m_name = "BAMENUFAVORITES";

            base.AddItem("dalraRa.BAExtension.BAFavoritesContextMenuCommands", false);
        }
    }
}
