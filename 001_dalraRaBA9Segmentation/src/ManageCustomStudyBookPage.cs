/*
 * Provides a manage page for segmentation study custom templates, built on BaseManagePage. It
 * always works on the custom templates folder returned by SSUtilitiesDesktop, whatever project is
 * given, and offers only the rename/edit comments action. The show button is disabled. When Next
 * succeeds with the Edit action, the owning SegStudyComponent loads the first selected template; a
 * failure there shows an error and blocks the step. Rename either saves new comments in place or
 * renames the item, and delete goes through SSUtilitiesDesktop.
 */
using System;
using System.Collections.Generic;


using dalraRa.CommonPages;
using dalraRa.Repository;
using dalraRa.Common;

using dalraRa.BAREServer;
using dalraRa.BAREServer.SegmentationStudy;

using BAInterfaces;


using System.Runtime.InteropServices;
using dalraRa.Common.utils;



namespace dalraRa.BA9Segmentation
{
    [Guid("101C003F-EC01-431f-9567-C743EFE38CFC")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ManageCustomStudyBookPage : BaseManagePage
    {
        /// <summary>
        /// Set in the constructor so the base has it before the page is used.
        /// </summary>
        public ManageCustomStudyBookPage()
        {
            enableShowButton = false;
        }

        /// <summary>
        /// Supplies the group caption, top text and delete confirmation message from resources.
        /// </summary>
        protected override void SpecializeDialog()
        {
            groupBox1.Text = RMW.GetStr("IDS_SEG_CUSTOM_TEMPLATES", this);
            label1.Text = RMW.GetStr("IDS_SEG_CUST_TEMPL_MANAGE_PAGE_TOP_TEXT", this);
            MSG_ALL_ITEMS_WILL_BE_DELETED = RMW.GetStr("IDS_SEG_CUST_TEMPL_MANAGE_PAGE_DELETE_MSG", this);
        }

        /// <summary>
        /// Fetched again on every read, not cached.
        /// </summary>
        BAInterfaces.IBAFolder DefaultFolder
        {
            get
            {
                return (BAInterfaces.IBAFolder)SSUtilitiesDesktop.GetSSCustomTemplatesFolderObject();
            }
        }
        /// <summary>
        /// The project argument is ignored; every project maps to the shared templates folder.
        /// </summary>
        protected override BAInterfaces.IBAFolder Folder(BAInterfaces.IBAProject project)
        {
            return DefaultFolder;
        }

        /// <summary>
        /// Builds a new one-entry array on each read.
        /// </summary>
        protected override ManageActionClass[] ItemsActions
        {
            get
            {
                System.Collections.ArrayList a = new System.Collections.ArrayList();

                a.Add(new ManageActionClass(RMW.GetStr("IDS_RENAME_EDIT_COMMENTS", this),
                    DatasetActions.Edit, false, false));

                ManageActionClass[] res = new ManageActionClass[a.Count];
                a.CopyTo(res);
                return res;
            }
        }


        public override bool OnNext()
        {
            bool bRes = base.OnNext();

            // Loading happens only when base.OnNext succeeded and the action is Edit. It uses the
            // first selected item, ManageItems[0].
            if (bRes && this.ManageAction == (int)DatasetActions.Edit)
            {
                try
                {
                    ((SegStudyComponent)this.Owner).LoadCustomTemplate(this.ManageItems[0]);
                }
                catch (Exception ex)
                {
                    // The error dialog is parented to this page's window handle; returning false
                    // keeps the wizard on this page. The Owner cast is inside the try block, so a
                    // cast failure is reported the same way.
                    MsgUtilities.ShowErrorDlg(this.Handle.ToInt32(), ex);
                    bRes = false;
                }
            }
            return bRes;
        }

        /// <summary>
        /// projectName is not used; templates are deleted by name alone.
        /// </summary>
        protected override void DeleteItems(string[] names, string projectName)
        {
            SSUtilitiesDesktop.DeleteSSCustomTemplates(names);
        }


        /// <summary>
        /// newName and newComments are read from the dialog whatever button closed it; the caller
        /// decides what to do from the returned DialogResult.
        /// </summary>
        protected override System.Windows.Forms.DialogResult ShowRenameDialog(
            string name, string comments, BAInterfaces.IBAFolder folder, out string newName, out string newComments)
        {
            SegStudyRenameDialog dlg = new SegStudyRenameDialog(name, comments);
            System.Windows.Forms.DialogResult dr = dlg.ShowDialog((System.Windows.Forms.IWin32Window)this);
            newName = dlg.SSName;
            newComments = dlg.SSComments;

            return dr;
        }

        /// <summary>
        /// Looks the template up by name in the templates folder. A missing item, or one of another
        /// type, gives null and raises BAException.
        /// </summary>
        protected override void RenameItem(string itemName, string newName, string newComments, string projectName)
        {
            BASegStudyTemplateItem item =
                this.DefaultFolder.GetItem(itemName, "")
                as BASegStudyTemplateItem;

            if (item == null)
            {
                throw new BAException("Can't get item with name " + itemName);
            }

            // An unchanged name means only the comments changed, so they are set and saved in
            // place; otherwise Rename changes both.
            if (itemName == newName)
            {
                item.Comments = newComments;
                ((BAInterfaces.IBAPersistentItem)item).Save();
            }
            else
            {
                item.Rename(newName, newComments);
            }
        }


        #region Generated Code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManageCustomStudyBookPage));
            this.SuspendLayout();
            // 
            // ManageCustomStudyBookPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ManageCustomStudyBookPage";
            this.ResumeLayout(false);

        }
        #endregion


    }
}
