namespace BDSLib
{
    /// <summary>
    /// What BDS readers share: the data set manager, the alias set in use and the repository
    /// path (relative paths in BDS files are resolved against it).
    /// </summary>
    public interface IBDSReferenceHolder
    {
        BACommonInterfacesLib.IDSManager DSManager { get; set; }
        string DefaultAliasSet { get; set; }
        string RepositoryPath { get; set; }
    }

    /// <summary>
    /// Every instance holds the same references (they are kept for the process).
    /// </summary>
    public class BDSReferenceHolderClass : IBDSReferenceHolder
    {
        private static BACommonInterfacesLib.IDSManager s_dsManager;
        private static string s_defaultAliasSet;
        private static string s_repositoryPath;

        public BACommonInterfacesLib.IDSManager DSManager
        {
            get { return s_dsManager; }
            set { s_dsManager = value; }
        }

        public string DefaultAliasSet
        {
            get { return s_defaultAliasSet; }
            set { s_defaultAliasSet = value; }
        }

        public string RepositoryPath
        {
            get { return s_repositoryPath; }
            set { s_repositoryPath = value; }
        }
    }
}
