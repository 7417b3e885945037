namespace dalraRa.BDSWizard.res {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class localization {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal localization() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("dalraRa.BDSWizard.res.localization", typeof(localization).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string ID_INCORRECT_FIELD_NAME_CAPTION {
            get {
                return ResourceManager.GetString("ID_INCORRECT_FIELD_NAME_CAPTION", resourceCulture);
            }
        }
        
        internal static string ID_MISSING_FIELD_MESSAGE {
            get {
                return ResourceManager.GetString("ID_MISSING_FIELD_MESSAGE", resourceCulture);
            }
        }
        
        internal static string ID_MISSING_FIELD_REPORT_CAPTION {
            get {
                return ResourceManager.GetString("ID_MISSING_FIELD_REPORT_CAPTION", resourceCulture);
            }
        }
        
        internal static string ID_NECESSARY_FIELD_REPORT {
            get {
                return ResourceManager.GetString("ID_NECESSARY_FIELD_REPORT", resourceCulture);
            }
        }
        
        internal static string ID_NECESSARY_FIELD_REPORT_CAPTION {
            get {
                return ResourceManager.GetString("ID_NECESSARY_FIELD_REPORT_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_ACS_MOE {
            get {
                return ResourceManager.GetString("IDS_ACS_MOE", resourceCulture);
            }
        }

        internal static string IDS_ADD_ADDITIONAL_TABLE_HINT {
            get {
                return ResourceManager.GetString("IDS_ADD_ADDITIONAL_TABLE_HINT", resourceCulture);
            }
        }
        
        internal static string IDS_ADD_EXCEL_TABLE_WIZARD {
            get {
                return ResourceManager.GetString("IDS_ADD_EXCEL_TABLE_WIZARD", resourceCulture);
            }
        }
        
        internal static string IDS_ALIAS {
            get {
                return ResourceManager.GetString("IDS_ALIAS", resourceCulture);
            }
        }

        internal static string IDS_ALS_WIZARD {
            get {
                return ResourceManager.GetString("IDS_ALS_WIZARD", resourceCulture);
            }
        }
        
        internal static string IDS_APPORTIONMENT_METHOD {
            get {
                return ResourceManager.GetString("IDS_APPORTIONMENT_METHOD", resourceCulture);
            }
        }
        
        internal static string IDS_AVERAGE {
            get {
                return ResourceManager.GetString("IDS_AVERAGE", resourceCulture);
            }
        }
        
        internal static string IDS_BA {
            get {
                return ResourceManager.GetString("IDS_BA", resourceCulture);
            }
        }
        
        internal static string IDS_BAD_FILE_NAME {
            get {
                return ResourceManager.GetString("IDS_BAD_FILE_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_BASE_TYPE {
            get {
                return ResourceManager.GetString("IDS_BASE_TYPE", resourceCulture);
            }
        }
        
        internal static string IDS_BDS_FILE_EXISTS {
            get {
                return ResourceManager.GetString("IDS_BDS_FILE_EXISTS", resourceCulture);
            }
        }
        
        internal static string IDS_BDS_WIZARD_MAIN_PAGE_CREATE_HINT {
            get {
                return ResourceManager.GetString("IDS_BDS_WIZARD_MAIN_PAGE_CREATE_HINT", resourceCulture);
            }
        }
        
        internal static string IDS_BDS_WIZARD_SELECT_MAIN_LAYER_PAGE_HINT {
            get {
                return ResourceManager.GetString("IDS_BDS_WIZARD_SELECT_MAIN_LAYER_PAGE_HINT", resourceCulture);
            }
        }
        
        internal static string IDS_CALCULATED_FIELDS {
            get {
                return ResourceManager.GetString("IDS_CALCULATED_FIELDS", resourceCulture);
            }
        }
        
        internal static string IDS_CALCULATION {
            get {
                return ResourceManager.GetString("IDS_CALCULATION", resourceCulture);
            }
        }
        
        internal static string IDS_CANCEL {
            get {
                return ResourceManager.GetString("IDS_CANCEL", resourceCulture);
            }
        }
        
        internal static string IDS_CATEGORY_DISPLAY_NAME_OF_CUSTOM_BDS_VARIABLES {
            get {
                return ResourceManager.GetString("IDS_CATEGORY_DISPLAY_NAME_OF_CUSTOM_BDS_VARIABLES", resourceCulture);
            }
        }
        
        internal static string IDS_COL_TITLE_AGGREGATION {
            get {
                return ResourceManager.GetString("IDS_COL_TITLE_AGGREGATION", resourceCulture);
            }
        }
        
        internal static string IDS_COL_TITLE_CATEGORY {
            get {
                return ResourceManager.GetString("IDS_COL_TITLE_CATEGORY", resourceCulture);
            }
        }
        
        internal static string IDS_COL_TITLE_DECIMALS {
            get {
                return ResourceManager.GetString("IDS_COL_TITLE_DECIMALS", resourceCulture);
            }
        }
        
        internal static string IDS_COL_TITLE_FIELD_NAME {
            get {
                return ResourceManager.GetString("IDS_COL_TITLE_FIELD_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_COL_TITLE_FORMAT {
            get {
                return ResourceManager.GetString("IDS_COL_TITLE_FORMAT", resourceCulture);
            }
        }
        
        internal static string IDS_COL_TITLE_VARIABLE {
            get {
                return ResourceManager.GetString("IDS_COL_TITLE_VARIABLE", resourceCulture);
            }
        }
        
        internal static string IDS_COL_TITLE_WEIGHT {
            get {
                return ResourceManager.GetString("IDS_COL_TITLE_WEIGHT", resourceCulture);
            }
        }
        
        internal static string IDS_COUNT {
            get {
                return ResourceManager.GetString("IDS_COUNT", resourceCulture);
            }
        }

        internal static string IDS_CREATE_HIERARCHY_OPTION_HINT {
            get {
                return ResourceManager.GetString("IDS_CREATE_HIERARCHY_OPTION_HINT", resourceCulture);
            }
        }
        
        internal static string IDS_CURRENCY {
            get {
                return ResourceManager.GetString("IDS_CURRENCY", resourceCulture);
            }
        }
        
        internal static string IDS_CUSTOM_DATA_OPTION_HINT {
            get {
                return ResourceManager.GetString("IDS_CUSTOM_DATA_OPTION_HINT", resourceCulture);
            }
        }

        internal static string IDS_DEFAULT_ALT_ALIAS_SET {
            get {
                return ResourceManager.GetString("IDS_DEFAULT_ALT_ALIAS_SET", resourceCulture);
            }
        }
        
        internal static string IDS_DEFINE_WHERE_CLAUSE_CAPTION {
            get {
                return ResourceManager.GetString("IDS_DEFINE_WHERE_CLAUSE_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_EDIT_BDS_OPTION_HINT {
            get {
                return ResourceManager.GetString("IDS_EDIT_BDS_OPTION_HINT", resourceCulture);
            }
        }
        
        internal static string IDS_EDIT_HIERARCHY_OPTION_HINT {
            get {
                return ResourceManager.GetString("IDS_EDIT_HIERARCHY_OPTION_HINT", resourceCulture);
            }
        }
        
        internal static string IDS_EDIT_PCT_DIALOG_TITLE_FORMAT {
            get {
                return ResourceManager.GetString("IDS_EDIT_PCT_DIALOG_TITLE_FORMAT", resourceCulture);
            }
        }
        
        internal static string IDS_EDIT_PCT_ERR_FIELD_IS_NOT_SELECTED {
            get {
                return ResourceManager.GetString("IDS_EDIT_PCT_ERR_FIELD_IS_NOT_SELECTED", resourceCulture);
            }
        }
        
        internal static string IDS_EDIT_PCT_ERR_SUMM_NOT_PROVIDED {
            get {
                return ResourceManager.GetString("IDS_EDIT_PCT_ERR_SUMM_NOT_PROVIDED", resourceCulture);
            }
        }
        
        internal static string IDS_EPD_DENOMINATOR_FIELD_TITLE_IN_EXPR {
            get {
                return ResourceManager.GetString("IDS_EPD_DENOMINATOR_FIELD_TITLE_IN_EXPR", resourceCulture);
            }
        }
        
        internal static string IDS_EPD_NUMERATOR_FIELD_TITLE_IN_EXPR {
            get {
                return ResourceManager.GetString("IDS_EPD_NUMERATOR_FIELD_TITLE_IN_EXPR", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_CANT_GET_BDS_FILE {
            get {
                return ResourceManager.GetString("IDS_ERR_CANT_GET_BDS_FILE", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_CANT_OPEN {
            get {
                return ResourceManager.GetString("IDS_ERR_CANT_OPEN", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_CANT_OVERWRITE_FILE {
            get {
                return ResourceManager.GetString("IDS_ERR_CANT_OVERWRITE_FILE", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_CANT_SAVE_BDS {
            get {
                return ResourceManager.GetString("IDS_ERR_CANT_SAVE_BDS", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_CANT_WRITE_FILE {
            get {
                return ResourceManager.GetString("IDS_ERR_CANT_WRITE_FILE", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_EXCEL_NOT_CONTAINS_TABLES_FOR_ARCGIS {
            get {
                return ResourceManager.GetString("IDS_ERR_EXCEL_NOT_CONTAINS_TABLES_FOR_ARCGIS", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_FAILED_WRITE_PARAMETERS_EXCEL {
            get {
                return ResourceManager.GetString("IDS_ERR_FAILED_WRITE_PARAMETERS_EXCEL", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_FIELD_NAME_EXIST {
            get {
                return ResourceManager.GetString("IDS_ERR_FIELD_NAME_EXIST", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_FIELD_NAME_EXIST_2 {
            get {
                return ResourceManager.GetString("IDS_ERR_FIELD_NAME_EXIST_2", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_FILE_NOT_FOUND {
            get {
                return ResourceManager.GetString("IDS_ERR_FILE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_INT_VALUE {
            get {
                return ResourceManager.GetString("IDS_ERR_INT_VALUE", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_INVALID_FILENAME {
            get {
                return ResourceManager.GetString("IDS_ERR_INVALID_FILENAME", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_NOT_LOGGED_IN {
            get {
                return ResourceManager.GetString("IDS_ERR_NOT_LOGGED_IN", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_POS_INT_VALUE {
            get {
                return ResourceManager.GetString("IDS_ERR_POS_INT_VALUE", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_READ_EXCEL_FILE {
            get {
                return ResourceManager.GetString("IDS_ERR_READ_EXCEL_FILE", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_SELECT_EXCEL_DS {
            get {
                return ResourceManager.GetString("IDS_ERR_SELECT_EXCEL_DS", resourceCulture);
            }
        }

        internal static string IDS_ERR_SELECT_ID {
            get {
                return ResourceManager.GetString("IDS_ERR_SELECT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_SELECT_LYR_TBL {
            get {
                return ResourceManager.GetString("IDS_ERR_SELECT_LYR_TBL", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_SELECT_MAIN_LAYER {
            get {
                return ResourceManager.GetString("IDS_ERR_SELECT_MAIN_LAYER", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_SPECIFY_FIELD_NAME {
            get {
                return ResourceManager.GetString("IDS_ERR_SPECIFY_FIELD_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_UNIQUE_FIELD_NAME {
            get {
                return ResourceManager.GetString("IDS_ERR_UNIQUE_FIELD_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ERR_UNRECOGNIZED_DATA {
            get {
                return ResourceManager.GetString("IDS_ERR_UNRECOGNIZED_DATA", resourceCulture);
            }
        }
        
        internal static string IDS_FAIL_INFO_MSG {
            get {
                return ResourceManager.GetString("IDS_FAIL_INFO_MSG", resourceCulture);
            }
        }
        
        internal static string IDS_FEATURE_SERVICE_DOESNT_CONTAIN_LAYER {
            get {
                return ResourceManager.GetString("IDS_FEATURE_SERVICE_DOESNT_CONTAIN_LAYER", resourceCulture);
            }
        }
        
        internal static string IDS_FINALIZE_BDS_LAYER_HINT {
            get {
                return ResourceManager.GetString("IDS_FINALIZE_BDS_LAYER_HINT", resourceCulture);
            }
        }
        
        internal static string IDS_FOLDER_DOESNT_EXIST {
            get {
                return ResourceManager.GetString("IDS_FOLDER_DOESNT_EXIST", resourceCulture);
            }
        }
        
        internal static string IDS_INCLUDE {
            get {
                return ResourceManager.GetString("IDS_INCLUDE", resourceCulture);
            }
        }
        
        internal static string IDS_LAYER_IS_ABSENT {
            get {
                return ResourceManager.GetString("IDS_LAYER_IS_ABSENT", resourceCulture);
            }
        }
        
        internal static string IDS_LOADING {
            get {
                return ResourceManager.GetString("IDS_LOADING", resourceCulture);
            }
        }
        
        internal static string IDS_MAIN_LAYER_FILTER_CHECKBOX_TEXT {
            get {
                return ResourceManager.GetString("IDS_MAIN_LAYER_FILTER_CHECKBOX_TEXT", resourceCulture);
            }
        }
        
        internal static string IDS_MANUAL_EDITS_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_MANUAL_EDITS_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_MAX {
            get {
                return ResourceManager.GetString("IDS_MAX", resourceCulture);
            }
        }
        
        internal static string IDS_MEDIAN {
            get {
                return ResourceManager.GetString("IDS_MEDIAN", resourceCulture);
            }
        }
        
        internal static string IDS_METADATA_PARAMS_HINT {
            get {
                return ResourceManager.GetString("IDS_METADATA_PARAMS_HINT", resourceCulture);
            }
        }
        
        internal static string IDS_MIN {
            get {
                return ResourceManager.GetString("IDS_MIN", resourceCulture);
            }
        }
        
        internal static string IDS_MORE_1000_VAR {
            get {
                return ResourceManager.GetString("IDS_MORE_1000_VAR", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_CANT_OPEN_ADD_TABLE {
            get {
                return ResourceManager.GetString("IDS_MSG_CANT_OPEN_ADD_TABLE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_CANT_OPEN_MAIN_LAYER {
            get {
                return ResourceManager.GetString("IDS_MSG_CANT_OPEN_MAIN_LAYER", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_CANT_OVERWRITE_BDS_IN_MAP {
            get {
                return ResourceManager.GetString("IDS_MSG_CANT_OVERWRITE_BDS_IN_MAP", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_DATA_MUST_BE_ADDED {
            get {
                return ResourceManager.GetString("IDS_MSG_DATA_MUST_BE_ADDED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_REMOVE_CALC_FIELDS {
            get {
                return ResourceManager.GetString("IDS_MSG_REMOVE_CALC_FIELDS", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_SAVE_BEFORE {
            get {
                return ResourceManager.GetString("IDS_MSG_SAVE_BEFORE", resourceCulture);
            }
        }
        
        internal static string IDS_NO_BDS_IN_FOLDER {
            get {
                return ResourceManager.GetString("IDS_NO_BDS_IN_FOLDER", resourceCulture);
            }
        }
        
        internal static string IDS_NO_OID {
            get {
                return ResourceManager.GetString("IDS_NO_OID", resourceCulture);
            }
        }
        
        internal static string IDS_NON_POINT_LAYER {
            get {
                return ResourceManager.GetString("IDS_NON_POINT_LAYER", resourceCulture);
            }
        }
        
        internal static string IDS_NONE {
            get {
                return ResourceManager.GetString("IDS_NONE", resourceCulture);
            }
        }
        
        internal static string IDS_OK {
            get {
                return ResourceManager.GetString("IDS_OK", resourceCulture);
            }
        }
        
        internal static string IDS_OUT_DIR_NOT_EMPTY {
            get {
                return ResourceManager.GetString("IDS_OUT_DIR_NOT_EMPTY", resourceCulture);
            }
        }
        
        internal static string IDS_OUT_DIR_NOT_EXISTS {
            get {
                return ResourceManager.GetString("IDS_OUT_DIR_NOT_EXISTS", resourceCulture);
            }
        }
        
        internal static string IDS_OUT_DIR_NOT_VALID {
            get {
                return ResourceManager.GetString("IDS_OUT_DIR_NOT_VALID", resourceCulture);
            }
        }

        internal static string IDS_PCT_VARIABLE_ALIAS {
            get {
                return ResourceManager.GetString("IDS_PCT_VARIABLE_ALIAS", resourceCulture);
            }
        }
        
        internal static string IDS_PERCENT {
            get {
                return ResourceManager.GetString("IDS_PERCENT", resourceCulture);
            }
        }

        internal static string IDS_PUBLISH_CUSTOM_DATA_OPTION_HINT {
            get {
                return ResourceManager.GetString("IDS_PUBLISH_CUSTOM_DATA_OPTION_HINT", resourceCulture);
            }
        }
        
        internal static string IDS_RESTART_ARCMAP {
            get {
                return ResourceManager.GetString("IDS_RESTART_ARCMAP", resourceCulture);
            }
        }
        
        internal static string IDS_SDC_ERRORS_MSG {
            get {
                return ResourceManager.GetString("IDS_SDC_ERRORS_MSG", resourceCulture);
            }
        }
        
        internal static string IDS_SDC_HOSTED_FEATURE_LAYER_HINT {
            get {
                return ResourceManager.GetString("IDS_SDC_HOSTED_FEATURE_LAYER_HINT", resourceCulture);
            }
        }
        
        internal static string IDS_SDC_LOCAL_FEATURE_LAYER_HINT {
            get {
                return ResourceManager.GetString("IDS_SDC_LOCAL_FEATURE_LAYER_HINT", resourceCulture);
            }
        }
        
        internal static string IDS_SDC_NEW_FS_SUCCESS_MSG {
            get {
                return ResourceManager.GetString("IDS_SDC_NEW_FS_SUCCESS_MSG", resourceCulture);
            }
        }
        
        internal static string IDS_SDC_PUBLISHED_FS_SUCCESS_MSG {
            get {
                return ResourceManager.GetString("IDS_SDC_PUBLISHED_FS_SUCCESS_MSG", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_WINDOW_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SHARE_WINDOW_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_STATISTICAL_DC_ARE_NOT_SUPPORTED_BY_GE {
            get {
                return ResourceManager.GetString("IDS_STATISTICAL_DC_ARE_NOT_SUPPORTED_BY_GE", resourceCulture);
            }
        }
        
        internal static string IDS_STD_DATA_OPTION_HINT {
            get {
                return ResourceManager.GetString("IDS_STD_DATA_OPTION_HINT", resourceCulture);
            }
        }
        
        internal static string IDS_STD_DEV {
            get {
                return ResourceManager.GetString("IDS_STD_DEV", resourceCulture);
            }
        }
        
        internal static string IDS_SUCCESS_INFO_MSG {
            get {
                return ResourceManager.GetString("IDS_SUCCESS_INFO_MSG", resourceCulture);
            }
        }
        
        internal static string IDS_SUCCESS_MSG {
            get {
                return ResourceManager.GetString("IDS_SUCCESS_MSG", resourceCulture);
            }
        }
        
        internal static string IDS_SUM {
            get {
                return ResourceManager.GetString("IDS_SUM", resourceCulture);
            }
        }
        
        internal static string IDS_SUMMARY_TYPE {
            get {
                return ResourceManager.GetString("IDS_SUMMARY_TYPE", resourceCulture);
            }
        }
        
        internal static string IDS_UNABLE_TO_OPEN_DATASET {
            get {
                return ResourceManager.GetString("IDS_UNABLE_TO_OPEN_DATASET", resourceCulture);
            }
        }
        
        internal static string IDS_VARIABLE_NAME {
            get {
                return ResourceManager.GetString("IDS_VARIABLE_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_VARIANCE {
            get {
                return ResourceManager.GetString("IDS_VARIANCE", resourceCulture);
            }
        }
        
        internal static string IDS_WEIGHT_VARIABLE {
            get {
                return ResourceManager.GetString("IDS_WEIGHT_VARIABLE", resourceCulture);
            }
        }
        
        internal static string IDS_WIZARD_HIERARCHY_BASE_TYPES {
            get {
                return ResourceManager.GetString("IDS_WIZARD_HIERARCHY_BASE_TYPES", resourceCulture);
            }
        }
        
        internal static string IDS_WIZARD_HIERARCHY_BLOCKS_LAYER {
            get {
                return ResourceManager.GetString("IDS_WIZARD_HIERARCHY_BLOCKS_LAYER", resourceCulture);
            }
        }
        
        internal static string IDS_WIZARD_HIERARCHY_DEFAULTS {
            get {
                return ResourceManager.GetString("IDS_WIZARD_HIERARCHY_DEFAULTS", resourceCulture);
            }
        }
        
        internal static string IDS_WIZARD_HIERARCHY_GEOGRAPHY_LEVELS {
            get {
                return ResourceManager.GetString("IDS_WIZARD_HIERARCHY_GEOGRAPHY_LEVELS", resourceCulture);
            }
        }
        
        internal static string IDS_WIZARD_HIERARCHY_INDEXED_BLOCK_FIELDS {
            get {
                return ResourceManager.GetString("IDS_WIZARD_HIERARCHY_INDEXED_BLOCK_FIELDS", resourceCulture);
            }
        }
        
        internal static string IDS_WIZARD_HIERARCHY_INDEXED_LEVELS {
            get {
                return ResourceManager.GetString("IDS_WIZARD_HIERARCHY_INDEXED_LEVELS", resourceCulture);
            }
        }
        
        internal static string IDS_WIZARD_HIERARCHY_SETTINGS {
            get {
                return ResourceManager.GetString("IDS_WIZARD_HIERARCHY_SETTINGS", resourceCulture);
            }
        }
        
        internal static string IDS_WIZARD_SHARE_ITEM_DESCRIPTION {
            get {
                return ResourceManager.GetString("IDS_WIZARD_SHARE_ITEM_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string IDS_WIZARD_SHARE_SDC_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("IDS_WIZARD_SHARE_SDC_ALREADY_EXISTS", resourceCulture);
            }
        }
        
        internal static string IDS_WIZARD_SHARING_OPTIONS_DESCRIPTION {
            get {
                return ResourceManager.GetString("IDS_WIZARD_SHARING_OPTIONS_DESCRIPTION", resourceCulture);
            }
        }
    }
}
