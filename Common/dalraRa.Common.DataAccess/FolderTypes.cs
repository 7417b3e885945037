using System.Collections.Generic;

namespace dalraRa.Common.DataAccess
{
    /// <summary>
    /// The kinds of project folders and their names as shown to the user.
    /// </summary>
    public static class FolderTypes
    {
        private static readonly Dictionary<string, string> s_displayNames = new Dictionary<string, string>
        {
            { "ModelResults", "Model Results" },
            { "ModelParameters", "Model Parameters" },
            { "Segmentation Analysis", "Segmentation Analyses" },
            { "Segmentation Profile", "Segmentation Profiles" }
        };

        /// <summary>
        /// The display name of a folder type; a type without its own display name shows as it is.
        /// </summary>
        public static string GetDisplayName(string folderType)
        {
            string name;
            return s_displayNames.TryGetValue(folderType, out name) ? name : folderType;
        }
    }
}
