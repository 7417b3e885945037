using dalraRa.BAInterfaces;

namespace dalraRa.Repository
{
    /// <summary>The Reports folder of a project.</summary>
    public class BAReportsFolder : BAFolder, IBAReportsFolder
    {
        public BAReportsFolder(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }
    }
}
