using dalraRa.Common;

namespace dalraRa.BAOClient
{
    /// <summary>The user's settings for reaching the online services.</summary>
    public static class BaoAccount
    {
        public const string PROXY_PROPERTY = "BAOProxy";
        public const string PROXY_LOGIN_PROPERTY = "BAOProxyLogin";
        public const string PROXY_PASSWORD_PROPERTY = "BAOProxyPassword";

        /// <summary>
        /// The proxy server to go through (global properties BAOProxy, BAOProxyLogin,
        /// BAOProxyPassword); empty strings when none is set.
        /// </summary>
        public static void LoadProxySettings(out string proxy, out string login, out string password)
        {
            proxy = BARegistryUtilities.GetGlobalProperty(PROXY_PROPERTY) as string ?? "";
            login = BARegistryUtilities.GetGlobalProperty(PROXY_LOGIN_PROPERTY) as string ?? "";
            password = BARegistryUtilities.GetGlobalProperty(PROXY_PASSWORD_PROPERTY) as string ?? "";
        }
    }
}
