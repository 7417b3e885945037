using System;
using System.Collections.Generic;

namespace dalraRa.Common
{
    /// <summary>
    /// Parts of the user interface an administrator switched off: the names (command names,
    /// e.g. "BA9CustomerSetup") listed, separated by semicolons, in the global property
    /// "DisabledUIElements". Read once when the extension starts.
    /// </summary>
    public static class DisabledUIElements
    {
        private static readonly HashSet<string> s_names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static void OnExtensionStartup()
        {
            s_names.Clear();
            string list = BARegistryUtilities.GetGlobalProperty("DisabledUIElements") as string;
            if (string.IsNullOrEmpty(list))
                return;
            foreach (string name in list.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                s_names.Add(name.Trim());
        }

        public static bool IsDisabled(string name)
        {
            return s_names.Contains(name);
        }
    }
}
