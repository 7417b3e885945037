/*
 * A wizard-driven component for the Trade Areas category that measures market penetration of
 * customers across the areas of a chosen layer. Init builds a chain of wizard pages. Execute turns
 * the wizard's result properties into a MarketPenetrationScriptParameters object, creates and
 * saves an empty trade area item whose paths become the script outputs, and hands a
 * BAComponentProcess to the extension's component processor. Only when that process reports
 * success does a handler save the item again, add it to the map, and export, print or open the
 * report according to bit flags. COM registration hooks mark the class with a component category
 * so the host can discover it.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using System.Windows.Forms;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using BAInterfaces;
using ESRI.ArcGIS.Framework;
using System.Diagnostics;
using ESRI.ArcGIS.Geometry;
using System.IO;
using dalraRa.GpFunctions;
using BAReportsAPI;
using dalraRa.Reports;
using dalraRa.Controls.Windows.Reports.TradeAreaReports;
using dalraRa.Reports.NonGPReports;
using BACommonInterfaces;
using System.Runtime.InteropServices;
using dalraRa.Common;
using dalraRa.Controls;
using dalraRa.Controls.Controls;
using dalraRa.Controls.Wizards;
using dalraRa.ReportingRuntime;


namespace dalraRa.TradeArea
{
    /// <summary>
    /// Two ways of choosing input, from a layer or from a data collection, with their numeric
    /// values fixed explicitly so they stay stable if members are reordered.
    /// </summary>
    public enum SelectionWay 
    { 
        FromLayer = 0, 
        FromDataCollection = 1 
    }

    /// <summary>
    /// The COM class identity; RegisterFunction and UnregisterFunction build their registry key
    /// from this GUID through Type.GUID.
    /// </summary>
    [Guid("F2903729-8121-4f10-9028-E63E9A788C2B")]
    [ClassInterface(ClassInterfaceType.None)]
    public class TradeAreaPenetrationComponent:BaseTAComponent
    {
        /// <summary>
        /// Position value reported through Index; the other constants are likewise returned
        /// unchanged by the matching properties.
        /// </summary>
        const uint INDEX = 2003;
        const string CATEGORY = "Trade Areas";
        const string NAME = "Determine Trade Area Penetration";
        const string SUBCATEGORY = "Trade Area Tools";
        const string PGUID = "6871978E-186D-4858-9D8B-279204ABB60D";
        /// <summary>
        /// HINT and CAPTION start empty and are filled from string resources in the constructor, so
        /// the Hint and Caption properties return localized text.
        /// </summary>
        string HINT = "";
        string CAPTION = "";
        
        /// <summary>
        /// The small bitmap cache is shared by LoadBitmap and Bitmap, so whichever getter runs
        /// first decides the image both of them return afterwards.
        /// </summary>
        System.Drawing.Bitmap bmp = null;
        System.Drawing.Bitmap largeBmp = null;

        public TradeAreaPenetrationComponent()
        {
            HINT = dalraRa.Common.RMW.GetStr("IDS_TRADEAREAPENETRATION_HINT", this);
            CAPTION = dalraRa.Common.RMW.GetStr("IDS_TRADEAREAPENETRATION_CAPTION", this);
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        [System.Runtime.InteropServices.ComRegisterFunction()]
        public static void RegisterFunction(Type t)
        {
            // Type.GUID.ToString() yields the GUID without braces, so they are added here, giving
            // a key such as CLSID\{guid}\Implemented Categories under HKEY_CLASSES_ROOT.
            string keyName = @"CLSID\{" + t.GUID.ToString() + "}\\" + "Implemented Categories";
            Microsoft.Win32.RegistryKey imCatRk = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyName, true);

            // OpenSubKey returns null when the class key is not registered yet, in which case no
            // category is written and registration continues silently.
            if (imCatRk != null)
            {
                // CreateSubKey opens the subkey if it already exists, so registering the same type
                // twice leaves one category entry.
                imCatRk.CreateSubKey("{71CDAEFC-90FA-44e5-A16F-129921B32E74}");
            }
        }

        [System.Runtime.InteropServices.ComUnregisterFunction()]
        [System.Runtime.InteropServices.ComVisible(false)]
        public static void UnregisterFunction(Type t)
        {
            string keyName = @"CLSID\{" + t.GUID.ToString() + "}\\" + "Implemented Categories";
            Microsoft.Win32.RegistryKey imCatRk = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyName, true);

            if (imCatRk != null)
            {
                // Removes the same category subkey that RegisterFunction created, so the host no
                // longer lists the component in that category.
                imCatRk.DeleteSubKey("{71CDAEFC-90FA-44e5-A16F-129921B32E74}");
            }
        }

        public override int LoadBitmap
        {
            get
            {
                if (bmp == null)
                {
                    try
                    {
                        // If the resource name is not found, GetManifestResourceStream returns
                        // null, the Bitmap constructor throws, and the catch falls back to a blank
                        // 50 by 50 image.
                        bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.TradeArea.res.TradeAreaPenetrationSmall.bmp"));
                    }
                    catch
                    {
                        bmp = new System.Drawing.Bitmap(50, 50);
                    }
                }

                // GetHbitmap creates a new GDI bitmap handle on every call; the handle is passed
                // back as an int because the overridden property is typed that way.
                return bmp.GetHbitmap().ToInt32();

            }
        }

        public override string DefaultItemName
        {
            // Returning null means no default item name is suggested by this component.
            get { return null; }
        }

        public override int Bitmap
        {
            get
            {
                if (bmp == null)
                {
                    // Loads the 16-pixel PNG through the base class helper; the result is cached
                    // in the field shared with LoadBitmap.
                    bmp = base.LoadImage("dalraRa.TradeArea.res.BusinessTradeAreaPenetration16.png");
                }
                return bmp.GetHbitmap().ToInt32();
            }
        }

        public override int LargeBitmap
        {
            get
            {
                if (largeBmp == null)
                {
                    // The 32-pixel image has its own cache field, so it is loaded once, on first
                    // request.
                    largeBmp = base.LoadImage("dalraRa.TradeArea.res.BusinessTradeAreaPenetration32.png");
                }
                return largeBmp.GetHbitmap().ToInt32();
            }
        }

        public override uint Index
        {
            get
            {
                return INDEX;
            }
        }

        public override string Subcategory
        {
            get
            {
                return SUBCATEGORY;
            }
        }

        public override string Name
        {
            get
            {
                return NAME;
            }
        }

        public override string Category
        {
            get
            {
                return CATEGORY;
            }
        }

        public override string ParentGUID
        {
            get
            {
                return PGUID;
            }
        }

        public override string Caption
        {
            get
            {
                return CAPTION;
            }
        }

        public override string Hint
        {
            get
            {
                return HINT;
            }
        }

        public override bool Enabled
        {
            get
            {
                // The command is enabled unconditionally, regardless of project or map state.
                return true;
            }
        }

        public override int Init(object Application, ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
        {
            // Base initialization runs first and its return code is passed through unchanged after
            // the pages are added.
            int rv = base.Init(Application, propertySet);

            string pageCategory = dalraRa.Common.RMW.GetStr("IDS_TRADE_AREA", this);

            // The first page    
            IBA9WizardPage page = AddPage(new MPCLPage(), null, pageCategory);
            (page as MPCLPage).Hint = dalraRa.Common.RMW.GetStr("IDS_TRADE_AREA_PENETRATION_TRADE_AREAE_BY_TOTAL_COUNTS_HINT", this);

            // Trade Area Layer
            page = AddPage(new SelectTAPALayerPage(), page, pageCategory );

            // Market Penetration Analysis Store ID field
            page = AddPage(new MPStoreFieldSelectPage(), page, pageCategory); 

            // Total Market Counts Field
            SelectTMCFieldPage tmcFieldPage = AddPage(new SelectTMCFieldPage(), page, pageCategory) as SelectTMCFieldPage;
            // The TMC page is given a default summarization name so the market counts choice
            // starts with a value.
            tmcFieldPage.DefaultTMCSummarizationName = CustomerMarketUtilities.DefaultTMCFieldName();

            // Trade Area Name Page
             AddTANamePage(tmcFieldPage, false, true, false, dalraRa.Common.RMW.GetStr("IDS_TRADE_AREA", this));
            

            // Each AddPage call above receives the previous page as its predecessor, so the wizard
            // runs in order: introduction, trade area layer, store ID field, market counts field,
            // then the name page.
            return rv;
        }

        #region Execute

        public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
        {
            // Create and initialize param object.
            IMouseCursor busyCursor = new MouseCursorClass();
            // The hourglass cursor covers the synchronous setup below: folder deletion, item
            // creation and saving.
            busyCursor.SetCursor((int)esriControlsMousePointer.esriPointerHourglass);

            MarketPenetrationScriptParameters scriptParameters = new MarketPenetrationScriptParameters();
            // Standard geography is used for every layer type except External.
            scriptParameters.in_use_std_geo = (LayerItemType)base.GetProperty("MPALayerType", resultProperties) != LayerItemType.External;
            scriptParameters.in_layer_id_string = (string)base.GetProperty("MPALayerName", resultProperties);
            scriptParameters.in_id_field = (string)base.GetProperty("MPAIDFieldName", resultProperties);
            scriptParameters.in_name_field = (string)base.GetProperty("MPADescriptionFieldName", resultProperties);
            scriptParameters.in_store_id_field = (string)base.GetProperty("MarketPenetrationStoreIdAreas", resultProperties);

            // Market Data (use a field or a demomgraphic data item for market counts)
            bool useField = (bool)base.GetProperty("TMCUsesFieldNotSummarization", resultProperties);

            // The two market count sources are mutually exclusive: a field on the layer gives
            // in_use_demo_data_bool false, and a demographic summarization gives true, with
            // in_market_counts_field holding whichever name applies.
            scriptParameters.in_use_demo_data_bool = !useField;
            if (useField)
            {
                scriptParameters.in_market_counts_field = (string)base.GetProperty("TMCFieldName", resultProperties);
            }
            else
            {
                scriptParameters.in_market_counts_field = (string)base.GetProperty("TMCSummarizationName", resultProperties);
            }
            
            IFeatureLayer customerLayer = base.GetProperty("CustomerLayer", resultProperties) as IFeatureLayer;
            scriptParameters.in_customer_layer = customerLayer;

            scriptParameters.use_selected_customers = (bool)base.GetProperty("UseSelectedCustomers", resultProperties);
            scriptParameters.in_use_selected_areas = (bool)base.GetProperty("UseSelectedMPAOnly", resultProperties);

            bool useWeights = (bool)base.GetProperty("UseWeights", resultProperties);
            // When weighting is off, "#" is passed, the geoprocessing placeholder for an
            // unspecified optional parameter.
            scriptParameters.in_customer_weight_field = useWeights ? (string)base.GetProperty("WeightFieldName", resultProperties) : "#";

            scriptParameters.in_customer_store_id_field = (string)base.GetProperty("MarketPenetrationStoreIdCustomers", resultProperties);

            // We are also reading the report parameters so we can delete the old report first.
            // The reports folder
            IBAProject project = dalraRa.Common.Utilities.GetActiveProject(m_application);
            // Stays empty unless CreateReports is true; the export, print and open steps in the
            // completion handler all use this path.
            string reportFilePath = string.Empty;
            if ((bool)base.GetProperty("CreateReports", resultProperties))
            {
                IBAReportsFolder reportsFolder = project.ReportsFolder;                

                // The report name (also the report item folder name)                              
                string reportName = ((string)base.GetProperty("ReportName", resultProperties)).TrimEnd(new char[0]);
                // For a reports folder R and name "East" this gives R\East\Report.rpt, the file
                // the script is expected to write inside the item folder.
                reportFilePath = Path.Combine(reportsFolder.Path, reportName, "Report.rpt");

                // Check if the target report item folder exists - it will if there already was an item with the same name.
                string reportItemFolder = Path.Combine (reportsFolder.Path, reportName);

                // Delete existing folder otherwise peer chokes because it cannot find the Item Xml
                if (Directory.Exists(reportItemFolder))
                {
                    try
                    {
                        // Recursive delete removes the whole earlier report item folder, including
                        // its contents, before the script writes a new one.
                        Directory.Delete(reportItemFolder, true);
                    }
                    catch (Exception ex)
                    {
                        // Any IO or permission failure is rethrown as a user-facing exception that
                        // keeps the original error as its inner exception, stopping Execute before
                        // an item is created.
                        throw new BAUserInfoException(GPFunctionUtilities.MSG_ERROR_REPLACE_REPORT, ex);
                    }
                }
                // End Delete existing folder


                scriptParameters.in_report_title = (string)base.GetProperty("ReportTitle", resultProperties);
                // The script writes the report into the item folder whose earlier copy was just
                // removed.
                scriptParameters.out_report_folder = reportItemFolder;
            }

            // peer wants the UDL format without a file extension 
            if (string.IsNullOrEmpty (scriptParameters.out_report_folder))
            {
                // Reached when reports were not requested, so the script still receives an output
                // folder; a free name based on "MarketPenetration" under the framework report path
                // avoids overwriting existing folders.
                scriptParameters.out_report_folder = 
                    IOUtilities.GetFreeFilename(ReportFrameworkUtilities.GetReportFolderPath(), "MarketPenetration");
            }

            // Get the TA ItemName, Comments, ItemGpTag, parentFolder, CreateSite and OptimizeCSVLayers from the wizard page 
            string itemName;
            string comments;
            bool createSite;
            string parentFolderName;
            bool optimizeCSVLayers;

            // Reads the shared trade area settings from the name page; itemName, comments and
            // parentFolderName are used below.
            base.GetBaseTAParams(resultProperties, out itemName, out comments, out createSite, out parentFolderName, out optimizeCSVLayers);

            // Create the result gp feature class item : TAE.agtx
            IBAFolder parentFolder = project.TradeAreasFolder;

            // Create the result item and get the dataset paths
            IBAFolderItem item = CreateTAItem(itemName, parentFolder);
            // The new item's main layer path is mapped to its feature class path, which the script
            // fills as its output features.
            scriptParameters.out_features = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(((IBAMultiLayerItem)item).MainLayerPath);
            // An analysis extent feature class is created for the item and its dataset file path
            // is passed to the script.
            scriptParameters.in_analysis_extent = dalraRa.Common.DBUtilities.GetDatasetFilePath(CreateAnalysisExtentFeatureClass(item as IBAMultiLayerItem) as IDataset);
   
            // Now, save item attributes in the item parameters
            try
            {
                // A failure to store the wizard parameters is ignored so the item can still be
                // categorized and saved.
                item.Parameters = wizardParams;
            }
            catch (Exception)
            { }
            ((IBACategorizedItem)item).ItemTypeCategory = SUBCATEGORY;
            ((IBACategorizedItem)item).ItemTypeName = NAME;
            // The item is saved before the script runs, so it already exists in the trade areas
            // folder when the process starts.
            item.Comments = comments;
            ((IBAPersistentItem)item).Save();

            // The process combines the script tool name with the ordered parameter list built from
            // scriptParameters.
            BAComponentProcess proc = new BAComponentProcess(scriptParameters.ScriptToolName, scriptParameters.GetScriptParameters());

            // ReportCreationActions is a bit set; for example a value holding the Export and Open
            // bits triggers both steps after success, and print is skipped.
            int rCA = (int)base.GetProperty("ReportCreationActions", resultProperties);
            int exportFormatIndex = -1;
            string exportPath = null;
            // Export format and path are read only when the Export bit is set; otherwise they
            // remain -1 and null and are never used.
            if ((rCA & (int)WizardReportAction.Export) != 0)
            {
                exportFormatIndex = (int)base.GetProperty("ReportExportFormat", resultProperties);
                exportPath = (string)base.GetProperty("ReportExportPath", resultProperties);
            }
               
            proc.ComponentExecuted += delegate(object self, BAComponentExecutedEventArgs e)
            {
                // The handler acts only on a succeeded job; any other status leaves the saved item
                // as it is and performs no map or report step.
                if (e.GPResult.Status == ESRI.ArcGIS.esriSystem.esriJobStatus.esriJobSucceeded)
                {
                    ((IBACategorizedItem)item).ItemTypeCategory = SUBCATEGORY;
                    ((IBACategorizedItem)item).ItemTypeName = NAME;
                    // The item is categorized and saved again after the script has written its
                    // outputs.
                    item.Comments = comments;
                    ((IBAPersistentItem)item).Save();
                    
                    // Insert this feature class item into the Input Map. 
                    MultiLayerItemUtilities.AddItemToMap (itemName, parentFolder, ArcGIS.Application);

                    // Create report
                    if ((rCA & (int)WizardReportAction.Export) != 0)
                    {
                        try
                        {
                            ReportFrameworkUtilities.ExportReport(
                                reportFilePath, 
                                exportPath, 
                                exportFormatIndex, 
                                new IntPtr (ArcGIS.Application.hWnd),
                                false);
                        }
                        catch (BAUserInfoException umi)
                        {
                            // Export errors meant for the user are shown as a warning message
                            // instead of propagating out of the completion handler.
                            MsgUtilities.ShowMessage (ArcGIS.Application, umi.Message, System.Windows.MessageBoxImage.Exclamation);
                        }
                        catch (MacrosSecurityException mse)
                        {
                            dalraRa.Common.Utilities.ShowErrorMessage(mse.Message);
                        }
                    }

                    if ((rCA & (int)WizardReportAction.Print) != 0)
                    {
                        // Report printing
                        string printerName = (string)GetProperty("PrinterName", resultProperties);
                        // Convert.ToInt16 accepts the boxed numeric property value and throws
                        // OverflowException for counts above 32767.
                        Int16 numCopies = Convert.ToInt16((object)GetProperty("NumberOfCopies", resultProperties));
                        bool collateCopies = (bool)GetProperty("CollateCopies", resultProperties);

                        // Printing uses the same report file path, so it depends on CreateReports
                        // having been true.
                        dalraRa.Reports.ReportUtilities.PrintReport(reportFilePath, printerName, numCopies, collateCopies);
                    }
                     
                    // It's important that we open the report last, so the report has focus. 
                    if ((rCA & (int)WizardReportAction.Open) != 0)
                    {
                        dalraRa.Reports.ReportUtilities.OpenReportFile(reportFilePath, ArcGIS.Application);
                    }
                }
            };
            
                // The process is handed to the component processor of the extension; the
                // completion handler above holds the item, comments and report settings captured
                // from this call.
                IBAComponentProcessor manager = ((IBAComponentManager)dalraRa.Common.Utilities.GetBAExtension()).ComponentProcessor;
                manager.Execute(proc);
     
        }
        #endregion

        /// <summary>
        /// Get the named property or return null
        /// </summary>
        /// <param name="propertyName">Name of the Proprty</param>
        /// <returns>The Value of the propety or null</returns>
        private object SafeGetProperty(string propertyName)
        {
            // Any exception from the base lookup, including a missing name, is swallowed, so a
            // null result cannot distinguish a missing property from one whose value is null.
            try
            {
                return base.GetProperty(propertyName);
            }
            catch
            { }

            return null;
        }

        #region Output
        /// <summary>
        /// Removes an earlier analysis item and report named in the result properties; both lookups
        /// sit in one try block, so a failure in the first skips the second.
        /// </summary>
        protected void DeleteOutput(IPropertySet resultProperties)
        {
            try
            {
                IBAProject project = dalraRa.Common.Utilities.GetActiveProject(m_application);


                // The property names are matched exactly as spelled, "OutputToAnalisys" and
                // "OutputAnalisysName".
                if ((bool)base.GetProperty("OutputToAnalisys", resultProperties))
                {
                    string itemName = (string)base.GetProperty("OutputAnalisysName", resultProperties);
                    IBAFolder taFolder = project.TradeAreasFolder;
                    // The item is looked up by name inside the project's trade areas folder.
                    MultiLayerItemUtilities.DeleteItem(itemName, taFolder, m_application);
                }

                if ((bool)base.GetProperty("OutputToReport", resultProperties))
                {
                    string reportName = (string)base.GetProperty("OutputReportName", resultProperties);
                    IBAFolder reportsFolder = (IBAFolder)project.ReportsFolder;
                    // The report is deleted by name alone through the report framework.
                    ReportFrameworkUtilities.DeleteReport(reportName, this.m_application);
                }
            }
            catch (Exception e)
            {
                // Failures, including missing properties or failed casts, are only traced, so the
                // caller continues as if deletion succeeded.
                Logger.Trace(e.ToString());
            }
        }
        #endregion
    }
}
