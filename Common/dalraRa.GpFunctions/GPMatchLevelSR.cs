/*
 * Counts the customers of a layer by the level their addresses were matched at and writes the
 * counts into the report's MatchLevels table. InitFunction reads the layer, the selection flag and
 * the description, and rejects a layer without LOC_NAME or GEOLEVEL. ExecuteFunction lets the base
 * make the output folder and then tallies each feature's level value. It sets the report
 * variables, declares the table and keeps the rows in m_rows. It calls GenerateOutput last,
 * because GenerateOutput calls FillDataTables, which reads m_rows.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.Common;
using dalraRa.ReportingRuntime;

namespace dalraRa.GpFunctions
{
    /// <summary>
    /// The match level summary report: the customers (all or the selected ones) counted by the
    /// level their addresses were matched at (their LOC_NAME field, else GEOLEVEL), with each
    /// level's share (%).
    /// </summary>
    public class GPMatchLevelSR : GPSegStudyReportsBase
    {
        public const string GPNAME = "MatchLevelSummaryReport";

        /// <summary>
        /// Cache of the template lookup; while it is empty, each read of
        /// GetTemplateSourceFromDataset looks the template up again.
        /// </summary>
        private static string s_templateSourceFromDataset = "";

        private IFeatureLayer m_customers;
        private bool m_useSelected;
        private string m_layerDescription = "";

        public GPMatchLevelSR() : base(GetTemplateSourceFromDataset)
        {
            m_name = GPNAME;
            m_displayName = "Match Level Summary";
            m_description = "Counts the customers by the level their addresses were matched at.";
        }

        /// <summary>The report template the current data set names for the report (looked up until found).</summary>
        public static string GetTemplateSourceFromDataset
        {
            get
            {
                if (String.IsNullOrEmpty(s_templateSourceFromDataset))
                    s_templateSourceFromDataset = SSUtilities.GetTemplateSourceFromDataset(GPNAME);
                return s_templateSourceFromDataset;
            }
        }

        public override IArray ParameterInfo
        {
            get
            {
                // The base's output folder, title and format parameters are read first and
                // appended after the three customer parameters, so the customer parameters come
                // first in the list.
                IArray parameters = base.ParameterInfo;
                m_paramsSupport.Clear();
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(GPCustDemoProfile.CUSTOMER_LAYER_PARAMETER, "Customer layer", new GPFeatureLayerTypeClass(), ""));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(GPCustDemoProfile.USE_SELECTED_PARAMETER, "Use selected customers only", new GPBooleanTypeClass(), "false", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam("CustomerLayerDescr", "Customer layer description", new GPStringTypeClass(), "", false));
                m_paramsSupport.AddRangeParameters(parameters);
                return m_paramsSupport.Parameters;
            }
        }

        protected override bool InitFunction(IGPMessages messages)
        {
            if (!base.InitFunction(messages))
                return false;
            m_customers = m_paramsSupport.GetFeatureLayer(GPCustDemoProfile.CUSTOMER_LAYER_PARAMETER);
            m_useSelected = m_paramsSupport.GetBoolValue(GPCustDemoProfile.USE_SELECTED_PARAMETER);
            m_layerDescription = m_paramsSupport.GetGPValueAsText("CustomerLayerDescr") ?? "";
            IFeatureClass fc = m_customers == null ? null : m_customers.FeatureClass;
            // A missing layer and a layer with neither level field both fail here, so
            // ExecuteFunction can read the feature class and a field index without checks.
            if (fc == null || (fc.FindField("LOC_NAME") < 0 && fc.FindField("GEOLEVEL") < 0))
            {
                messages.AddError(1, "The customer layer must have a LOC_NAME or GEOLEVEL field.");
                return false;
            }
            return true;
        }

        protected override void ExecuteFunction(IGPMessages messages)
        {
            // The base creates the output directory that GenerateOutput writes into.
            base.ExecuteFunction(messages);
            IFeatureClass fc = m_customers.FeatureClass;
            // LOC_NAME wins when the layer has both fields; GEOLEVEL is used only when LOC_NAME is
            // absent.
            int field = fc.FindField("LOC_NAME") >= 0 ? fc.FindField("LOC_NAME") : fc.FindField("GEOLEVEL");
            HashSet<int> selected = null;
            IFeatureSelection selection = m_customers as IFeatureSelection;
            // When only selected customers are wanted but the layer has no selection set, selected
            // stays null and every feature is counted. An empty selection set counts none, which
            // leaves no rows.
            if (m_useSelected && selection != null && selection.SelectionSet != null)
            {
                selected = new HashSet<int>();
                IEnumIDs ids = selection.SelectionSet.IDs;
                ids.Reset();
                for (int oid = ids.Next(); oid >= 0; oid = ids.Next())
                    selected.Add(oid);
            }
            // Keyed by the level text, so the table rows come out sorted by level rather than in
            // feature order.
            SortedDictionary<string, int> counts = new SortedDictionary<string, int>();
            int total = 0;
            IFeatureCursor cursor = fc.Search(null, false);
            try
            {
                for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
                {
                    if (selected != null && !selected.Contains(feature.OID))
                        continue;
                    object value = feature.get_Value(field);
                    // Features with no level value are counted together under an empty level.
                    string level = value == null || value is DBNull ? "" : Convert.ToString(value);
                    int count;
                    // For a level not yet seen, TryGetValue leaves count at 0, so the level starts
                    // at 1.
                    counts.TryGetValue(level, out count);
                    counts[level] = count + 1;
                    total++;
                }
            }
            finally
            {
                Marshal.ReleaseComObject(cursor);
            }

            ReportTemplateMetadata metadata = GetMetadata();
            // The given description is shown when there is one; otherwise the layer's own name is
            // shown.
            metadata.ReportVariables["Customer layer"].Text = m_layerDescription.Length > 0 ? m_layerDescription : ((ILayer)m_customers).Name;
            metadata.ReportVariables["Customers"].Text = total.ToString();
            List<object[]> rows = new List<object[]>();
            foreach (KeyValuePair<string, int> pair in counts)
                rows.Add(new object[] { pair.Key, pair.Value, Math.Round(pair.Value * 100.0 / total, 2) });
            ReportTemplateMetadata.ReportTableInfo table = new ReportTemplateMetadata.ReportTableInfo("MatchLevels");
            table.AddField("MATCH_LEVEL", esriFieldType.esriFieldTypeString);
            table.AddField("CUSTOMERS", esriFieldType.esriFieldTypeInteger);
            table.AddField("PERCENT", esriFieldType.esriFieldTypeDouble);
            metadata.DataTableInfos.Add(table);
            // Kept for FillDataTables, which GenerateOutput calls before the report is written.
            m_rows = rows;
            GenerateOutput(metadata);
        }

        private List<object[]> m_rows;

        protected override void FillDataTables(ReportTemplateMetadata metadata)
        {
            ReportTemplateMetadata.ReportTableInfo info = metadata.GetDataTableByProgName("MatchLevels");
            // When the template has no MatchLevels table, nothing is written and the report shows
            // no rows.
            if (info == null || info.ITable == null)
                return;
            foreach (object[] row in m_rows)
            {
                IRowBuffer buffer = info.ITable.CreateRowBuffer();
                for (int i = 0; i < row.Length; i++)
                    SSUtilities.SetValue(buffer, info.Fields[i].FieldIndex, row[i]);
                SSUtilities.InsertRow(info.ITable, buffer);
            }
        }
    }
}
