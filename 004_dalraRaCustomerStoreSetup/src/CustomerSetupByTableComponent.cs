/*
 * Customer variant of the table-based setup component. The constructor passes the customer
 * category, subcategory and bitmap resource, and Init delegates to the shared table Init with the
 * customer setup type and caption. For execution it supplies GPCreateCustomersByTable and
 * CustomerSetupByTableParameters built with OutFeatureClassPath. The target folder is the active
 * project's customers folder, and the error texts are passed as delegates to the base helpers.
 */
using System;
using ESRI.ArcGIS.esriSystem;
using BAInterfaces;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.Common;
using dalraRa.Common.GPParamsUtilities;
using dalraRa.Repository;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.GpFunctions;

namespace dalraRa.CustomerStoreSetup
{
  [Guid("91EF804C-9006-471a-8A2C-EE6E6ACA90C0")]
  [ClassInterface(ClassInterfaceType.None)]
  public class CustomerSetupByTableComponent : BaseComponentForStoreAndCustomerSetupByTable
  {
    public CustomerSetupByTableComponent()
      : base("Customer Setup","Customer Setup", "dalraRa.CustomerStoreSetup.res.Customer_Setup.bmp", 0)
    {
    }

    #region BaseComponent members

    public override int Init(object Application, IPropertySet propertySet)
    {
      return Init(
      Application,
      propertySet,
      SetupTypes.CustomerSetup,
      RMW.Customer,
      RMW.GetStr("IDS_WIZARD_CAPTION_CUSTOMERSETUP", this));
    }

    public override void ExecuteInBackground(IPropertySet resultProperties, IPropertySet wizardParams)
    {
      base.ExecuteInBackground(resultProperties, wizardParams);
    }

    #endregion

    #region BaseComponentParameterized members

    /// <summary>
    /// The parameters object receives the current output feature class path, which is null until a
    /// folder item exists.
    /// </summary>
    protected override BaseToolParameters CreateParameters(IPropertySet resultProperties, BaseGPFunction function = null)
    {
      return new CustomerSetupByTableParameters(resultProperties, this, OutFeatureClassPath, function);
    }

    #endregion

    #region BaseComponent members

    protected override BaseGPFunction CreateGPFunction()
    {
      return new GPCreateCustomersByTable();
    }

    /// <summary>
    /// The customers folder is looked up on first access and cached. Later calls return the same
    /// folder even if the active project changes.
    /// </summary>
    protected override IBAFolder Folder
    {
      get
      {
        if (folder_ == null)
        {
          folder_ = Utilities.GetActiveProject(m_application).CustomersFolder;
        }
        return folder_;
      }
    }

    private IBAFolder folder_;

    /// <summary>
    /// The first delegate supplies the message for when the name can't be replaced, the second for
    /// when the item can't be created. The base helper calls them to get the text.
    /// </summary>
    protected override IBAFolderItem CreateFolderItem(IPropertySet resultProperties)
    {
      return CreateFolderItem(resultProperties,
        () => 
        {
          return RMW.GetStr("IDS_CUSTCANTREPLACE", this);
        },
        () =>
        {
          return "Can't create customers folder";
        }
        );
    }

    /// <summary>
    /// Forwards to the base helper, adding a delegate for the customer-specific message used when
    /// the layer can't be added.
    /// </summary>
    public override void AddFeatureLayerToTheDocumentAndSaveMetadata(
      string itemName, 
      IPropertySet wizardParams, 
      string comments, 
      IBAFolder folder, 
      IApplication application)
    {
      AddFeatureLayerToTheDocumentAndSaveMetadata(
        itemName,
        wizardParams,
        comments,
        folder,
        application,
        () => RMW.GetStr("IDS_CUSTCREATIONFAILED", this));
    }

    #endregion
  }
}
