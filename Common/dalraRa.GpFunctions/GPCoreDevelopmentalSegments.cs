/*
 * Builds the core and developmental segments report. InitFunction reads the profile paths, the
 * thresholds, the target-group names and the segment method into fields, and rejects missing or
 * unusable values, so it has to run before ExecuteFunction. ExecuteFunction classifies the
 * segments and sums each kind's target and base shares into report variables. It then adds the
 * rows as a data table and lets a derived report add its own contents before the output is
 * generated. Derived reports reach this flow through the protected constructor and the two virtual
 * members.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.Common;
using dalraRa.ReportingRuntime;

namespace dalraRa.GpFunctions
{
    /// <summary>
    /// The core and developmental segments report: the segments of the target profile compared
    /// with the base profile. With threshold values, core segments reach both the penetration
    /// threshold (their share of the target, %) and the index threshold; developmental segments
    /// reach the index threshold only. With a target group, its core and developmental targets
    /// name the segments. Each segment's row holds its group, the target's and the base's share
    /// and the index; the report also gives each group's share of the target and of the base.
    /// </summary>
    public class GPCoreDevelopmentalSegments : GPTapestryReportBase
    {
        public const string GPNAME = "CoreDevelopmentalSegmentsReport";
        public const string USE_TARGET_GROUP = "Use Target Group";
        public const string CORE = "Core";
        public const string DEVELOPMENTAL = "Developmental";

        /// <summary>
        /// Shared by every instance: it stays empty until a lookup returns a name, and is then
        /// reused.
        /// </summary>
        private static string s_templateSourceFromDataset = "";

        protected string m_baseProfile = "";
        protected string m_targetProfile = "";
        private double m_penetrationThreshold;
        private double m_indexThreshold;
        private string m_targetGroup = "";
        private string m_coreTarget = "";
        private string m_developmentalTarget = "";
        private string m_segmentMethod = "";

        /// <summary>
        /// Reading the property here runs the template lookup when the function is constructed.
        /// </summary>
        public GPCoreDevelopmentalSegments() : this(GetTemplateSourceFromDataset, GPNAME, "Core and Developmental Segments")
        {
        }

        protected GPCoreDevelopmentalSegments(string templateName, string name, string displayName) : base(templateName)
        {
            m_name = name;
            m_displayName = displayName;
            m_description = "Finds the core and developmental segments of a target profile compared with a base profile.";
        }

        /// <summary>The report template the current data set names for the report (looked up until found).</summary>
        public static string GetTemplateSourceFromDataset
        {
            get
            {
                // An empty result leaves the cache empty, so the next read tries the lookup again.
                if (String.IsNullOrEmpty(s_templateSourceFromDataset))
                    s_templateSourceFromDataset = SSUtilities.GetTemplateSourceFromDataset(GPNAME);
                return s_templateSourceFromDataset;
            }
        }

        public override IArray ParameterInfo
        {
            get
            {
                // The base parameters are read before the Clear so they can be appended after this
                // report's own eight.
                IArray parameters = base.ParameterInfo;
                m_paramsSupport.Clear();
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(BASE_PROFILE_PARAMETER, "Base profile", ""));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(TARGET_PROFILE_PARAMETER, "Target profile", ""));
                // The defaults are given as text: 4 percent for penetration and 110 for the index.
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam("PenetrationThreshold", "Penetration threshold (%)", new GPDoubleTypeClass(), "4", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam("IndexThreshold", "Index threshold", new GPDoubleTypeClass(), "110", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam("TargetGroup", "Target group", new GPStringTypeClass(), "", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam("CoreTarget", "Core target", new GPStringTypeClass(), "", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam("DevelopmentalTarget", "Developmental target", new GPStringTypeClass(), "", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam("SegmentMethod", "Segment method", new GPStringTypeClass(), "", false));
                m_paramsSupport.AddRangeParameters(parameters);
                return m_paramsSupport.Parameters;
            }
        }

        protected override bool InitFunction(IGPMessages messages)
        {
            if (!base.InitFunction(messages))
                return false;
            // The "?? ''" guards keep every text field non-null, so the Length checks below and
            // the comparisons in ClassifySegments never meet null.
            m_baseProfile = m_paramsSupport.GetGPValueAsText(BASE_PROFILE_PARAMETER) ?? "";
            m_targetProfile = m_paramsSupport.GetGPValueAsText(TARGET_PROFILE_PARAMETER) ?? "";
            m_penetrationThreshold = m_paramsSupport.GetDoubleValue("PenetrationThreshold");
            m_indexThreshold = m_paramsSupport.GetDoubleValue("IndexThreshold");
            m_targetGroup = m_paramsSupport.GetGPValueAsText("TargetGroup") ?? "";
            m_coreTarget = m_paramsSupport.GetGPValueAsText("CoreTarget") ?? "";
            m_developmentalTarget = m_paramsSupport.GetGPValueAsText("DevelopmentalTarget") ?? "";
            m_segmentMethod = m_paramsSupport.GetGPValueAsText("SegmentMethod") ?? "";
            if (m_baseProfile.Length == 0 || m_targetProfile.Length == 0)
            {
                messages.AddError(1, "Both a base and a target segmentation profile are needed.");
                return false;
            }
            // The conditional operator binds looser than "||", so the whole threshold test is its
            // else branch. With "Use Target Group", only an empty group name fails. Otherwise
            // either threshold at or below zero fails: penetration 4 with index 0 is an error.
            if (UsesCoreAndDevelopmentalSegments && (m_segmentMethod == USE_TARGET_GROUP ? m_targetGroup.Length == 0 : m_penetrationThreshold <= 0 || m_indexThreshold <= 0))
            {
                messages.AddError(1, "The thresholds must be positive numbers, or a target group must be chosen.");
                return false;
            }
            return true;
        }

        protected override void ExecuteFunction(IGPMessages messages)
        {
            base.ExecuteFunction(messages);
            ReportTemplateMetadata metadata = GetMetadata();
            List<object[]> rows = ClassifySegments();
            // Slots: [0] core % of target, [1] core % of base, [2] developmental % of target, [3]
            // developmental % of base. For example, two core rows with target shares 5.0 and 3.5
            // give totals[0] = 8.5.
            double[] totals = new double[4];
            foreach (object[] row in rows)
            {
                // Any group other than Core falls into the developmental slots; ClassifySegments
                // yields only these two.
                int offset = (string)row[1] == CORE ? 0 : 2;
                totals[offset] += (double)row[2];
                totals[offset + 1] += (double)row[3];
            }
            // Without the TrimEnd, a path ending in a separator such as "...\Profiles\Shoppers\"
            // would give "" instead of "Shoppers".
            metadata.ReportVariables["Target profile"].Text = Path.GetFileName(m_targetProfile.TrimEnd('\\', '/'));
            metadata.ReportVariables["Base profile"].Text = Path.GetFileName(m_baseProfile.TrimEnd('\\', '/'));
            // The totals are rounded to two decimals and written with the invariant culture, so
            // the decimal separator is always a point.
            metadata.ReportVariables["Core segments: % of target"].Text = Math.Round(totals[0], 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
            metadata.ReportVariables["Core segments: % of base"].Text = Math.Round(totals[1], 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
            metadata.ReportVariables["Developmental segments: % of target"].Text = Math.Round(totals[2], 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
            metadata.ReportVariables["Developmental segments: % of base"].Text = Math.Round(totals[3], 2).ToString(System.Globalization.CultureInfo.InvariantCulture);

            // The field order matches each row's layout {segment, group, target %, base %, index}.
            ReportTemplateMetadata.ReportTableInfo table = new ReportTemplateMetadata.ReportTableInfo("CoreDevSegments");
            table.AddField("SEGMENT", esriFieldType.esriFieldTypeString);
            table.AddField("GROUP", esriFieldType.esriFieldTypeString);
            table.AddField("TARGET_PCT", esriFieldType.esriFieldTypeDouble);
            table.AddField("BASE_PCT", esriFieldType.esriFieldTypeDouble);
            table.AddField("INDEX", esriFieldType.esriFieldTypeDouble);
            AddDataTable(metadata, table, rows);
            // Called after the data table is added and before GenerateOutput, so whatever a
            // derived report adds reaches the output.
            AddReportContents(metadata, rows);
            GenerateOutput(metadata);
        }

        /// <summary>Whether the report needs the core and developmental segments (their thresholds or target group).</summary>
        protected virtual bool UsesCoreAndDevelopmentalSegments
        {
            // A derived report returning false skips the threshold and target-group check in
            // InitFunction.
            get { return true; }
        }

        /// <summary>What a report made from the core and developmental segments adds to the template.</summary>
        protected virtual void AddReportContents(ReportTemplateMetadata metadata, List<object[]> segments)
        {
        }

        /// <summary>
        /// The core and developmental segments, core first, each by index (highest first): rows
        /// {segment, group, target %, base %, index}.
        /// </summary>
        protected List<object[]> ClassifySegments()
        {
            // Each comparison row is read below as {id, target share, base share, index}.
            List<object[]> comparison = CompareProfiles(ReadProfile(m_targetProfile), ReadProfile(m_baseProfile));
            List<string> core = null, developmental = null;
            if (m_segmentMethod == USE_TARGET_GROUP)
            {
                // A target group is read from a folder of that name under the active project's
                // target groups folder.
                string folder = Path.Combine(dalraRa.Common.Utilities.GetActiveProject().TargetGroupsFolder.Path, m_targetGroup);
                TargetGroupMetadataClass group = TargetGroupMetadataClass.Deserialize(folder);
                if (group == null || group.TargetGroupData == null)
                    throw new BAUserInfoException("The target group " + m_targetGroup + " can't be read.");
                // A target name the group lacks gives an empty list, so no segment gets that kind.
                core = Codes(group.TargetGroupData, m_coreTarget);
                developmental = Codes(group.TargetGroupData, m_developmentalTarget);
            }
            List<object[]> rows = new List<object[]>();
            foreach (object[] segment in comparison)
            {
                string id = (string)segment[0];
                double share = (double)segment[1];
                double index = (double)segment[3];
                string kind = null;
                // With a target group the thresholds are ignored; an id listed under both targets
                // counts as core.
                if (core != null)
                    kind = core.Contains(id) ? CORE : developmental.Contains(id) ? DEVELOPMENTAL : null;
                else if (index >= m_indexThreshold)
                    kind = share >= m_penetrationThreshold ? CORE : DEVELOPMENTAL;
                if (kind != null)
                    rows.Add(new object[] { id, kind, share, segment[2], index });
            }
            // Rows of different groups put Core first. Within a group, comparing y to x sorts by
            // index, highest first.
            rows.Sort((x, y) => (string)x[1] != (string)y[1] ? ((string)x[1] == CORE ? -1 : 1) : ((double)y[4]).CompareTo((double)x[4]));
            return rows;
        }

        private static List<string> Codes(TargetGroupDataClass group, string targetName)
        {
            List<string> codes = new List<string>();
            // The first target whose name matches exactly (case-sensitive) is used.
            TargetGroupDataClass.TargetInfo target = group.Targets.Find(t => t.Name == targetName);
            if (target != null)
                target.Clusters.ForEach(c => codes.Add(c.ClusterCode));
            return codes;
        }
    }
}
