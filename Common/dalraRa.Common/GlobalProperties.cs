namespace dalraRa.Common
{
    /// <summary>
    /// The user's global settings of the extension, kept in the registry
    /// (BARegistryUtilities global properties). Booleans are stored as text.
    /// </summary>
    public static class GlobalProperties
    {
        private static bool GetBool(string name, bool defaultValue)
        {
            object value = BARegistryUtilities.GetGlobalProperty(name);
            bool result;
            if (value is int)
                return (int)value != 0;
            if (value != null && bool.TryParse(value.ToString(), out result))
                return result;
            return defaultValue;
        }

        private static string GetString(string name, string defaultValue)
        {
            object value = BARegistryUtilities.GetGlobalProperty(name);
            return value == null ? defaultValue : value.ToString();
        }

        /// <summary>Whether actions are recorded as scenarios and the scenario player is offered.</summary>
        public static bool EnableScenarios
        {
            get { return GetBool("EnableScenarios", false); }
        }

        /// <summary>Whether wizards show the credits an online task will consume.</summary>
        public static bool DisplayCreditsConsumption
        {
            get { return GetBool("DisplayCreditsConsumption", true); }
        }

        /// <summary>Whether online tasks go to the alternative service URL (which needs no sign-in).</summary>
        public static bool OnlineTasksUseAltURL
        {
            get { return GetBool("OnlineTasksUseAltURL", false); }
        }

        /// <summary>Whether the warning about background geoprocessing is no longer shown.</summary>
        public static bool DoNotShowBGGPWarning
        {
            get { return GetBool("DoNotShowBGGPWarning", false); }
            set { BARegistryUtilities.SetGlobalProperty("DoNotShowBGGPWarning", value); }
        }

        public static bool UseGeneralizedData
        {
            get { return GetBool("UseGeneralizedData", false); }
        }

        /// <summary>Whether analyses prefer online data to local data when both can be had.</summary>
        public static bool PreferOnlineData
        {
            get { return GetBool("PreferOnlineData", false); }
        }

        public static string DefaultReportStyle
        {
            get { return GetString("DefaultReportStyle", "Default"); }
        }

        /// <summary>Country of the online data service, a two-letter code.</summary>
        public static string DefaultGeoenrichmentCountry
        {
            get { return GetString("DefaultGeoenrichmentCountry", "US"); }
        }

        /// <summary>The field alias set in use; empty for the data set's own aliases.</summary>
        public static string AlternativeAliasSet
        {
            get { return GetString("AlternativeAliasSet", string.Empty); }
        }
    }
}
