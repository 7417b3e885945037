/*
 * Customer setup that builds a customer layer from an existing feature layer. Init adds one
 * dataset location page for feature class layers. Execute first creates the item under a temporary
 * name and runs GPCreateCustomersByLayer into it. It then releases every reference to the input
 * data, and only after that deletes any existing item with the target name. Next it saves the
 * wizard parameters and comments, renames the temporary item to the target name and adds it to the
 * map. Cancellation is rethrown as is; other errors are wrapped with the component name.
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
  [Guid("5277B52C-A694-402e-BF61-1941701ECC40")]
  [ClassInterface(ClassInterfaceType.None)]
  public class CustomerSetupByLayerComponent : BaseComponent
  {
    #region BaseComponent members
    public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
    {
      IMouseCursor cursor = new MouseCursorClass();
      // The cursor is set to 2 during the work and back to 0 in finally, and also briefly while
      // the GP function runs.
      cursor.SetCursor(2);
      try
      {
        string itemName, comments;
        GetBaseParams(resultProperties, out itemName, out comments);

        IBAProject project = Utilities.GetActiveProject(m_application);
        IBAFolder folder = project.CustomersFolder;

        // Example: "Stores" becomes "___Stores". Building under this name leaves an old "Stores"
        // item in place until the new data exists.
        string itemTempName = "___" + itemName;
        IBAFolderItem folderItem = folder.CreateItem(itemTempName, "");

        if (folderItem == null)
          throw new BAException("Can't create customers folder");

        IGPFunction function = null;
        IArray parameters = null;

        function = new GPCreateCustomersByLayer();
        parameters = function.ParameterInfo;
        BaseGPFunction.GPParametersSupport parametersSupport =  ((BaseGPFunction)function).ParamsSupport;

        IFeatureLayer layer = null;
        for (int i = 0; i < parameters.Count; i++)
        {
          IGPParameter param = (IGPParameter)parameters.get_Element(i);
          switch (param.Name)
          {
            case "InputFeatureLayer":
              DatasetLocationTypes dsType = (DatasetLocationTypes)GetProperty("CS_BaseDatasetLocationType", resultProperties);
              layer = (IFeatureLayer)GetProperty("BaseDataset", resultProperties);
              // A layer displayed by a service is passed to the tool as a layer. For any other
              // location, only its feature class is passed.
              if (dsType == DatasetLocationTypes.DISP_BY_SERVICE)
                parametersSupport.SetFeatureLayer(param.Name, layer);
              else
                parametersSupport.SetFeatureClass(param.Name, layer.FeatureClass);
              break;
            case "NameField":
              string nameField = (string)GetProperty("CS_NameField", resultProperties);
              if (nameField == "")
                nameField = "<none>";
              param.Value.SetAsText(nameField);
              break;
            case "LinkField":
              string linkField = (string)GetProperty("CS_LinkField", resultProperties);
              if (linkField == "")
                linkField = "<none>";
              param.Value.SetAsText(linkField);
              break;
            case "CreateNewFeatureClass":
              // Forces the tool to write a new feature class instead of modifying the input.
              IGPBoolean b = new GPBooleanClass();
              b.Value = true;
              ((IGPParameterEdit)param).Value = b;
              break;
            case "OutputFeatureClass":
              string outputLayerPath = ((BAMultiLayerItem)folderItem).MainLayerPath;
              string path = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(outputLayerPath);
              param.Value.SetAsText(path);
              break;
          }
        }

        IGPMessages messages = function.Validate(parameters, false, null);
        // Validation messages are checked before execution, so invalid parameters stop the run
        // here.
        GPFunctionUtilities.CheckMessages(messages);

        cursor.SetCursor(0);

        ExecuteGPFunction(function, parameters);
        cursor.SetCursor(2);

        // Every parameter value is emptied and the stored "BaseDataset" layer is dropped. The GC
        // passes with finalizers in between then let the COM wrappers behind those references be
        // released before items are deleted or renamed.
        for (int i = 0; i < parameters.Count; i++)
        {
          IGPParameter param = (IGPParameter)parameters.get_Element(i);
          param.Value.Empty();
        }
        SetProperty("BaseDataset",null);
        layer = null;
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();

        // The old item is removed only after the new data was built. If it still exists, the run
        // aborts and the temporary item remains.
        MultiLayerItemUtilities.DeleteItem(itemName, folder, m_application);
        if (folder.ItemExists(itemName))
          throw new BAException(RMW.GetStr("IDS_CUSTCANTREPLACE", this));

        
        // Re-fetched by the temporary name, which is still its name at this point.
        folderItem = folder.GetItem(itemTempName, "");
        try
        {
          folderItem.Parameters = wizardParams;
        }
        catch { } // seems to be an exception thrown if setting a layer name that already exists
        folderItem.Comments = comments;

        ((BACustomerItem)folderItem).IsInternalData = false;
        folderItem.Save();

        // The rename goes through MultiLayerItemUtilities so the item and its layers take on the
        // final name together.
        MultiLayerItemUtilities.RenameItem(itemTempName, itemName, comments, folder, m_application);

        // since the name was changed may need to reload the newly named object
        folderItem = folder.GetItem(itemName, "");

        // If adding to the map fails, the renamed item is deleted before the error is raised.
        if (!MultiLayerItemUtilities.AddItemToMap(folderItem, m_application))
        {
          MultiLayerItemUtilities.DeleteItem(itemName, folder, m_application);
          throw new BAException(RMW.GetStr("IDS_CUSTCREATIONFAILED", this));
        }
      }
      catch (CancelException)
      {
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
    /// Unlike the table variant, this page asks for a FeatureClass dataset with Layer as the
    /// creation source.
    /// </summary>
    public override int Init(object Application, IPropertySet propertySet)
    {
      base.Init(Application, propertySet);

      string wizardCaption = RMW.GetStr("IDS_CUSTWIZARD_NAME", this);

      IBA9WizardPage page = AddPage(new DatasetLocationTypePage(), null, wizardCaption);
      ((DatasetLocationTypePage)page).DataName = RMW.Customer;
      ((DatasetLocationTypePage)page).SetupType = SetupTypes.CustomerSetup;
      ((DatasetLocationTypePage)page).DatasetType = DatasetTypes.FeatureClass;
      ((DatasetLocationTypePage)page).LayerCreationSource = Common.LayerCreationBaseDataSource.Layer;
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
