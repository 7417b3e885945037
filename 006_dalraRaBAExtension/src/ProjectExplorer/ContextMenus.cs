/*
 * Builds and shows a WinForms context menu from an ArcGIS IMenuDef type. ShowMenu clears and
 * reuses one shared ContextMenuStrip. It asks the menu definition for each item, resolves the
 * item's ProgID to a command type and caches one command instance per type and subtype. It then
 * adds a menu item whose text, enabled state and tooltip are read from the command at that moment.
 * Clicking an item calls the command's OnClick, and closing the menu disposes all items.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Controls;

namespace dalraRa.BAExtension.ProjectExplorer
{
    static class ContextMenus
    {
        #region Class members

        /// <summary>
        /// One strip is shared by every ShowMenu call. It is created on first use and emptied
        /// before each show and after each close.
        /// </summary>
        private static ContextMenuStrip contextMenu;

        // commands created by context menu will be saved here to reuse them for subsequent calls
        private static Dictionary<CommandKey, ICommand> contextMenuCommands;

        #endregion

        #region Class "ItemDef" implementation

        /// <summary>
        /// A bare IItemDef that GetItemInfo fills in with the ProgID, subtype and group flag of one
        /// menu position.
        /// </summary>
        class ItemDef : IItemDef
        {
            public bool Group { get; set; }
            public string ID { get; set; }
            public int SubType { get; set; }
        }

        #endregion

        #region Public methods

        public static void ShowMenu(Type menuType)
        {
            // Makes sure the strip exists and is empty before new items are added.
            createContextMenu();

            // A new menu definition instance is created on each call, and only its item data is
            // used.
            IMenuDef menuDef = (IMenuDef)Activator.CreateInstance(menuType);
            int contextItemsCount = menuDef.ItemCount;
            // With no items the menu is not shown. The strip has already been cleared, so stale
            // items cannot appear.
            if (0 == contextItemsCount)
            {
                return;
            }

            if (null == contextMenuCommands)
            {
                contextMenuCommands = new Dictionary<CommandKey, ICommand>();
            }

            for (int j = 0; j < contextItemsCount; j++)
            {
                // gets information about context menu item
                ItemDef itemDef = new ItemDef();
                menuDef.GetItemInfo(j, itemDef);

                // create/get command to use
                ICommand itemCommand = null;
                // An unregistered ProgID gives null, and that position gets no menu item.
                Type itemCommandType = Type.GetTypeFromProgID(itemDef.ID);
                if (itemCommandType != null)
                {
                    // command key (type & subtype) currently serves as look-up key
                    CommandKey key = new CommandKey(itemCommandType, itemDef.SubType);

                    // either reuse cached command or create one for this menu item
                    if (!contextMenuCommands.TryGetValue(key, out itemCommand))
                    {
                        // Runs only the first time a key is seen. The new command is initialised
                        // with the application hook and then reused.
                        itemCommand = Activator.CreateInstance(itemCommandType) as ICommand;
                        if (itemCommand != null)
                        {
                            itemCommand.OnCreate(ArcGIS.Application);

                            // commands are meant to be context menu items from now on
                            dalraRa.Common.BaseCommand ba9Command = itemCommand as dalraRa.Common.BaseCommand;
                            if (ba9Command != null)
                            {
                                // Marks the command as running from an item context menu, which
                                // BaseCommand subclasses can check.
                                ba9Command.Source = dalraRa.Common.CommandSource.ItemContextMenu;
                            }
                        }

                        // cache the command for reuse
                        contextMenuCommands.Add(key, itemCommand);
                    }

                    // set sub-type of command
                    ICommandSubType subTypeCommand = itemCommand as ICommandSubType;
                    // Because the cache key includes the subtype, each cached instance keeps its
                    // own subtype. For example, position 3 of the barriers menu maps to key (type,
                    // 3), which gets SetSubType(3). Subtype 0 is never set and relies on the
                    // command's default value.
                    if (subTypeCommand != null && itemDef.SubType != 0)
                    {
                        subTypeCommand.SetSubType(itemDef.SubType);
                    }
                }

                // add item to ArcGIS Project Explorer context menu (if valid)
                if (itemCommand != null)
                {
                    // Caption, enabled state and tooltip are read after the subtype is applied, so
                    // they describe this particular entry.
                    ToolStripMenuItem contextItem = new ToolStripMenuItem();
                    contextItem.Tag = itemCommand;
                    contextItem.Text = itemCommand.Caption;
                    contextItem.Enabled = itemCommand.Enabled;
                    contextItem.ToolTipText = itemCommand.Tooltip;
                    contextItem.Click += contextMenuItem_Click;

                    // A grouped item gets a separator above it, except at position 0, where a
                    // separator would sit at the top of the menu.
                    if (itemDef.Group && j > 0) // don't place separator at top of menu
                    {
                        contextMenu.Items.Add(new ToolStripSeparator());
                    }

                    contextMenu.Items.Add(contextItem);
                }
            }

            // Opens the menu at the current mouse cursor position.
            contextMenu.Show(Control.MousePosition);
        }

        #endregion

        #region Context menu creation and event handling

        private static void createContextMenu()
        {
            // An existing strip is emptied and reused instead of being replaced.
            if (null != contextMenu)
            {
                clearContextMenu();
                return;
            }

            contextMenu = new ContextMenuStrip();
            // Right-to-left layout is turned on when the current UI culture uses right-to-left
            // text.
            if (System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
            {
                contextMenu.RightToLeft = RightToLeft.Yes;
            }

            contextMenu.Closed += contextMenu_Closed;
        }

        static void contextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            clearContextMenu();
        }

        static void clearContextMenu()
        {
            // Disposing a ToolStripItem removes it from its owner's Items collection, so index 0
            // is disposed repeatedly until the collection is empty.
            while (contextMenu.Items.Count > 0)
            {
                contextMenu.Items[0].Dispose();
            }
        }

        static void contextMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (null == sender)
            {
                return;
            }

            ICommand command = item.Tag as ICommand;
            if (null == command)
            {
                return;
            }

            // Runs the command's action, which uses the subtype that was set when the menu was
            // built.
            command.OnClick();
        }

        #endregion

        #region Class "CommandKey" (nested) implementation

        /// <summary>
        /// Instances of this class are used as look-up keys
        /// </summary>
        class CommandKey
        {
            /// <summary>
            /// The command type and subtype together identify one cached command instance.
            /// </summary>
            Type commandType;
            int subType;

            public CommandKey(Type commandType, int subType)
            {
                if (null == commandType)
                {
                    // A null type is rejected, because GetHashCode and Equals both use it.
                    throw new ArgumentNullException();
                }

                this.commandType = commandType;
                this.subType = subType;
            }

            public override int GetHashCode()
            {
                // XOR of the two hashes, so equal keys always produce equal hash codes.
                return commandType.GetHashCode() ^ subType.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                CommandKey other = obj as CommandKey;
                // Keys are equal only when both the command type and the subtype match, so one
                // command class used at five positions gets five separate instances.
                return other != null && commandType == other.commandType && subType == other.subType;
            }
        }

        #endregion
    }
}
