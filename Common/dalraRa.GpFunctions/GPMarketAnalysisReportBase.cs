using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using dalraRa.Common;
using dalraRa.ReportingRuntime;

namespace dalraRa.GpFunctions
{
    /// <summary>
    /// Base of the market analysis reports of the segmentation (gap analysis, market potential,
    /// market potential with volumes): they compare customers or a target profile with the
    /// segmentation data of a geography level layer (a BDS layer of the data set; the segmentation
    /// data is licensed per data set). It also checks the layers the wizards offer for them.
    /// </summary>
    public abstract class GPMarketAnalysisReportBase : GPCoreDevelopmentalSegments
    {
        /// <summary>The kinds of market analysis report.</summary>
        public enum ReportType
        {
            GapAnalysis = 0,
            MarketPotential = 1,
            MarketPotentialVolume = 2
        }

        /// <summary>The output field of the expected customers of each geography unit.</summary>
        public const string EXPECTED_FIELD = "EXPECTED";

        /// <summary>The field that identifies a geography unit in a geography level layer.</summary>
        public const string GEOGRAPHY_ID_FIELD = "ID";

        /// <summary>The field of a geography level layer that holds the segment of each unit.</summary>
        public const string SEGMENT_FIELD = "SEGMENT";

        private readonly ReportType m_reportType;
        private IFeatureClass m_geography;
        private IFeatureLayer m_customers;
        private bool m_useSelected;
        private bool m_allZips;
        private bool m_createThematicMap;
        private string m_thematicField = "";
        private string m_outputPath = "";
        private string m_segmentationBase = "";
        private IFeatureClass m_output;

        protected GPMarketAnalysisReportBase(string templateName, string name, string displayName, ReportType reportType)
            : base(templateName, name, displayName)
        {
            m_reportType = reportType;
            m_description = "Finds the expected customers of each geography unit from the segment profiles.";
        }

        /// <summary>Whether the segmentation base is the one the profiles were made with rather than the one given.</summary>
        public bool SegmentationBaseAutoSelect { get; set; }

        protected override bool UsesCoreAndDevelopmentalSegments
        {
            get { return m_reportType == ReportType.GapAnalysis; }
        }

        public override ESRI.ArcGIS.esriSystem.IArray ParameterInfo
        {
            get
            {
                ESRI.ArcGIS.esriSystem.IArray parameters = base.ParameterInfo;
                m_paramsSupport.Clear();
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(GPCustDemoProfile.GEOGRAPHY_LEVEL_PARAMETER, "Geography level layer", new ESRI.ArcGIS.Geoprocessing.GPFeatureLayerTypeClass(), ""));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(GPCustDemoProfile.CUSTOMER_LAYER_PARAMETER, "Customer layer", new ESRI.ArcGIS.Geoprocessing.GPFeatureLayerTypeClass(), "", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(GPCustDemoProfile.USE_SELECTED_PARAMETER, "Use selected customers only", new ESRI.ArcGIS.Geoprocessing.GPBooleanTypeClass(), "false", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam("AllZIPs", "All geography units", new ESRI.ArcGIS.Geoprocessing.GPBooleanTypeClass(), "true", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam("CreateThematicMap", "Create a thematic map", new ESRI.ArcGIS.Geoprocessing.GPBooleanTypeClass(), "false", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam("ThematicMapField", "Thematic map field", new ESRI.ArcGIS.Geoprocessing.GPStringTypeClass(), "", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam("OutputFeatureClass", "Output feature class", ""));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam("SegmentationBase", "Segmentation base", new ESRI.ArcGIS.Geoprocessing.GPStringTypeClass(), "", false));
                m_paramsSupport.AddRangeParameters(parameters);
                return m_paramsSupport.Parameters;
            }
        }

        /// <summary>
        /// Writes each geography unit (all, or with a gap analysis only those with customers unless
        /// all are asked) with its expected customers: its count of the segmentation base times
        /// the target's weight per base weight in the unit's segment (EXPECTED), that ratio as a
        /// percentage (PEN) and the segment's index (INDEXFIELD); with volumes the expected volume
        /// (EXPVOL, the weights being volumes); a gap analysis scales the expected customers to the
        /// customers found and adds the customers in each unit, the gap and the core and
        /// developmental shares.
        /// </summary>
        protected override void ExecuteFunction(ESRI.ArcGIS.Geodatabase.IGPMessages messages)
        {
            Directory.CreateDirectory(m_outputDirectory);
            Dictionary<string, object[]> segments = new Dictionary<string, object[]>();
            foreach (object[] row in CompareProfiles(ReadProfile(m_targetProfile), ReadProfile(m_baseProfile)))
                segments[(string)row[0]] = row;
            Dictionary<string, string> groups = new Dictionary<string, string>();
            if (UsesCoreAndDevelopmentalSegments)
                ClassifySegments().ForEach(r => groups[(string)r[0]] = (string)r[1]);
            List<IPoint> customers = new List<IPoint>();
            if (m_reportType == ReportType.GapAnalysis)
            {
                HashSet<int> selected = null;
                IFeatureSelection selection = m_customers as IFeatureSelection;
                if (m_useSelected && selection != null && selection.SelectionSet != null)
                {
                    selected = new HashSet<int>();
                    IEnumIDs ids = selection.SelectionSet.IDs;
                    ids.Reset();
                    for (int oid = ids.Next(); oid >= 0; oid = ids.Next())
                        selected.Add(oid);
                }
                IFeatureCursor customerCursor = m_customers.FeatureClass.Search(null, false);
                try
                {
                    for (IFeature customer = customerCursor.NextFeature(); customer != null; customer = customerCursor.NextFeature())
                    {
                        if ((selected == null || selected.Contains(customer.OID)) && customer.Shape is IPoint)
                            customers.Add((IPoint)customer.ShapeCopy);
                    }
                }
                finally
                {
                    Marshal.ReleaseComObject(customerCursor);
                }
            }

            string[] outFields = m_reportType == ReportType.GapAnalysis
                ? new string[] { EXPECTED_FIELD, "PEN", "INDEXFIELD", "ActCustHHs", "Gap", "CustHHs", "CoreHHs", "DevHHs" }
                : m_reportType == ReportType.MarketPotentialVolume
                    ? new string[] { EXPECTED_FIELD, "PEN", "INDEXFIELD", "EXPVOL" }
                    : new string[] { EXPECTED_FIELD, "PEN", "INDEXFIELD" };
            int idIndex = m_geography.FindField(GEOGRAPHY_ID_FIELD), countIndex = m_geography.FindField(m_segmentationBase), segmentIndex = m_geography.FindField(SEGMENT_FIELD);
            List<KeyValuePair<IFeature, double[]>> units = new List<KeyValuePair<IFeature, double[]>>();
            double expectedTotal = 0, actualTotal = 0;
            IFeatureCursor cursor = m_geography.Search(null, false);
            try
            {
                for (IFeature unit = cursor.NextFeature(); unit != null; unit = cursor.NextFeature())
                {
                    double count = Convert.ToDouble(unit.get_Value(countIndex), System.Globalization.CultureInfo.InvariantCulture);
                    string segment = Convert.ToString(unit.get_Value(segmentIndex));
                    object[] row;
                    segments.TryGetValue(segment, out row);
                    double ratio = row == null || (double)row[5] <= 0 ? 0 : (double)row[4] / (double)row[5];
                    double actual = 0;
                    foreach (IPoint customer in customers)
                    {
                        if (!((IRelationalOperator)unit.Shape).Disjoint(customer))
                            actual++;
                    }
                    if (m_reportType == ReportType.GapAnalysis && !m_allZips && actual == 0)
                        continue;
                    string group;
                    groups.TryGetValue(segment, out group);
                    double[] values = new double[] { count * ratio, ratio * 100, row == null ? 0 : (double)row[3], actual, 0,
                        count > 0 ? actual / count * 100 : 0, group == CORE ? 100 : 0, group == DEVELOPMENTAL ? 100 : 0 };
                    if (m_reportType == ReportType.MarketPotentialVolume)
                        values[3] = count * ratio;
                    expectedTotal += values[0];
                    actualTotal += actual;
                    units.Add(new KeyValuePair<IFeature, double[]>(unit, values));
                }
            }
            finally
            {
                Marshal.ReleaseComObject(cursor);
            }

            IFieldsEdit fields = (IFieldsEdit)TradeAreaFunctionUtilities.OutputFields(m_geography.Fields, ((IGeoDataset)m_geography).SpatialReference);
            foreach (string name in outFields)
            {
                IFieldEdit field = new FieldClass();
                field.Name_2 = name;
                field.Type_2 = esriFieldType.esriFieldTypeDouble;
                fields.AddField(field);
            }
            m_output = TradeAreaFunctionUtilities.CreateOutputFeatureClass(m_outputPath, (IFields)fields);
            List<object[]> rows = new List<object[]>();
            IFeatureCursor insert = m_output.Insert(true);
            try
            {
                foreach (KeyValuePair<IFeature, double[]> unit in units)
                {
                    double[] values = unit.Value;
                    if (m_reportType == ReportType.GapAnalysis)
                    {
                        values[0] = expectedTotal > 0 ? values[0] * actualTotal / expectedTotal : 0;
                        values[4] = values[0] - values[3];
                    }
                    IFeatureBuffer buffer = TradeAreaFunctionUtilities.CreateFeature(m_output, unit.Key.ShapeCopy, unit.Key);
                    object[] row = new object[outFields.Length + 1];
                    row[0] = Convert.ToString(unit.Key.get_Value(idIndex));
                    for (int i = 0; i < outFields.Length; i++)
                    {
                        row[i + 1] = Math.Round(values[i], 2);
                        buffer.set_Value(m_output.FindField(outFields[i]), values[i]);
                    }
                    insert.InsertFeature(buffer);
                    rows.Add(row);
                }
                insert.Flush();
            }
            finally
            {
                Marshal.ReleaseComObject(insert);
            }

            ReportTemplateMetadata metadata = GetMetadata();
            metadata.ReportVariables["Target profile"].Text = Path.GetFileName(m_targetProfile.TrimEnd('\\', '/'));
            metadata.ReportVariables["Base profile"].Text = Path.GetFileName(m_baseProfile.TrimEnd('\\', '/'));
            metadata.ReportVariables["Segmentation base"].Text = m_segmentationBase;
            ReportTemplateMetadata.ReportTableInfo table = new ReportTemplateMetadata.ReportTableInfo("MarketAreas");
            table.AddField(GEOGRAPHY_ID_FIELD, esriFieldType.esriFieldTypeString);
            foreach (string name in outFields)
                table.AddField(name, esriFieldType.esriFieldTypeDouble);
            AddDataTable(metadata, table, rows);
            GenerateOutput(metadata);
        }

        /// <summary>
        /// Adds the output layer to the map drawn in classes of the thematic map field, when a
        /// thematic map was asked for.
        /// </summary>
        public void AddThematicMap()
        {
            if (!m_createThematicMap || m_output == null)
                return;
            IFeatureLayer layer = new FeatureLayerClass();
            layer.FeatureClass = m_output;
            ((ILayer)layer).Name = Path.GetFileName(m_outputDirectory.TrimEnd('\\', '/')) + " (" + m_thematicField + ")";
            GPThematicMapping mapping = new GPThematicMapping();
            ESRI.ArcGIS.esriSystem.IArray parameters = mapping.ParameterInfo;
            mapping.ParamsSupport.SetFeatureLayer(GPThematicMapping.INPUT_FEATURE_LAYER, layer);
            mapping.ParamsSupport.SetValueAsText(GPThematicMapping.CLASS_FIELD, m_thematicField);
            ESRI.ArcGIS.Geodatabase.IGPMessages messages = new ESRI.ArcGIS.Geodatabase.GPMessagesClass();
            mapping.Execute(parameters, null, null, messages);
            GPFunctionUtilities.CheckMessages(messages);
            dalraRa.Common.Utilities.AddLayerToDocument(layer);
        }

        /// <summary>The report template the current data set names for the report function.</summary>
        public static string GetTemplateSourceFromDataset(string gpFunctionName)
        {
            return SSUtilities.GetTemplateSourceFromDataset(gpFunctionName);
        }

        /// <summary>
        /// Why the geography level layer can't be used with the segmentation base: a message
        /// naming the fields it lacks (its geography ID and the base's count); empty when it can.
        /// </summary>
        public static string CheckGLAndGetErrMessage(IFeatureClass fc, string segmentationBase)
        {
            if (fc == null)
                return "No geography level layer is chosen.";
            List<string> missing = new List<string>();
            if (fc.FindField(GEOGRAPHY_ID_FIELD) < 0)
                missing.Add(GEOGRAPHY_ID_FIELD);
            if (!string.IsNullOrEmpty(segmentationBase) && fc.FindField(segmentationBase) < 0)
                missing.Add(segmentationBase);
            if (missing.Count == 0)
                return "";
            return "The geography level layer lacks the fields: " + string.Join(", ", missing.ToArray()) + ".";
        }

        /// <summary>Why the customer layer can't be used: customers must be points; empty when it can.</summary>
        public static string CheckCustsLayerAndGetErrMessage(IFeatureClass fc)
        {
            if (fc == null)
                return "No customer layer is chosen.";
            if (fc.ShapeType != esriGeometryType.esriGeometryPoint && fc.ShapeType != esriGeometryType.esriGeometryMultipoint)
                return "The customer layer must be a point layer.";
            return "";
        }

        /// <summary>The check in front of the run: the data set's segmentation data must be licensed.</summary>
        protected virtual void CheckLicence()
        {
            SegmentationDataLicence.Check();
        }

        /// <summary>
        /// Refuses the run unless the current data set's segmentation data is licensed: the
        /// segmentation and demographic data the report reads belong to it.
        /// </summary>
        protected override bool InitFunction(ESRI.ArcGIS.Geodatabase.IGPMessages messages)
        {
            if (!base.InitFunction(messages))
                return false;
            CheckLicence();
            m_geography = m_paramsSupport.GetFeatureClass(GPCustDemoProfile.GEOGRAPHY_LEVEL_PARAMETER);
            m_customers = m_paramsSupport.GetFeatureLayer(GPCustDemoProfile.CUSTOMER_LAYER_PARAMETER);
            m_useSelected = m_paramsSupport.GetBoolValue(GPCustDemoProfile.USE_SELECTED_PARAMETER);
            m_allZips = m_paramsSupport.GetBoolValue("AllZIPs");
            m_createThematicMap = m_paramsSupport.GetBoolValue("CreateThematicMap");
            m_thematicField = m_paramsSupport.GetGPValueAsText("ThematicMapField") ?? "";
            m_outputPath = m_paramsSupport.GetGPValueAsText("OutputFeatureClass") ?? "";
            m_segmentationBase = m_paramsSupport.GetGPValueAsText("SegmentationBase") ?? "";
            if (SegmentationBaseAutoSelect && m_segmentationBase.Length == 0)
                m_segmentationBase = SegmentationBasesFieldsProvider.Bases[0];
            string error = m_reportType == ReportType.GapAnalysis ? CheckCustsLayerAndGetErrMessage(m_customers == null ? null : m_customers.FeatureClass) : "";
            if (error.Length == 0)
                error = CheckGLAndGetErrMessage(m_geography, m_segmentationBase.Length > 0 ? m_segmentationBase : "?");
            if (error.Length == 0 && m_geography.FindField(SEGMENT_FIELD) < 0)
                error = "The geography level layer lacks the fields: " + SEGMENT_FIELD + ".";
            if (error.Length > 0)
            {
                messages.AddError(1, error);
                return false;
            }
            return true;
        }
    }
}
