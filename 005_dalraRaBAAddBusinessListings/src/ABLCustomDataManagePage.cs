/*
 * Provides the wizard page that lists the custom business-listing folders held under the
 * repository's ABLCustomDataFolder and lets the user delete or rename the items in them. The
 * selected item's folder is published two ways: as the result property BAFolder, and by name as
 * the wizard parameter "ABLCustomData_TargetFolder", which the name page later reads to find the
 * same folder. Deleting and renaming act on the repository items first and then pass the call on
 * to BaseManagePage.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Framework;

using BAInterfaces;
using BAGpFunctions;
using dalraRa.Common;

using dalraRa.Repository;
using dalraRa.CommonPages;

using dalraRa.BAAddBusinessListings.res;
using ESRI.ArcGIS.ArcMapUI;
namespace dalraRa.BAAddBusinessListings
{
    [Guid("4C534506-13E2-468F-AEE2-B8D64A38DCC8"), ClassInterface(ClassInterfaceType.None)]
    public sealed class ABLCustomDataManagePage : BaseManagePage
    {
        public ABLCustomDataManagePage()
        {
            // The show button is turned off for this page; only the inherited delete action and
            // the rename action from ItemsActions are offered.
            enableShowButton = false;
        }

 
        /// <summary>
        /// Replaces the base page's captions and confirmation messages with localized strings for
        /// custom business listings, so the base class's delete and project-change prompts use this
        /// wording.
        /// </summary>
        protected override void SpecializeDialog()
        {
            groupBox1.Text = RMW.GetStr("IDS_MANAGE_ABL_GROUP_HEADER", this);
            label1.Text = RMW.GetStr("IDS_MANAGE_ABL_CAPTION", this);

            MSG_ALL_ITEMS_WILL_BE_DELETED = RMW.GetStr("IDS_MANAGE_ABL_MSG_ALL_ITEMS_WILL_BE_DELETED", this);
            MSG_ACTIVE_PROJECT_WILL_BE_CHANGED = RMW.GetStr("IDS_MANAGE_ABL_MSG_ACTIVE_PROJECT_WILL_BE_CHANGED", this);
        }

        /// <summary>
        /// Empty when nothing is selected; otherwise the selected item's folder name, which
        /// ABLCustomDataNamePage.ItemsFolder turns back into a folder under ABLCustomDataFolder.
        /// </summary>
        [WizardParamProperty(CustomName="ABLCustomData_TargetFolder")]
        public string TargetFolder
        {
            get
            {
                var curItem = SelectedItem;
                if (curItem != null)
                    return curItem.Folder.Name;
                return null;
            }
        }

        /// <summary>
        /// Returns the folder of the selected item, or null when there is no selection; RenameItem
        /// looks items up in this folder.
        /// </summary>
        [ResultProperty(LinkedTo = "Folder")]
        public override BAInterfaces.IBAFolder BAFolder
        {
            get
            {
                var curItem = SelectedItem;
                if (curItem != null)
                    return curItem.Folder;
                return null;
            }
        }

        /// <summary>
        /// The project argument is not used, so every project sees the same folders: the direct
        /// children of ABLCustomDataFolder that are IBAFolder, with any other child kinds filtered
        /// out.
        /// </summary>
        protected override IEnumerable<IBAFolder> GetFolders(IBAProject project)
        {
            return BARepository.Default.ABLCustomDataFolder.Children.OfType<IBAFolder>();
        }

        /// <summary>
        /// Rename is the only per-item action; a new array is built on each read.
        /// </summary>
        protected override ManageActionClass[] ItemsActions
        {
            get
            {
                return new[] { new ManageActionClass( res.localization.IDS_RENAME, DatasetActions.Rename) };
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer-style setup that loads every form property from the class's resources by its
        /// "$this." key.
        /// </summary>
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ABLCustomDataManagePage));
            this.AccessibleDescription =
                ((string)(resources.GetObject("$this.AccessibleDescription")));
            this.AccessibleName =
                ((string)(resources.GetObject("$this.AccessibleName")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin =
                ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize =
                ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage =
                ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font =
                ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode =
                ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location =
                ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "ABLCustomDataManagePage";
            this.RightToLeft =
                ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
        }
        #endregion

        /// <summary>
        /// Each item is deleted in the repository before the base class runs, so the base only
        /// deals with list and UI state for items already removed.
        /// </summary>
        protected override void DeleteItems(IEnumerable<BAFolderItem> items)
        {
            foreach (var item in items)
                item.Delete();

            base.DeleteItems(items);
        }

        /// <summary>
        /// Updates comments and name separately, and saves only when the comments alone changed.
        /// </summary>
        protected override void RenameItem(string itemName, string newName, string newComments, string projectName)
        {
            // The item is looked up in the currently selected folder; the method depends on a
            // selection existing when the rename is applied.
            var curItem = (BAFolderItem)BAFolder.GetItem(itemName, "");
            if (curItem == null)
            {
                throw new BAException("Can't get item with name " + itemName);
            }

            // The comparison is made before the assignment, so it records whether the text really
            // differs; the save branch below depends on this.
            bool isCommChanged = curItem.Comments != newComments;
            // change comment
            if (isCommChanged)
                curItem.Comments = newComments;

            // rename item
            if (itemName != newName)
            {
                curItem.Rename(newName);
            }
            else
                // there is no rename action, but comment is changed - save
                if (isCommChanged)
                {
                    // A failed save is swallowed, so the comment can appear changed in memory even
                    // if it was not stored; only items that implement IBAPersistentItem are saved
                    // at all.
                    try
                    {
                        if (curItem is IBAPersistentItem) 
                            ((IBAPersistentItem)curItem).Save();
                    }
                    catch (Exception) { }
                }

            // The base class is called in every case that gets this far, even when neither the
            // name nor the comments changed.
            base.RenameItem(itemName, newName, newComments, projectName);
        }

    }
}
