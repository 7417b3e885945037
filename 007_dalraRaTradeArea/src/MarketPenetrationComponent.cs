/*
 * Market Penetration analysis component. Init chains the wizard pages, and Execute turns the
 * wizard results into a positional parameter list for "MarketPenetrationScript" and hands it to
 * the component processor. Execute first creates and saves the analysis item and, when reports are
 * requested, clears any existing report folder of the same name. A completion callback adds the
 * item to the map and exports, prints or opens the report, or deletes the output if the job
 * failed. Execute and the callback each clean up through DeleteOutput on failure, and the static
 * registration functions add or remove a COM component category for the class.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Framework;
using dalraRa.Controls;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using dalraRa.Common;
using BAInterfaces;
using BACommonInterfacesLib;
using esriBA.BACommonInterfaces;

namespace dalraRa.TradeArea
{
    [Guid("B4DB552B-797B-480c-83B7-F6FC96C3B92A"),
    ClassInterface(ClassInterfaceType.None)]
    public class MarketPenetrationComponent : Analysis.BaseAnalysisComponent
    {
        /// <summary>
        /// These constants are returned by the metadata properties at the end of the class.
        /// SUBCATEGORY and NAME are also stamped on each created analysis item, and NAME doubles as
        /// a report template name.
        /// </summary>
        private const uint INDEX = 40;
        private const string CATEGORY = "Analyses";
        private const string NAME = "Market Penetration";
        private const string SUBCATEGORY = "Market Analysis";
        private const string PGUID = "306E31F8-6C62-4290-989D-4DFB38E99426";
        /// <summary>
        /// Whichever of LoadBitmap or Bitmap is read first fills this cache, and both return
        /// handles made from it.
        /// </summary>
        private Bitmap bmp;
        private Bitmap largeBmp;
        /// <summary>
        /// These are placeholders that the constructor overwrites with localized resource strings.
        /// </summary>
        private string HINT = "";
        private string CAPTION = "Market Penetration";

        #region Public Interface

        public MarketPenetrationComponent()
        {
            HINT        = RMW.GetStr("IDS_MARKETPENETRATION_HINT", this);
            CAPTION     = RMW.GetStr("IDS_MARKETPENETRATION_CAPTION", this);
        }

        [ComRegisterFunction()]
        [ComVisible(false)]
        public static void RegisterFunction(Type t)
        {
            // Builds the key "CLSID\{guid}\Implemented Categories" under HKEY_CLASSES_ROOT. If the
            // key is absent, nothing is written.
            string keyName = @"CLSID\{" + t.GUID.ToString() + @"}\Implemented Categories";
            Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyName, true);
            if (k != null)
            {
                k.CreateSubKey("{4A1293D5-E7F3-4ac9-B342-412F8668C63F}");
            }
        }

        [ComUnregisterFunction()]
        [ComVisible(false)]
        public static void UnregisterFunction(Type t)
        {
            // Removes the category subkey that RegisterFunction added, and does nothing when the
            // parent key is missing.
            string keyName = @"CLSID\{" + t.GUID.ToString() + @"}\Implemented Categories";
            Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyName, true);
            if (k != null)
            {
                k.DeleteSubKey("{4A1293D5-E7F3-4ac9-B342-412F8668C63F}");
            }
        }

        /// <summary>
        /// If the map contains a layer with the same name, the parameter gets a feature layer value
        /// by name. Otherwise it gets the feature class's file path as a feature class value. If
        /// the feature class is not a dataset, the parameter is left unchanged.
        /// </summary>
        public static void SetFeatureLayer(IFeatureLayer fl, IGPParameter parameter)
        {
            if (GPFunctionUtilities.m_gpUtilities.FindMapLayer(fl.Name) != null)
            {
                (parameter as IGPParameterEdit).Value = GPFunctionUtilities.m_gpUtilities.CreateParameterValue(fl.Name, new GPFeatureLayerType(), esriGPParameterDirection.esriGPParameterDirectionInput);
            }
            else
            {
                IDataset ds = fl.FeatureClass as IDataset;
                if (ds == null) return;
                (parameter as IGPParameterEdit).Value = GPFunctionUtilities.m_gpUtilities.CreateParameterValue(DBUtilities.GetDatasetFilePath(ds), new DEFeatureClassType(), esriGPParameterDirection.esriGPParameterDirectionInput);
            }
        }
        #endregion

        #region IBA9Component Members
        /// <summary>
        /// The base Init runs first. Each AddPage call receives the previous page as its second
        /// argument, which chains the pages into wizard order: customer layer, MPA layer, TMC
        /// field, then name page.
        /// </summary>
        public override int Init(object Application, ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
        {
            int res = base.Init(Application, propertySet);

            string wizardCaption = RMW.GetStr("IDS_ANALYSIS_WIZARD", this);
            MPCLPage CLPage = (MPCLPage)AddPage(new MPCLPage(), null, wizardCaption);
            // The customer store ID choice is hidden on the first page.
            CLPage.ShowCustomerStoreID = false;
            SelectMPALayerPage selMPALayerPage = (SelectMPALayerPage)AddPage(new SelectMPALayerPage(), CLPage, wizardCaption);

            SelectTMCFieldPage tmcFieldPage = (SelectTMCFieldPage)AddPage(new SelectTMCFieldPage(), selMPALayerPage, wizardCaption);
            // Preselects the dataset's stored default TMC summarization. When none is stored this
            // is an empty string.
            tmcFieldPage.DefaultTMCSummarizationName = CustomerMarketUtilities.DefaultTMCFieldName();
            AddNamePage(tmcFieldPage, false, true, false, wizardCaption);
            return res;
        }

        public override void Execute(ESRI.ArcGIS.esriSystem.IPropertySet resultProperties, ESRI.ArcGIS.esriSystem.IPropertySet wizardParams)
        {
            ESRI.ArcGIS.esriSystem.ITrackCancel trackCancel = null;
            // Set once the analysis item exists, so the catch blocks delete output only if there
            // is something to delete.
            bool itemCreated = false;
            ESRI.ArcGIS.Framework.IMouseCursor mouseCursor = new MouseCursorClass();
            // The cursor is changed for the whole call and reset in the finally block.
            mouseCursor.SetCursor(2);
            try
            {
                string itemName;
                string analysisDescription;
                bool useSelectedfeatures;
                string baseReportName;
                bool createReports;
                GetBaseParams(resultProperties, out itemName, out analysisDescription, out useSelectedfeatures, out baseReportName, out createReports);
                // Because the flag is always true, the name and description from GetBaseParams are
                // always replaced by "ItemName" and "ItemComments". createReports is likewise
                // re-read from "CreateReports".
                bool overrideBaseParams = true;
                if (overrideBaseParams)
                {
                    itemName = (string)GetProperty("ItemName", resultProperties);
                    analysisDescription = (string)GetProperty("ItemComments", resultProperties);
                }

                createReports = (bool)GetProperty("CreateReports", resultProperties);


                string reportName = string.Empty;
                string reportTitle = string.Empty;
                if (createReports)
                {
                    // Trailing spaces are trimmed. A blank report name throws here, before any
                    // item or folder has been created.
                    reportName = ((string)GetProperty("ReportName", resultProperties)).TrimEnd();
                    if (reportName == "")
                    {
                        throw new BAException("Report name is empty");
                    }
                    reportTitle = (string)GetProperty("ReportTitle", resultProperties);
                }
                IBAProject project = Utilities.GetActiveProject(m_application);

                IBAFolder analyses = project.AnalysesFolder;
                // From this point on, any failure triggers DeleteOutput through the catch blocks.
                IBAFolderItem analysisFolder = Repository.BA9RepositoryUtilities.CreateItem(m_application, itemName, analyses);
                itemCreated = true;
                // StoresNameField is cleared in the wizard parameters before they are attached to
                // the analysis item further down.
                wizardParams.SetProperty("StoresNameField", "");

                string reportFilePath = string.Empty;
                string reportFolder = string.Empty;
                if (createReports)
                {
                    IBAReportsFolder reports = (IBAReportsFolder)project.ReportsFolder;

                    // For a report name "R", the folder is reports.Path\R and the report file is
                    // reports.Path\R\Report.rpt.
                    reportFilePath = System.IO.Path.Combine(reports.Path, reportName + "\\Report.rpt");
                    reportFolder = System.IO.Path.Combine(reports.Path, reportName);
                    // delete existing report folder
                    if (System.IO.Directory.Exists(reportFolder))
                    {
                        // A failed delete is ignored here and caught by the existence check that
                        // follows.
                        try
                        {
                            System.IO.Directory.Delete(reportFolder, true);
                        }
                        catch
                        {
                        }
                    }
                    // If the folder survived deletion, a user-facing error stops execution, and
                    // the item created above is then deleted by the catch block.
                    if (System.IO.Directory.Exists(reportFolder))
                    {
                        throw new BAUserInfoException(GPFunctionUtilities.MSG_ERROR_REPLACE_REPORT);
                    }
                }

                // The script reads these values by position, so the order of the Add calls below
                // is the contract. Every branch adds exactly one entry, 18 in all, with "#"
                // wherever no value is supplied.
                ESRI.ArcGIS.esriSystem.IVariantArray parameters = new ESRI.ArcGIS.esriSystem.VarArrayClass();
                bool useByField = (bool)GetProperty("TMCUsesFieldNotSummarization", resultProperties);
                string tmcSummarizationName = (string)GetProperty("TMCSummarizationName", resultProperties);
                string tmcFieldName = (string)GetProperty("TMCFieldName", resultProperties);
                Controls.Controls.LayerItemType inputFCType = (Controls.Controls.LayerItemType)GetProperty("MPALayerType", resultProperties);
                // Entry 1 is "True" for every layer type except an mdb path.
                if (inputFCType != Controls.Controls.LayerItemType.layitMdbPath)
                    parameters.Add("True");
                else
                    parameters.Add("False");
                string inputFCLayer = (string)GetProperty("MPALayerName", resultProperties);
                parameters.Add(inputFCLayer);
                if (inputFCType == Controls.Controls.LayerItemType.layitMdbPath)
                {
                    // For an mdb path, the layer name is treated as a LayerReference URI, and its
                    // feature layer becomes entry 3.
                    LayerReference lref = new LayerReference();
                    lref.Uri = (string)GetProperty("MPALayerName", resultProperties);
                    parameters.Add(lref.FeatureLayer);
                }
                else
                {
                    parameters.Add("#");
                }
                // Entries 4 and 5, the ID field and description field, are supplied only for mdb
                // paths.
                if (inputFCType == Controls.Controls.LayerItemType.layitMdbPath)
                {
                    string idFieldName = (string)GetProperty("MPAIDFieldName", resultProperties);
                    // Only a null ID field becomes "#". An empty string is passed through as it
                    // is.
                    if (idFieldName != null)
                    {
                        parameters.Add(idFieldName);
                    }
                    else
                    {
                        parameters.Add("#");
                    }
                }
                else
                {
                    parameters.Add("#");
                }
                if (inputFCType == Controls.Controls.LayerItemType.layitMdbPath)
                {
                    string descriptionFieldName = (string)GetProperty("MPADescriptionFieldName", resultProperties);
                    if (!string.IsNullOrEmpty(descriptionFieldName))
                    {
                        parameters.Add(descriptionFieldName);
                    }
                    else
                    {
                        parameters.Add("<none>");
                    }
                }
                else
                {
                    parameters.Add("#");
                }

                parameters.Add("#");

                // Entry 7 is inverted: "True" means a summarization is used, "False" means a field
                // is used.
                if (useByField)
                {
                    parameters.Add("False");
                }
                else
                {
                    parameters.Add("True");
                }
                string customerTMCSummarizationName = string.Empty;
                // The same flag decides whether entry 8 holds the TMC field name or the
                // summarization name.
                if (useByField)
                {
                    customerTMCSummarizationName = (string)GetProperty("TMCFieldName", resultProperties);
                }
                else
                {
                    customerTMCSummarizationName = (string)GetProperty("TMCSummarizationName", resultProperties);
                }

                parameters.Add(customerTMCSummarizationName);
                // The "as" cast yields null if the property is not a feature layer, and that null
                // is what gets added.
                IFeatureLayer custLayer = GetProperty("CustomerLayer", resultProperties) as IFeatureLayer;
                parameters.Add(custLayer);
                bool useSelectedRetailTradeStoresOnly = (bool)GetProperty("UseSelectedMPAOnly", resultProperties);
                parameters.Add(useSelectedRetailTradeStoresOnly ? "True" : "False");
                bool useSelectedCustomersOnly = (bool)GetProperty("UseSelectedCustomers", resultProperties);
                parameters.Add(useSelectedCustomersOnly ? "True" : "False");
                bool useWeights = (bool)GetProperty("UseWeights", resultProperties);
                // The weight field is passed only when weights are used. This flag also chooses
                // the report template further down.
                if (useWeights)
                {
                    string weightFieldName = (string)GetProperty("WeightFieldName", resultProperties);
                    parameters.Add(weightFieldName);
                }
                else
                {
                    parameters.Add("#");
                }
                parameters.Add("#");

                string reportTitleStr = "#";
                // A title is passed only when reports are created and the title is non-empty.
                if (createReports && reportTitle != null && reportTitle != String.Empty)
                {
                    reportTitleStr = reportTitle;
                }
                parameters.Add(reportTitleStr);
                if (createReports)
                {
                    if (reportFolder.Length > 0)
                    {
                        parameters.Add(reportFolder);
                    }
                    else
                    {
                        parameters.Add(IOUtilities.GetFreeFilename(dalraRa.ReportingRuntime.ReportFrameworkUtilities.GetReportFolderPath(), "MarketPenetration"));
                    }
                }
                else
                {
                    parameters.Add("#");
                }

                // The stores path comes from the new item's main layer. The analysis extent
                // feature class is created for the same item, and its file path becomes entry 17.
                string mainLayerPath = (analysisFolder as IBAMultiLayerItem).MainLayerPath;
                string storesPath = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(mainLayerPath);
                parameters.Add(storesPath);
                IFeatureClass afc = BaseComponent.CreateAnalysisExtentFeatureClass(analysisFolder as IBAMultiLayerItem);
                parameters.Add(DBUtilities.GetDatasetFilePath(afc as IDataset));
                parameters.Add(createReports ? "True" : "False");

                // A failure to attach the wizard parameters is ignored, and the item is still
                // categorized, commented and saved.
                try
                {
                    analysisFolder.Parameters = wizardParams;
                }
                catch { }
                (analysisFolder as IBACategorizedItem).ItemTypeCategory = SUBCATEGORY;
                (analysisFolder as IBACategorizedItem).ItemTypeName = NAME;
                analysisFolder.Comments = analysisDescription;
                (analysisFolder as IBAPersistentItem).Save();

                // With weights the template is "Market Penetration", otherwise "Market Penetration
                // Sales". The template's metadata decides the hasMdbTables flag passed to the
                // process.
                string templateName = useWeights ? NAME : "Market Penetration Sales";
                ReportTemplateMetadata templateMD = dalraRa.ReportingRuntime.ReportFrameworkUtilities.FindReportTemplateMetadata(templateName);
                bool hasMdbTables = dalraRa.ReportingRuntime.ReportFrameworkUtilities.HasMdbTables(templateMD);
                BAComponentProcess process = new BAComponentProcess("MarketPenetrationScript", parameters, hasMdbTables);
                // This callback runs when the processor reports the job result. It captures
                // itemName, createReports and reportFilePath from this call.
                process.ComponentExecuted += delegate(object self, BAComponentExecutedEventArgs e)
                {
                    if (e.GPResult.Status == ESRI.ArcGIS.esriSystem.esriJobStatus.esriJobSucceeded)
                    {
                        // Adding item created in geoprocessng script to map
                        IApplication application = Utilities.GetApplicationObject() as IApplication;
                        // If the new item cannot be added to the map, it is deleted and an
                        // exception is thrown from inside the callback.
                        if (!MultiLayerItemUtilities.AddItemToMap(itemName, analyses, application))
                        {
                            MultiLayerItemUtilities.DeleteItem(itemName, analyses, application);
                            throw new BAException("Failed to create Analysis");
                        }
                        if (createReports)
                        {
                            // The action is read as bit flags. If the property is missing or
                            // unreadable it stays 0, and no report action runs.
                            int action = 0;
                            try
                            {
                                action = (int)GetProperty("ReportCreationActions", resultProperties);
                            }
                            catch { }
                            // -------- Exporting report --------
                            if ((action & (int)ReportAction.Export) != 0)
                            {
                                ProgressorUtilities.SetMessage(trackCancel, "Exporting...");
                                ProgressorUtilities.DoStep(trackCancel);
                                int formatType = (int)GetProperty("ReportExportFormat", resultProperties);
                                string exportFileName = (string)GetProperty("ReportExportPath", resultProperties);
                                // The two expected export errors are shown to the user and not
                                // rethrown, so printing and opening still run afterwards.
                                try
                                {
                                    dalraRa.ReportingRuntime.ReportFrameworkUtilities.ExportReport(reportFilePath, exportFileName, formatType, new IntPtr(application.hWnd), false);
                                }
                                catch (BAUserInfoException ue)
                                {
                                    MsgUtilities.ShowMessage(m_application, ue.Message, MB.MB_ICONEXCLAMATION);
                                }
                                catch (ReportingRuntime.MacrosSecurityException me)
                                {
                                    Utilities.ShowErrorMessage(me.Message);
                                }
                            }
                            // -------- Printing report --------
                            if ((action & (int)ReportAction.Print) != 0)
                            {
                                ProgressorUtilities.SetMessage(trackCancel, RMW.GetStr("IDS_PRINTING", this));
                                ProgressorUtilities.DoStep(trackCancel);
                                string printerName = (string)GetProperty("PrinterName", resultProperties);
                                // Convert.ToInt16 accepts any convertible numeric value stored
                                // under "NumberOfCopies".
                                short copies = Convert.ToInt16(GetProperty("NumberOfCopies", resultProperties));
                                bool collateCopies = (bool)GetProperty("CollateCopies", resultProperties);
                                dalraRa.Reports.ReportUtilities.PrintReport(reportFilePath, printerName, copies, collateCopies);
                            }
                            if ((action & (int)ReportAction.Open) != 0)
                            {
                                ProgressorUtilities.SetMessage(trackCancel, RMW.GetStr("IDS_OPEN", this));
                                ProgressorUtilities.DoStep(trackCancel);
                                dalraRa.Reports.ReportUtilities.OpenReportFile(reportFilePath, m_application);
                            }
                        }
                    }
                    else
                    {
                        // A job that did not succeed removes the item and, if one was requested,
                        // the report.
                        DeleteOutput(resultProperties);
                    }
                };
                IBAComponentProcessor componentProcessor = ((IBAComponentManager)Utilities.GetBAExtension()).ComponentProcessor;
                componentProcessor.Execute(process);
            }
            catch (CancelException)
            {
                if (itemCreated)
                    DeleteOutput(resultProperties);
                throw;
            }
            catch (Exception e)
            {

                if (itemCreated)
                    DeleteOutput(resultProperties);
                throw new BAException("Failed to execute " + Name, e);
            }
            finally
            {
                // The cursor is restored and the progressor hidden on every exit path.
                mouseCursor.SetCursor(0);
                ProgressorUtilities.HideProgressor(trackCancel);
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the lookup fails.
        /// </summary>
        private object SafeGetProperty(string propertyName)
        {
            try
            {
                return GetProperty(propertyName);
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Deletes the analysis item named by "ItemName", then the report named by "ReportName"
        /// when "CreateReports" is true. Every exception is only traced, so calling this from a
        /// catch block does not replace the exception being handled.
        /// </summary>
        protected void DeleteOutput(ESRI.ArcGIS.esriSystem.IPropertySet resultProperties)
        {
            // Cleanup output
            try
            {
                IBAProject project = dalraRa.Common.Utilities.GetActiveProject(m_application);
                {
                    string aName = (string)GetProperty("ItemName", resultProperties);
                    IBAFolder folder = project.AnalysesFolder;
                    MultiLayerItemUtilities.DeleteItem(aName, folder, m_application);
                }
                bool outToReport = (bool)GetProperty("CreateReports", resultProperties);
                if (outToReport)
                {
                    // The name is trimmed the same way Execute trimmed it, so the same report is
                    // deleted.
                    string rName = ((string)GetProperty("ReportName", resultProperties)).TrimEnd();
                    IBAFolder folder = (IBAFolder)project.ReportsFolder;
                    dalraRa.ReportingRuntime.ReportFrameworkUtilities.DeleteReport(rName, m_application);
                }
            }
            catch (Exception e)
            {
                Logger.Trace(e.ToString());
            }
        }

        public override int LoadBitmap
        {
            get
            {
                // A missing resource stream falls back to a blank 50 by 50 bitmap. Each read hands
                // the caller a new HBITMAP from GetHbitmap.
                if (bmp == null)
                {
                    try
                    {
                        bmp = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.TradeArea.res.MarketPenetrationSmall.bmp"));
                    }
                    catch
                    {
                        bmp = new Bitmap(50, 50);
                    }
                }
                return bmp.GetHbitmap().ToInt32();
            }
        }

        public override int Bitmap
        {
            get
            {
                // If bmp is null then load it
                if (bmp == null)
                {
                    // The image is loaded through the base class LoadImage only on the first read.
                    // Later reads reuse the cached bitmap.
                    bmp = LoadImage("dalraRa.TradeArea.res.BusinessMarketPenetration16.png");
                }
                return bmp.GetHbitmap().ToInt32();
            }
        }

        public override int LargeBitmap
        {
            get
            {
                // If bmpLarge is null then load it
                if (largeBmp == null)
                {
                    largeBmp = LoadImage("dalraRa.TradeArea.res.BusinessMarketPenetration32.png");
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

        public override string DefaultItemName
        {
            get
            {
                // Looked up from localized resources on each read.
                return RMW.GetStr("IDS_MARKET_PENETR_ITEM_NAME", this);
            }
        }

        public override bool Enabled
        {
            get
            {
                // The component is always enabled; no precondition is checked.
                return true;
            }
        }

        #endregion
    }
}
