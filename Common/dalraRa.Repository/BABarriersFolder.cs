using System.IO;
using dalraRa.BAInterfaces;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Repository
{
    /// <summary>
    /// The project's network barriers: feature classes of the file geodatabase Barriers.gdb in
    /// the folder's directory, created on first use.
    /// </summary>
    public class BABarriersFolder : BAFolder, IBABarriersFolder
    {
        public const string WorkspaceName = "Barriers.gdb";

        public BABarriersFolder(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }

        public IWorkspace BarriersWorkspace
        {
            get
            {
                IWorkspaceFactory factory = new ESRI.ArcGIS.DataSourcesGDB.FileGDBWorkspaceFactoryClass();
                string path = System.IO.Path.Combine(Path, WorkspaceName);
                if (!Directory.Exists(path))
                    factory.Create(Path, WorkspaceName, null, 0);
                return factory.OpenFromFile(path, 0);
            }
        }
    }
}
