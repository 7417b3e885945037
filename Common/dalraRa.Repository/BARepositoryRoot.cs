namespace dalraRa.Repository
{
    /// <summary>
    /// The repository as the root of the catalog tree (the repository directory with its
    /// projects); its messages are the repository's resource strings.
    /// </summary>
    public class BARepositoryRoot : BARepository
    {
        public BARepositoryRoot(string homePath) : base(homePath)
        {
        }
    }
}
