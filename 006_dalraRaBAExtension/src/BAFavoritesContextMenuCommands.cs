/*
 * Supplies the items of a dynamic favorites menu from a shortcut list. OnPopup, called just before
 * each display, chooses the Shortcuts source and returns the item count. If the dockable BA window
 * is closed, it builds and initializes a new Shortcuts from the application; otherwise it uses the
 * window's own shortcuts control. The caption, bitmap, enabled and click members then read
 * CurrentShortcutCommandItems from that source. An out-of-range index gives an empty caption, a
 * bitmap of -1, a disabled item, or no action.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using dalraRa.Common;
using BAInterfaces;



namespace dalraRa.BAExtension
{
    [ComVisible(true)]
    [Guid("11D56E27-6614-4d9e-9838-37C2D87653BF")]
    public class BAFavoritesContextMenuCommands : IMultiItem
    {
        #region Private Members
        /// <summary>
        /// Set only in OnPopup; the per-index members rely on OnPopup having run first.
        /// </summary>
        private Shortcuts m_shortcuts;
        #endregion


        #region Public IMultiItem properties
        public int HelpContextID
        {
            get { return 0; }
        }
        public string HelpFile
        {
            get { return null; }
        }
        public string Message
        {
            get { return RMW.GetStr("IDS_BAFAVORITESMENU", this); }
        }
        public string Name
        {
            get { return "BAMBFCONTEXTMENUCOMMANDS"; }
        }
        public string Caption//this field is used to find actual index in ArcMap menus
        {
            get { return "BAMBFCONTEXTMENUCOMMANDS"; }
        }
        #endregion


        /// <summary>
        /// Action that will occur when user pick indexed item.
        /// </summary>
        /// <param name="index"></param>
        public void OnItemClick(int index)
        {
            List<CommandItemWrapper> commandItemWrappers = m_shortcuts.CurrentShortcutCommandItems;

            if (index < 0 || index >= commandItemWrappers.Count)
            {
                return;
            }

            commandItemWrappers[index].Execute();

        }


        /// <summary>
        /// This function is called just before the menu is to be displayed.
        /// </summary>
        /// <param name="Hook"></param>
        public int OnPopup(object Hook)
        {
            // A closed window has no shortcuts control to borrow, so the shortcuts are built here
            // under an hourglass cursor.
            if (UtilitiesDesktop.DockableBAWindow == null)//BA window closed
            {
                IMouseCursor mouseCursor = new MouseCursorClass();
                try
                {
                    // hourglass cursor
                    mouseCursor.SetCursor(2);
                    m_shortcuts = new Shortcuts();
                    m_shortcuts.InitShortcuts(Hook as IApplication);
                }
                finally
                {
                    // restore cursor
                    mouseCursor.SetCursor(0);
                    if (mouseCursor != null)
                        Marshal.ReleaseComObject(mouseCursor);
                }
            }
            else
            {
                // Reuses the open window's shortcuts control, so the menu lists the same items as
                // the window.
                m_shortcuts = (UtilitiesDesktop.DockableBAWindow.UserData as BAWindow).ShortcutsUserControl;
            }


            List<CommandItemWrapper> commandItemWrappers = m_shortcuts.CurrentShortcutCommandItems;

            return commandItemWrappers.Count;
        }


        /// <summary>
        /// Handle between command item and its icon.
        /// </summary>
        /// <param name="index"></param>
        public int get_ItemBitmap(int index)
        {
            List<CommandItemWrapper> commandItemWrappers = m_shortcuts.CurrentShortcutCommandItems;

            if (index < 0 || index >= commandItemWrappers.Count)
            {
                return -1;
            }

            // Items backed by a command take their icon from IBAComandInfo.SmallBitmap when
            // available, otherwise from the command's Bitmap. Other items build a GDI handle from
            // their own bitmap.
            if (commandItemWrappers[index].CommandItem != null)
            {
                // Some of our UIs use Category commands, which do not implement IBitmapCommand.
                // commandItemWrappers[index].CommandItem.Command.Bitmap may cause exceptions,
                // so we test first.
                IBAComandInfo info = commandItemWrappers[index].CommandItem.Command as IBAComandInfo;
                if (info != null)
                    return info.SmallBitmap;

                return commandItemWrappers[index].CommandItem.Command.Bitmap;
            }

            int bmp;
            try
            {
                // Any failure while building the handle yields 0 instead of an exception reaching
                // the menu.
                bmp = new Bitmap(commandItemWrappers[index].Bitmap).GetHbitmap().ToInt32();
            }
            catch
            {
                bmp = 0;
            }
            return bmp;
        }


        /// <summary>
        /// Handle between command item and its Menu item display name.
        /// </summary>
        /// <param name="index"></param>
        public string get_ItemCaption(int index)
        {
            List<CommandItemWrapper> commandItemWrappers = m_shortcuts.CurrentShortcutCommandItems;

            if (index < 0 || index >= commandItemWrappers.Count)
            {
                return "";
            }

            return commandItemWrappers[index].Caption;
        }
        public bool get_ItemChecked(int index)
        {
            // Items are never shown checked.
            return false;
        }
        public bool get_ItemEnabled(int index)
        {
            try
            {
                // Every item is disabled while the default license check for required layers
                // fails; any exception also disables the item.
                if (!LicenseCheckerForRequiredLayers.IsDefaultCheckSucceeded)
                {
                    return false;
                }

                List<CommandItemWrapper> commandItemWrappers = m_shortcuts.CurrentShortcutCommandItems;

                if (index < 0 || index >= commandItemWrappers.Count)
                {
                    return false;
                }


                return commandItemWrappers[index].Enabled;
            }
            catch
            {
                return false;
            }
        }
    }
}
