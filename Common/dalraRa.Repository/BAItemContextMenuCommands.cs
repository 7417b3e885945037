/*
 * One COM-visible command class serves all three menu entries. The menu creates one instance per
 * subtype, and SetSubType sets that instance's caption, name, tooltip and message and stores the
 * subtype that OnClick switches on. Both Enabled and OnClick ask the project explorer for its
 * first item each time. The item is paired with a folder object built from its parent directory,
 * so that delete can address it by name. Exceptions in OnClick are shown in an error dialog and
 * not rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.SystemUI;

namespace dalraRa.Repository
{
    /// <summary>
    /// The commands of a project item's context menu in the project explorer, by subtype:
    /// 1 adds the selected items' layers to the map, 2 zooms to the selected item's layer,
    /// 3 deletes the selected items (after the user confirms).
    /// </summary>
    [Guid("3C5F7A21-9B4E-4D8A-A1E6-7F2B9C0D4E51")]
    [ProgId("dalraRa.Repository.BAItemContextMenuCommands")]
    [ComVisible(true)]
    public class BAItemContextMenuCommands : BaseCommand, ICommandSubType
    {
        /// <summary>
        /// These are the subtype numbers the menu passes to AddItem; GetCount reports 3 to match
        /// them.
        /// </summary>
        public const int AddToMap = 1;
        public const int ZoomTo = 2;
        public const int Delete = 3;

        /// <summary>
        /// Until SetSubType is called, a click acts as Add to Map.
        /// </summary>
        private int m_subType = AddToMap;

        public int GetCount()
        {
            return 3;
        }

        public void SetSubType(int subType)
        {
            m_subType = subType;
            // Any subtype other than 2 or 3 takes the default branch and acts as Add to Map.
            switch (subType)
            {
                case ZoomTo:
                    m_caption = "Zoom To Layer";
                    m_name = "BAItemZoomTo";
                    break;
                case Delete:
                    m_caption = "Delete";
                    m_name = "BAItemDelete";
                    break;
                default:
                    m_caption = "Add to Map";
                    m_name = "BAItemAddToMap";
                    break;
            }
            m_tooltip = m_caption;
            m_message = m_caption;
        }

        protected override IBA9Component MainComponent
        {
            get { return null; }
        }

        public override bool Enabled
        {
            // Evaluated each time it is read, so the entry is greyed out whenever no item is
            // selected in the explorer.
            get { return base.Enabled && SelectedItems().Count > 0; }
        }

        /// <summary>
        /// The project item right-clicked in the project explorer (an item's parent directory is its
        /// folder).
        /// </summary>
        private static List<KeyValuePair<IBAFolder, IBAMultiLayerItem>> SelectedItems()
        {
            List<KeyValuePair<IBAFolder, IBAMultiLayerItem>> items = new List<KeyValuePair<IBAFolder, IBAMultiLayerItem>>();
            // When the explorer is missing or does not implement IProjectExplorer2, the list is
            // empty and the command is disabled.
            IProjectExplorer2 explorer = UtilitiesDesktop.ProjectExplorer as IProjectExplorer2;
            if (explorer == null)
                return items;
            IBAMultiLayerItem item = explorer.GetFirstItem();
            if (item != null)
                items.Add(new KeyValuePair<IBAFolder, IBAMultiLayerItem>(new BAFolder(Path.GetDirectoryName(((BA9GxObject)item).FullPath), null), item));
            return items;
        }

        public override void OnClick()
        {
            try
            {
                List<KeyValuePair<IBAFolder, IBAMultiLayerItem>> items = SelectedItems();
                switch (m_subType)
                {
                    case ZoomTo:
                        if (items.Count > 0)
                        {
                            // Zooming uses only the first entry, the item's main layer, and does
                            // nothing without an open document or a layer.
                            ILayer layer = MultiLayerItemUtilities.GetItemMainLayer(items[0].Value);
                            IMxDocument document = UtilitiesDesktop.GetDocument();
                            if (layer != null && document != null)
                                UtilitiesDesktop.ZoomToLayer(document.ActiveView, layer);
                        }
                        break;
                    case Delete:
                        // Short-circuit: nothing is asked when nothing is selected, and any answer
                        // other than Yes cancels.
                        if (items.Count == 0 || MsgUtilities.ShowMessage(m_App, "Delete the selected items?", (int)System.Windows.Forms.MessageBoxButtons.YesNo | (int)System.Windows.Forms.MessageBoxIcon.Question) != (int)System.Windows.Forms.DialogResult.Yes)
                            return;
                        foreach (KeyValuePair<IBAFolder, IBAMultiLayerItem> item in items)
                            MultiLayerItemUtilities.DeleteItem(item.Value.Name, item.Key, m_App);
                        // The tree is reloaded after deletion so that entries for removed
                        // directories disappear.
                        if (UtilitiesDesktop.ProjectExplorer != null)
                            UtilitiesDesktop.ProjectExplorer.ReloadTree();
                        break;
                    default:
                        foreach (KeyValuePair<IBAFolder, IBAMultiLayerItem> item in items)
                            MultiLayerItemUtilities.AddItemToMap(item.Value, m_App);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Catches every exception from the three branches.
                MsgUtilities.ShowErrorDlg(ex);
            }
        }
    }
}
