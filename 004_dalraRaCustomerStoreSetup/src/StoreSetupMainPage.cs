/*
 * Turns the generic main wizard page into the store layer page: it sets the localized top label
 * and option captions, attaches a hint and the Store_Setup bitmap to the create, view and manage
 * radio buttons, and points the item list at the active project's stores folder.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.GPFunctions;
using dalraRa.Repository;
using BAInterfaces;
using BAControls;

namespace dalraRa.CustomerStoreSetup
{
  /// <summary>
  /// Inherits from the BaseMainPage
  /// Specializes the dialog
  /// Assigns specific hints to radiobuttons.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("947553D8-AD51-4af5-AD6F-E1CFBAD02BE7")]
  public sealed class StoreSetupMainPage : BaseMainPage
  {
    /// <summary>
    /// constructor
    /// </summary>
    public StoreSetupMainPage()
    {
      AssignHintsAndImagesToRadioButtons();
    }

    private void AssignHintsAndImagesToRadioButtons()
    {
      // One bitmap, loaded once from the embedded resource, is passed to all three buttons; each
      // call passes an empty first string and a localized hint.
      Bitmap image = UtilitiesDesktop.GetWizardPageImage(this,
        "dalraRa.CustomerStoreSetup.res.Store_Setup.bmp");
      // Add the explanatory message below the radio buttons
      this.SubmitCreateRadioButtonToImage("", RMW.GetStr("IDS_CREATE_A_NEW_STORE_LAYER_HINT", this), image);
      this.SubmitViewRadioButtonToImage("", RMW.GetStr("IDS_VIEW_EXISTING_STORE_LAYER_HINT", this), image);
      this.SubmitManageRadioButtonToImage("", RMW.GetStr("IDS_MANAGE_EXISTING_STORE_LAYER_HINT", this), image);
    }

    /// <summary>
    /// specializes the dialog
    /// </summary>
    protected override void SpecializeDialog()
    {
      // All four captions are looked up by IDS_ resource ids through RMW.GetStr, so changing the
      // text means editing resources, not this code.
      this.Label1 = RMW.GetStr("IDS_STORESETUPTOPLABEL", this);
      this.OptCreate = RMW.GetStr("IDS_CREATENEWSTORE", this);
      this.OptView = RMW.GetStr("IDS_VIEWEXISTINGSTORE", this);
      this.OptManage = RMW.GetStr("IDS_MANAGESTORE", this);
    }

    protected override IBAFolder ItemsFolder
    {
      get
      {
        // Worked out on every read: the default repository returns the project that
        // Utilities.GetProjectProperty reports for m_application, so a change of project is picked
        // up the next time the folder is read.
        IBARepository repository = BARepository.Default;
        return repository.GetProject(Utilities.GetProjectProperty(m_application)).StoresFolder;
      }
    }

    private void InitializeComponent()
    {
            this.SuspendLayout();
            // 
            // StoreSetupMainPage
            // 
            this.Name = "StoreSetupMainPage";
            this.ResumeLayout(false);
            this.PerformLayout();
    }
  }
}
