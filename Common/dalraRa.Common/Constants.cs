using System;

namespace dalraRa.Common
{
    /// <summary>
    /// Names shared by the analysis components and their geoprocessing functions (distance decay,
    /// market penetration): parameter names, result property names, output naming.
    /// </summary>
    public static class Constants
    {
        /// <summary>Mouse cursors of the host (IMouseCursor.SetCursor).</summary>
        public enum Arc
        {
            DefaultCursor = 0,
            WaitCursor = 2
        }

        /// <summary>Tool name that a deferred task gives the main function.</summary>
        public const string c_CommonFunctionTool = "CommonFunctionTool";

        public const string c_FtrLayerStoresInputName = "InputFeatureLayer";
        public const string c_FieldNameStoreId = "IDField";
        public const string c_GPrmRadii = "RingsCollection";
        public const string c_GPrmMeasureUnits = "MeasureUnits";
        public const string c_GPrmRemoveOverlap = "RemoveOverlap";
        public const string c_GPrmDonut = "Donut";
        public const string c_FtrLayerCutomerInputName = "CustomerLayer";
        public const string c_GPrmUseSelectedCustomers = "UseSelectedCustomers";
        public const string c_FieldNameCustomerWeight = "CustomerWeightField";
        public const string c_FtrLayerGeographyInputName = "GeographyLayer";
        public const string c_GPrmTMCSummarization = "TMCSummarization";
        public const string c_GPrmReportTitle = "ReportTitle";
        /// <summary>The generated areas (rings or drive times) the penetration is counted in.</summary>
        public const string c_MarketPenetrGeneratedLayer = "AreasFeatureClass";

        /// <summary>Result property of the remove-overlap option.</summary>
        public const string c_gprmRemovingOverlap = "REMOVE_OVERLAP";

        /// <summary>The generated areas' feature class is named after the output with this suffix.</summary>
        public const string c_AreaLayerSuffics = "_areas";
        public const string c_ExtSHP = ".shp";

        /// <summary>File of a generated report in its report folder.</summary>
        public const string c_ReportFilename = "Report.html";
    }
}
