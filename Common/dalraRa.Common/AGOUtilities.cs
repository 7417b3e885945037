using System.Collections.Generic;

namespace dalraRa.Common
{
    /// <summary>
    /// The user's sign-in to an organizational account of the online server or a portal. An
    /// organizational account is a paid subscription; this installation has none, so the user is
    /// not signed in and a sign-in attempt fails.
    /// </summary>
    public static class AGOUtilities
    {
        /// <summary>
        /// Whether the user is signed in with an organizational account of level 2 (one that may
        /// use the online analysis services).
        /// </summary>
        public static bool SignedInWithOrganizationalLevel2Account
        {
            get { return false; }
        }

        /// <summary>The signed-in user's name; empty when not signed in.</summary>
        public static string AGOUserName
        {
            get { return string.Empty; }
        }

        /// <summary>Whether online tasks consume credits of the signed-in account.</summary>
        public static bool PortalConsumeCredits
        {
            get { return SignedInWithOrganizationalLevel2Account; }
        }

        /// <summary>
        /// Tries to sign in (showing the sign-in dialog when interactive). Returns whether the
        /// user is signed in afterwards.
        /// </summary>
        public static bool AttemptSignIn(bool interactive, bool requireLevel2)
        {
            return SignedInWithOrganizationalLevel2Account;
        }

        /// <summary>URLs of the geocode services of the signed-in portal; none when not signed in.</summary>
        public static IEnumerable<string> GetLocatorURLs()
        {
            return new List<string>();
        }

        /// <summary>Whether the locator is a geocode service of the signed-in portal.</summary>
        public static bool IsPortalLocator(object locator)
        {
            return false;
        }
    }
}
