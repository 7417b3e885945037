/*
 * Defines the network barriers context menu as five entries. Each entry points to the ProgID of
 * BANetworkBarriersContextMenuCommands, and its subtype is its position. ContextMenus.ShowMenu
 * reads ItemCount, then calls GetItemInfo for each position to build the menu. COM registration
 * adds a component category key under this class's CLSID, and unregistration removes it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using dalraRa.Common;
using Microsoft.Win32;


namespace dalraRa.BAExtension.ProjectExplorer
{
    [Guid("B62E7F37-88F6-4ffc-BF98-3E95A10263F3")]
    [ProgId("dalraRa.BAExtension.BANetworkBarriersContextMenu")]
    [ComVisible(true)]
    public class BANetworkBarriersContextMenu : ESRI.ArcGIS.SystemUI.IMenuDef
    {
        #region Members

        /// <summary>
        /// Must match the five subtypes that BANetworkBarriersContextMenuCommands defines, because
        /// position and subtype are the same number.
        /// </summary>
        private const int c_numOfItems = 5; // the number of commands

        #endregion

        #region Construction

        public BANetworkBarriersContextMenu()
        {
        }

        #endregion

        #region COM Registration Function(s)

        [ComRegisterFunction()]
        [ComVisible(false)]
        public static void RegisterFunction(Type t)
        {            
            // Builds the Implemented Categories path under HKEY_CLASSES_ROOT from the GUID of the
            // type being registered.
            string SubKeyCats = @"CLSID\{" + t.GUID.ToString() + @"}\Implemented Categories";
            RegistryKey regCatKey = Registry.ClassesRoot.OpenSubKey(SubKeyCats, true);
            if (regCatKey != null)
            {
                // Nothing is written if the Implemented Categories key does not exist yet.
                regCatKey.CreateSubKey("{B56A7C4A-83D4-11D2-A2E9-080009B6F22B}");
            }
        }

        [ComUnregisterFunction()]
        [ComVisible(false)]
        public static void UnregisterFunction(Type t)
        {
            string SubKeyCats = @"CLSID\{" + t.GUID.ToString() + @"}\Implemented Categories";
            RegistryKey regCatKey = Registry.ClassesRoot.OpenSubKey(SubKeyCats, true);
            if (regCatKey != null) 
            { 
                // DeleteSubKey throws if the category key is not present.
                regCatKey.DeleteSubKey("{B56A7C4A-83D4-11D2-A2E9-080009B6F22B}");
            }
        }

        #endregion

        #region IMenuDef Members

        public string Caption
        {
            get { return RMW.GetStr("IDS_NETWORK_BARRIERS_CONTEXT_MENU", this); }
        }

        public void GetItemInfo(int pos, ESRI.ArcGIS.SystemUI.IItemDef itemDef)
        {
            itemDef.ID = "dalraRa.BAExtension.BANetworkBarriersContextMenuCommands";
            // Positions 0 to 4 map to the subtypes Add New, Copy To, Move To, Zoom To and Delete.
            itemDef.SubType = pos;
            // Only position 1 is marked as grouped, so ShowMenu puts a single separator between
            // Add New and Copy To.
            itemDef.Group = (pos == 1); // seperation above copy 
        }

        public int ItemCount
        {
            get { return c_numOfItems; }
        }

        public string Name
        {
            get { return "BA_NETWORK_BARRIERS_CONTEXT_MENU"; }
        }

        #endregion
    }
}
