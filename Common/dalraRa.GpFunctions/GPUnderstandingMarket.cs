/*
 * Builds a survey report that compares a target segmentation profile with a base one. InitFunction
 * must run before ExecuteFunction: it copies the profiles, survey group, sort settings and
 * customer alias into fields and fails with an error when a profile or the group is empty.
 * ExecuteFunction weighs each question of the chosen group by the segment shares of both profiles,
 * builds one row per question, sorts the rows when asked, and passes them with the report
 * variables to the template output.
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
    /// The understanding the market report: for each question of one survey (MRI) group, the share
    /// (%) of the target profile and of the base profile who answer yes (each segment weighted by
    /// its share of the profile) and the index (target / base x 100), the questions sorted by
    /// index or target share when asked.
    /// </summary>
    public class GPUnderstandingMarket : GPTapestryReportBase
    {
        public const string GPNAME = "UnderstandingMarketReport";

        private string m_baseProfile = "";
        private string m_targetProfile = "";
        private string m_group = "";
        private bool m_sort;
        private bool m_descending;
        private string m_sortField = "";
        private string m_customerAlias = "";

        public GPUnderstandingMarket() : base(SSUtilities.GetTemplateSourceFromDataset(GPNAME))
        {
            m_name = GPNAME;
            m_displayName = "Understanding the Market";
            m_description = "Compares the survey answers of a target profile with those of a base profile.";
        }

        public override IArray ParameterInfo
        {
            get
            {
                // The base class's parameters are fetched before Clear and added back after this
                // function's own, so these seven come first in the list.
                IArray parameters = base.ParameterInfo;
                m_paramsSupport.Clear();
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(BASE_PROFILE_PARAMETER, "Base profile", ""));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(TARGET_PROFILE_PARAMETER, "Target profile", ""));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam("SSAdditionalGroup", "Survey group", ""));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam("SSSortSegments", "Sort", new GPStringTypeClass(), "FALSE", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam("SSSortWay", "Sort order (0 ascending, 1 descending)", new GPStringTypeClass(), "1", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam("SSSortField", "Sort field", new GPStringTypeClass(), "", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam("CustomerAlias", "Customer alias", new GPStringTypeClass(), "", false));
                m_paramsSupport.AddRangeParameters(parameters);
                return m_paramsSupport.Parameters;
            }
        }

        protected override bool InitFunction(IGPMessages messages)
        {
            if (!base.InitFunction(messages))
                return false;
            m_baseProfile = m_paramsSupport.GetGPValueAsText(BASE_PROFILE_PARAMETER) ?? "";
            m_targetProfile = m_paramsSupport.GetGPValueAsText(TARGET_PROFILE_PARAMETER) ?? "";
            m_group = m_paramsSupport.GetGPValueAsText("SSAdditionalGroup") ?? "";
            // Sorting is on only when the text is "TRUE" in any letter case; a null or any other
            // text leaves it off.
            m_sort = string.Equals(m_paramsSupport.GetGPValueAsText("SSSortSegments"), "TRUE", StringComparison.OrdinalIgnoreCase);
            // Any text but "0", including null or empty, sorts in descending order.
            m_descending = m_paramsSupport.GetGPValueAsText("SSSortWay") != "0";
            m_sortField = m_paramsSupport.GetGPValueAsText("SSSortField") ?? "";
            m_customerAlias = m_paramsSupport.GetGPValueAsText("CustomerAlias") ?? "";
            if (m_baseProfile.Length == 0 || m_targetProfile.Length == 0 || m_group.Length == 0)
            {
                messages.AddError(1, "A base and a target segmentation profile and a survey group are needed.");
                return false;
            }
            return true;
        }

        protected override void ExecuteFunction(IGPMessages messages)
        {
            base.ExecuteFunction(messages);
            // Each segment row is read below as its code at 0, its target profile share at 1 and
            // its base profile share at 2.
            List<object[]> segments = CompareProfiles(ReadProfile(m_targetProfile), ReadProfile(m_baseProfile));
            MRISurveyData survey = new MRISurveyData(true);
            List<object[]> rows = new List<object[]>();
            foreach (MRISurveyData.Question question in survey.Questions)
            {
                if (question.Group != m_group)
                    continue;
                double target = 0, baseShare = 0;
                foreach (object[] segment in segments)
                {
                    // Each profile's share is the sum over segments of segment share × the
                    // question's share in that segment / 100. For example, target shares 60 and 40
                    // with question shares 50 and 20 give 30 + 8 = 38; base shares 20 and 80 give
                    // 10 + 16 = 26.
                    target += (double)segment[1] * question.ShareIn((string)segment[0]) / 100;
                    baseShare += (double)segment[2] * question.ShareIn((string)segment[0]) / 100;
                }
                // The index uses the unrounded shares: 38 / 26 × 100 ≈ 146.15, stored as 146. It
                // is 0 when the base share is 0, which avoids a division by zero. The 0 takes the
                // type double, so every value in columns 1 to 3 can be unboxed as double when
                // sorting.
                rows.Add(new object[] { question.Text, Math.Round(target, 2), Math.Round(baseShare, 2), baseShare > 0 ? Math.Round(target / baseShare * 100, 0) : 0 });
            }
            if (m_sort)
            {
                // A sort field that contains "index" in any case sorts by the index column; any
                // other value, empty included, sorts by the target share.
                int column = m_sortField.IndexOf("index", StringComparison.OrdinalIgnoreCase) >= 0 ? 3 : 1;
                // Multiplying the comparison by -1 flips it for descending order; rows with equal
                // values may not keep their earlier order.
                rows.Sort((x, y) => ((double)x[column]).CompareTo((double)y[column]) * (m_descending ? -1 : 1));
            }

            ReportTemplateMetadata metadata = GetMetadata();
            // Trailing slashes are trimmed first so that a profile path ending in a separator
            // still yields its last folder name; without the trim GetFileName would return an
            // empty string.
            metadata.ReportVariables["Target profile"].Text = Path.GetFileName(m_targetProfile.TrimEnd('\\', '/'));
            metadata.ReportVariables["Base profile"].Text = Path.GetFileName(m_baseProfile.TrimEnd('\\', '/'));
            metadata.ReportVariables["Survey group"].Text = m_group;
            metadata.ReportVariables["Customer alias"].Text = m_customerAlias;
            // The four fields are in the same order as each row's array: question text, target
            // share, base share, index.
            ReportTemplateMetadata.ReportTableInfo table = new ReportTemplateMetadata.ReportTableInfo("SurveyQuestions");
            table.AddField("QUESTION", esriFieldType.esriFieldTypeString);
            table.AddField("TARGET_PCT", esriFieldType.esriFieldTypeDouble);
            table.AddField("BASE_PCT", esriFieldType.esriFieldTypeDouble);
            table.AddField("INDEX", esriFieldType.esriFieldTypeDouble);
            AddDataTable(metadata, table, rows);
            GenerateOutput(metadata);
        }
    }
}
