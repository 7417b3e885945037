using System.Text;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.Common
{
    /// <summary>
    /// Helpers of the components that run geoprocessing functions.
    /// </summary>
    public static class GPFunctionUtilities
    {
        public const string MSG_SUCCESSEFULL_DEFERED = "The task has been saved. You can run it later from the project's deferred tasks.";
        public const string MSG_SUCCESSEFULL_MODIFIED_DEFERED = "The deferred task has been modified.";
        public const string MSG_ERROR_REPLACE_REPORT = "The report can't be replaced: it may be open in another program.";

        /// <summary>Gives the tool parameter the feature layer as its value (text: the layer's name).</summary>
        public static void SetFeatureLayer(ESRI.ArcGIS.Carto.IFeatureLayer layer, IGPParameter parameter)
        {
            GPFeatureLayerClass value = new GPFeatureLayerClass();
            value.Text = layer == null ? "" : ((ESRI.ArcGIS.Carto.ILayer)layer).Name;
            value.Layer = layer;
            ((IGPParameterEdit)parameter).Value = value;
        }

        /// <summary>Gives the tool parameter "use the selected customers only" as a boolean value.</summary>
        public static void SetUseSelectedCustomers(bool useSelected, IGPParameter parameter)
        {
            IGPBoolean value = new GPBooleanClass();
            value.Value = useSelected;
            ((IGPParameterEdit)parameter).Value = (IGPValue)value;
        }

        /// <summary>Gives the tool parameter "use all ZIP codes" as a boolean value.</summary>
        public static void SetUseAllZIPs(bool useAllZIPs, IGPParameter parameter)
        {
            SetUseSelectedCustomers(useAllZIPs, parameter);
        }

        /// <summary>Gives the tool parameter "create a thematic map" as a boolean value.</summary>
        public static void SetCreateThematicMap(bool createThematicMap, IGPParameter parameter)
        {
            SetUseSelectedCustomers(createThematicMap, parameter);
        }

        /// <summary>Gives the tool parameter the field the thematic map shows.</summary>
        public static void SetThematicMapField(string field, IGPParameter parameter)
        {
            parameter.Value.SetAsText(field ?? "");
        }

        /// <summary>Result property: save the task for later instead of running it now.</summary>
        public const string FORCE_DEFER = "ForceDefer";

        /// <summary>The host's geoprocessing helpers (map layers by name, parameter values from text).</summary>
        public static IGPUtilities m_gpUtilities = new GPUtilitiesClass();

        /// <summary>
        /// Throws a BAException with the error messages when the messages hold an error.
        /// </summary>
        public static void CheckMessages(IGPMessages messages)
        {
            if (messages == null || messages.MaxSeverity < esriGPMessageSeverity.esriGPMessageSeverityError)
                return;
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < messages.Count; i++)
            {
                IGPMessage message = messages.GetMessage(i);
                if (message.IsError())
                {
                    if (text.Length > 0)
                        text.AppendLine();
                    text.Append(message.Description);
                }
            }
            throw new BAException(text.Length > 0 ? text.ToString() : "The geoprocessing function failed.");
        }

        /// <summary>
        /// Whether a tool reading data of the workspace type may run in the background (a
        /// personal geodatabase can't be opened by a background process).
        /// </summary>
        public static bool IsBackgroundExecutionAllowedForWorkspaceType(DBUtilities.WorkspaceType type)
        {
            return type != DBUtilities.WorkspaceType.PersonalGdb;
        }
    
        /// <summary>
        /// Builds the spatial index of the feature class's shapes (the host's stores keep their
        /// shapes indexed themselves; this makes sure the extent is current).
        /// </summary>
        public static void CreateSpatialIndex(IFeatureClass featureClass)
        {
            IFeatureClassManage manage = featureClass as IFeatureClassManage;
            if (manage != null)
                manage.UpdateExtent();
        }
    }
}
