namespace dalraRa.GpFunctions.GPAnalysis
{
    /// <summary>
    /// Names of the values the segmentation report settings keep: GP_* are the result properties
    /// the study items hand to their report functions (shared by the chapters of a book), PP_* the
    /// chapter's own parameters.
    /// </summary>
    public static class Strings
    {
        public const string GP_SSCSP_CUSTOMERS_LAYER = "SSCustLayer";
        public const string GP_SSCSP_CUST_USE_SELECTED = "SSCustUseSelected";
        public const string GP_SSGEOGRAPHYLEVEL_LAYER = "SSGeographyLevelLayer";
        public const string GP_SSCSP_BASE_PROFILE = "SSBaseProfile";
        public const string GP_SSCSP_TARGET_PROFILE = "SSTargetProfile";

        public const string PP_CUSTOMERS_LAYER_FILE = "CustomersLayerFile";
        public const string PP_CUSTOMERS_LAYER_USE_SELECTED = "CustomersLayerUseSelected";
        public const string PP_GL_LAYER_FILE = "GLLayerFile";
        public const string PP_BASE_PROFILE = "BaseProfile";
        public const string PP_TARGET_PROFILE = "TargetProfile";

        /// <summary>Whether the chapter shows its advanced settings.</summary>
        public const string SET_ADVANCED_PARAMETERS = "SetAdvancedParameters";
    }
}
