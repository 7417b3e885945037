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
    /// The customer demographic profile report: the demographics (licensed data of the data set)
    /// of the geography units of a geography level layer that hold the customers. The geography
    /// level layer must carry the geography ID; the run needs the data set's licensed data.
    /// </summary>
    public class GPCustDemoProfile : GPSegStudyReportsBase
    {
        public const string GPNAME = "CustomerDemographicProfileReport";
        public const string CUSTOMER_LAYER_PARAMETER = "CustomerLayer";
        public const string USE_SELECTED_PARAMETER = "UseSelectedFeatures";
        public const string GEOGRAPHY_LEVEL_PARAMETER = "InputGeographyLevel";

        private static string s_templateSourceFromDataset = "";

        public GPCustDemoProfile() : base(GetTemplateSourceFromDataset)
        {
            m_name = GPNAME;
            m_displayName = "Customer Demographic Profile";
            m_description = "Profiles the demographics of the areas the customers live in.";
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

        /// <summary>The fields the geography level feature class lacks (none: it can be used).</summary>
        public static string[] CheckGLFeatureClass(IFeatureClass fc)
        {
            List<string> missing = new List<string>();
            if (fc == null || fc.FindField(GPMarketAnalysisReportBase.GEOGRAPHY_ID_FIELD) < 0)
                missing.Add(GPMarketAnalysisReportBase.GEOGRAPHY_ID_FIELD);
            return missing.ToArray();
        }

        public static string CreateAbsenteeFieldsErrMessage(string[] fields)
        {
            return "The geography level layer lacks the fields: " + string.Join(", ", fields) + ".";
        }

        /// <summary>Why the geography level layer can't be used; empty when it can.</summary>
        public static string CheckGLAndGetErrMessage(IFeatureClass fc)
        {
            string[] missing = CheckGLFeatureClass(fc);
            return missing.Length == 0 ? "" : CreateAbsenteeFieldsErrMessage(missing);
        }

        public override IArray ParameterInfo
        {
            get
            {
                IArray parameters = base.ParameterInfo;
                m_paramsSupport.Clear();
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(CUSTOMER_LAYER_PARAMETER, "Customer layer", new GPFeatureLayerTypeClass(), ""));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(USE_SELECTED_PARAMETER, "Use selected customers only", new GPBooleanTypeClass(), "false", false));
                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(GEOGRAPHY_LEVEL_PARAMETER, "Geography level layer", new GPFeatureLayerTypeClass(), ""));
                m_paramsSupport.AddRangeParameters(parameters);
                return m_paramsSupport.Parameters;
            }
        }

        /// <summary>The demographics are licensed data: the run is refused without the licence.</summary>
        protected override bool InitFunction(IGPMessages messages)
        {
            if (!base.InitFunction(messages))
                return false;
            SegmentationDataLicence.Check();
            return true;
        }
    }
}
