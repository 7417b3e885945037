using dalraRa.BAInterfaces;

namespace dalraRa.Common
{
    /// <summary>
    /// The user's global properties in the registry (BARegistryUtilities); values are written
    /// as text, except numbers. RepositoryFolder is the repository's folder (its default when
    /// unset), which exists once it is read.
    /// </summary>
    public class BAGlobalPropertySet : IBA9PropertySet
    {
        public object GetProperty(string name)
        {
            if (name == "RepositoryFolder")
                return System.IO.Directory.CreateDirectory(Repository.BARepository.HomePath).FullName;
            return BARegistryUtilities.GetGlobalProperty(name);
        }

        public void SetProperty(string name, object value)
        {
            BARegistryUtilities.SetGlobalProperty(name, value is int ? value : (value == null ? null : value.ToString()));
        }
    }
}
