using dalraRa.BAInterfaces;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Repository
{
    /// <summary>
    /// The project's network barriers: shapefiles in the folder, which the project explorer lists
    /// as files of a plain folder.
    /// </summary>
    public class BABarriersFolder : BAGxFolder, IBABarriersFolder
    {
        public BABarriersFolder(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }

        public IWorkspace BarriersWorkspace
        {
            get { return new ESRI.ArcGIS.DataSourcesFile.ShapefileWorkspaceFactoryClass().OpenFromFile(Path, 0); }
        }
    }
}
