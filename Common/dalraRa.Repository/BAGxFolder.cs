namespace dalraRa.Repository
{
    /// <summary>
    /// A folder of the repository tree (a directory): its path, created when first asked for.
    /// </summary>
    public class BAGxFolder : BA9GxObject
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
    }
}
