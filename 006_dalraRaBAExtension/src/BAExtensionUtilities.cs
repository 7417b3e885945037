using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;



namespace dalraRa.BAExtension
{
    [Guid("FD926189-7342-49a4-97DA-7FB4F82C4EE0")]
    [ComVisible(true)]
    public abstract class BAExtensionUtilities
    {
        /// <summary>
        /// Checks if the extension is enabled.
        /// </summary>
        /// <param name="app">Application</param>
        /// <returns>Returns true is the extension is enabled.</returns>
        public static bool IsBA9ExtEnabled(IApplication app)
        {
            // Delegates to the shared desktop check so every caller in the extension agrees on
            // what "enabled" means.
            return Common.UtilitiesDesktop.IsBAExtensionEnabled(app);
        }


        /// <summary>
        /// Retrieves the flag that determines if the Dataset's Spatial Reference should be updated.
        /// </summary>
        public static bool IsBA9UpdateSR()
        {
            // Any failure, including a missing property or a value bool.Parse cannot read, is
            // reported as false.
            try
            {
                BAInterfaces.IBA9PropertySet propertySet = BAPropertiesUtilities.GetBAGlobalProperties();
                return bool.Parse((string)propertySet.GetProperty("UpdateSpatialReference"));
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Stores the flag as the text of the bool, which bool.Parse in IsBA9UpdateSR reads back.
        /// </summary>
        public static void SetUpdateSRFlag(bool val)
        {
            try
            {
                BAInterfaces.IBA9PropertySet propertySet = BAPropertiesUtilities.GetBAGlobalProperties();
                propertySet.SetProperty("UpdateSpatialReference", val.ToString());
            }
            catch
            {
                // you don't have to have extension settings in the registry
            }
        }


        /// <summary>
        /// Unlike the other readers this compares text ignoring case, so any value other than
        /// "true" gives false instead of throwing.
        /// </summary>
        public static bool ApplyBASRToNewDoc()
        {
            try
            {
                BAInterfaces.IBA9PropertySet propertySet = BAPropertiesUtilities.GetBAGlobalProperties();
                return String.Equals((string)propertySet.GetProperty("ApplyBASRToNewDoc"), "true",
                                      StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// A missing or unparsable value gives false, so new settings default to off.
        /// </summary>
        public static bool ApplyBASRToOpenedDoc()
        {
            try
            {
                BAInterfaces.IBA9PropertySet propertySet = BAPropertiesUtilities.GetBAGlobalProperties();
                return bool.Parse((string)propertySet.GetProperty("ApplyBASRToOpenedDoc"));
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Since Desktop Admin does not allow to enable extension without the Network Analyst Extension.
        /// This Method add a work around for this. Each time BA is turned on we will set the state 
        /// of Network Analyst Ext to be available; As long as BA is on it will always be able to 
        /// set the NA state back to On.
        /// </summary>
        public static void TurnOnNetworkAnalyst()
        {
            // Check out NA All The Time
            IApplication app = UtilitiesDesktop.GetApplication();

            if (app != null)
            {
                // turn on NA
                UID uid = new UIDClass();
                // Class ID of the Network Analyst extension; when it is not loaded
                // FindExtensionByCLSID yields null and nothing changes.
                uid.Value = "{C967BD39-1118-42EE-AAAB-B31642C89C3E}";

                IExtensionConfig extensionConfig = app.FindExtensionByCLSID(uid) as IExtensionConfig;
                if (extensionConfig != null)
                {
                    // Only sets the state to enabled; this method never turns the extension off.
                    extensionConfig.State = esriExtensionState.esriESEnabled;
                }
            }
        }


        protected BAExtensionUtilities()
        {
        }
    }
}
