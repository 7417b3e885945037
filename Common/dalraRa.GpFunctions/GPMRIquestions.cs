/*
 * Builds the survey-question table of a report on top of the core and developmental segments that
 * the base class finds. InitFunction reads the group filter, the customer alias and the template
 * name after the base has initialized. AddReportContents then passes the classified segments
 * (name, group, weight) to SurveyRows, which turns each kept question into one row. Share averages
 * a question's yes-share over one group's segments, weighted by their weights, and Index compares
 * that share with the question's overall share. Template sources are cached in a static array
 * shared by all instances.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.Common;
using dalraRa.ReportingRuntime;

namespace dalraRa.GpFunctions
{
    /// <summary>
    /// The survey (MRI) reports on the core and developmental segments (target customers,
    /// marketing strategies): the core and developmental segments as GPCoreDevelopmentalSegments
    /// finds them, and for each question of the survey groups (AdditionalMRIGroup, ';'-joined; all
    /// groups when none) the share (%) of each group who answer yes, the segments weighted by their
    /// share of the target, with its index against all adults.
    /// </summary>
    public class GPMRIquestions : GPCoreDevelopmentalSegments
    {
        public const string GPNAME = "MRIQuestionsReport";

        private static string[] s_templates;

        private string m_groups = "";
        private string m_customerAlias = "";

        public GPMRIquestions() : base("", GPNAME, "Survey Questions of the Core and Developmental Segments")
        {
        }

        /// <summary>
        /// The report templates the current data set names for the target customers report [0] and
        /// the marketing strategies report [1].
        /// </summary>
        public static string[] GetTemplatesSourceFromDataset
        {
            get
            {
                // The cache is rebuilt when it is missing or its first entry is empty, so a data
                // set that named no template is asked again on the next read.
                if (s_templates == null || s_templates[0].Length == 0)
                    s_templates = new string[] { SSUtilities.GetTemplateSourceFromDataset("TargetCustomersReport"), SSUtilities.GetTemplateSourceFromDataset("MarketingStrategiesReport") };
                return s_templates;
            }
        }

        public override IArray ParameterInfo
        {
            get
            {
                // The base list is taken before Clear so it can be re-added after the three own
                // parameters, which therefore come first.
                IArray parameters = base.ParameterInfo;
                m_paramsSupport.Clear();
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam("AdditionalMRIGroup", "Survey groups", new GPStringTypeClass(), "", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam("CustomerAlias", "Customer alias", new GPStringTypeClass(), "", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam("ReportTemplate", "Report template", new GPStringTypeClass(), "", false));
                m_paramsSupport.AddRangeParameters(parameters);
                return m_paramsSupport.Parameters;
            }
        }

        protected override bool InitFunction(IGPMessages messages)
        {
            if (!base.InitFunction(messages))
                return false;
            // Null texts become empty strings; an empty group list later means every question is
            // kept.
            m_groups = m_paramsSupport.GetGPValueAsText("AdditionalMRIGroup") ?? "";
            m_customerAlias = m_paramsSupport.GetGPValueAsText("CustomerAlias") ?? "";
            m_templateName = m_paramsSupport.GetGPValueAsText("ReportTemplate") ?? "";
            return true;
        }

        protected override void AddReportContents(ReportTemplateMetadata metadata, List<object[]> segments)
        {
            metadata.ReportVariables["Customer alias"].Text = m_customerAlias;
            List<object[]> rows = SurveyRows(segments, m_groups);
            ReportTemplateMetadata.ReportTableInfo table = new ReportTemplateMetadata.ReportTableInfo("SurveyQuestions");
            // The field order matches the row arrays SurveyRows builds: group, question, then
            // share and index for core and then for developmental.
            table.AddField("SURVEY_GROUP", esriFieldType.esriFieldTypeString);
            table.AddField("QUESTION", esriFieldType.esriFieldTypeString);
            table.AddField("CORE_PCT", esriFieldType.esriFieldTypeDouble);
            table.AddField("CORE_INDEX", esriFieldType.esriFieldTypeDouble);
            table.AddField("DEV_PCT", esriFieldType.esriFieldTypeDouble);
            table.AddField("DEV_INDEX", esriFieldType.esriFieldTypeDouble);
            AddDataTable(metadata, table, rows);
        }

        private static List<object[]> SurveyRows(List<object[]> segments, string groups)
        {
            MRISurveyData survey = new MRISurveyData(true);
            // Empty entries are dropped, so "A;;B" gives [A, B] and ";" gives an empty list, which
            // keeps all groups; matching against question groups is exact and case-sensitive.
            List<string> chosen = new List<string>(groups.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            List<object[]> rows = new List<object[]>();
            foreach (MRISurveyData.Question question in survey.Questions)
            {
                if (chosen.Count > 0 && !chosen.Contains(question.Group))
                    continue;
                double core = Share(segments, question, CORE);
                double developmental = Share(segments, question, DEVELOPMENTAL);
                rows.Add(new object[] { question.Group, question.Text, core, Index(core, question.Overall), developmental, Index(developmental, question.Overall) });
            }
            return rows;
        }

        /// <summary>The share (%) answering yes in the group's segments, each weighted by its share of the target.</summary>
        private static double Share(List<object[]> segments, MRISurveyData.Question question, string group)
        {
            double weights = 0, yes = 0;
            // Each segment row holds its name at [0], its group at [1] and its weight at [2], and
            // rows of the other group are skipped. For example, core weights 0.3 and 0.1 with
            // yes-shares 40 and 20 give (12 + 2) / 0.4 = 35.
            foreach (object[] segment in segments)
            {
                if ((string)segment[1] != group)
                    continue;
                weights += (double)segment[2];
                yes += (double)segment[2] * question.ShareIn((string)segment[0]);
            }
            // With no segment of the group, or a zero total weight, the share is 0 instead of a
            // division by zero.
            return weights > 0 ? Math.Round(yes / weights, 2) : 0;
        }

        private static double Index(double share, double overall)
        {
            // A share of 35 against an overall share of 25 gives 140, rounded to a whole number;
            // an overall share of 0 or less yields 0.
            return overall > 0 ? Math.Round(share / overall * 100, 0) : 0;
        }
    }
}
