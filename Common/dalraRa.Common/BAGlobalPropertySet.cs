using dalraRa.BAInterfaces;

namespace dalraRa.Common
{
    /// <summary>
    /// The user's global properties in the registry (BARegistryUtilities); values are written
    /// as text, except numbers.
    /// </summary>
    public class BAGlobalPropertySet : IBA9PropertySet
    {
        public object GetProperty(string name)
        {
            return BARegistryUtilities.GetGlobalProperty(name);
        }

        public void SetProperty(string name, object value)
        {
            BARegistryUtilities.SetGlobalProperty(name, value is int ? value : (value == null ? null : value.ToString()));
        }
    }
}
