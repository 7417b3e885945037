/*
 * Customer setup that creates an empty customer layer. Init chains three pages: adding fields,
 * choosing the name and ID fields, then naming the layer. Execute replaces any item with the
 * chosen name and creates a new folder item. It fills GPCreateEmptyCustomerLayer's parameters from
 * the wizard result properties and runs it, then stores the wizard parameters and comments on the
 * item and adds it to the map. Finally it offers to start an edit session through
 * ShowEditorToolbar. Failures other than cancellation are wrapped in a BAException naming the
 * component.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
using System;
using System.Drawing;
using System.Windows.Forms;

using System.Runtime.InteropServices;
using dalraRa.CommonPages;
using dalraRa.Common;
using dalraRa.Repository;
using dalraRa.GpFunctions;
using BAInterfaces;


namespace dalraRa.CustomerStoreSetup
{
  [Guid("2fd7636f-892b-4d76-b679-368bcce9acae")]
  [ClassInterface(ClassInterfaceType.None)]
  public class CustomerSetupByEmptyLayerComponent : BaseComponent
  {
    #region BaseComponent members
    public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
    {
      IMouseCursor cursor = new MouseCursorClass();
      // The cursor is changed for the whole operation; the finally block sets it back to 0 on
      // every exit path.
      cursor.SetCursor(2);
      try
      {
        string itemName, comments;
        base.GetBaseParams(resultProperties, out itemName, out comments);

        IBAProject project = Utilities.GetActiveProject(m_application);
        IBAFolder folder = project.CustomersFolder;

        // Any existing item with this name is deleted first. If it still exists afterwards,
        // creation stops instead of overwriting it.
        MultiLayerItemUtilities.DeleteItem(itemName, folder, m_application);
        if (folder.ItemExists(itemName))
          throw new BAException(RMW.GetStr("IDS_CUSTCANTREPLACE", this));
        
        IBAFolderItem folderItem = folder.CreateItem(itemName, "");
        if (folderItem == null)
          throw new BAException("Can't create customers folder");

        IGPFunction function = null;
        IArray parameters = null;

        function = new GPCreateEmptyCustomerLayer();
        parameters = function.ParameterInfo;

        // Parameters are matched by name. Any parameter not listed keeps the default from
        // ParameterInfo.
        for (int i = 0; i < parameters.Count; i++)
        {
          IGPParameter param = (IGPParameter)parameters.get_Element(i);
          // Field parameters are set through the unwrapped value, while OutputFeatureClass below
          // writes to param.Value directly.
          IGPValue paramvalue = Utilities.UnwrapGPValue(param.Value);

          switch (param.Name)
          {
            case "FldsCollection":
              // A value that is not a BA9Fields becomes null here, and the following call throws;
              // that exception is wrapped below.
              BA9Fields flds = GetProperty("CS_FIELDS_COLLECTION", resultProperties) as BA9Fields;
              paramvalue.SetAsText(flds.GetAsText());
              break;
            case "NameField":
              string nameField = (string)GetProperty("CS_NameField", resultProperties);
              paramvalue.SetAsText(nameField);
              break;
            case "StoreIDField":
              string idField = (string)GetProperty("CS_IDField", resultProperties);
              paramvalue.SetAsText(idField);
              break;
            case "LinkField":
              string linkField = (string)GetProperty("CS_LinkField", resultProperties);
              paramvalue.SetAsText(linkField);
              break;
            // The output path comes from the new folder item's main layer path, so the GP tool
            // writes where the item expects its data.
            case "OutputFeatureClass":
              string outputLayerPath = ((BAMultiLayerItem)folderItem).MainLayerPath;
              string path = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(outputLayerPath);
              param.Value.SetAsText(path);
              break;
          }
        }

        function.Validate(parameters, false, null);
        // The cursor is set to 0 while the GP function runs and switched back to 2 afterwards.
        cursor.SetCursor(0);

        ExecuteGPFunction(function, parameters);
        cursor.SetCursor(2);

        // The item is fetched again by name after the GP run, not reused from before it.
        folderItem = folder.GetItem(itemName);
        try
        {
          folderItem.Parameters = wizardParams;
        }
        catch { } // seems to be an exception thrown if setting a layer name that already exists
        folderItem.Comments = comments;
        folderItem.Save();

        // If the layer can't be added to the map, the new item is deleted so it is not left in the
        // folder.
        if (!MultiLayerItemUtilities.AddItemToMap(folderItem, m_application))
        {
          MultiLayerItemUtilities.DeleteItem(itemName, folder, m_application);
          throw new BAException(RMW.GetStr("IDS_CUSTCREATIONFAILED", this));
        }

        ///Verify with the user whether they would like to start editing the newly created customers layer
        MessageBoxButtons buttons = MessageBoxButtons.YesNo;
        DialogResult result;
        result = MessageBox.Show("Would you like to start editing the newly created layer?", WizardUtilities.BAMessageBoxTitle, buttons);
        if (result == DialogResult.Yes)
        {
          ShowEditorToolbar(m_application);
        }
      }
      catch (CancelException)
      {
        // Cancellation passes through unwrapped so callers can still recognize it.
        throw;
      }
      catch (System.Exception ex)
      {
        throw new BAException("Failed to execute " + Name, ex);
      }
      finally
      {
        cursor.SetCursor(0);
      }
    }

    /// <summary>
    /// Returns false if the editing toolbar or its start-editing command can't be found. Otherwise
    /// it docks the toolbar, runs the command and returns true.
    /// </summary>
    public static bool ShowEditorToolbar(IApplication app)
    {
      bool showToolBar = true;
      ESRI.ArcGIS.esriSystem.IUID uId = new ESRI.ArcGIS.esriSystem.UIDClass();
      uId.Value = "esriEditor.EditingToolbarNew";
      ICommandBar editBar = (ICommandBar)app.Document.CommandBars.Find(uId, false, false);
      if (editBar == null)
      {
        return false;
      }
      // The toolbar is shown before the command is searched for, so it stays visible even when the
      // command is missing.
      editBar.Dock(esriDockFlags.esriDockShow, null);

      uId.Value = "esriEditor.StartEditingCommand";
      ICommandItem edit = editBar.Find(uId, false);
      if (edit == null)
      {
        return false;
      }
      edit.Execute();
      return showToolBar;
    }

    /// <summary>
    /// The choose-fields page gets its hint text from ChooseFieldsPage's own resources, not this
    /// component's.
    /// </summary>
    public override int Init(object Application, IPropertySet propertySet)
    {
      base.Init(Application, propertySet);

      string wizardCaption = RMW.GetStr("IDS_CUSTWIZARD_NAME", this);
      IBA9WizardPage addFieldsPage = AddPage(new AddFieldsPage(), null, wizardCaption);
      ((AddFieldsPage)addFieldsPage).SetupType = SetupTypes.CustomerSetup;

      IBA9WizardPage chooseFieldsPage = AddPage(new ChooseFieldsPage(), addFieldsPage, wizardCaption);
      ((ChooseFieldsPage)chooseFieldsPage).SetupType = SetupTypes.CustomerSetup;
      ((ChooseFieldsPage)chooseFieldsPage).Hint = RMW.GetStr("IDS_SELECT_CUSTOMER_NAME_FIELD_AND_ID_FIELD_HINT", typeof(ChooseFieldsPage));

      AddPage(new CustomerLayerNamePage(), chooseFieldsPage, wizardCaption);
      return 0;
    }

    public override int LoadBitmap
    {
      get
      {
        const string resourceName =
          "dalraRa.CustomerStoreSetup.res.Customer_Setup.bmp";
        Bitmap bmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream(resourceName));
        return bmp.GetHbitmap().ToInt32();
      }
    }

    public override string Category
    {
      get { return "Customer Setup"; }
    }

    public override string Subcategory
    {
      get { return "Customer Setup"; }
    }

    public override uint Index
    {
      get { return 0; }
    }
    public override string DefaultItemName
    {
      get
      {
        return null;
      }
    }
    #endregion
  }
}
