using ESRI.ArcGIS.Catalog;

namespace dalraRa.Repository
{
    /// <summary>
    /// A folder of the repository tree (a directory): its path, created when first asked for.
    /// </summary>
    public class BAGxFolder : BA9GxObject, BAInterfaces.IBASimpleFolder, IGxObjectContainer
    {
        public BAGxFolder(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }

        public string Path
        {
            get
            {
                EnsureDirectory(FullPath);
                return FullPath;
            }
        }

        IEnumGxObject IGxObjectContainer.Children
        {
            get
            {
                GxObjectArray children = new GxObjectArray();
                foreach (BA9GxObject child in Children)
                    children.Insert(-1, child);
                return children;
            }
        }
    }
}
