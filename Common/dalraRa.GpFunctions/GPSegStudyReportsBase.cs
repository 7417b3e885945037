using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.ReportingRuntime;
using dalraRa.Repository;

namespace dalraRa.GpFunctions
{
    /// <summary>
    /// Base of the segmentation report functions (the chapters of the study books). Each writes a
    /// report folder into OutputDirectoryParameterName: its data tables, its metadata.xml and the
    /// report in each of the ReportFormats, titled TitleParameterName. The function's report
    /// template (its texts and tables) is read from the repository's segmentation report templates
    /// when a template of that name is installed there; otherwise it is the template the function
    /// fills, as its metadata file names it.
    /// </summary>
    public abstract class GPSegStudyReportsBase : BaseGPFunction
    {
        public const string OUTPUT_DIRECTORY_PARAMETER = "OutputDirectoryParameterName";
        public const string TITLE_PARAMETER_NAME = "TitleParameterName";
        public const string REPORT_FORMATS_PARAMETER = "ReportFormats";

        protected string m_templateName;
        protected string m_outputDirectory = "";
        protected string m_reportTitle = "";
        protected List<object> m_outputItems = new List<object>();
        private string[] m_reportFormats = new string[0];

        protected GPSegStudyReportsBase(string templateName)
        {
            m_templateName = templateName ?? "";
        }

        /// <summary>The formats the report is written in.</summary>
        public string[] ReportFormats
        {
            get { return m_reportFormats; }
        }

        /// <summary>What the last run made: the report folder and the report files.</summary>
        public List<object> OutputItems
        {
            get { return m_outputItems; }
        }

        public override IArray ParameterInfo
        {
            get
            {
                m_paramsSupport.Clear();
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(OUTPUT_DIRECTORY_PARAMETER, "Output directory", new DEFolderTypeClass(), ""));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(TITLE_PARAMETER_NAME, "Report title", ""));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(REPORT_FORMATS_PARAMETER, "Report formats",
                    new GPMultiValueTypeClass { MemberDataType = new GPStringTypeClass() }, "", false));
                return m_paramsSupport.Parameters;
            }
        }

        /// <summary>Reads the output folder (required), the title and the formats (the default ones when none).</summary>
        protected override bool InitFunction(IGPMessages messages)
        {
            if (!base.InitFunction(messages))
                return false;
            m_outputItems.Clear();
            m_outputDirectory = m_paramsSupport.GetGPValueAsText(OUTPUT_DIRECTORY_PARAMETER) ?? "";
            m_reportTitle = m_paramsSupport.GetGPValueAsText(TITLE_PARAMETER_NAME) ?? "";
            if (m_outputDirectory.Trim().Length == 0)
            {
                messages.AddError(1, "The output directory of the report is not given.");
                return false;
            }
            List<string> formats = new List<string>();
            ArrayList values = m_paramsSupport.Name2Parameter(REPORT_FORMATS_PARAMETER) == null ? null : m_paramsSupport.GetMultiValue(REPORT_FORMATS_PARAMETER);
            if (values != null)
            {
                foreach (object value in values)
                {
                    if (value != null && value.ToString().Length > 0)
                        formats.Add(value.ToString());
                }
            }
            m_reportFormats = formats.Count > 0 ? formats.ToArray() : ReportFormatDescriptions.DefaultReportFormats;
            foreach (string format in m_reportFormats)
                ReportFormatDescriptions.GetFormatByName(format);
            return true;
        }

        /// <summary>Makes the output folder.</summary>
        protected override void ExecuteFunction(IGPMessages messages)
        {
            Directory.CreateDirectory(m_outputDirectory);
        }

        /// <summary>
        /// The function's report template: the installed one of its name (the repository's
        /// segmentation report templates), else the texts and tables the function fills.
        /// </summary>
        protected ReportTemplateMetadata GetMetadata()
        {
            ReportTemplateMetadata metadata = null;
            if (m_templateName.Length > 0 && m_templateName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
            {
                IBAFolder folder = BARepository.Default.SegRepTemplatesFolder;
                metadata = ReportTemplateMetadata.Deserialize(Path.Combine(folder.Path, m_templateName));
            }
            if (metadata == null)
                metadata = CreateFunctionTemplate();
            if (m_reportTitle.Length == 0)
                m_reportTitle = metadata.TemplateInfo.Title;
            return metadata;
        }

        /// <summary>
        /// Writes the report of the template (as the function filled its texts) into the output
        /// folder: Report.&lt;format&gt; in each format, with metadata.xml.
        /// </summary>
        protected void GenerateOutput(ReportTemplateMetadata metadata)
        {
            List<object> folders;
            IReportMetadata report = ReportFrameworkUtilities.CreateReportFolder(metadata, m_outputDirectory, "Report", m_reportTitle, out folders);
            m_outputItems.AddRange(folders);
            FillDataTables(metadata);
            List<object> reports;
            ReportFrameworkUtilities.CreateReport(report, metadata, out reports, m_reportFormats);
            m_outputItems.AddRange(reports);
            IBAReportsAdds reportAdds = dalraRa.Common.Utilities.GetBAExtension() as IBAReportsAdds;
            if (reportAdds != null)
                reportAdds.AddGeneratedReports(new string[] { report.FolderPath });
        }

        /// <summary>Fills the template's data tables (made empty in the report folder) before the report is written.</summary>
        protected virtual void FillDataTables(ReportTemplateMetadata metadata)
        {
        }

        /// <summary>The template of the function's metadata file: the texts and tables its report shows.</summary>
        private ReportTemplateMetadata CreateFunctionTemplate()
        {
            string title = m_templateName.Length > 0 ? m_templateName : (m_displayName ?? m_name);
            ReportTemplateMetadata metadata = new ReportTemplateMetadata(title, false);
            switch (m_metadataFile)
            {
                case "segmentation_reports_title.xml":
                    ReportTemplateMetadata.ReportTableInfo table = new ReportTemplateMetadata.ReportTableInfo("TitlePage");
                    table.AddField("CMPNAME", esriFieldType.esriFieldTypeString);
                    table.AddField("TITLE", esriFieldType.esriFieldTypeString);
                    metadata.DataTableInfos.Add(table);
                    break;
                case "segmentation_reports_company_profile.xml":
                    metadata.ReportVariables["ProfileText"].Text = "";
                    break;
                case "segmentation_reports_community.xml":
                    metadata.ReportVariables["NAME1"].Text = "";
                    metadata.ReportVariables["NAME2"].Text = "";
                    break;
                case "segmentation_reports_introduction.xml":
                    metadata.ReportVariables["FLD_NAME1"].Text = "";
                    metadata.ReportVariables["FLD_NAME1_Proper"].Text = "";
                    break;
            }
            return metadata;
        }
    }
}
