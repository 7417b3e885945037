using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace dalraRa.Common
{
    /// <summary>
    /// Resource strings. GetStr(key, typeOrObject) reads the key from the string resources of the
    /// assembly of that type (or of that object's type): first its "*.res.localization" set,
    /// then its "*.Properties.Resources" set, then any other resource set it embeds. The words
    /// "Customer(s)" and "Store(s)" in the text are replaced by the terms the user chose for
    /// them (global properties CustomerAlias, PluralCustomerAlias, StoreAlias, PluralStoreAlias).
    /// A key found nowhere comes back as the key itself.
    /// </summary>
    public static class RMW
    {
        private static readonly Dictionary<Assembly, List<ResourceManager>> s_managers = new Dictionary<Assembly, List<ResourceManager>>();

        /// <summary>The product's word for a customer, before the user's alias.</summary>
        public static string Customer
        {
            get { return "Customer"; }
        }

        /// <summary>The product's word for a store, before the user's alias.</summary>
        public static string Store
        {
            get { return "Store"; }
        }

        public static string CustomerAlias
        {
            get { return GetAlias("CustomerAlias", Customer); }
        }

        public static string PluralCustomerAlias
        {
            get { return GetAlias("PluralCustomerAlias", Customer + "s"); }
        }

        public static string StoreAlias
        {
            get { return GetAlias("StoreAlias", Store); }
        }

        public static string PluralStoreAlias
        {
            get { return GetAlias("PluralStoreAlias", Store + "s"); }
        }

        private static string GetAlias(string name, string defaultValue)
        {
            string value = BARegistryUtilities.GetGlobalProperty(name) as string;
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        public static string GetStr(string key, object typeOrObject)
        {
            return ReplaceCustAndStoreToAlias(GetStrAsIs(key, typeOrObject));
        }

        /// <summary>
        /// Reads the key from the resources of the calling assembly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetStr(string key)
        {
            return ReplaceCustAndStoreToAlias(Find(key, Assembly.GetCallingAssembly()) ?? key);
        }

        /// <summary>
        /// The resource text without the customer and store aliases put in.
        /// </summary>
        public static string GetStrAsIs(string key, object typeOrObject)
        {
            Type type = typeOrObject as Type ?? (typeOrObject == null ? typeof(RMW) : typeOrObject.GetType());
            return Find(key, type.Assembly) ?? key;
        }

        /// <summary>
        /// Puts the user's terms for customers and stores in place of the words
        /// Customer(s)/customer(s) and Store(s)/store(s).
        /// </summary>
        public static string ReplaceCustAndStoreToAlias(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            text = ReplaceWord(text, Customer + "s", PluralCustomerAlias);
            text = ReplaceWord(text, Customer, CustomerAlias);
            text = ReplaceWord(text, Store + "s", PluralStoreAlias);
            text = ReplaceWord(text, Store, StoreAlias);
            return text;
        }

        private static string ReplaceWord(string text, string word, string alias)
        {
            if (alias == word)
                return text;
            text = Regex.Replace(text, @"\b" + word + @"\b", alias);
            string lowerWord = word.ToLowerInvariant();
            string lowerAlias = alias.ToLowerInvariant();
            return Regex.Replace(text, @"\b" + lowerWord + @"\b", lowerAlias);
        }

        private static string Find(string key, Assembly assembly)
        {
            foreach (ResourceManager manager in GetManagers(assembly))
            {
                try
                {
                    string value = manager.GetString(key);
                    if (value != null)
                        return value;
                }
                catch (MissingManifestResourceException)
                {
                }
                catch (InvalidOperationException)
                {
                }
            }
            return null;
        }

        private static List<ResourceManager> GetManagers(Assembly assembly)
        {
            lock (s_managers)
            {
                List<ResourceManager> managers;
                if (s_managers.TryGetValue(assembly, out managers))
                    return managers;

                List<string> localization = new List<string>();
                List<string> properties = new List<string>();
                List<string> others = new List<string>();
                string[] names;
                try
                {
                    names = assembly.GetManifestResourceNames();
                }
                catch (NotSupportedException)
                {
                    names = new string[0];
                }
                foreach (string name in names)
                {
                    if (!name.EndsWith(".resources", StringComparison.Ordinal))
                        continue;
                    string baseName = name.Substring(0, name.Length - ".resources".Length);
                    if (baseName.EndsWith(".localization", StringComparison.OrdinalIgnoreCase))
                        localization.Add(baseName);
                    else if (baseName.EndsWith(".Properties.Resources", StringComparison.Ordinal))
                        properties.Add(baseName);
                    else
                        others.Add(baseName);
                }
                managers = new List<ResourceManager>();
                foreach (string baseName in localization)
                    managers.Add(new ResourceManager(baseName, assembly));
                foreach (string baseName in properties)
                    managers.Add(new ResourceManager(baseName, assembly));
                foreach (string baseName in others)
                    managers.Add(new ResourceManager(baseName, assembly));
                s_managers[assembly] = managers;
                return managers;
            }
        }
    }
}
