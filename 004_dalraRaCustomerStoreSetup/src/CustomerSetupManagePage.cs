/*
 * Manage page listing a project's customer layers, with open, modify, edit-comments,
 * geocoding-review and assign actions. OnLoad records whether the SOLAP customer setup component
 * can be created. When it can, every item may be modified; otherwise items recognised as SOLAP
 * customer items are blocked. Rename and delete first update customer data through
 * CustomerUtilities, then run the base behaviour.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Framework;

using dalraRa.Common;
using dalraRa.Repository;
using dalraRa.BAUnmanagedControls;
using BAInterfaces;

namespace dalraRa.CustomerStoreSetup
{
    [ClassInterface(ClassInterfaceType.None)]
	[Guid("85BE5BA9-8304-4dcc-A281-F158B2FE4DC9")]
    public sealed class CustomerSetupManagePage : CommonPages.BaseManagePage 
    {
        /// <summary>
        /// True when OnLoad managed to create the SOLAP customer setup component; read by
        /// AllowModify.
        /// </summary>
        bool m_bExistOLAP = false;

        #region Dialog design method
        
        /// <summary>
        /// When overridden in a derived class
        /// provides dialog specific setup.
        /// </summary>
        protected override void SpecializeDialog()
        {
            groupBox1.Text = RMW.GetStr("IDS_CUSTLAYERS", this);//"Customer Store Setup Layers"
            label1.Text = RMW.GetStr("IDS_CUSTMANAGETOPLABEL", this); //"You may choose to open the datasets created for existing  Customer Store Setup Layers or delete them."
            MSG_ALL_ITEMS_WILL_BE_DELETED = RMW.GetStr("IDS_CUSTDELETIONCONFIRM", this);
            MSG_ACTIVE_PROJECT_WILL_BE_CHANGED = RMW.GetStr("IDS_ACTIVE_PROJECT_WILL_BE_CHANGED", this);
        }

        public override bool OnLoad()
        {
            // The created component is used only for its null test.
            IBAComponent solapCSSComponent = CSSOLAPUtilities.CreateSOLAPCustomerSetupComponent() as IBAComponent;

            m_bExistOLAP = !(solapCSSComponent == null);

            return base.OnLoad();
        }
        /// <summary>
        /// Without the OLAP component, a SOLAP customer item returns false and other items return
        /// true; an object that is not an IBAFolderItem reaches IsSOLAPCustomerItem as null.
        /// </summary>
        protected override bool AllowModify(IGxObject gxObject)
        {
            if (m_bExistOLAP)
            {
                return true;
            }

            IBAFolderItem baFolderItem = gxObject as IBAFolderItem;

            return !CSSOLAPUtilities.IsSOLAPCustomerItem(baFolderItem);
        }


        #endregion
        #region Result properties
        /// <summary>
        /// Customers folder of the current project
        /// </summary>
        protected override BAInterfaces.IBAFolder Folder(IBAProject project)
        { 
            // Folder uses the project it is given, whereas BAFolder resolves SelectedProject
            // itself.
            return project.CustomersFolder;
        }

        /// <summary>
        /// Customers folder of the current project
        /// </summary>
        [ResultProperty(LinkedTo = "Folder")]
        public override BAInterfaces.IBAFolder BAFolder
        {
            get
            {
                IBARepository rep = BARepository.Default;

                return rep.GetProject(SelectedProject).CustomersFolder;
            }
        }

        #endregion

        #region Items Actions Properties

        /// <summary>
        /// A new array is built on every get, and its entries keep the order in which they are
        /// added.
        /// </summary>
        protected override ManageActionClass[] ItemsActions
        {
            get
            {
                ArrayList arr = new ArrayList();

                arr.Add(new ManageActionClass(RMW.GetStr("IDS_CUSTOPENMSG", this), DatasetActions.ItemOpen, true, true));
                arr.Add(new ManageActionClass(RMW.GetStr("IDS_CUSTMODIFYMSG", this), DatasetActions.DatasetModify, false, false));
                arr.Add(new ManageActionClass(RMW.GetStr("IDS_CUSTRENEDITCOMMENTSMSG", this), DatasetActions.ItemEditComments, false, false));
                arr.Add(new ManageActionClass(RMW.GetStr("IDS_CUSTREVIWGEOCODINGMSG", this), DatasetActions.DatasetGeocodingReview, false, true));
                arr.Add(new ManageActionClass(RMW.GetStr("IDS_ASSIGNMSG", this), DatasetActions.ItemAssign, false, false));

                ManageActionClass[] actions = new ManageActionClass[arr.Count];

                arr.CopyTo(actions);

                return actions;
            }
        }

        protected override void RenameItem(string itemName, string newName, string newComments, string projectName)
        {
            // CustomerUtilities runs before the base rename.
            CustomerUtilities.RenameItem(itemName, newName, newComments, m_application, projectName);

            base.RenameItem(itemName, newName, newComments, projectName);
        }


        #endregion

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomerSetupManagePage));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CustomerSetupManagePage";
            this.ResumeLayout(false);

        }

        protected override void DeleteItems(string[] names, string projectName)
        {
            // Customer items are removed through CustomerUtilities before the base deletion runs.
            CustomerUtilities.DeleteItems(names, m_application, projectName);

            base.DeleteItems(names, projectName);
        }
    }
}
