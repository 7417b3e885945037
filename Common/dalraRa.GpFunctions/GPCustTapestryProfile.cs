/*
 * Runs a report that compares two segmentation profiles. InitFunction reads the base and target
 * profile paths and the sort, volume and description options into fields, and refuses the run when
 * either profile path is empty. ExecuteFunction works only from those fields: it reads both
 * profiles, fills the report variables and adds the comparison table, then generates the output.
 * The protected constructor lets a derived tool reuse this flow under its own template, name and
 * display name.
 */
using System;
using System.IO;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.Common;
using dalraRa.ReportingRuntime;

namespace dalraRa.GpFunctions
{
    /// <summary>
    /// The customer segment profile report: the target profile (e.g. the customers')
    /// compared with the base profile segment by segment (see GPTapestryReportBase).
    /// </summary>
    public class GPCustTapestryProfile : GPTapestryReportBase
    {
        public const string GPNAME = "CustTapestryProfileReport";

        /// <summary>
        /// Static, so one lookup result serves every instance; the empty string marks it as not yet
        /// found.
        /// </summary>
        private static string s_templateSourceFromDataset = "";

        /// <summary>
        /// Filled by InitFunction; a missing text value becomes the empty string, so the Length
        /// checks there and in ExecuteFunction never meet null.
        /// </summary>
        private string m_baseProfile = "";
        private string m_targetProfile = "";
        private bool m_sort;
        private string m_sortField = "";
        private string m_sortWay = "";
        private string m_volumeType = "";
        private string m_baseDescr = "";
        private string m_targetDescr = "";

        public GPCustTapestryProfile() : this(GetTemplateSourceFromDataset, GPNAME, "Customer Segment Profile")
        {
        }

        protected GPCustTapestryProfile(string templateName, string name, string displayName) : base(templateName)
        {
            m_name = name;
            m_displayName = displayName;
            m_description = "Compares a target segmentation profile with a base profile.";
            // On by default, so ExecuteFunction falls back to a profile's last path segment when
            // its description is empty; a derived tool can turn it off.
            AutoFillProfilesDescr = true;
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

        /// <summary>Whether a profile without a description is described by its name.</summary>
        public bool AutoFillProfilesDescr { get; set; }

        public override IArray ParameterInfo
        {
            get
            {
                IArray parameters = base.ParameterInfo;
                m_paramsSupport.Clear();
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(BASE_PROFILE_PARAMETER, "Base profile", ""));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(TARGET_PROFILE_PARAMETER, "Target profile", ""));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(SORT_ENABLE_PARAMETER, "Sort segments", new GPStringTypeClass(), "FALSE", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(FIELDS_SORT_PARAMETER, "Sort field", new GPStringTypeClass(), "", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(SORT_WAY_PARAMETER, "Sort order", new GPStringTypeClass(), "", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(VOLUME_TYPE_PARAMETER, "Volume type", new GPStringTypeClass(), "", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(BASE_PROFILE_DESCR_PARAMETER, "Base profile description", new GPStringTypeClass(), "", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(TARGET_PROFILE_DESCR_PARAMETER, "Target profile description", new GPStringTypeClass(), "", false));
                // The base class's parameters are added after this class's eight, so these come
                // first in the list.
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
            // True only when the parameter reads TRUE in any letter case; any other text, the
            // default FALSE included, leaves sorting off.
            m_sort = string.Equals(m_paramsSupport.GetGPValueAsText(SORT_ENABLE_PARAMETER), "TRUE", StringComparison.OrdinalIgnoreCase);
            m_sortField = m_paramsSupport.GetGPValueAsText(FIELDS_SORT_PARAMETER) ?? "";
            m_sortWay = m_paramsSupport.GetGPValueAsText(SORT_WAY_PARAMETER) ?? "";
            m_volumeType = m_paramsSupport.GetGPValueAsText(VOLUME_TYPE_PARAMETER) ?? "";
            m_baseDescr = m_paramsSupport.GetGPValueAsText(BASE_PROFILE_DESCR_PARAMETER) ?? "";
            m_targetDescr = m_paramsSupport.GetGPValueAsText(TARGET_PROFILE_DESCR_PARAMETER) ?? "";
            // Only whether the paths are present is checked here; whether the profiles can be read
            // is found out in ExecuteFunction.
            if (m_baseProfile.Length == 0 || m_targetProfile.Length == 0)
            {
                messages.AddError(1, "Both a base and a target segmentation profile are needed.");
                return false;
            }
            return true;
        }

        protected override void ExecuteFunction(IGPMessages messages)
        {
            base.ExecuteFunction(messages);
            ProfileDataClass baseProfile = ReadProfile(m_baseProfile);
            ProfileDataClass targetProfile = ReadProfile(m_targetProfile);
            ReportTemplateMetadata metadata = GetMetadata();
            // Example: for a base profile path of D:\Data\AllStores\ the trailing separator is
            // trimmed first, so GetFileName yields AllStores; without the trim it would yield an
            // empty string.
            if (AutoFillProfilesDescr && m_baseDescr.Length == 0)
                m_baseDescr = Path.GetFileName(m_baseProfile.TrimEnd('\\', '/'));
            if (AutoFillProfilesDescr && m_targetDescr.Length == 0)
                m_targetDescr = Path.GetFileName(m_targetProfile.TrimEnd('\\', '/'));
            metadata.ReportVariables["Target profile"].Text = m_targetDescr;
            metadata.ReportVariables["Base profile"].Text = m_baseDescr;
            // Volumes are used only when a volume type is given and both profiles carry volumetric
            // data; otherwise volumes is passed as false and the Volume type variable is not set.
            bool volumes = m_volumeType.Length > 0 && baseProfile.HasVolumetricData && targetProfile.HasVolumetricData;
            if (volumes)
                metadata.ReportVariables["Volume type"].Text = m_volumeType;
            // The target profile goes before the base. The sort field is passed only when sorting
            // is on, and the empty string otherwise. The last argument is true only when the sort
            // order text starts with desc in any case, so an empty or other value passes false.
            AddComparisonTable(metadata, targetProfile, baseProfile, volumes, m_sort ? m_sortField : "",
                m_sortWay.StartsWith("desc", StringComparison.OrdinalIgnoreCase));
            GenerateOutput(metadata);
        }
    }
}
