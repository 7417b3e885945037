using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.Common;
using dalraRa.ReportingRuntime;

namespace dalraRa.GpFunctions
{
    /// <summary>
    /// The customer profile report: the customers, located in the geography units of a geography
    /// level layer, profiled by the segments of those units (licensed segmentation data of the data
    /// set) and compared with a base and a target profile. The run needs the data set's licensed data.
    /// </summary>
    public class GPCustomerProfileReport : GPSegStudyReportsBase
    {
        public const string GPNAME = "CustomerProfileReport";

        private static string s_templateSourceFromDataset = "";

        public GPCustomerProfileReport() : base(GetTemplateSourceFromDataset)
        {
            m_name = GPNAME;
            m_displayName = "Customer Profile";
            m_description = "Profiles the customers by the segments of the areas they live in.";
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
                IArray parameters = base.ParameterInfo;
                m_paramsSupport.Clear();
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(GPTapestryReportBase.BASE_PROFILE_PARAMETER, "Base profile", ""));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(GPTapestryReportBase.TARGET_PROFILE_PARAMETER, "Target profile", ""));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(GPCustDemoProfile.CUSTOMER_LAYER_PARAMETER, "Customer layer", new GPFeatureLayerTypeClass(), ""));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(GPCustDemoProfile.USE_SELECTED_PARAMETER, "Use selected customers only", new GPBooleanTypeClass(), "false", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(GPCustDemoProfile.GEOGRAPHY_LEVEL_PARAMETER, "Geography level layer", new GPFeatureLayerTypeClass(), ""));
                m_paramsSupport.AddRangeParameters(parameters);
                return m_paramsSupport.Parameters;
            }
        }

        /// <summary>The segmentation data is licensed: the run is refused without the licence.</summary>
        protected override bool InitFunction(IGPMessages messages)
        {
            if (!base.InitFunction(messages))
                return false;
            SegmentationDataLicence.Check();
            return true;
        }
    }
}
