namespace dalraRa.Repository
{
    /// <summary>
    /// The repository's folder of BDS layers; the user's own BDS layers are in its "Custom BDS"
    /// folder.
    /// </summary>
    public class BDSBaseFolder : BAFolder
    {
        public BDSBaseFolder(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }

        public BAFolder CustomBDSFolder
        {
            get { return new BAFolder(System.IO.Path.Combine(FullPath, "Custom BDS"), this); }
        }
    }
}
