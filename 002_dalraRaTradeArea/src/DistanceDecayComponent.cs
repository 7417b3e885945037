/*
 * Adds a distance decay trade area analysis as a COM wizard component. Init chains the wizard
 * pages: store layer, creation way, customer layer, TMC field and finally a name page with the
 * report option. Execute reads the values those pages leave in resultProperties and picks a
 * ring-based or drive-time geoprocessing function. It fills that function's parameters, validates
 * it, and then either runs it and finishes the item (save, add to map, export, print or view the
 * report) or stores it as a deferred task. The remaining properties return constants, localized
 * strings and images, and the static functions add or remove a component category key during COM
 * registration.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using dalraRa.Common;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.TradeArea
{
  /// <summary>
  /// ClassInterfaceType.None exposes only the implemented interfaces to COM; the Guid is the class
  /// identity that the registration functions below write under CLSID.
  /// </summary>
  [Guid("A85412CD-4461-47e0-81CC-BEE1B44BABBC")]
  [ClassInterface(ClassInterfaceType.None)]
	public class DistanceDecayComponent : Analysis.BaseAnalysisComponent
	{
    /// <summary>
    /// CATEGORY, NAME, SUBCATEGORY and PGUID are returned by the matching properties; NAME and
    /// SUBCATEGORY are also stamped on the created item as its type name and category, and Name
    /// appears in the wrapped error message.
    /// </summary>
    private const string CATEGORY = "Analyses";
    private const string NAME  = "Distance Decay Areas";
    private const String SUBCATEGORY = "Site Analysis";
    private const string PGUID = "CEB3356B-366F-447c-BB7F-D67DC3B7D801";

    /// <summary>
    /// Returned by Index.
    /// </summary>
    private uint INDEX = 120;
    /// <summary>
    /// HINT and CAPTION hold defaults that the constructor replaces with localized strings.
    /// </summary>
    private string HINT = "";
    private string CAPTION = "Distance Decay Areas";

    /// <summary>
    /// Cached images, loaded on first request by Bitmap and LargeBitmap and reused after that.
    /// </summary>
    private Bitmap bmp;
    private Bitmap largeBmp;

    public DistanceDecayComponent()
    {
      this.HINT    = RMW.GetStr("IDS_DISTANCEDECAYTA_HINT", this);
      this.CAPTION = RMW.GetStr("IDS_DISTANCEDECAYTA_CAPTION", this);
    } //DistanceDecayComponent

    public override int Init(Object Application, IPropertySet propertySet)
    {
      // The base Init must run first, because AddPage and AddNamePage rely on the base wizard set
      // up from the application.
      base.Init(Application, propertySet);
      string wizardCaption = RMW.GetStr("IDS_ANALYSISWIZARD", typeof(Analysis.BaseAnalysisComponent));

      BAInterfaces.IBA9WizardPage prevPage;
      // A null previous page makes the store layer page the first page; each later AddPage
      // receives the page it follows, so call order sets page order.
      prevPage = base.AddPage(new BaseWizardPage.LightWeightPageDelegate(typeof(CommonPages.StoreLayerPage)), null, wizardCaption);
      prevPage = base.AddPage(new BaseWizardPage.LightWeightPageDelegate(typeof(DecayAreasWayPage)), prevPage, wizardCaption);
      // Inserts the customer layer and TMC field pages after the decay way page and returns the
      // last of them, which the name page then follows.
      BAInterfaces.IBA9WizardPage firstMPPage = AddMarketPenetrationPages(prevPage, wizardCaption);
      
      CommonPages.BaseNamePage namePage = (CommonPages.BaseNamePage)(object)base.AddNamePage(
        firstMPPage,
        true,
        true,
        false,
        RMW.GetStr("IDS_ANALYSISWIZARD", this));

      // Lets the name page offer report creation; Execute later reads CreateReports, ReportName
      // and ReportTitle from the results.
      namePage.AllowCreatingReport = true;


      return 0;
    }

    public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
    {

      // The wait cursor stays on for the whole method; the finally block puts the default cursor
      // back even when an exception is thrown.
      ESRI.ArcGIS.Framework.IMouseCursor cursor = new ESRI.ArcGIS.Framework.MouseCursorClass();
      cursor.SetCursor((int)Constants.Arc.WaitCursor);
      try
      {

        // Create Decay Areas

        string itemName, itemComments, comRepositoryName;
        bool applyImmediatelly, createReports;
        GetBaseParams(resultProperties, out itemName, out itemComments, out applyImmediatelly, out comRepositoryName, out createReports);

        // The CreateReports property replaces the value from GetBaseParams and decides all report
        // handling below.
        createReports = (bool)GetProperty("CreateReports", resultProperties);

        // If report should be created, collect report-specific properties.
        string reportName = string.Empty;
        string reportTitle = string.Empty;
        if (createReports)
        {
          // TrimEnd means a name made only of spaces becomes "" and is rejected, while leading
          // spaces are kept in the folder name.
          reportName = ((string)GetProperty("ReportName", resultProperties)).TrimEnd();
          if (reportName == "")
          {
            throw new BAException("Report name is empty");
          }

          reportTitle = (string)GetProperty("ReportTitle", resultProperties);
        }

        // hasItem is true, so the item name and comments are read again from the properties,
        // replacing the values from GetBaseParams.
        bool hasItem = true;
        if (hasItem)
        {
          itemName = (string)GetProperty("ItemName", resultProperties);
          itemComments = (string)GetProperty("ItemComments", resultProperties);
        }


        // Get the active project
        BAInterfaces.IBAProject project = Utilities.GetActiveProject(m_application);
        // The new item goes into the active project's analyses folder.
        BAInterfaces.IBAFolder folder = project.AnalysesFolder;

        // Create the ba item
        BAInterfaces.IBAFolderItem saItem = Repository.BA9RepositoryUtilities.CreateItem(m_application, itemName, folder);

        string reportPath = String.Empty;
        string reportDirectory = String.Empty;
        // The report path is reportsFolder.Path, then reportName, then c_ReportFilename. An
        // existing report item with the same name is deleted first, so the new report takes its
        // place.
        if (createReports)
        {
          BAInterfaces.IBAFolder reportsFolder = (BAInterfaces.IBAFolder)project.ReportsFolder;
          reportDirectory = System.IO.Path.Combine(reportsFolder.Path, reportName);
          reportPath = System.IO.Path.Combine(reportDirectory, Constants.c_ReportFilename);

          // Delete the old report folder if it exsists
          if (reportsFolder.ItemExists(reportName, Utilities.GetProjectProperty()))
          {
            reportsFolder.DeleteItem(reportName, Utilities.GetProjectProperty());
          }
        }

        // We call either GPDistanceDecayByDT or GPDistanceDecayByRing function
        ESRI.ArcGIS.Geoprocessing.IGPFunction sg = null;
        IArray savedVariables = null;

        // Only SimpleRing creates the ring function and only DriveTime creates the drive-time
        // function; all later parameter setting works on whichever was chosen.
        AnalysisType dda = (AnalysisType) GetProperty("DistanceDecayAreaCreationWay", resultProperties);

        if (dda == AnalysisType.SimpleRing)
          sg = new GpFunctions.GPDistanceDecayByRing();
        else if (dda == AnalysisType.DriveTime)
          sg = new GpFunctions.GPDistanceDecayByDT();

        // savedVariables is the parameter array that is later passed to Validate,
        // ExecuteGPFunction and DeferTask.
        savedVariables = FillCommonReportsParameters(resultProperties, sg);

        // ParamsSupport sets the function's parameters by name through the helpers used below.
        BaseGPFunction.GPParametersSupport gp = ((BaseGPFunction)(object)sg).ParamsSupport;

        // Set Stores Layer for create reports GP function
        IFeatureLayer storesFeatureLayer = (ESRI.ArcGIS.Carto.IFeatureLayer)GetProperty("StoresLayer", resultProperties);
        gp.SetFeatureLayer(Constants.c_FtrLayerStoresInputName, storesFeatureLayer);
        // Set Stores ID Field value for create reports GP function
        string idField = (string)GetProperty("StoresIDField", resultProperties);
        gp.SetFieldValue(Constants.c_FieldNameStoreId, idField);
        string way = (string)GetProperty("StoresWay", resultProperties);
        string id = (string)GetProperty("StoresIDValue", resultProperties);
        // StoresWay and StoresIDValue together form the filter for which sites are analysed.
        gp.SetSitesFilterValue(way, id);


        //Setup Radii value
        if (dda == AnalysisType.SimpleRing)
        {

          RingsDefinition rd = (RingsDefinition)GetProperty("RingsDefinition", resultProperties);

          // For rings, radii are set as a multivalue of doubles only when static rings are
          // defined; units, overlap removal and donut flags are set in every case.
          if (rd.StaticRings != null)
          {
            gp.SetMultiValue(Constants.c_GPrmRadii, new GPDoubleTypeClass(), rd.StaticRings.Rings);
          }

          gp.SetMeasureUnitValue(Constants.c_GPrmMeasureUnits, (esriUnits)GetProperty("MeasureUnits", resultProperties));
          gp.SetBoolValue(Constants.c_GPrmRemoveOverlap, (bool)GetProperty(Constants.c_gprmRemovingOverlap, resultProperties));
          gp.SetBoolValue(Constants.c_GPrmDonut, (bool)GetProperty("DONUT", resultProperties));
        }
        else if (dda == AnalysisType.DriveTime)
        {
          RingsDefinition rd = (RingsDefinition)GetProperty("RingsDefinition", resultProperties);
          string rings = "";
          // For drive time, the radii are joined as text with a ";" after each value. For example,
          // rings 5, 10 and 15 give "5;10;15;".
          for (int i = 0; i < rd.StaticRings.Rings.Count; ++i)
          {
            rings += rd.StaticRings.Rings[i].ToString() + ";";
          }
          gp.Name2Parameter(Constants.c_GPrmRadii).Value.SetAsText(rings);

          string distUnit = (string)GetProperty("DistUnits", resultProperties);
          // The stored unit alias is turned into the unit id that the function expects as text.
          gp.SetValueAsText(Constants.c_GPrmMeasureUnits, Utilities.GetMeasureUnitsIdByAlias(distUnit));

          gp.SetBoolValue(Constants.c_GPrmDonut, (bool)GetProperty("DONUT", resultProperties));

        }

        string storesLayerPath = ((BAInterfaces.IBAMultiLayerItem)(object)saItem).MainLayerPath;
        // The area output sits beside the item's main feature class and is named from it with
        // c_AreaLayerSuffics.
        string storesFeatureClassPath = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(storesLayerPath);

        // It is market penetrationm result area
        string areaFtrPath = storesFeatureClassPath;

        // For a path ending in the shapefile extension, the extension is cut off, the suffix added
        // and the extension put back; any other path just gets the suffix appended.
        if (areaFtrPath.EndsWith(Constants.c_ExtSHP))
        {
          // Shape file
          areaFtrPath = areaFtrPath.Substring(0, areaFtrPath.Length - Constants.c_ExtSHP.Length);
          areaFtrPath += Constants.c_AreaLayerSuffics + Constants.c_ExtSHP;
        }
        else
        {
          // Local geodatabase
          areaFtrPath += Constants.c_AreaLayerSuffics;
        }

        gp.SetDEFeatureClassValue(Constants.c_MarketPenetrGeneratedLayer, areaFtrPath);
        
        // Set Customer layer for MarketPenetration GP function
        IFeatureLayer customerLayer = (ESRI.ArcGIS.Carto.IFeatureLayer)GetProperty("CustomerLayer", resultProperties);
        gp.SetFeatureLayer(Constants.c_FtrLayerCutomerInputName, customerLayer);
        // Used or no selected customers
        bool useSelectedCustomers = (bool)GetProperty("UseSelectedCustomers", resultProperties);
        gp.SetBoolValue(Constants.c_GPrmUseSelectedCustomers, useSelectedCustomers);
        
        // Set Weights for Customers
        bool useWeights = (bool)GetProperty("UseWeights", resultProperties);
        // When weights are off, an empty field name is passed, so the weight parameter is still
        // set.
        string weightFieldName = String.Empty;
        if (useWeights)
        {
          weightFieldName = (string)GetProperty("WeightFieldName", resultProperties);
        }
        gp.SetFieldValue(Constants.c_FieldNameCustomerWeight, weightFieldName);

        bool tmcUsesFieldNotSummarization = (bool)GetProperty("TMCUsesFieldNotSummarization", resultProperties);
        // True if TMC field contatin values like 0101010
        bool useOnlineData = (bool)GetProperty("UseOnlineData", resultProperties);

        string marketPenetrationTMCType = String.Empty;
        // Precedence of TMC type: a field holding TMC codes wins over online data, and online data
        // wins over summarization, which is the fallback.
        if (tmcUsesFieldNotSummarization)
        {
          marketPenetrationTMCType = GpFunctions.GPMarketPenetration.c_tmcCodeFieldEng;
        }
        else if (useOnlineData)
        {
          marketPenetrationTMCType = GpFunctions.GPMarketPenetration.c_tmcCodeOnlineEng;
        }
        else
        {
          marketPenetrationTMCType = GpFunctions.GPMarketPenetration.c_tmcCodeSumEng;
        }

        // Set TMC Type, put in for work with DE Function (in case if tmcCodeSumEng option)
        gp.SetStringValue(MarketPenetrationParamNames.c_GPrmTMCType, marketPenetrationTMCType);

        // Field that contain TMC code
        string marketPenetrationTMCField = (string)GetProperty("TMCFieldName", resultProperties);
        gp.SetFieldValue(MarketPenetrationParamNames.c_GPrmTMCField, marketPenetrationTMCField);

        // Store Field Name for work with DE
        string marketPenetrationStoreIdCustomers = (string)GetProperty("MarketPenetrationStoreIdCustomers", resultProperties);
        gp.SetFieldValue(MarketPenetrationParamNames.c_customerInputStoreId, marketPenetrationStoreIdCustomers);

        // Store Field Name for work with DE
        gp.SetFieldValue(MarketPenetrationParamNames.c_storeInputStoreId, idField);
        
        // Any failure reading or setting the geography level is swallowed, so the parameter stays
        // unset; the "as" cast gives null when the property is not a feature layer.
        try
        {
          // Geogtarphy level , used in TMC Type == By TMC Summarization
          IFeatureLayer tmcGeographyLevel = GetProperty("GeographyLevel", resultProperties) as IFeatureLayer;
          gp.SetFeatureLayer(Constants.c_FtrLayerGeographyInputName, tmcGeographyLevel);
        }
        catch { }
        
        // String that identify TMC Summarization, used in TMC Type == By TMC Summarization
        string tmcSummarization = (string)GetProperty("TMCSummarizationName", resultProperties);
        gp.SetStringValue(Constants.c_GPrmTMCSummarization, tmcSummarization);

        // Out feature class name
        storesFeatureClassPath = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(storesLayerPath);
        gp.SetDEFeatureClassValue(MarketPenetrationParamNames.c_outputFeatClassName, storesFeatureClassPath);

        // Path to directory where create reports from market penetration GP function
        gp.SetDEFileValue(MarketPenetrationParamNames.c_reportDirectory, reportDirectory);

        // Add barrier objects
        if (dda == AnalysisType.DriveTime)
        {
          // Barrier feature classes apply only to drive-time areas.
          gp.PackFeatureClassArrayToMultiValue("BarrierFeatureClasses", UtilitiesDesktop.GetAllBarrierFeatureClasses());
        }

        // Check if reports generation enabled and analysis generation disabled - incorrect situation
        if (!createReports && !hasItem)
        {
          throw new BAException("Both report and analysis generation disabled");
        }

        // If reports generation disabled  - we should set reportName to empty string
        if (!createReports)
        {
          // With reports off, the title is blanked before it is written to the function.
          reportName = "";
          reportTitle = "";
        }
        gp.SetStringValue(Constants.c_GPrmReportTitle, reportTitle);
      
        // Validate it before deferring or running
        ESRI.ArcGIS.Geodatabase.IGPMessages messages = sg.Validate(savedVariables, false, null);
        GPFunctionUtilities.CheckMessages(messages);


        if (applyImmediatelly)
        {
          // Run immediately
          // Change the cursor

          cursor.SetCursor((int)Constants.Arc.DefaultCursor);
          ExecuteGPFunction(sg, savedVariables);
          cursor.SetCursor((int)Constants.Arc.WaitCursor);

          // Need to set new MainLayer, since it setted to NULL in BA9MultiLayerItem.LoadWithLoader() function
          ((dalraRa.Repository.BAMultiLayerItem)saItem).Metadata.MainLayer = storesLayerPath;

          // Refreshing the catalog object reloads the item after the function has written its
          // outputs.
          IGxObject gxObject = saItem as IGxObject;
          gxObject.Refresh();

          // Properly Update item parameters. In such way analysis will be recalculated coreclty (when use select opiton "Recalculate").
          try
          {
            // Storing the wizard parameters lets the item be recalculated later; a failure here
            // does not stop the analysis.
            saItem.Parameters = wizardParams;
          }
          catch
          {
            //No matter if failed to save properties
          }

          ((BAInterfaces.IBACategorizedItem)saItem).ItemTypeCategory= SUBCATEGORY;
          ((BAInterfaces.IBACategorizedItem)saItem).ItemTypeName = NAME;
          // The category, type name and comments are set before Save so they are persisted with
          // the item.
          saItem.Comments = itemComments;
          ((BAInterfaces.IBAPersistentItem)saItem).Save();

          // If the item cannot be added to the map, it is deleted. The BAException thrown here is
          // caught by the general catch below and wrapped as "Failed to execute Distance Decay
          // Areas".
          if (!MultiLayerItemUtilities.AddItemToMap(saItem, m_application))
          {
            // Okay this is a little drastic
            MultiLayerItemUtilities.DeleteItem(itemName, folder, m_application);
            throw new BAException("Failed to create Analysis");
          }

          // A missing ReportCreationActions property leaves the flags at 0, so no report action
          // runs.
          int reportActionFlags = 0;
          try
          {
            reportActionFlags = (int)GetProperty("ReportCreationActions", resultProperties);
          }
          catch { }

          // Each flag is tested on its own, so export, print and view can all happen, in that
          // order.
          if ((reportActionFlags & (int)Globals.ReportCreationActionFlags.rcaExportReport) != 0)
          {
            int reportExportFormat = (int)GetProperty(
              Globals.PropNameReportExportFormat, resultProperties);
            string reportExportPath = (string)GetProperty(
              Globals.PropNameReportExportPath, resultProperties);
            // Export report
            try
            {
              // A MacrosSecurityException is shown to the user and the method carries on; any
              // other export error goes to the outer catch.
              ReportingRuntime.ReportFrameworkUtilities.ExportReport(
                reportPath, reportExportPath, reportExportFormat, new IntPtr(m_application.hWnd), false);
            }
            catch (ReportingRuntime.MacrosSecurityException ex)
            {
              Utilities.ShowErrorMessage(ex.Message);
            }
          }

          if ((reportActionFlags & (int)Globals.ReportCreationActionFlags.rcaPrintReport) != 0)
          {
            // Print report
            string printerName = (string)GetProperty(Globals.PropNamePrinterName, resultProperties);
            // Convert.ToInt16 accepts whatever numeric type the property holds, as long as the
            // value fits in a short.
            short numCopies = Convert.ToInt16(GetProperty(Globals.PropNameNumberOfCopies,
              resultProperties));
            bool collateCopies = (bool)GetProperty(Globals.PropNameCollateCopies, resultProperties);
            Reports.ReportUtilities.PrintReport(reportPath, printerName, numCopies, collateCopies);
          }

          if ((reportActionFlags & (int)Globals.ReportCreationActionFlags.rcaViewReport) != 0)
          {
            // View report
            Reports.ReportUtilities.OpenReportFile(reportPath, m_application);
          }


        }
        else
        {
          // Defer the task
          System.Type oType = System.Type.GetTypeFromProgID("dalraRa.TradeArea.DistanceDecayComponent");

          BAInterfaces.IBADeferredTaskItem taskItem = base.DeferTask(Utilities.GetActiveProject(m_application), comRepositoryName,
            itemName, Common.TaskTypes.ttAddDistanceDecay, oType.GUID.ToString(),
            sg, savedVariables, false);

          // Registers the function's output feature class parameter to be displayed when the
          // deferred task runs.
          taskItem.AddOutputToDisplay(Constants.c_CommonFunctionTool, MarketPenetrationParamNames.c_outputFeatClassName);


          // Pass the actual parameters, so they are stored in the appropriate
          // XML fields

          try
          {
            // The wizard parameters are stored with the item so they are kept for the deferred
            // run; a failure is ignored.
            saItem.Parameters = wizardParams;
          }
          catch
          {
            // Ignore
          }

          // Change the item type to 'Analysis'
          ((BAInterfaces.IBACategorizedItem)saItem).ItemTypeCategory= SUBCATEGORY;
          ((BAInterfaces.IBACategorizedItem)saItem).ItemTypeName = NAME;
          saItem.Comments = itemComments;
          ((BAInterfaces.IBAPersistentItem)saItem).Save();

          bool forceDefer = false;
          // A missing FORCE_DEFER property counts as false; the flag only chooses which
          // confirmation message is shown.
          try
          {
            forceDefer = (bool)GetProperty(GPFunctionUtilities.FORCE_DEFER, resultProperties);
          }
          catch { }

          if (!forceDefer)
          {
            Utilities.ShowMessage(GPFunctionUtilities.MSG_SUCCESSEFULL_DEFERED);
          }
          else
          {
            Utilities.ShowMessage(GPFunctionUtilities.MSG_SUCCESSEFULL_MODIFIED_DEFERED);
          }
        }

      }
      catch (ExcelException)
      {
        // Excel and cancel exceptions pass through unchanged so callers can tell them apart; every
        // other exception is wrapped with the component name.
        throw;
      }
      catch (CancelException)
      {
        throw;
      }
      catch (Exception e)
      {

        throw new BAException("Failed to execute " + this.Name, e);
      }
      finally
      {
        // Restores the default cursor on every exit path.
        cursor.SetCursor((int)Constants.Arc.DefaultCursor);
      }
    }

    public override int LoadBitmap
    {
      get
      {
        // The embedded wizard image is read from the assembly on each call and returned as a GDI
        // bitmap handle truncated to int.
        string resource = "dalraRa.TradeArea.res.DistanceDecayWiz.bmp";
        Bitmap pp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream(resource));
        return pp.GetHbitmap().ToInt32();
      }
    }

    public override uint Index
    {
      get { return INDEX; }
    }

    public override string Subcategory
    {
      get { return SUBCATEGORY; }
    }

    public override string Name
    {
      get { return NAME; }
    }

    public override string Category
    {
      get { return CATEGORY; }
    }

    public override string ParentGUID
    {
      get { return PGUID; }
    }

    public override string Caption
    {
      get { return CAPTION; }
    }

    public override string Hint
    {
      get { return HINT; }
    }

    public override int Bitmap
    {
      get
      {
        // The image is loaded once; later calls reuse it, but each call still creates a new GDI
        // handle.
        if (this.bmp == null)
        {
          this.bmp = LoadImage("dalraRa.TradeArea.res.BusinessDistanceDecay16.png");
        }
        return this.bmp.GetHbitmap().ToInt32();
      }
    }

    public override int LargeBitmap
    {
      get
      {
        // Same lazy loading as Bitmap, using the 32-pixel image.
        if (this.largeBmp == null)
        {
          this.largeBmp = LoadImage("dalraRa.TradeArea.res.BusinessDistanceDecay32.png");
        }
        return this.largeBmp.GetHbitmap().ToInt32();
      }
    }

    public override string DefaultItemName
    {
      get
      {
        // The default item name comes from localized resources on each call.
        return RMW.GetStr("IDS_DIST_DECAY_ITEM_NAME", this);
      }
    }

    public override bool Enabled
    {
      get
      {
        // The component is offered in every state.
        return true;
      }
    }

    /// <summary>
    /// Adds the pages neccesarry for the Market Penetration Analyses.
    /// 1. Selection of the customer layer.
    /// 2. Selection of the TMC codes.
    /// </summary>
    /// <param name="toPage">The page to which to add the pages.</param>
    /// <param name="wizardCaption">The wizard title.</param>
    /// <returns>The new last page.</returns>
    protected BAInterfaces.IBA9WizardPage AddMarketPenetrationPages(BAInterfaces.IBA9WizardPage toPage, string wizardCaption)
    {
      // Create Customer Layer Page
      BAInterfaces.IBA9WizardPage customerLayerPage = base.AddPage(new BaseWizardPage.LightWeightPageDelegate(typeof(MPCLPage)), toPage, wizardCaption);

      // The real page behind the delegate gets the hint text only when it is an MPCLPage;
      // otherwise the page keeps its own hint.
      MPCLPage customerPage = ((Common.BaseWizardPage.LightWeightPageDelegate)customerLayerPage).RealPageInstance as MPCLPage;
      if (customerPage != null)
      {
        ((CommonPages.BaseStaticTextImagePage)customerPage).Hint = RMW.GetStr("IDS_DISTANCE_DECAYA_RING_BY_TOTAL_COUNTS_HINT", this);
      }

      // Create TMC Field Page
      BAInterfaces.IBA9WizardPage tmcFieldPage = base.AddPage(new BaseWizardPage.LightWeightPageDelegate(typeof(DecayTMCFieldPage)), customerLayerPage, wizardCaption);

      // Returning the TMC page lets the caller attach the name page after it.
      return tmcFieldPage;
    }

    #region COM Registration Function(s)
    [ComRegisterFunction()]
    [ComVisible(false)]
    public static void RegisterFunction(Type t)
    {
      // Adds a category subkey under this class's Implemented Categories key in HKEY_CLASSES_ROOT;
      // if that key does not exist, nothing is written.
      string categoryKey = @"CLSID\{" + t.GUID.ToString() + @"}\Implemented Categories";
      Microsoft.Win32.RegistryKey categoryKeyAccessor = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(categoryKey, true);
      if (categoryKeyAccessor != null)
        categoryKeyAccessor.CreateSubKey("{4A1293D5-E7F3-4ac9-B342-412F8668C63F}");
    }

    [ComVisible(false)]
    [ComUnregisterFunction()]
    public static void UnregisterFunction(Type t)
    {
      // Removes the same category subkey. DeleteSubKey throws if that subkey is absent, although a
      // missing Implemented Categories key is skipped.
      string categoryKey = @"CLSID\{" + t.GUID.ToString() + @"}\Implemented Categories";
      Microsoft.Win32.RegistryKey categoryKeyAccessor = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(categoryKey, true);
      if (categoryKeyAccessor != null)
        categoryKeyAccessor.DeleteSubKey("{4A1293D5-E7F3-4ac9-B342-412F8668C63F}");
    }
    #endregion
  }
} // namespace end
