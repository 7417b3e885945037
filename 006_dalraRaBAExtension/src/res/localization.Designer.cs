namespace dalraRa.BAExtension.res {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class localization {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal localization() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("dalraRa.BAExtension.res.localization", typeof(localization).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string IDS_ABL_CUSTOM_DATA_COMMAND_CAPTION {
            get {
                return ResourceManager.GetString("IDS_ABL_CUSTOM_DATA_COMMAND_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_ABL_CUSTOMIZE {
            get {
                return ResourceManager.GetString("IDS_ABL_CUSTOMIZE", resourceCulture);
            }
        }
        
        internal static string IDS_ABL_CUSTOMIZE_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_ABL_CUSTOMIZE_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_ABL_CUSTOMIZE_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_ABL_CUSTOMIZE_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_ABL_SEARCH {
            get {
                return ResourceManager.GetString("IDS_ABL_SEARCH", resourceCulture);
            }
        }
        
        internal static string IDS_ACTIVATE_RENAME_AND {
            get {
                return ResourceManager.GetString("IDS_ACTIVATE_RENAME_AND", resourceCulture);
            }
        }
        
        internal static string IDS_ACTIVE {
            get {
                return ResourceManager.GetString("IDS_ACTIVE", resourceCulture);
            }
        }
        
        internal static string IDS_ADD_BUSINESS {
            get {
                return ResourceManager.GetString("IDS_ADD_BUSINESS", resourceCulture);
            }
        }
        
        internal static string IDS_ADD_BUSINESS_LISTINGS {
            get {
                return ResourceManager.GetString("IDS_ADD_BUSINESS_LISTINGS", resourceCulture);
            }
        }
        
        internal static string IDS_ADD_DATA_FROM_INTERNET {
            get {
                return ResourceManager.GetString("IDS_ADD_DATA_FROM_INTERNET", resourceCulture);
            }
        }
        
        internal static string IDS_ADD_EXCEL {
            get {
                return ResourceManager.GetString("IDS_ADD_EXCEL", resourceCulture);
            }
        }
        
        internal static string IDS_ADD_GRAPHIC_ELEMENT_AS_BARRIER_TO_BA {
            get {
                return ResourceManager.GetString("IDS_ADD_GRAPHIC_ELEMENT_AS_BARRIER_TO_BA", resourceCulture);
            }
        }
        
        internal static string IDS_ADD_LAYER_AS_BARRIER_TO_BA {
            get {
                return ResourceManager.GetString("IDS_ADD_LAYER_AS_BARRIER_TO_BA", resourceCulture);
            }
        }
        
        internal static string IDS_AG_BG64_WARNING {
            get {
                return ResourceManager.GetString("IDS_AG_BG64_WARNING", resourceCulture);
            }
        }
        
        internal static string IDS_AGOLMAPS_CAPTION {
            get {
                return ResourceManager.GetString("IDS_AGOLMAPS_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_ALL_SPECIFIED_PROJECTS {
            get {
                return ResourceManager.GetString("IDS_ALL_SPECIFIED_PROJECTS", resourceCulture);
            }
        }
        
        internal static string IDS_ALLOWS_ADDING_EXCEL {
            get {
                return ResourceManager.GetString("IDS_ALLOWS_ADDING_EXCEL", resourceCulture);
            }
        }
        
        internal static string IDS_ALLOWS_IMPORTING_ADDON {
            get {
                return ResourceManager.GetString("IDS_ALLOWS_IMPORTING_ADDON", resourceCulture);
            }
        }
        
        internal static string IDS_ANALYSIS {
            get {
                return ResourceManager.GetString("IDS_ANALYSIS", resourceCulture);
            }
        }
        
        internal static string IDS_ANALYSIS_LAYER {
            get {
                return ResourceManager.GetString("IDS_ANALYSIS_LAYER", resourceCulture);
            }
        }
        
        internal static string IDS_ANALYSIS_LAYER2 {
            get {
                return ResourceManager.GetString("IDS_ANALYSIS_LAYER2", resourceCulture);
            }
        }
        
        internal static string IDS_ANALYSIS2 {
            get {
                return ResourceManager.GetString("IDS_ANALYSIS2", resourceCulture);
            }
        }
        
        internal static string IDS_ARCHIVE {
            get {
                return ResourceManager.GetString("IDS_ARCHIVE", resourceCulture);
            }
        }
        
        internal static string IDS_BA_BG64_WARNING {
            get {
                return ResourceManager.GetString("IDS_BA_BG64_WARNING", resourceCulture);
            }
        }
        
        internal static string IDS_BA_TOOLBAR_CAPTION {
            get {
                return ResourceManager.GetString("IDS_BA_TOOLBAR_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_BA_X86_WARNING_1 {
            get {
                return ResourceManager.GetString("IDS_BA_X86_WARNING_1", resourceCulture);
            }
        }
        
        internal static string IDS_BAFAVORITESMENU {
            get {
                return ResourceManager.GetString("IDS_BAFAVORITESMENU", resourceCulture);
            }
        }
        
        internal static string IDS_BATCH {
            get {
                return ResourceManager.GetString("IDS_BATCH", resourceCulture);
            }
        }
        
        internal static string IDS_BATCH2 {
            get {
                return ResourceManager.GetString("IDS_BATCH2", resourceCulture);
            }
        }
        
        internal static string IDS_BAW_COMMAND_CATEGORIES_TITLE {
            get {
                return ResourceManager.GetString("IDS_BAW_COMMAND_CATEGORIES_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_BAW_COMMANDS_TITLE {
            get {
                return ResourceManager.GetString("IDS_BAW_COMMANDS_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_BAW_COMPONENT_CATEGORIES_TITLE {
            get {
                return ResourceManager.GetString("IDS_BAW_COMPONENT_CATEGORIES_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_BAW_COMPONENTS_TITLE {
            get {
                return ResourceManager.GetString("IDS_BAW_COMPONENTS_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_BAWINDOW_COMMAND_CAPTION {
            get {
                return ResourceManager.GetString("IDS_BAWINDOW_COMMAND_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_BAWINDOW_COMMAND_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_BAWINDOW_COMMAND_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_BAWINDOW_COMMAND_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_BAWINDOW_COMMAND_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_BAWINDOW_TITLE {
            get {
                return ResourceManager.GetString("IDS_BAWINDOW_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_BG_GP_WARNING {
            get {
                return ResourceManager.GetString("IDS_BG_GP_WARNING", resourceCulture);
            }
        }
        
        internal static string IDS_BINGERRORINFOPREFIX {
            get {
                return ResourceManager.GetString("IDS_BINGERRORINFOPREFIX", resourceCulture);
            }
        }
        
        internal static string IDS_BROKENLINKSWARNING {
            get {
                return ResourceManager.GetString("IDS_BROKENLINKSWARNING", resourceCulture);
            }
        }
        
        internal static string IDS_BUSINESS_ANALIST {
            get {
                return ResourceManager.GetString("IDS_BUSINESS_ANALIST", resourceCulture);
            }
        }
        
        internal static string IDS_BUSINESS_ANALIST_PROJECT {
            get {
                return ResourceManager.GetString("IDS_BUSINESS_ANALIST_PROJECT", resourceCulture);
            }
        }
        
        internal static string IDS_BUSINESS_ANALYST_MENU_CAPTION {
            get {
                return ResourceManager.GetString("IDS_BUSINESS_ANALYST_MENU_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_BUSINESS_SEARCH_IS_UNAVAILABLE {
            get {
                return ResourceManager.GetString("IDS_BUSINESS_SEARCH_IS_UNAVAILABLE", resourceCulture);
            }
        }
        
        internal static string IDS_BUSINESSANALYST {
            get {
                return ResourceManager.GetString("IDS_BUSINESSANALYST", resourceCulture);
            }
        }
        
        internal static string IDS_CANCEL {
            get {
                return ResourceManager.GetString("IDS_CANCEL", resourceCulture);
            }
        }
        
        internal static string IDS_CANTCREATEFOLDER {
            get {
                return ResourceManager.GetString("IDS_CANTCREATEFOLDER", resourceCulture);
            }
        }
        
        internal static string IDS_CANTREPLACELAYER {
            get {
                return ResourceManager.GetString("IDS_CANTREPLACELAYER", resourceCulture);
            }
        }
        
        internal static string IDS_CATEGORYNAME_ANALYSES {
            get {
                return ResourceManager.GetString("IDS_CATEGORYNAME_ANALYSES", resourceCulture);
            }
        }
        
        internal static string IDS_CATEGORYNAME_MODELINGANALYSES {
            get {
                return ResourceManager.GetString("IDS_CATEGORYNAME_MODELINGANALYSES", resourceCulture);
            }
        }
        
        internal static string IDS_CATEGORYNAME_REPORTS {
            get {
                return ResourceManager.GetString("IDS_CATEGORYNAME_REPORTS", resourceCulture);
            }
        }
        
        internal static string IDS_CATEGORYNAME_SEGANALYSES {
            get {
                return ResourceManager.GetString("IDS_CATEGORYNAME_SEGANALYSES", resourceCulture);
            }
        }
        
        internal static string IDS_CATEGORYNAME_STUDYAREAS {
            get {
                return ResourceManager.GetString("IDS_CATEGORYNAME_STUDYAREAS", resourceCulture);
            }
        }
        
        internal static string IDS_CATEGORYNAME_TRADEAREAS {
            get {
                return ResourceManager.GetString("IDS_CATEGORYNAME_TRADEAREAS", resourceCulture);
            }
        }
        
        internal static string IDS_CHOOSE_ANOTHER_NAME {
            get {
                return ResourceManager.GetString("IDS_CHOOSE_ANOTHER_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_COPY_FEATURES_TO_BARRIER {
            get {
                return ResourceManager.GetString("IDS_COPY_FEATURES_TO_BARRIER", resourceCulture);
            }
        }
        
        internal static string IDS_COPY_GRAPHICS_TO_BARRIER {
            get {
                return ResourceManager.GetString("IDS_COPY_GRAPHICS_TO_BARRIER", resourceCulture);
            }
        }
        
        internal static string IDS_COPYING {
            get {
                return ResourceManager.GetString("IDS_COPYING", resourceCulture);
            }
        }
        
        internal static string IDS_CREATE_NEW {
            get {
                return ResourceManager.GetString("IDS_CREATE_NEW", resourceCulture);
            }
        }
        
        internal static string IDS_CREATE_NEW_PROJECT {
            get {
                return ResourceManager.GetString("IDS_CREATE_NEW_PROJECT", resourceCulture);
            }
        }
        
        internal static string IDS_CREATE_NEW_PROJECT_HINT {
            get {
                return ResourceManager.GetString("IDS_CREATE_NEW_PROJECT_HINT", resourceCulture);
            }
        }
        
        internal static string IDS_CREATE_NEW2 {
            get {
                return ResourceManager.GetString("IDS_CREATE_NEW2", resourceCulture);
            }
        }
        
        internal static string IDS_CREATE_NEW3 {
            get {
                return ResourceManager.GetString("IDS_CREATE_NEW3", resourceCulture);
            }
        }
        
        internal static string IDS_CREATE_OPEN_AND_MANAGE {
            get {
                return ResourceManager.GetString("IDS_CREATE_OPEN_AND_MANAGE", resourceCulture);
            }
        }
        
        internal static string IDS_CREATECONTOURS_CAPTION {
            get {
                return ResourceManager.GetString("IDS_CREATECONTOURS_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_CREATECONTOURS_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_CREATECONTOURS_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_CREATECONTOURS_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_CREATECONTOURS_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_CREATECONTOURS_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_CREATECONTOURS_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_CREATES_FIND_SIMILAR {
            get {
                return ResourceManager.GetString("IDS_CREATES_FIND_SIMILAR", resourceCulture);
            }
        }
        
        internal static string IDS_CREATES_MARKET_RANKING {
            get {
                return ResourceManager.GetString("IDS_CREATES_MARKET_RANKING", resourceCulture);
            }
        }
        
        internal static string IDS_CREATES_SPATIAL {
            get {
                return ResourceManager.GetString("IDS_CREATES_SPATIAL", resourceCulture);
            }
        }
        
        internal static string IDS_CREATING_BARRIER {
            get {
                return ResourceManager.GetString("IDS_CREATING_BARRIER", resourceCulture);
            }
        }
        
        internal static string IDS_CURRENT_EXTENT_OF {
            get {
                return ResourceManager.GetString("IDS_CURRENT_EXTENT_OF", resourceCulture);
            }
        }
        
        internal static string IDS_CUSTOM_DATA_CONTEXT_MENU {
            get {
                return ResourceManager.GetString("IDS_CUSTOM_DATA_CONTEXT_MENU", resourceCulture);
            }
        }
        
        internal static string IDS_CUSTOM_DATA_ITEM_CONTEXT_MENU_COPY {
            get {
                return ResourceManager.GetString("IDS_CUSTOM_DATA_ITEM_CONTEXT_MENU_COPY", resourceCulture);
            }
        }
        
        internal static string IDS_CUSTOM_DATA_ITEM_CONTEXT_MENU_DELETE {
            get {
                return ResourceManager.GetString("IDS_CUSTOM_DATA_ITEM_CONTEXT_MENU_DELETE", resourceCulture);
            }
        }
        
        internal static string IDS_CUSTOM_DATA_ITEM_CONTEXT_MENU_MOVE {
            get {
                return ResourceManager.GetString("IDS_CUSTOM_DATA_ITEM_CONTEXT_MENU_MOVE", resourceCulture);
            }
        }
        
        internal static string IDS_CUSTOM_DATA_ITEM_CONTEXT_MENU_ZOOM {
            get {
                return ResourceManager.GetString("IDS_CUSTOM_DATA_ITEM_CONTEXT_MENU_ZOOM", resourceCulture);
            }
        }
        
        internal static string IDS_CUSTOMER {
            get {
                return ResourceManager.GetString("IDS_CUSTOMER", resourceCulture);
            }
        }
        
        internal static string IDS_DATA_CAPTION {
            get {
                return ResourceManager.GetString("IDS_DATA_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_DEFAULT_PROJECT {
            get {
                return ResourceManager.GetString("IDS_DEFAULT_PROJECT", resourceCulture);
            }
        }
        
        internal static string IDS_DEFAULT_PROJECT_CANT {
            get {
                return ResourceManager.GetString("IDS_DEFAULT_PROJECT_CANT", resourceCulture);
            }
        }
        
        internal static string IDS_DEFAULT_PROJECT_CANT2 {
            get {
                return ResourceManager.GetString("IDS_DEFAULT_PROJECT_CANT2", resourceCulture);
            }
        }
        
        internal static string IDS_DELETE_SELECTED {
            get {
                return ResourceManager.GetString("IDS_DELETE_SELECTED", resourceCulture);
            }
        }
        
        internal static string IDS_DISPLAYS_SPATIAL_OVERLAY {
            get {
                return ResourceManager.GetString("IDS_DISPLAYS_SPATIAL_OVERLAY", resourceCulture);
            }
        }
        
        internal static string IDS_DISSOLVE_BY_ATTRIBUTE {
            get {
                return ResourceManager.GetString("IDS_DISSOLVE_BY_ATTRIBUTE", resourceCulture);
            }
        }
        
        internal static string IDS_DO_NOT_SHOW_AGAIN {
            get {
                return ResourceManager.GetString("IDS_DO_NOT_SHOW_AGAIN", resourceCulture);
            }
        }
        
        internal static string IDS_ENTER_PROJECTNAME {
            get {
                return ResourceManager.GetString("IDS_ENTER_PROJECTNAME", resourceCulture);
            }
        }
        
        internal static string IDS_ENTER_WEBSERVICE {
            get {
                return ResourceManager.GetString("IDS_ENTER_WEBSERVICE", resourceCulture);
            }
        }
        
        internal static string IDS_ENTER_WORKSPACE {
            get {
                return ResourceManager.GetString("IDS_ENTER_WORKSPACE", resourceCulture);
            }
        }
        
        internal static string IDS_EXPORT_BACKUP {
            get {
                return ResourceManager.GetString("IDS_EXPORT_BACKUP", resourceCulture);
            }
        }
        
        internal static string IDS_FAIL {
            get {
                return ResourceManager.GetString("IDS_FAIL", resourceCulture);
            }
        }
        
        internal static string IDS_FAILEDTOEXECUTE {
            get {
                return ResourceManager.GetString("IDS_FAILEDTOEXECUTE", resourceCulture);
            }
        }
        
        internal static string IDS_FAVORITES_MENU {
            get {
                return ResourceManager.GetString("IDS_FAVORITES_MENU", resourceCulture);
            }
        }
        
        internal static string IDS_FAVORITES_SECTION_TITLE {
            get {
                return ResourceManager.GetString("IDS_FAVORITES_SECTION_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_FAVORITES_SECTION_TITLE_IN_EDIT_MODE {
            get {
                return ResourceManager.GetString("IDS_FAVORITES_SECTION_TITLE_IN_EDIT_MODE", resourceCulture);
            }
        }
        
        internal static string IDS_FILE_EXISTS {
            get {
                return ResourceManager.GetString("IDS_FILE_EXISTS", resourceCulture);
            }
        }
        
        internal static string IDS_FILENAME_CANT_BE_EMPTY {
            get {
                return ResourceManager.GetString("IDS_FILENAME_CANT_BE_EMPTY", resourceCulture);
            }
        }
        
        internal static string IDS_FIND {
            get {
                return ResourceManager.GetString("IDS_FIND", resourceCulture);
            }
        }
        
        internal static string IDS_FIND_AND_DISPLAY_ROUTES {
            get {
                return ResourceManager.GetString("IDS_FIND_AND_DISPLAY_ROUTES", resourceCulture);
            }
        }
        
        internal static string IDS_FIND2 {
            get {
                return ResourceManager.GetString("IDS_FIND2", resourceCulture);
            }
        }
        
        internal static string IDS_FIND3 {
            get {
                return ResourceManager.GetString("IDS_FIND3", resourceCulture);
            }
        }
        
        internal static string IDS_FIND4 {
            get {
                return ResourceManager.GetString("IDS_FIND4", resourceCulture);
            }
        }
        
        internal static string IDS_GEOCODER_HELP {
            get {
                return ResourceManager.GetString("IDS_GEOCODER_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_GEOCODER_HELP2 {
            get {
                return ResourceManager.GetString("IDS_GEOCODER_HELP2", resourceCulture);
            }
        }
        
        internal static string IDS_GRAPHICAL {
            get {
                return ResourceManager.GetString("IDS_GRAPHICAL", resourceCulture);
            }
        }
        
        internal static string IDS_GRID_CAPTION {
            get {
                return ResourceManager.GetString("IDS_GRID_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_GRID_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_GRID_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_GRID_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_GRID_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_GRID_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_GRID_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_GRIDS {
            get {
                return ResourceManager.GetString("IDS_GRIDS", resourceCulture);
            }
        }
        
        internal static string IDS_HELP {
            get {
                return ResourceManager.GetString("IDS_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_IMPORT {
            get {
                return ResourceManager.GetString("IDS_IMPORT", resourceCulture);
            }
        }
        
        internal static string IDS_IMPORT_ADDON_DATA {
            get {
                return ResourceManager.GetString("IDS_IMPORT_ADDON_DATA", resourceCulture);
            }
        }
        
        internal static string IDS_IMPORT_ADDON_DATA2 {
            get {
                return ResourceManager.GetString("IDS_IMPORT_ADDON_DATA2", resourceCulture);
            }
        }
        
        internal static string IDS_INVALID_CHARACTER {
            get {
                return ResourceManager.GetString("IDS_INVALID_CHARACTER", resourceCulture);
            }
        }
        
        internal static string IDS_INVALID_PROJECT_NAME {
            get {
                return ResourceManager.GetString("IDS_INVALID_PROJECT_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_INVALID_ZIP_FILE {
            get {
                return ResourceManager.GetString("IDS_INVALID_ZIP_FILE", resourceCulture);
            }
        }
        
        internal static string IDS_JUMP_TO {
            get {
                return ResourceManager.GetString("IDS_JUMP_TO", resourceCulture);
            }
        }
        
        internal static string IDS_LAYEREXISTSMSG {
            get {
                return ResourceManager.GetString("IDS_LAYEREXISTSMSG", resourceCulture);
            }
        }

        internal static string IDS_MANAGE {
            get {
                return ResourceManager.GetString("IDS_MANAGE", resourceCulture);
            }
        }
        
        internal static string IDS_MANAGE_PROJECTS {
            get {
                return ResourceManager.GetString("IDS_MANAGE_PROJECTS", resourceCulture);
            }
        }
        
        internal static string IDS_MANAGE_REPORTS_CAPTION {
            get {
                return ResourceManager.GetString("IDS_MANAGE_REPORTS_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_MANAGE_REPORTS_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_MANAGE_REPORTS_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_MANAGE_REPORTS_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_MANAGE_REPORTS_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_MANAGE_REPORTS_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_MANAGE_REPORTS_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_MANAGE2 {
            get {
                return ResourceManager.GetString("IDS_MANAGE2", resourceCulture);
            }
        }
        
        internal static string IDS_MAPS_MENU {
            get {
                return ResourceManager.GetString("IDS_MAPS_MENU", resourceCulture);
            }
        }
        
        internal static string IDS_MARKET_RANKING {
            get {
                return ResourceManager.GetString("IDS_MARKET_RANKING", resourceCulture);
            }
        }
        
        internal static string IDS_MARKET_RANKING2 {
            get {
                return ResourceManager.GetString("IDS_MARKET_RANKING2", resourceCulture);
            }
        }
        
        internal static string IDS_MATCHEDFEATURES {
            get {
                return ResourceManager.GetString("IDS_MATCHEDFEATURES", resourceCulture);
            }
        }
        
        internal static string IDS_MODELING {
            get {
                return ResourceManager.GetString("IDS_MODELING", resourceCulture);
            }
        }
        
        internal static string IDS_MODELING2 {
            get {
                return ResourceManager.GetString("IDS_MODELING2", resourceCulture);
            }
        }
        
        internal static string IDS_MODIFY_BUSINESS_ANALYST {
            get {
                return ResourceManager.GetString("IDS_MODIFY_BUSINESS_ANALYST", resourceCulture);
            }
        }
        
        internal static string IDS_MORE_FROM_AGOL {
            get {
                return ResourceManager.GetString("IDS_MORE_FROM_AGOL", resourceCulture);
            }
        }
        
        internal static string IDS_MORE_FROM_AGOL_URL {
            get {
                return ResourceManager.GetString("IDS_MORE_FROM_AGOL_URL", resourceCulture);
            }
        }
        
        internal static string IDS_MORE_FROM_AGOL_WARNING {
            get {
                return ResourceManager.GetString("IDS_MORE_FROM_AGOL_WARNING", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_FAILED_TO_LOAD_TERRITORY_DESIGN_SOLUTION {
            get {
                return ResourceManager.GetString("IDS_MSG_FAILED_TO_LOAD_TERRITORY_DESIGN_SOLUTION", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_HOW_TURN_ON_AUTOPROJ_WARNING {
            get {
                return ResourceManager.GetString("IDS_MSG_HOW_TURN_ON_AUTOPROJ_WARNING", resourceCulture);
            }
        }
        
        internal static string IDS_MY_ESRI_LINK_CAPTION {
            get {
                return ResourceManager.GetString("IDS_MY_ESRI_LINK_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_NETWORK_BARRIERS_BROWS_DLG_TITLE {
            get {
                return ResourceManager.GetString("IDS_NETWORK_BARRIERS_BROWS_DLG_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_NETWORK_BARRIERS_CONTEXT_MENU {
            get {
                return ResourceManager.GetString("IDS_NETWORK_BARRIERS_CONTEXT_MENU", resourceCulture);
            }
        }
        
        internal static string IDS_NETWORK_BARRIERS_CONTEXT_MENU_ADDNEW {
            get {
                return ResourceManager.GetString("IDS_NETWORK_BARRIERS_CONTEXT_MENU_ADDNEW", resourceCulture);
            }
        }
        
        internal static string IDS_NETWORK_BARRIERS_CONTEXT_MENU_COPYTO {
            get {
                return ResourceManager.GetString("IDS_NETWORK_BARRIERS_CONTEXT_MENU_COPYTO", resourceCulture);
            }
        }
        
        internal static string IDS_NETWORK_BARRIERS_CONTEXT_MENU_DELETE {
            get {
                return ResourceManager.GetString("IDS_NETWORK_BARRIERS_CONTEXT_MENU_DELETE", resourceCulture);
            }
        }
        
        internal static string IDS_NETWORK_BARRIERS_CONTEXT_MENU_MOVETO {
            get {
                return ResourceManager.GetString("IDS_NETWORK_BARRIERS_CONTEXT_MENU_MOVETO", resourceCulture);
            }
        }
        
        internal static string IDS_NETWORK_BARRIERS_CONTEXT_MENU_ZOOMTO {
            get {
                return ResourceManager.GetString("IDS_NETWORK_BARRIERS_CONTEXT_MENU_ZOOMTO", resourceCulture);
            }
        }
        
        internal static string IDS_OK {
            get {
                return ResourceManager.GetString("IDS_OK", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_EDIT_AND_RUN_BATCH {
            get {
                return ResourceManager.GetString("IDS_OPEN_EDIT_AND_RUN_BATCH", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_REPORT_DESIGNER_CAPTION {
            get {
                return ResourceManager.GetString("IDS_OPEN_REPORT_DESIGNER_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_REPORT_DESIGNER_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_OPEN_REPORT_DESIGNER_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_REPORT_DESIGNER_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_OPEN_REPORT_DESIGNER_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_REPORT_DESIGNER_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_OPEN_REPORT_DESIGNER_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_PLAYBACK_SCENARIO {
            get {
                return ResourceManager.GetString("IDS_PLAYBACK_SCENARIO", resourceCulture);
            }
        }
        
        internal static string IDS_PLEASE_INPUT_PROJECT_SUBSET_NAME {
            get {
                return ResourceManager.GetString("IDS_PLEASE_INPUT_PROJECT_SUBSET_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_PREFERENCES {
            get {
                return ResourceManager.GetString("IDS_PREFERENCES", resourceCulture);
            }
        }
        
        internal static string IDS_PREFERENCES2 {
            get {
                return ResourceManager.GetString("IDS_PREFERENCES2", resourceCulture);
            }
        }
        
        internal static string IDS_PRINTMAP_COMMAND_CAPTION {
            get {
                return ResourceManager.GetString("IDS_PRINTMAP_COMMAND_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_PRINTMAP_COMMAND_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_PRINTMAP_COMMAND_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_PRINTMAP_COMMAND_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_PRINTMAP_COMMAND_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_PROJECT_NAME_CANT_BE_EMPTY {
            get {
                return ResourceManager.GetString("IDS_PROJECT_NAME_CANT_BE_EMPTY", resourceCulture);
            }
        }
        
        internal static string IDS_PROJECT_NAMED_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("IDS_PROJECT_NAMED_ALREADY_EXISTS", resourceCulture);
            }
        }
        
        internal static string IDS_PROJECT_WITH_THIS_NAME {
            get {
                return ResourceManager.GetString("IDS_PROJECT_WITH_THIS_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_PROPERTY_OF_BUSINESS {
            get {
                return ResourceManager.GetString("IDS_PROPERTY_OF_BUSINESS", resourceCulture);
            }
        }
        
        internal static string IDS_QUICK_START {
            get {
                return ResourceManager.GetString("IDS_QUICK_START", resourceCulture);
            }
        }
        
        internal static string IDS_REMOVE_OVERLAP_FROM {
            get {
                return ResourceManager.GetString("IDS_REMOVE_OVERLAP_FROM", resourceCulture);
            }
        }
        
        internal static string IDS_REMOVE_OVERLAPPING {
            get {
                return ResourceManager.GetString("IDS_REMOVE_OVERLAPPING", resourceCulture);
            }
        }
        
        internal static string IDS_REMOVE_OVERLAPPING2 {
            get {
                return ResourceManager.GetString("IDS_REMOVE_OVERLAPPING2", resourceCulture);
            }
        }
        
        internal static string IDS_RENAME_PROJECT {
            get {
                return ResourceManager.GetString("IDS_RENAME_PROJECT", resourceCulture);
            }
        }
        
        internal static string IDS_REPORTS_CAPTION {
            get {
                return ResourceManager.GetString("IDS_REPORTS_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_REPORTS_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_REPORTS_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_REPORTS_MENU_TITLE {
            get {
                return ResourceManager.GetString("IDS_REPORTS_MENU_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_REPORTS_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_REPORTS_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_REPORTS_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_REPORTS_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_RESULT_FROM_FIND {
            get {
                return ResourceManager.GetString("IDS_RESULT_FROM_FIND", resourceCulture);
            }
        }
        
        internal static string IDS_SEARCH_AND_DISPLAY {
            get {
                return ResourceManager.GetString("IDS_SEARCH_AND_DISPLAY", resourceCulture);
            }
        }
        
        internal static string IDS_SEARCH_TOOL_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SEARCH_TOOL_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SEARCH_TOOL_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SEARCH_TOOL_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SEGANALYSES_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SEGANALYSES_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SEGANALYSES_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_SEGANALYSES_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_SEGANALYSES_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SEGANALYSES_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SEGANALYSES_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_SEGANALYSES_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_SEGMENU_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SEGMENU_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SEGPROFILES_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SEGPROFILES_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SEGPROFILES_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_SEGPROFILES_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_SEGPROFILES_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SEGPROFILES_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SEGPROFILES_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_SEGPROFILES_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_SEGSTUDIES_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SEGSTUDIES_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SEGSTUDIES_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_SEGSTUDIES_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_SEGSTUDIES_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SEGSTUDIES_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SEGSTUDIES_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_SEGSTUDIES_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_SEGTGs_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SEGTGs_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SEGTGs_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_SEGTGs_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_SEGTGs_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SEGTGs_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SEGTGs_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_SEGTGs_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_SELECT_SOME_ITEMS {
            get {
                return ResourceManager.GetString("IDS_SELECT_SOME_ITEMS", resourceCulture);
            }
        }
        
        internal static string IDS_SET_ANALYSIS {
            get {
                return ResourceManager.GetString("IDS_SET_ANALYSIS", resourceCulture);
            }
        }
        
        internal static string IDS_SETS_ANALYSIS_EXTENT_FULL_MAP {
            get {
                return ResourceManager.GetString("IDS_SETS_ANALYSIS_EXTENT_FULL_MAP", resourceCulture);
            }
        }
        
        internal static string IDS_SETS_ANALYSIS_EXTENT_TO {
            get {
                return ResourceManager.GetString("IDS_SETS_ANALYSIS_EXTENT_TO", resourceCulture);
            }
        }
        
        internal static string IDS_SETS_EXTENT_OF_BUSINESS {
            get {
                return ResourceManager.GetString("IDS_SETS_EXTENT_OF_BUSINESS", resourceCulture);
            }
        }
        
        internal static string IDS_SETUP_ADDITIONAL_LAYERS {
            get {
                return ResourceManager.GetString("IDS_SETUP_ADDITIONAL_LAYERS", resourceCulture);
            }
        }
        
        internal static string IDS_SETUP_CUSTOMER {
            get {
                return ResourceManager.GetString("IDS_SETUP_CUSTOMER", resourceCulture);
            }
        }
        
        internal static string IDS_SETUP_STORE {
            get {
                return ResourceManager.GetString("IDS_SETUP_STORE", resourceCulture);
            }
        }
        
        internal static string IDS_SETUP_STUDY {
            get {
                return ResourceManager.GetString("IDS_SETUP_STUDY", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_CREATE_NEW_PROJECT {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_CREATE_NEW_PROJECT", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_DATA_SERVICE_ALIAS {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_DATA_SERVICE_ALIAS", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_GENERATE_NAMES {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_GENERATE_NAMES", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_PROJECT_SERVICE_ALIAS {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_PROJECT_SERVICE_ALIAS", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_SELECT_ITEMS_TO_SHARE {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_SELECT_ITEMS_TO_SHARE", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_SELECT_NEW_PROJECT_NAME {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_SELECT_NEW_PROJECT_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_SELECT_PROJECT_NAME {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_SELECT_PROJECT_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_SELECT_PROJECT_SERVICE_ALIAS {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_SELECT_PROJECT_SERVICE_ALIAS", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_SELECT_PROJECT_SERVICE_NAME {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_SELECT_PROJECT_SERVICE_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_VALIDATE_EMPTY_NAME {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_VALIDATE_EMPTY_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_VALIDATE_EMPTY_SERVICE_NAME {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_VALIDATE_EMPTY_SERVICE_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_VALIDATE_GROUP_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_VALIDATE_GROUP_ALREADY_EXISTS", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_VALIDATE_LOADING_EXISTING_PROJECTS {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_VALIDATE_LOADING_EXISTING_PROJECTS", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_VALIDATE_NAME_TOO_LONG {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_VALIDATE_NAME_TOO_LONG", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_VALIDATE_NO_PROJECT_ITEMS_SELECTED {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_VALIDATE_NO_PROJECT_ITEMS_SELECTED", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_VALIDATE_PROJECT_NAME_CONTAINS_INVALID_CHARS {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_VALIDATE_PROJECT_NAME_CONTAINS_INVALID_CHARS", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_VALIDATE_SERVICE_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_VALIDATE_SERVICE_ALREADY_EXISTS", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_DLG_VALIDATE_SERVICE_ALREADY_EXISTS_ON_PORTAL {
            get {
                return ResourceManager.GetString("IDS_SHARE_DLG_VALIDATE_SERVICE_ALREADY_EXISTS_ON_PORTAL", resourceCulture);
            }
        }
        
        internal static string IDS_SHARE_RESULT {
            get {
                return ResourceManager.GetString("IDS_SHARE_RESULT", resourceCulture);
            }
        }
        
        internal static string IDS_SHARED_SUCCESSFULLY {
            get {
                return ResourceManager.GetString("IDS_SHARED_SUCCESSFULLY", resourceCulture);
            }
        }
        
        internal static string IDS_SHOW_BA {
            get {
                return ResourceManager.GetString("IDS_SHOW_BA", resourceCulture);
            }
        }
        
        internal static string IDS_SHOW_EXPLORER {
            get {
                return ResourceManager.GetString("IDS_SHOW_EXPLORER", resourceCulture);
            }
        }
        
        internal static string IDS_SHOW_TERRITORYDESIGN {
            get {
                return ResourceManager.GetString("IDS_SHOW_TERRITORYDESIGN", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_ADDRESS_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_ADDRESS_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_ADDRESS_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_ADDRESS_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_ADDRESS_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_ADDRESS_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_ADDRESS_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_ADDRESS_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_COORDINATES_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_COORDINATES_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_COORDINATES_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_COORDINATES_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_COORDINATES_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_COORDINATES_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_COORDINATES_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_COORDINATES_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_FIND_ADDRESS_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_FIND_ADDRESS_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_FIND_ADDRESS_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_FIND_ADDRESS_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_FIND_ADDRESS_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_FIND_ADDRESS_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_FIND_ADDRESS_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_FIND_ADDRESS_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_FIND_FEATURE_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_FIND_FEATURE_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_FIND_FEATURE_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_FIND_FEATURE_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_FIND_FEATURE_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_FIND_FEATURE_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_FIND_FEATURE_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_FIND_FEATURE_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_GRAPHIC_ELEMENT_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_GRAPHIC_ELEMENT_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_GRAPHIC_ELEMENT_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_GRAPHIC_ELEMENT_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_GRAPHIC_ELEMENT_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_GRAPHIC_ELEMENT_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_GRAPHIC_ELEMENT_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_GRAPHIC_ELEMENT_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_POINTONMAP_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_POINTONMAP_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_POINTONMAP_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_POINTONMAP_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_POINTONMAP_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_POINTONMAP_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_POINTONMAP_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_POINTONMAP_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_SELECTEDPOINT_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_SELECTEDPOINT_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_SELECTEDPOINT_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_SELECTEDPOINT_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_SELECTEDPOINT_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_SELECTEDPOINT_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SITEPROSPECTING_SELECTEDPOINT_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_SITEPROSPECTING_SELECTEDPOINT_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_SMS_DISPLAYING_FEATURES {
            get {
                return ResourceManager.GetString("IDS_SMS_DISPLAYING_FEATURES", resourceCulture);
            }
        }
        
        internal static string IDS_SMS_RECALCULATING_FEATURES {
            get {
                return ResourceManager.GetString("IDS_SMS_RECALCULATING_FEATURES", resourceCulture);
            }
        }
        
        internal static string IDS_SP_ADDRESS_HEADING {
            get {
                return ResourceManager.GetString("IDS_SP_ADDRESS_HEADING", resourceCulture);
            }
        }
        
        internal static string IDS_SP_ADDRESS_INSPECTOR_HEADING {
            get {
                return ResourceManager.GetString("IDS_SP_ADDRESS_INSPECTOR_HEADING", resourceCulture);
            }
        }
        
        internal static string IDS_SP_ADDRESS_INSPECTOR_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SP_ADDRESS_INSPECTOR_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SP_ADDRESS_INSPECTOR_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_SP_ADDRESS_INSPECTOR_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_SP_ADDRESS_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SP_ADDRESS_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SP_ADDRESS_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_SP_ADDRESS_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_SP_COORD_HEADING {
            get {
                return ResourceManager.GetString("IDS_SP_COORD_HEADING", resourceCulture);
            }
        }
        
        internal static string IDS_SP_COORD_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SP_COORD_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SP_COORD_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_SP_COORD_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_SP_INFOGRAPHICS {
            get {
                return ResourceManager.GetString("IDS_SP_INFOGRAPHICS", resourceCulture);
            }
        }
        
        internal static string IDS_SP_INFOGRAPHICS_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SP_INFOGRAPHICS_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SP_INFOGRAPHICS_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_SP_INFOGRAPHICS_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_SP_SELECTED_HEADING {
            get {
                return ResourceManager.GetString("IDS_SP_SELECTED_HEADING", resourceCulture);
            }
        }
        
        internal static string IDS_SP_SELECTED_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SP_SELECTED_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SP_SELECTED_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_SP_SELECTED_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_SP_SITE_PROSPECTING_HEADING {
            get {
                return ResourceManager.GetString("IDS_SP_SITE_PROSPECTING_HEADING", resourceCulture);
            }
        }
        
        internal static string IDS_SP_SITE_PROSPECTING_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SP_SITE_PROSPECTING_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SP_SITE_PROSPECTING_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_SP_SITE_PROSPECTING_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_SPATIAL {
            get {
                return ResourceManager.GetString("IDS_SPATIAL", resourceCulture);
            }
        }
        
        internal static string IDS_SPATIAL2 {
            get {
                return ResourceManager.GetString("IDS_SPATIAL2", resourceCulture);
            }
        }
        
        internal static string IDS_SPECIFIED_PROJECT_WILL {
            get {
                return ResourceManager.GetString("IDS_SPECIFIED_PROJECT_WILL", resourceCulture);
            }
        }
        
        internal static string IDS_START_EDIT_FAVORITES_BUTTON_TEXT {
            get {
                return ResourceManager.GetString("IDS_START_EDIT_FAVORITES_BUTTON_TEXT", resourceCulture);
            }
        }
        
        internal static string IDS_STOP_EDIT_FAVORITES_BUTTON_TEXT {
            get {
                return ResourceManager.GetString("IDS_STOP_EDIT_FAVORITES_BUTTON_TEXT", resourceCulture);
            }
        }
        
        internal static string IDS_STORE {
            get {
                return ResourceManager.GetString("IDS_STORE", resourceCulture);
            }
        }
        
        internal static string IDS_STOREPROSPECTING_BYADDRLIST_CAPTION {
            get {
                return ResourceManager.GetString("IDS_STOREPROSPECTING_BYADDRLIST_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_STOREPROSPECTING_BYADDRLIST_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_STOREPROSPECTING_BYADDRLIST_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_STOREPROSPECTING_BYADDRLIST_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_STOREPROSPECTING_BYADDRLIST_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_STOREPROSPECTING_BYADDRLIST_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_STOREPROSPECTING_BYADDRLIST_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_STOREPROSPECTING_BYGTABLE_CAPTION {
            get {
                return ResourceManager.GetString("IDS_STOREPROSPECTING_BYGTABLE_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_STOREPROSPECTING_BYGTABLE_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_STOREPROSPECTING_BYGTABLE_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_STOREPROSPECTING_BYGTABLE_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_STOREPROSPECTING_BYGTABLE_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_STOREPROSPECTING_BYGTABLE_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_STOREPROSPECTING_BYGTABLE_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_STOREPROSPECTING_BYLAYER_CAPTION {
            get {
                return ResourceManager.GetString("IDS_STOREPROSPECTING_BYLAYER_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_STOREPROSPECTING_BYLAYER_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_STOREPROSPECTING_BYLAYER_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_STOREPROSPECTING_BYLAYER_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_STOREPROSPECTING_BYLAYER_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_STOREPROSPECTING_CAPTION {
            get {
                return ResourceManager.GetString("IDS_STOREPROSPECTING_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_STUDY {
            get {
                return ResourceManager.GetString("IDS_STUDY", resourceCulture);
            }
        }
        
        internal static string IDS_STUDY_AREA_PULLRIGHT {
            get {
                return ResourceManager.GetString("IDS_STUDY_AREA_PULLRIGHT", resourceCulture);
            }
        }
        
        internal static string IDS_SUCCESS {
            get {
                return ResourceManager.GetString("IDS_SUCCESS", resourceCulture);
            }
        }
        
        internal static string IDS_THEMATIC_MAPPING_CAPTION {
            get {
                return ResourceManager.GetString("IDS_THEMATIC_MAPPING_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_THEMATIC_MAPPING_HELP_CONTEXT_ID {
            get {
                return ResourceManager.GetString("IDS_THEMATIC_MAPPING_HELP_CONTEXT_ID", resourceCulture);
            }
        }
        
        internal static string IDS_THEMATIC_MAPPING_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_THEMATIC_MAPPING_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_THEMATIC_MAPPING_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_THEMATIC_MAPPING_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_TITLE_OF_ADD_NEW_SHORTCUT {
            get {
                return ResourceManager.GetString("IDS_TITLE_OF_ADD_NEW_SHORTCUT", resourceCulture);
            }
        }
        
        internal static string IDS_TITLE_OF_IMAGE_ONLY_MENU_ITEM {
            get {
                return ResourceManager.GetString("IDS_TITLE_OF_IMAGE_ONLY_MENU_ITEM", resourceCulture);
            }
        }
        
        internal static string IDS_TITLE_OF_SHOW_SHORTCUT_TEXT_MENU_ITEM {
            get {
                return ResourceManager.GetString("IDS_TITLE_OF_SHOW_SHORTCUT_TEXT_MENU_ITEM", resourceCulture);
            }
        }
        
        internal static string IDS_TOMANYBARRIERS {
            get {
                return ResourceManager.GetString("IDS_TOMANYBARRIERS", resourceCulture);
            }
        }
        
        internal static string IDS_TOOLBARAGOLMAPS_CAPTION {
            get {
                return ResourceManager.GetString("IDS_TOOLBARAGOLMAPS_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_TOOLS_CAPTION {
            get {
                return ResourceManager.GetString("IDS_TOOLS_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_TOOLS_SECTION_CAPTION {
            get {
                return ResourceManager.GetString("IDS_TOOLS_SECTION_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_TOOLTIP_TEXT_OF_ADD_NEW_SHORTCUTS_CONTROL {
            get {
                return ResourceManager.GetString("IDS_TOOLTIP_TEXT_OF_ADD_NEW_SHORTCUTS_CONTROL", resourceCulture);
            }
        }
        
        internal static string IDS_TOOLTIP_TEXT_OF_SHORTCUT_REMOVE_CROSS {
            get {
                return ResourceManager.GetString("IDS_TOOLTIP_TEXT_OF_SHORTCUT_REMOVE_CROSS", resourceCulture);
            }
        }
        
        internal static string IDS_TRADE {
            get {
                return ResourceManager.GetString("IDS_TRADE", resourceCulture);
            }
        }
        
        internal static string IDS_TRADEAREA {
            get {
                return ResourceManager.GetString("IDS_TRADEAREA", resourceCulture);
            }
        }
        
        internal static string IDS_UNARCHIVE {
            get {
                return ResourceManager.GetString("IDS_UNARCHIVE", resourceCulture);
            }
        }
        
        internal static string IDS_WARNING {
            get {
                return ResourceManager.GetString("IDS_WARNING", resourceCulture);
            }
        }
        
        internal static string IDS_WHATDOYOUWANTTONAMELAYER {
            get {
                return ResourceManager.GetString("IDS_WHATDOYOUWANTTONAMELAYER", resourceCulture);
            }
        }
        
        internal static string IDS_WHOLE_EXTENT_OF_MAP {
            get {
                return ResourceManager.GetString("IDS_WHOLE_EXTENT_OF_MAP", resourceCulture);
            }
        }
        
        internal static string IDS_WIZARD_TO_STEP_YOU {
            get {
                return ResourceManager.GetString("IDS_WIZARD_TO_STEP_YOU", resourceCulture);
            }
        }
        
        internal static string IDS_WIZARD_TO_STEP_YOU2 {
            get {
                return ResourceManager.GetString("IDS_WIZARD_TO_STEP_YOU2", resourceCulture);
            }
        }
        
        internal static string IDS_WIZARD_TO_STEP_YOU3 {
            get {
                return ResourceManager.GetString("IDS_WIZARD_TO_STEP_YOU3", resourceCulture);
            }
        }
        
        internal static string IDS_WIZARD_TO_STEP_YOU4 {
            get {
                return ResourceManager.GetString("IDS_WIZARD_TO_STEP_YOU4", resourceCulture);
            }
        }
        
        internal static string IDS_WIZARD_TO_STEP_YOU5 {
            get {
                return ResourceManager.GetString("IDS_WIZARD_TO_STEP_YOU5", resourceCulture);
            }
        }
        
        internal static string IDS_YOU_CAN_SWITCH_THIS {
            get {
                return ResourceManager.GetString("IDS_YOU_CAN_SWITCH_THIS", resourceCulture);
            }
        }
    }
}
