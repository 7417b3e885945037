/*
 * Defines a context menu for custom data items in the project explorer. It reports four positions
 * and binds each one to the same command ProgID, with the position as its subtype. One command
 * class therefore supplies all four entries and tells them apart by subtype. The COM registration
 * hooks add or remove a category subkey under the class's CLSID.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.SystemUI;

namespace dalraRa.BAExtension.ProjectExplorer
{
    [ProgId("dalraRa.BAExtension.BACustomDataItemContextMenu")]
    [Guid("b2e967c9-b2fe-469f-8b83-1f2a7848e56c")]
    [ComVisible(true)]
    public class BACustomDataItemContextMenu : IMenuDef
    {
        /// <summary>
        /// ItemCount reports this value, so the host asks GetItemInfo for positions 0 through 3.
        /// </summary>
        private const int c_numOfItems = 4;

        #region Constructor
        /// <summary>
        /// A constructor method
        /// </summary>
        public BACustomDataItemContextMenu()
        {
        }
        #endregion

        /// <summary>
        /// method to obtain the caption of the menu object
        /// </summary>
        public string Caption
        {
            get
            {
                return dalraRa.Common.RMW.GetStr("IDS_CUSTOM_DATA_CONTEXT_MENU", this); ;
            }
        }

        public void GetItemInfo(int pos, ESRI.ArcGIS.SystemUI.IItemDef itemDef)
        {
            itemDef.ID = "dalraRa.BAExtension.BACDItemContextMenuCommands";
            // The position becomes the subtype unchanged; for example, the third entry (pos 2)
            // shows subtype 2 of the command. No entry starts a group.
            itemDef.SubType = pos;
            itemDef.Group = false;
        }

        public int ItemCount
        {
            get
            {
                return c_numOfItems;
            }
        }

        /// <summary>
        /// get the name of the menu object
        /// </summary>
        public string Name
        {
            get
            {
                return "BA_CUSTOM_DATA_CONTEXT_MENU";
            }
        }

        #region COM Registration Function(s)
        [ComRegisterFunction()]
        [ComVisible(false)]
        public static void RegisterFunction(Type t)
        {
            // Required for ArcGIS Component Category Registrar support
            string keyName = @"CLSID\{" + t.GUID.ToString() + @"}\Implemented Categories";

            Microsoft.Win32.RegistryKey key =
            Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyName, true);
            // The category subkey is added only when the CLSID's Implemented Categories key
            // already exists; otherwise registration skips it without error.
            if (key != null)
                key.CreateSubKey("{B56A7C4A-83D4-11D2-A2E9-080009B6F22B}");
        }

        [ComUnregisterFunction()]
        [ComVisible(false)]
        public static void UnregisterFunction(Type t)
        {
            // Required for ArcGIS Component Category Registrar support
            string keyName = @"CLSID\{" + t.GUID.ToString() + @"}\Implemented Categories";

            Microsoft.Win32.RegistryKey key =
                Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyName, true);
            if (key != null)
                key.DeleteSubKey("{B56A7C4A-83D4-11D2-A2E9-080009B6F22B}");
        }
        #endregion
    }
}
