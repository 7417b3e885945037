/*
 * Serves as the abstract base for study items that produce market-area gap analysis, market
 * potential and market potential volume reports. The constructor stores the report type and
 * derives two base flags from it. It also reads a default geography layer ID from the current
 * dataset's segmentation study task; if that read fails or yields nothing, the ID stays empty.
 * Init chains a layer selection page, whose class and texts depend on the report type, to a
 * thematic mapping page and hands both to InitWithInsertingPages. Once the wizard has run,
 * CreateGPParameters copies the collected result properties into the base's geoprocessing
 * parameters by name, and AddThematicMap forwards to the report function.
 */
using System;


using dalraRa.GeographyQuery;

using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.Repository;
using dalraRa.Common.utils;
using dalraRa.BAREServer;
using dalraRa.BAREServer.SegmentationStudy;

using dalraRa.BA9Segmentation.Reports;

using dalraRa.GpFunctions; 


using System.Runtime.InteropServices;
using dalraRa.GeographyQuery.GeoQuery;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common.BJWizard;
using dalraRa.ReportingRuntime;
using dalraRa.BA9Segmentation.ProfilesStudy;
using ESRI.ArcGIS.Carto;





namespace dalraRa.BA9Segmentation
{
    [ComVisible(false)]
    public abstract class MakerMarketAreaAnalysisStudyItem : ProfileComparisonStudyItemBase
    {
        /// <summary>
        /// Set once in the constructor; Init branches on it to pick page classes, page texts and
        /// the customer-layer checks.
        /// </summary>
        GPMarketAnalysisReportBase.ReportType m_repType;

        /// <summary>
        /// Thematic field keys, paired with the display values below; derived constructors fill
        /// both before Init passes them together to the thematic page.
        /// </summary>
        protected string[] m_strsThematicKeys;
        protected string[] m_strsThematicValues;

        /// <summary>
        /// Defaults to GapAnalysis, so the base receives true, false for its two flags.
        /// </summary>
        protected MakerMarketAreaAnalysisStudyItem()
            : this(GPMarketAnalysisReportBase.ReportType.GapAnalysis)
        { 
        }

        /// <summary>
        /// Default geography layer for the layer selection page; it stays empty unless the dataset
        /// lookup in the constructor returns a value.
        /// </summary>
        string m_strDefGeoLayerID = "";

        /// <summary>
        /// The first base flag is true only for GapAnalysis and the second only for
        /// MarketPotentialVolume, so MarketPotential passes false for both.
        /// </summary>
        protected MakerMarketAreaAnalysisStudyItem(GPMarketAnalysisReportBase.ReportType repType)
            : base(repType == GPMarketAnalysisReportBase.ReportType.GapAnalysis, repType == GPMarketAnalysisReportBase.ReportType.MarketPotentialVolume)
        {   
            m_repType = repType;         

            string strID = null;
            // The empty catch swallows any exception from this lookup chain, for example a missing
            // task or property, so construction still succeeds with strID left null.
            try
            {
                // Walks the Segmentation task, then its Segmentation.SegmentationStudy subtask,
                // then the MarketAreaGapAnalisysReport array property and its DefaultWizardValues
                // entry; every report type reads this same property.
                BACommonInterfacesLib.IDSTask d9Segmentation = Common.DatasetUtilities.CurrentDataset.Tasks.FindTaskByID("Segmentation");
                BACommonInterfacesLib.IDSTask d9SegmentationStudy = d9Segmentation.SubTasks.FindTaskByID("Segmentation.SegmentationStudy");

                BACommonInterfacesLib.IDSArrayProperty marketAnalisysReports =
                    d9SegmentationStudy.ArrayProperties.GetPropertyByName("MarketAreaGapAnalisysReport");
                BACommonInterfacesLib.IDSComplexProperty defWizardValues =
                    marketAnalisysReports.GetPropertyByName("DefaultWizardValues");
                if (defWizardValues != null)
                {
                    // Only the GLLayersSelectionPage_GeoLayerID value is taken from the defaults.
                    strID = defWizardValues.SimpleProperties.GetValueByName("GLLayersSelectionPage_GeoLayerID");
                }
            }
            catch
            {
            }

            // A null result keeps the empty-string initial value.
            if (strID != null)
            {
                m_strDefGeoLayerID = strID;
            }
        }

        #region IBA9StudyItem Members

        /// <summary>
        /// Builds the layer page and the thematic page, inserts them through the base, then adds
        /// the base's first wizard page, and returns the insertion result.
        /// </summary>
        public override int Init(object app, ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
        {
            // The same caption goes to the thematic page and to the first wizard page added at the
            // end.
            string m_caption = RMW.GetStr("IDS_SEGMENTATION_WIZARD", this);

            GLLayersSelectionPage glLayers = null;
            // GapAnalysis gets the combined customer-and-geography page, a subclass of
            // GLLayersSelectionPage, which the as-cast further down relies on. Both potential
            // report types get the plain layer page.
            if (m_repType == GPMarketAnalysisReportBase.ReportType.GapAnalysis)
            {
                glLayers = new CustAndGLlayersSelectionPage();
            }
            else if (m_repType == GPMarketAnalysisReportBase.ReportType.MarketPotential ||
                m_repType == GPMarketAnalysisReportBase.ReportType.MarketPotentialVolume)
            {
                glLayers = new GLLayersSelectionPage();
            }
            // Passes an empty string instead of null.
            glLayers.SetDefaultCmbGLLayerID(
                m_strDefGeoLayerID == null? "" : m_strDefGeoLayerID);


            // The keys and values come from the derived constructor's arrays.
            ThematicMapOptionsPage thematic = new ThematicMapOptionsPage();
            thematic.SetThematicFields(m_strsThematicKeys, m_strsThematicValues);
             
            thematic.TopText = RMW.GetStr("IDS_THEMATIC_MAPPING_PARAMS_PAGE_TEXT", this);

            // PageName joins this item's Name and the page's own Name with a dot.
            thematic.PageName = this.Name + "." + thematic.Name;
            thematic.Caption = m_caption;


            // The geography layer page checks the chosen feature class with its own
            // segmentation-base check.
            glLayers.CheckGLFeatureClass += 
                new GLLayersSelectionPage.CheckGLFeatureClassHandler(glLayers.CheckGLFeatureClassUsingSegmentationBase);

            if (m_repType == GPMarketAnalysisReportBase.ReportType.GapAnalysis)
            {
                // The cast succeeds because the GapAnalysis branch above created a
                // CustAndGLlayersSelectionPage.
                CustAndGLlayersSelectionPage glAndCust = glLayers as CustAndGLlayersSelectionPage;
                glAndCust.CheckCustsFeatureClass +=
                    new CustAndGLlayersSelectionPage.CheckCustsFeatureClassHandler(
                    GPMarketAnalysisReportBase.CheckCustsLayerAndGetErrMessage);

                // The all-features checkbox is shown only for gap analysis.
                glAndCust.cbAllFeatures.Visible = true;
            }


            // Resource keys for the page text and the checkbox label are chosen per report type.
            // The two potential types share the checkbox text and differ only in the layer page
            // text.
            if (m_repType == GPMarketAnalysisReportBase.ReportType.GapAnalysis)
            {
                glLayers.TopText = RMW.GetStr("IDS_MARKET_AREA_LAYER_PAGE_TEXT", this);
                thematic.CreateThematicMapCheckboxText =
                    RMW.GetStr("IDS_MARKET_AREA_THEMATIC_PAGE_CHECK_NAME", this);
            }
            else if (m_repType == GPMarketAnalysisReportBase.ReportType.MarketPotential ||
                m_repType == GPMarketAnalysisReportBase.ReportType.MarketPotentialVolume)
            {
                if (m_repType == GPMarketAnalysisReportBase.ReportType.MarketPotential)
                {
                    glLayers.TopText = RMW.GetStr("IDS_MARKET_POTENTIAL_LAYER_PAGE_TEXT", this);
                }
                else
                {
                    glLayers.TopText = RMW.GetStr("IDS_MARKET_POTENTIAL_VOLUME_LAYER_PAGE_TEXT", this);
                }
                thematic.CreateThematicMapCheckboxText =
                    RMW.GetStr("IDS_MARKET_POTENTIAL_THEMATIC_PAGE_CHECK_NAME", this);
            }

            // Chains the thematic page after the layer page.
            glLayers.AddPage(thematic, "", "");
            
            // The base inserts the chain that starts at glLayers and ends at thematic; its return
            // value becomes Init's result.
            int res = InitWithInsertingPages(app, propertySet, glLayers, thematic);

            // This runs after the insertion, so the base's first wizard page is added under the
            // shared caption once the chain is in place.
            AddPage(m_firstWizardPage, null, m_caption);

            return res;
        }

        /// <summary>
        /// Each read loads the embedded bitmap resource into a new Bitmap and creates a new GDI
        /// bitmap handle, which is returned as an int.
        /// </summary>
        public override int LoadBitmap
        {
            get
            {
                string resName = "dalraRa.BA9Segmentation.res.MarketAreaAnalysisWiz.bmp";
                System.Drawing.Bitmap bmp =
                    new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream(resName));
                int hbmp = (bmp.GetHbitmap().ToInt32());

                return hbmp;
            }
        }

        /// <summary>
        /// INDEX is set by the derived constructors: 11 for market area, 9 for potential, 10 for
        /// potential volume.
        /// </summary>
        public override uint Index
        {
            get
            {
                return INDEX;
            }
        }

        #endregion

        /// <summary>
        /// Starts from the base's parameter array and overwrites values by parameter name.
        /// Parameters not named below keep the values the base gave them. Each case reads one
        /// result property and hard-casts it to the expected type.
        /// </summary>
        protected override ESRI.ArcGIS.esriSystem.IArray CreateGPParameters(ESRI.ArcGIS.esriSystem.IPropertySet resultProperties)
        {
            ESRI.ArcGIS.esriSystem.IArray arr = base.CreateGPParameters(resultProperties);

            for (int i = 0; i < arr.Count; i++)
            {
                ESRI.ArcGIS.Geoprocessing.IGPParameter param =
                    (ESRI.ArcGIS.Geoprocessing.IGPParameter)arr.get_Element(i);
                switch (param.Name)
                {
                    // The customer layer and its use-selected flag come from the SS-prefixed
                    // properties collected by the wizard pages.
                    case "CustomerLayer":
                        {
                            IFeatureLayer customersFeatureLayer =
                                (IFeatureLayer)resultProperties.GetProperty("SSCustLayer");
                            GPFunctionUtilities.SetFeatureLayer(customersFeatureLayer, param);
                        }
                        break;
                    case "UseSelectedFeatures":
                        {
                            bool useSelectedFeatures =
                                (bool)resultProperties.GetProperty("SSCustUseSelected");
                            GPFunctionUtilities.SetUseSelectedCustomers(useSelectedFeatures, param);
                        }
                        break;
                    case "InputGeographyLevel":
                        {
                            IFeatureLayer geoLevelFeatureLayer =
                                (IFeatureLayer)resultProperties.GetProperty("SSGeographyLevelLayer");
                            GPFunctionUtilities.SetFeatureLayer(geoLevelFeatureLayer, param);
                        }
                        break;


                    case "AllZIPs":
                        {
                            bool useAllZIPs =
                                (bool)resultProperties.GetProperty("SSAllZIPs");
                            GPFunctionUtilities.SetUseAllZIPs(useAllZIPs, param);
                        }
                        break;

                    case "CreateThematicMap":
                        {
                            bool bCreateThematicMap =
                                (bool)resultProperties.GetProperty("SSCreateThematicMap");
                            GPFunctionUtilities.SetCreateThematicMap(bCreateThematicMap, param);
                        }
                        break;

                    case "ThematicMapField":
                        {
                            string thematicMapField =
                                (string)resultProperties.GetProperty("SSThematicField");
                            GPFunctionUtilities.SetThematicMapField(thematicMapField, param);
                        }
                        break;
                    // The output is the main feature class behind MainLayer.lyr in the study's
                    // output folder. GetBaseParams supplies a folder name in tmp1, and only that
                    // value is used here. With a reports folder path P and tmp1 set to S, the
                    // layer file is P\S\MainLayer.lyr. When tmp1 is empty, the folder comes from
                    // the SegmentationStudyItemOutputFolder property.
                    case "OutputFeatureClass":
                        {
                            // The other out values are needed only to satisfy GetBaseParams'
                            // signature.
                            string tmp1 = null, tmp2 = null, tmp3 = null;
                            bool tmpb1 = false, tmpb2 = false;
                            base.GetBaseParams(resultProperties, ref tmp1, ref tmp2, ref tmpb1,
                                ref tmp3, ref tmpb2);

                            string strValRes = "";

                            BAInterfaces.IBAProject project = Common.Utilities.GetActiveProject(m_application);
                            BAInterfaces.IBASegmentationAnalysesFolder reports =
                                                project.SegmentationAnalysesFolder;

                            if (!String.IsNullOrEmpty(tmp1))
                            {
                                string outFolder = System.IO.Path.Combine(((BAInterfaces.IBAFolder)reports).Path, tmp1);

                                string paramFileName = System.IO.Path.Combine(outFolder, "MainLayer.lyr");

                                strValRes = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(paramFileName);
                            }
                            else
                            {
                                string outFolder = (string)resultProperties.GetProperty("SegmentationStudyItemOutputFolder");

                                string paramFileName = System.IO.Path.Combine(outFolder, "MainLayer.lyr");

                                strValRes = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(paramFileName);
                            }

                            param.Value.SetAsText(strValRes);
                        }
                        break;
                    case "SegmentationBase":
                        {
                            // The as-cast yields null for a non-string property. A null or empty
                            // value falls back to the first entry of
                            // SegmentationBasesFieldsProvider.Bases.
                            string val = (resultProperties.GetProperty("SSProfilesBase")) as string;

                            if (val == null || val.Length == 0)
                            {
                                val = SegmentationBasesFieldsProvider.Bases[0];
                            }
                            param.Value.SetAsText(val);
                        }
                        break;
                }
            }
            
            return arr;
        }

        /// <summary>
        /// Only functions derived from GPMarketAnalysisReportBase get a thematic map; any other
        /// function type is left untouched.
        /// </summary>
        protected override void AddThematicMap(ESRI.ArcGIS.Geoprocessing.IGPFunction function)
        {
            if (function is GPMarketAnalysisReportBase)
            {
                GPMarketAnalysisReportBase GPFunc = function as GPMarketAnalysisReportBase;

                GPFunc.AddThematicMap();
            }
        }
    }
}
