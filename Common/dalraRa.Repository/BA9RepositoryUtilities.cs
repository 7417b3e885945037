using dalraRa.BAInterfaces;
using dalraRa.Common;

namespace dalraRa.Repository
{
    /// <summary>
    /// Repository-wide helpers: the global properties.
    /// </summary>
    public static class BA9RepositoryUtilities
    {
        /// <summary>The user's global properties (kept in the registry).</summary>
        public static IBA9PropertySet GetGlobalProperties()
        {
            return new BAGlobalPropertySet();
        }

        /// <summary>
        /// Creates an item in the folder (replacing an item of that name, whose layers leave the
        /// application's map).
        /// </summary>
        public static IBAFolderItem CreateItem(object application, string name, IBAFolder folder)
        {
            MultiLayerItemUtilities.DeleteItem(name, folder, application);
            return folder.CreateItem(name, "");
        }

        /// <summary>The current data set, or null.</summary>
        public static BACommonInterfacesLib.IDSDataset GetCurrentDataset()
        {
            return DatasetUtilities.CurrentDataset;
        }

        /// <summary>
        /// The names of the demographic report templates (the folders of the repository's
        /// report templates folder).
        /// </summary>
        public static string[] GetDemographicReportTemplates()
        {
            string folder = BARepository.Default.ReportTemplatesFolder.Path;
            string[] directories = System.IO.Directory.GetDirectories(folder);
            for (int i = 0; i < directories.Length; i++)
                directories[i] = System.IO.Path.GetFileName(directories[i]);
            System.Array.Sort(directories, System.StringComparer.OrdinalIgnoreCase);
            return directories;
        }
    }
}
