using dalraRa.BAInterfaces;
using dalraRa.Common;

namespace dalraRa.Repository
{
    /// <summary>
    /// Repository-wide helpers: the global properties.
    /// </summary>
    public static class BA9RepositoryUtilities
    {
        /// <summary>The user's global properties (kept in the registry).</summary>
        public static IBA9PropertySet GetGlobalProperties()
        {
            return new BAGlobalPropertySet();
        }
    }
}
