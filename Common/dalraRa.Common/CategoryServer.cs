/*
 * Lists, as fresh objects, the component classes of the product that belong to a COM component
 * category. All three public queries go through CreateOptions, which maps the category type to its
 * GUID and filters the cached ComponentTypes by reading each class's Implemented Categories
 * registry key. It can add the category objects that the components name as ParentGUID, then sorts
 * everything stably by Index. The first request for a known category builds the type cache under a
 * lock. That build loads the dalraRa assemblies, writes registry keys and runs each class's
 * [ComRegisterFunction], so the registry checks can find them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using ESRI.ArcGIS.esriSystem;
using dalraRa.BAInterfaces;

namespace dalraRa.Common
{
    /// <summary>
    /// Lists the components of a component category. A component joins a category the COM way:
    /// its [ComRegisterFunction] adds the category's GUID under
    /// HKEY_CLASSES_ROOT\CLSID\{its GUID}\Implemented Categories. The server registers the
    /// product's component classes once per process (as registering the assemblies would) and
    /// then answers from those keys, creating a new instance of each component it lists.
    /// </summary>
    [ComVisible(true)]
    public class CategoryServer : IBA9CategoryInfo
    {
        /// <summary>Component category GUIDs of the category types.</summary>
        private static readonly Dictionary<ba9CategoryType, string> s_categoryIds = new Dictionary<ba9CategoryType, string>
        {
            { ba9CategoryType.TradeArea, "{71CDAEFC-90FA-44e5-A16F-129921B32E74}" },
            { ba9CategoryType.Analysis, "{4A1293D5-E7F3-4ac9-B342-412F8668C63F}" },
            // The chapters of the segmentation study books (dalraRa.BA9Segmentation.StudyItemBase).
            { ba9CategoryType.ba9SegStudy, "{B1C3F2A6-5D8E-4F71-9A0C-7E2D4B6A8F13}" },
            { ba9CategoryType.BA9CAT_SEGSTUDIES, "{B1C3F2A6-5D8E-4F71-9A0C-7E2D4B6A8F13}" },
        };

        /// <summary>
        /// Guards the one-time build of s_componentTypes. The list is built only once and reused
        /// for the life of the process, so assemblies loaded later are never scanned.
        /// </summary>
        private static readonly object s_lock = new object();
        private static List<Type> s_componentTypes;

        public CategoryServer()
        {
        }

        /// <summary>The component category GUID of a category type; null when it has none.</summary>
        public static string GetCategoryId(ba9CategoryType category)
        {
            // ba9SegStudy and BA9CAT_SEGSTUDIES map to the same GUID, so both return the same
            // components.
            string id;
            return s_categoryIds.TryGetValue(category, out id) ? id : null;
        }

        public IArray GetAllOptions(ba9CategoryType category)
        {
            // This overload always includes the category objects.
            return GetAllOptions(category, true);
        }

        /// <summary>
        /// New instances of the category's components, with the category objects (group headings)
        /// they name as ParentGUID when includeCategoryObjects is true; ordered by Index.
        /// </summary>
        public IArray GetAllOptions(ba9CategoryType category, bool includeCategoryObjects)
        {
            List<object> options = CreateOptions(category, includeCategoryObjects);
            return ToArray(options);
        }

        public IArray GetCategoryOptions(ba9CategoryType category, string subcategory)
        {
            List<object> options = CreateOptions(category, false);
            // Keeps only IBA9ComponentInfo items whose Subcategory matches, ignoring case.
            // GetSubcategory returns null for classes outside the two base classes, so a null
            // subcategory argument matches those items and any whose Subcategory is null.
            options.RemoveAll(o => !(o is IBA9ComponentInfo) || !string.Equals(GetSubcategory(o), subcategory, StringComparison.OrdinalIgnoreCase));
            return ToArray(options);
        }

        /// <summary>A new instance of the category's component with the given Name; null when there is none.</summary>
        public IBA9Component GetOption(ba9CategoryType category, string componentName)
        {
            // Every call creates an instance of each component in the category just to read its
            // Name. The comparison is case-sensitive, and the first match in Index order wins.
            foreach (object o in CreateOptions(category, false))
            {
                IBA9ComponentInfo info = o as IBA9ComponentInfo;
                if (info != null && info.Name == componentName)
                    return (IBA9Component)o;
            }
            return null;
        }

        private static string GetSubcategory(object o)
        {
            if (o is BaseComponent)
                return ((BaseComponent)o).Subcategory;
            if (o is BaseCategoryObject)
                return ((BaseCategoryObject)o).Subcategory;
            return null;
        }

        private static uint GetIndex(object o)
        {
            if (o is BaseComponent)
                return ((BaseComponent)o).Index;
            if (o is BaseCategoryObject)
                return ((BaseCategoryObject)o).Index;
            // Objects with no known Index get 0, so they sort ahead of any with a positive Index.
            return 0;
        }

        private static IArray ToArray(List<object> options)
        {
            IArray array = new ArrayClass();
            foreach (object o in options)
                array.Add(o);
            return array;
        }

        private static List<object> CreateOptions(ba9CategoryType category, bool includeCategoryObjects)
        {
            List<object> components = new List<object>();
            // An unknown category type returns an empty list before ComponentTypes is touched, so
            // no scanning or registration happens on that path.
            string categoryId = GetCategoryId(category);
            if (categoryId == null)
                return components;

            List<Type> categoryObjectTypes = new List<Type>();
            foreach (Type type in ComponentTypes)
            {
                // Category objects are set aside whatever their registry category. They enter the
                // result only when a listed component names one as its parent.
                if (typeof(BaseCategoryObject).IsAssignableFrom(type))
                {
                    categoryObjectTypes.Add(type);
                    continue;
                }
                if (!IsInCategory(type, categoryId))
                    continue;
                object instance = CreateInstance(type);
                // CreateInstance returns null when construction fails, and the type test also
                // drops that null, so failed classes are silently left out.
                if (instance is IBA9Component)
                    components.Add(instance);
            }

            List<object> options = new List<object>(components);
            if (includeCategoryObjects)
            {
                HashSet<string> parents = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (object o in components)
                {
                    BaseComponent bc = o as BaseComponent;
                    if (bc != null && !string.IsNullOrEmpty(bc.ParentGUID))
                        parents.Add(bc.ParentGUID.Trim('{', '}'));
                }
                foreach (Type type in categoryObjectTypes)
                {
                    if (!parents.Contains(type.GUID.ToString()))
                        continue;
                    object instance = CreateInstance(type);
                    if (instance != null)
                        options.Add(instance);
                }
            }

            // Stable sort by Index.
            List<KeyValuePair<int, object>> ordered = new List<KeyValuePair<int, object>>();
            for (int i = 0; i < options.Count; i++)
                ordered.Add(new KeyValuePair<int, object>(i, options[i]));
            // List.Sort is not stable, so ties on Index fall back to the original position. For
            // A(Index 2), B(Index 1), C(Index 2), the result is B, A, C. Category objects were
            // appended last, so they follow components that have the same Index.
            ordered.Sort((a, b) =>
            {
                int c = GetIndex(a.Value).CompareTo(GetIndex(b.Value));
                return c != 0 ? c : a.Key.CompareTo(b.Key);
            });
            return ordered.ConvertAll(p => p.Value);
        }

        private static object CreateInstance(Type type)
        {
            try
            {
                return Activator.CreateInstance(type);
            }
            catch (Exception ex)
            {
                // A failed constructor only loses that one component; the error is traced and the
                // remaining classes are still listed.
                Logger.Trace("CategoryServer: can't create " + type.FullName + ": " + ex.Message);
                return null;
            }
        }

        private static bool IsInCategory(Type type, string categoryId)
        {
            try
            {
                // Subkey names are compared ignoring case because the GUIDs in s_categoryIds mix
                // cases, such as "44e5". A missing key or any registry error counts as not in the
                // category.
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"CLSID\{" + type.GUID.ToString() + @"}\Implemented Categories"))
                {
                    if (key == null)
                        return false;
                    foreach (string name in key.GetSubKeyNames())
                        if (string.Equals(name, categoryId, StringComparison.OrdinalIgnoreCase))
                            return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Trace("CategoryServer: " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// The product's component and category-object classes, registered on first use.
        /// </summary>
        private static List<Type> ComponentTypes
        {
            get
            {
                lock (s_lock)
                {
                    if (s_componentTypes == null)
                    {
                        List<Type> types = new List<Type>();
                        foreach (Assembly assembly in ProductAssemblies())
                        {
                            Type[] assemblyTypes;
                            try
                            {
                                assemblyTypes = assembly.GetTypes();
                            }
                            catch (ReflectionTypeLoadException ex)
                            {
                                // When some types of an assembly fail to load, the types that did
                                // load are still scanned; the null entries for failed ones are
                                // dropped.
                                assemblyTypes = Array.FindAll(ex.Types, t => t != null);
                            }
                            foreach (Type type in assemblyTypes)
                            {
                                try
                                {
                                    // Only public, concrete classes with a parameterless
                                    // constructor are kept, because CreateInstance uses
                                    // Activator.CreateInstance(type) with no arguments.
                                    if (type.IsAbstract || !type.IsClass || !type.IsPublic)
                                        continue;
                                    if (!typeof(IBA9Component).IsAssignableFrom(type) && !typeof(BaseCategoryObject).IsAssignableFrom(type))
                                        continue;
                                    if (type.GetConstructor(Type.EmptyTypes) == null)
                                        continue;
                                }
                                catch (TypeLoadException ex)
                                {
                                    // A class whose fields' types can't be loaded here (WPF hosts under Mono) is no component.
                                    Logger.Trace("CategoryServer: skipped " + type.FullName + ": " + ex.Message);
                                    continue;
                                }
                                // Registration runs before the type is listed, so IsInCategory can
                                // find the keys its register function writes. A failed
                                // registration still leaves the type in the list.
                                Register(type);
                                types.Add(type);
                            }
                        }
                        s_componentTypes = types;
                    }
                    return s_componentTypes;
                }
            }
        }

        /// <summary>
        /// Does what registering the class for COM does for its categories: creates its
        /// Implemented Categories key and calls its [ComRegisterFunction] methods.
        /// </summary>
        private static void Register(Type type)
        {
            MethodInfo registerFunction = null;
            // Searches the class first and then its base types, including non-public static
            // methods. The first method marked [ComRegisterFunction] wins, so a derived class's
            // method shadows its base class's method.
            for (Type t = type; t != null && registerFunction == null; t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.IsDefined(typeof(ComRegisterFunctionAttribute), false))
                    {
                        registerFunction = mi;
                        break;
                    }
                }
            }
            // With no register function, no key is written; such a class is found only if it is
            // already registered.
            if (registerFunction == null)
                return;
            try
            {
                // Creates the empty Implemented Categories key first so the register function can
                // add category subkeys under it. This needs write access to HKEY_CLASSES_ROOT, and
                // a failure there is only traced.
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"CLSID\{" + type.GUID.ToString() + @"}\Implemented Categories"))
                {
                }
                // The method is invoked statically with the class's Type, the argument that COM
                // registration passes to such functions.
                registerFunction.Invoke(null, new object[] { type });
            }
            catch (Exception ex)
            {
                Logger.Trace("CategoryServer: can't register " + type.FullName + ": " + ex.Message);
            }
        }

        /// <summary>The loaded dalraRa assemblies and those beside this one.</summary>
        private static IEnumerable<Assembly> ProductAssemblies()
        {
            // Names are keyed ignoring case, and the first assembly seen for a name wins. A DLL
            // whose simple name matches an already loaded assembly is therefore never loaded again
            // from disk.
            Dictionary<string, Assembly> assemblies = new Dictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                string name = assembly.GetName().Name;
                if (name.StartsWith("dalraRa.", StringComparison.OrdinalIgnoreCase) && !assemblies.ContainsKey(name))
                    assemblies.Add(name, assembly);
            }
            try
            {
                // Beside this assembly and in the application's folder (this assembly may run from a shadow copy).
                List<string> files = new List<string>(Directory.GetFiles(Path.GetDirectoryName(typeof(CategoryServer).Assembly.Location), "dalraRa.*.dll"));
                // The base directory may be the same folder as this assembly's; the name check
                // below skips the repeated files.
                if (!string.IsNullOrEmpty(AppDomain.CurrentDomain.BaseDirectory) && Directory.Exists(AppDomain.CurrentDomain.BaseDirectory))
                    files.AddRange(Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "dalraRa.*.dll"));
                foreach (string file in files)
                {
                    string name = Path.GetFileNameWithoutExtension(file);
                    if (assemblies.ContainsKey(name))
                        continue;
                    try
                    {
                        // The assembly is loaded by its name as read from the file, not by path. A
                        // file that fails to load is traced and skipped, and the others are still
                        // loaded.
                        assemblies.Add(name, Assembly.Load(AssemblyName.GetAssemblyName(file)));
                    }
                    catch (Exception ex)
                    {
                        Logger.Trace("CategoryServer: can't load " + file + ": " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Trace("CategoryServer: " + ex.Message);
            }
            return assemblies.Values;
        }
    }
}
