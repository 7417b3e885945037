/*
 * Entry page of the customer setup wizard: it sets localized texts for the create, view and manage
 * options, shows the assign option, and gives each of the four radio buttons a hint and the same
 * bitmap. ItemsFolder points the base page at the current project's customers folder.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.GISClient;

using dalraRa.Controls.GPControls;
using dalraRa.CommonPages;
using dalraRa.Common;
using dalraRa.Repository;
using dalraRa.Controls;

using BAInterfaces;


namespace dalraRa.CustomerStoreSetup
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("C9FEB70B-6463-4732-966E-2FE19ACB1454")]
	public sealed class CustomerSetupMainPage : BaseMainPage
	{
        protected override void SpecializeDialog()
        {
            Label1 = RMW.GetStr("IDS_WIZARDDESC", this);
            OptCreate = RMW.GetStr("IDS_CUSTCREATE", this);
            OptView = RMW.GetStr("IDS_CUSTVIEW", this);
            OptManage = RMW.GetStr("IDS_CUSTMANAGE", this);

            // The assign option is switched on here, and a hint for it is supplied in
            // AssignHintsAndImagesToRadioButtons.
            OptAssignVisible = true;
        }

        /// <summary>
        /// Looked up from the repository on every get; nothing is cached.
        /// </summary>
        protected override BAInterfaces.IBAFolder ItemsFolder
        {
            get
            {
                IBARepository rep = BARepository.Default;

                return rep.GetProject(Utilities.GetProjectProperty(m_application)).CustomersFolder;
            }
        }

		public CustomerSetupMainPage() : base()
		{
            AssignHintsAndImagesToRadioButtons();
		}

        private void AssignHintsAndImagesToRadioButtons()
        {
            // One bitmap loaded from embedded resources is shared by all four options; the first
            // argument to each Submit call is an empty string.
            Bitmap img = UtilitiesDesktop.GetWizardPageImage(this as BaseWizardPage, "dalraRa.CustomerStoreSetup.res.Customer_Setup.bmp");
            SubmitCreateRadioButtonToImage("", RMW.GetStr("IDS_CREATE_NEW_CUSTOMER_LAYER_HINT", this), img);
            SubmitViewRadioButtonToImage("", RMW.GetStr("IDS_VIEW_EXISTING_CUSTOMER_LAYER_HINT", this), img);
            SubmitManageRadioButtonToImage("", RMW.GetStr("IDS_MANAGE_EXISTING_CUSTOMER_LAYER_HINT", this), img);
            SubmitAssignRadioButtonToImage("", RMW.GetStr("IDS_ASSIGNED_CUSTOMERS_IN_THE_FOLLOWING_LAYER_TO_STORES_HINT", this), img);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CustomerSetupMainPage
            // 
            this.Name = "CustomerSetupMainPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
