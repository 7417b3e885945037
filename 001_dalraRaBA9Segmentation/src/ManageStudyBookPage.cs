/*
 * Provides a manage page for segmentation studies stored in a project's SegmentationStudiesFolder.
 * It offers modify, open, print and rename/edit comments actions. For modify (Prepare) or Edit,
 * Next loads the first selected study into the owning SegStudyComponent from the selected
 * project's folder. Rename and delete work like the custom template page, but on the project's
 * studies folder rather than a shared one.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

using dalraRa.CommonPages;
using dalraRa.Repository;
using dalraRa.Common;

using dalraRa.BAREServer;
using dalraRa.BAREServer.SegmentationStudy;

using System.Runtime.InteropServices;
using dalraRa.Common.utils;



namespace dalraRa.BA9Segmentation
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("A8A98043-0441-467e-B0B9-898FDED61827")]
    public class ManageStudyBookPage : BaseManagePage
    {
        public ManageStudyBookPage()
        {
        }

        protected override void SpecializeDialog()
        {
            groupBox1.Text = RMW.GetStr("IDS_SEG_STUDIES", this);
            label1.Text = RMW.GetStr("IDS_SEG_STUDIES_MANAGE_PAGE_TOP_TEXT", this);
            MSG_ALL_ITEMS_WILL_BE_DELETED = RMW.GetStr("IDS_SEG_STUDIES_MANAGE_PAGE_DELETE_MSG", this);
            // Unlike the template page, this page also sets the message shown when the active
            // project will change.
            MSG_ACTIVE_PROJECT_WILL_BE_CHANGED = RMW.GetStr("IDS_ACTIVE_PROJECT_WILL_BE_CHANGED", this);
        }


        /// <summary>
        /// Uses the studies folder of whichever project the base passes in.
        /// </summary>
        protected override BAInterfaces.IBAFolder Folder(BAInterfaces.IBAProject project)
        {
            return (BAInterfaces.IBAFolder)project.SegmentationStudiesFolder;
        }


        /// <summary>
        /// Resolved again on every read from the default repository and the currently selected
        /// project.
        /// </summary>
        [ResultProperty(LinkedTo = "Folder")]
        public override BAInterfaces.IBAFolder BAFolder
        {
            get
            {


                BAInterfaces.IBARepository rep = BARepository.Default;

                BAInterfaces.IBAFolder prFolder =
                    (BAInterfaces.IBAFolder)rep.GetProject(this.SelectedProject).SegmentationStudiesFolder;
                    
     
                return prFolder;
            }
        }


        /// <summary>
        /// Builds a new four-entry array on each read; entries appear in the order they are added.
        /// </summary>
        protected override ManageActionClass[] ItemsActions
        {
            get
            {
                System.Collections.ArrayList a = new System.Collections.ArrayList();
                a.Add(new ManageActionClass(RMW.GetStr("IDS_MODIFY_SEG_STUDY", this),
                    DatasetActions.Prepare, false, false));

                a.Add(new ManageActionClass(RMW.GetStr("IDS_OPEN_SEG_STUDY", this),
                    DatasetActions.Open, true, true));

                a.Add(new ManageActionClass(RMW.GetStr("IDS_PRINT_SEG_STDUY", this),
                    DatasetActions.Print, true, true));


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


            // Load runs for Prepare and Edit whatever base.OnNext returned; only an exception from
            // Load makes the result false.
            if (this.ManageAction == (int)DatasetActions.Prepare ||
                this.ManageAction == (int)DatasetActions.Edit)
            {

                try
                {
                    ((SegStudyComponent)this.Owner).Load(ManageItems[0], BAFolder);
                }
                catch (Exception ex)
                {
                    // Shows the error against this page's window handle.
                    MsgUtilities.ShowErrorDlg(this.Handle.ToInt32(), ex);
                    bRes = false;
                }
            }

            return bRes;
        }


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
        /// Finds the study in the selected project's folder. An unchanged name saves only the new
        /// comments; otherwise Rename changes both.
        /// </summary>
        protected override void RenameItem(string itemName, string newName, string newComments, string projectName)
        {
            BASegStudyTemplateItem item =
                (BASegStudyTemplateItem)this.BAFolder.GetItem(itemName, "");
            if (item == null)
            {
                throw new BAException("Can't get item with name " + itemName);
            }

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


        /// <summary>
        /// Deletes each name from the studies folder of the named project; an empty array deletes
        /// nothing.
        /// </summary>
        protected override void DeleteItems(string[] names, string projectName)
        {
            BAInterfaces.IBARepository rep = BARepository.Default;
            BAInterfaces.IBAFolder prFolder =
                rep.GetProject(projectName).SegmentationStudiesFolder as BAInterfaces.IBAFolder;

            for (int i = 0; i < names.Length; i++)
            {
                prFolder.DeleteItem(names[i], "");
            }
        }


        #region Generated Code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManageStudyBookPage));
            this.SuspendLayout();
            // 
            // ManageStudyBookPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ManageStudyBookPage";
            this.ResumeLayout(false);

        }
        #endregion


    }
}
