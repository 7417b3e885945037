/*
 * Base class for wizard components that build a store or customer layer from a standalone table.
 * Subclasses call the protected Init with their setup type, data name and caption, and it adds one
 * DatasetLocationTypePage set up for a table source. Whether background execution is allowed
 * depends on the workspace type of the input table. That table is read from the GP function's
 * "Table" parameter or from the "BaseDataset" result property. OutFeatureClassPath turns the
 * folder item's main layer path into the path of the output feature class.
 */
using dalraRa.Common.BAComponentUtilities;
using dalraRa.Common.GPParamsUtilities;
using dalraRa.Common;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geodatabase;
using BAInterfaces;
using dalraRa.Repository;
using ESRI.ArcGIS.Framework;
using BAUnmanagedControls;

namespace dalraRa.CustomerStoreSetup
{
  public abstract class BaseComponentForStoreAndCustomerSetupByTable : BaseComponentEx
  {
    public BaseComponentForStoreAndCustomerSetupByTable(
      string category,
      string subcategory,
      string bitmapID,
      uint index = 0,
      string defaultItemName = null)
      : base(category, subcategory, bitmapID, index, defaultItemName)
    {
    }

    #region BaseComponent members

    /// <summary>
    /// Shared setup for table-based wizards: runs the base Init, then adds the dataset location
    /// page. Its DatasetType is Table and its LayerCreationSource is Table, so the wizard only
    /// offers standalone tables. It always returns 0.
    /// </summary>
    protected int Init(
      object Application,
      IPropertySet propertySet,
      SetupTypes setupType,
      string dataName,
      string wizardCaption)
    {
      base.Init(Application, propertySet);
      CreditsWindow = new CreditsWindow();

      // Passing null as the previous page makes this the first page of the wizard; the cast is
      // needed because AddPage returns the generic wizard page interface.
      IBA9WizardPage datasetLocationTypePage = AddPage(new DatasetLocationTypePage(), null, wizardCaption);
      ((DatasetLocationTypePage)datasetLocationTypePage).DataName = dataName;
      ((DatasetLocationTypePage)datasetLocationTypePage).SetupType = setupType;
      ((DatasetLocationTypePage)datasetLocationTypePage).DatasetType = DatasetTypes.Table;
      ((DatasetLocationTypePage)datasetLocationTypePage).LayerCreationSource = Common.LayerCreationBaseDataSource.Table;
      return 0;
    }

    public override void ExecuteInBackground(IPropertySet resultProperties, IPropertySet wizardParams)
    {
      base.ExecuteInBackground(resultProperties, wizardParams);
    }

    /// <summary>
    /// The same ProgressStatisticsClass instance serves as both the cancel tracker and its own
    /// progressor.
    /// </summary>
    protected override ITrackCancel CreateTrackCancel()
    {
      var result = new ProgressStatisticsClass();
      result.Progressor = (IProgressor)result;
      return result;
    }

    /// <summary>
    /// Decodes the input table from the GP function's "Table" parameter, so this only works for
    /// functions derived from BaseGPFunction.
    /// </summary>
    protected override bool EnableBackgroundExecution(IGPFunction function)
    {
      ITable table = ((BaseGPFunction)function).ParamsSupport.DecodeTable("Table");
      return GPFunctionUtilities.IsBackgroundExecutionAllowedForWorkspaceType(DBUtilities.GetWorkspaceType(table));
    }

    /// <summary>
    /// Two global checks are made first: background geoprocessing must be on, and the output format
    /// must not be a personal geodatabase. Only then is the workspace of the "BaseDataset" table
    /// checked.
    /// </summary>
    protected override bool EnableBackgroundExecution(IPropertySet resultProperties)
    {
      if (!UtilitiesDesktop.IsGeoprocessingBackgroundEnabled)
        return false;
      if (BAOutputFormatTypes.GetCurrentFormat() == BAOutputFormatTypes.PERSONAL_GEODATABASE)
        return false; // if a personal geodatabase cannot execute in the background
      var rph = new ResultPropertiesHelper(resultProperties, null);
      ITable table = rph.GetStandaloneTable("BaseDataset");
      return GPFunctionUtilities.IsBackgroundExecutionAllowedForWorkspaceType(DBUtilities.GetWorkspaceType(table));
    }

    /// <summary>
    /// Null until a folder item exists; once it does, the folder item is cast to BAMultiLayerItem.
    /// </summary>
    protected string OutFeatureClassPath
    {
      get
      {
        if (folderItem == null)
          return null;
        return DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(((BAMultiLayerItem)folderItem).MainLayerPath);
      }
    }

    #endregion
  }
}
