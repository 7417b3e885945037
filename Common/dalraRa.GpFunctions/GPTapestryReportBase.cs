using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;

namespace dalraRa.GpFunctions
{
    /// <summary>
    /// Base of the segment profile reports: they compare a target profile with a base
    /// profile segment by segment. Each segment's row holds the target's and the base's share
    /// (percent), the index (target share / base share x 100) and, with volumetric profiles, the
    /// target's and the base's counts; the rows may be sorted by one of those fields.
    /// </summary>
    public abstract class GPTapestryReportBase : GPSegStudyReportsBase
    {
        public const string BASE_PROFILE_PARAMETER = "BaseProfile";
        public const string TARGET_PROFILE_PARAMETER = "TargetProfile";
        public const string SORT_ENABLE_PARAMETER = "SortEnable";
        public const string FIELDS_SORT_PARAMETER = "FieldsSort";
        public const string SORT_WAY_PARAMETER = "SortWay";
        public const string VOLUME_TYPE_PARAMETER = "VolumeType";
        public const string BASE_PROFILE_DESCR_PARAMETER = "SelectedBaseProfileResult";
        public const string TARGET_PROFILE_DESCR_PARAMETER = "SelectedTargetProfileResult";

        /// <summary>The fields the segments can be sorted by.</summary>
        public static readonly string[] c_arrayOfSortFields = new string[] { "Segment", "Target %", "Base %", "Index" };

        /// <summary>The fields volumetric profiles can also be sorted by.</summary>
        public static readonly string[] c_arrayOfSortFieldsVolume = new string[] { "Target Count", "Base Count" };

        protected GPTapestryReportBase(string templateName) : base(templateName)
        {
        }

        /// <summary>
        /// The kinds of volume (e.g. "Households") the current data set's segmentation system
        /// counts; none without segmentation data.
        /// </summary>
        public static string[] ReadDefaultVolumeTypes()
        {
            string types = DatasetUtilities.ReadSegmentationUIValue("VolumeTypes");
            List<string> result = new List<string>();
            foreach (string type in types.Split(';'))
            {
                if (type.Trim().Length > 0)
                    result.Add(type.Trim());
            }
            return result.ToArray();
        }

        /// <summary>
        /// Reads the profile of a profile folder (or file); a profile that can't be read is a user
        /// error naming it.
        /// </summary>
        protected static ProfileDataClass ReadProfile(string path)
        {
            string file = Directory.Exists(path) ? Path.Combine(path, SegProfileMetadataClass.ProfileFileName) : path;
            if (!File.Exists(file))
                throw new BAUserInfoException("The segmentation profile " + path + " can't be read.");
            return ProfileDataClass.DeserializeFromFile(file);
        }

        /// <summary>
        /// One row per segment of either profile: the segment, the target's and the base's share
        /// (%), the index and the target's and the base's weights.
        /// </summary>
        protected static List<object[]> CompareProfiles(ProfileDataClass target, ProfileDataClass baseProfile)
        {
            Dictionary<string, double> targetWeights = Weights(target);
            Dictionary<string, double> baseWeights = Weights(baseProfile);
            double targetTotal = Total(targetWeights);
            double baseTotal = Total(baseWeights);
            List<string> segments = new List<string>(targetWeights.Keys);
            foreach (string id in baseWeights.Keys)
            {
                if (!targetWeights.ContainsKey(id))
                    segments.Add(id);
            }

            List<object[]> rows = new List<object[]>();
            foreach (string id in segments)
            {
                double t = targetWeights.ContainsKey(id) ? targetWeights[id] : 0;
                double b = baseWeights.ContainsKey(id) ? baseWeights[id] : 0;
                double tShare = targetTotal > 0 ? t / targetTotal * 100 : 0;
                double bShare = baseTotal > 0 ? b / baseTotal * 100 : 0;
                double index = bShare > 0 ? tShare / bShare * 100 : 0;
                rows.Add(new object[] { id, Math.Round(tShare, 2), Math.Round(bShare, 2), Math.Round(index, 0), t, b });
            }
            return rows;
        }

        /// <summary>
        /// Adds the comparison table "Profile" to the template and writes one row per segment of
        /// either profile, sorted as asked.
        /// </summary>
        protected void AddComparisonTable(ReportTemplateMetadata metadata, ProfileDataClass target, ProfileDataClass baseProfile,
            bool volumes, string sortField, bool descending)
        {
            List<object[]> rows = CompareProfiles(target, baseProfile);
            int column = Array.IndexOf(c_arrayOfSortFields, sortField);
            if (column < 0 && volumes)
            {
                column = Array.IndexOf(c_arrayOfSortFieldsVolume, sortField);
                if (column >= 0)
                    column += c_arrayOfSortFields.Length;
            }
            if (column >= 0)
            {
                int c = column;
                rows.Sort((x, y) => Comparer<object>.Default.Compare(x[c], y[c]) * (descending ? -1 : 1));
            }

            ReportTemplateMetadata.ReportTableInfo table = new ReportTemplateMetadata.ReportTableInfo("Profile");
            table.AddField("SEGMENT", esriFieldType.esriFieldTypeString);
            table.AddField("TARGET_PCT", esriFieldType.esriFieldTypeDouble);
            table.AddField("BASE_PCT", esriFieldType.esriFieldTypeDouble);
            table.AddField("INDEX", esriFieldType.esriFieldTypeDouble);
            if (volumes)
            {
                table.AddField("TARGET_CNT", esriFieldType.esriFieldTypeDouble);
                table.AddField("BASE_CNT", esriFieldType.esriFieldTypeDouble);
            }
            AddDataTable(metadata, table, rows);
        }

        /// <summary>Adds the data table to the template; its rows are written once the report folder made it.</summary>
        protected void AddDataTable(ReportTemplateMetadata metadata, ReportTemplateMetadata.ReportTableInfo table, List<object[]> rows)
        {
            metadata.DataTableInfos.Add(table);
            m_pendingRows[table] = rows;
        }

        private readonly Dictionary<ReportTemplateMetadata.ReportTableInfo, List<object[]>> m_pendingRows =
            new Dictionary<ReportTemplateMetadata.ReportTableInfo, List<object[]>>();

        /// <summary>Fills the comparison tables once the report folder made them.</summary>
        protected override void FillDataTables(ReportTemplateMetadata metadata)
        {
            foreach (KeyValuePair<ReportTemplateMetadata.ReportTableInfo, List<object[]>> pair in m_pendingRows)
            {
                ITable table = pair.Key.ITable;
                if (table == null)
                    continue;
                foreach (object[] row in pair.Value)
                {
                    IRowBuffer buffer = table.CreateRowBuffer();
                    for (int i = 0; i < pair.Key.Fields.Count && i < row.Length; i++)
                        dalraRa.ReportingRuntime.SSUtilities.SetValue(buffer, pair.Key.Fields[i].FieldIndex, row[i]);
                    dalraRa.ReportingRuntime.SSUtilities.InsertRow(table, buffer);
                }
            }
            m_pendingRows.Clear();
        }

        private static Dictionary<string, double> Weights(ProfileDataClass profile)
        {
            Dictionary<string, double> weights = new Dictionary<string, double>();
            foreach (ProfileDataClass.ClusterDataClass cluster in profile.Clusters)
            {
                double w;
                weights.TryGetValue(cluster.ID ?? "", out w);
                weights[cluster.ID ?? ""] = w + cluster.Weight;
            }
            return weights;
        }

        private static double Total(Dictionary<string, double> weights)
        {
            double total = 0;
            foreach (double w in weights.Values)
                total += w;
            return total;
        }
    }
}
