using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.Common;
using dalraRa.Repository;
using esriGeoprocessing = ESRI.ArcGIS.Geoprocessing;
using esriSystem = ESRI.ArcGIS.esriSystem;
using dalraRa.CommonPages;
using BAInterfaces;

namespace dalraRa.CustomerStoreSetup
{
	/// <summary>
  ///	Manage an existing store layer.
  /// Management entails: opening/viewing, editing, renaming, and deleting
  /// The 'central hub' for all functionalities.
  /// <remarks>
  /// Pages that should follow :
  /// <SwitchPage TargetPage="StoreSetupMainPage" When="StoreSetupManagePage.btnSubmitAction != """/>
  /// </remarks>
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("12A98FA1-CC90-4f9e-9624-96745A74ED76")]	
	public sealed class StoreSetupManagePage :	BaseManagePage
  {
    /// <summary>
    /// This is set in OnLoad from whether the OLAP store-setup component can be created. The result
    /// is kept here.
    /// </summary>
    bool m_bExistOLAP = false;

    // Implementation of abstract methods defined in BasaManagePage class

		/// <summary>
		/// Specilaize the dialog.
    /// Allows the dialog the opportunity to change the "hard-wired" strings that are hard
    /// coded in the base class.
		/// </summary>
    protected override void SpecializeDialog()
    {
      // Update this to reflect the user interface terminology you wish to use.
      groupBox1.Text = RMW.GetStr("IDS_STORE_LAYERS_GROUPBOX_TITLE", this); // "Store Layers"
      label1.Text = RMW.GetStr("IDS_MANAGESTORETOPLABEL", this);
      MSG_ALL_ITEMS_WILL_BE_DELETED = RMW.GetStr("IDS_DELETESTORECONFIRM", this);
      MSG_ACTIVE_PROJECT_WILL_BE_CHANGED = RMW.GetStr("IDS_ACTIVE_PROJECT_WILL_BE_CHANGED_STORE", this);
    }

    //Security.
    public override bool OnLoad()
    {
      // Security, check if the OLAP Component should be shown	
      m_bExistOLAP = (CSSOLAPUtilities.CreateSOLAPStoreSetupComponent() != null);
      return base.OnLoad();
    }
    /// <summary>
    /// Ensures the correct folder is displayed by changing the Projects to StoreLayers
    /// </summary>
    /// <param name="project"></param>
    /// <returns></returns>
    protected override IBAFolder Folder(IBAProject project)
    {
      return project.StoresFolder;
    }

    /// <summary>
    /// Implementation of ResultProperty BAFolder,
    /// This forces the Utilities.GetLAyersInBAFolder return the correct value.
    /// </summary>
    [ResultProperty(LinkedTo = "Folder")]
    public override IBAFolder BAFolder
    {
      // The folder comes from the project currently selected in the list, so it can change with
      // that selection. GetLayersInBAFolder uses this value to find store layers.
      get
      {
        IBARepository repository = BARepository.Default;
        return repository.GetProject(this.SelectedProject).StoresFolder;
      }
    }

    /// <summary>
    /// Returns a list of actions for the manage tab to display in its listbox.
    /// Allows the dialog the opportunity to specialize the actions for a given
    /// layer. Default sor projects.OVerride this to change the items in the listbox
    /// that are available for a given layer.
    /// </summary>
    protected override ManageActionClass[] ItemsActions
    {
      get
      {
        ArrayList actions = new ArrayList();
        // Arguments specified below are labelText, flag, enabled, default
        actions.Add(new ManageActionClass(RMW.GetStr("IDS_STOREMANAGEITEMOPEN", this), DatasetActions.ciOpen, true, true));
        actions.Add(new ManageActionClass(RMW.GetStr("IDS_STOREMANAGEITEMMODIFY", this), DatasetActions.ciModify, false, false));
        actions.Add(new ManageActionClass(RMW.GetStr("IDS_STOREMANAGEITEMRENAME", this), DatasetActions.ciRename, false, false));
        actions.Add(new ManageActionClass(RMW.GetStr("IDS_STOREMANAGEITEMREVIEW", this), DatasetActions.ciReview, false, true));
        actions.Add(new ManageActionClass(RMW.GetStr("IDS_STOREMANAGEITEMASSIGNLOGO", this), DatasetActions.ciAssignLogo, false, false));


        // Convert the arraylist to a strongly typed array
        ManageActionClass[] returnVal = new ManageActionClass[actions.Count];
        actions.CopyTo(returnVal);
        return returnVal;

      }
    }
    protected override void RenameItem(string itemName, string newName,
      string newComments, string projectName)
    {
      // The store layer itself is renamed first, and then the base class updates its own entry.
      StoreUtilities.RenameItem(itemName, newName,
        newComments, m_application, projectName);
      base.RenameItem(itemName, newName, newComments, projectName);
    }

        private void InitializeComponent()
        {
          System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StoreSetupManagePage));
          this.SuspendLayout();
          // 
          // $this
          // 
          resources.ApplyResources(this, "$this");
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.Name = "StoreSetupManagePage";
          this.ResumeLayout(false);

        }

    /// <summary>
    /// Deletes the store layers, then lets the base class complete the deletion.
    /// </summary>
    protected override void DeleteItems(string[] names, string projectName)
    {
      // The store layer data is removed before the base class removes the items. This keeps the
      // entries in place if StoreUtilities throws.
      StoreUtilities.DeleteItems(names, m_application, projectName);
      base.DeleteItems(names, projectName);
    }
  }
}
