using System;
using System.Collections.Generic;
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
    public abstract class GPMarketAnalysisReportBase : GPSegStudyReportsBase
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

        protected GPMarketAnalysisReportBase(string templateName) : base(templateName)
        {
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

        /// <summary>
        /// Refuses the run unless the current data set's segmentation data is licensed: the
        /// segmentation and demographic data the report reads belong to it.
        /// </summary>
        protected override bool InitFunction(ESRI.ArcGIS.Geodatabase.IGPMessages messages)
        {
            if (!base.InitFunction(messages))
                return false;
            SegmentationDataLicence.Check();
            return true;
        }
    }
}
