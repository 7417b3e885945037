// Stand-in for the host GIS application: the part of COM that the host's platform does for the extension, finding the
// class registered under a ProgID or a CLSID. The extension's classes are .NET classes registered for COM under their
// ProgId attribute (or full name) and their Guid; Mono has no COM activation, so Type.GetTypeFromProgID and
// Type.GetTypeFromCLSID are answered here from the loaded assemblies (null for an id that no class carries).
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using HarmonyLib;

namespace Host
{
    public static class ComRegistry
    {
        private static bool s_installed;

        public static void Install()
        {
            if (s_installed)
                return;
            s_installed = true;
            Harmony harmony = new Harmony("Host.ComRegistry");
            foreach (MethodInfo method in typeof(Type).GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (method.Name == "GetTypeFromProgID")
                    harmony.Patch(method, prefix: new HarmonyMethod(typeof(ComRegistry), "FromProgId"));
                else if (method.Name == "GetTypeFromCLSID")
                    harmony.Patch(method, prefix: new HarmonyMethod(typeof(ComRegistry), "FromClsid"));
            }
        }

        private static bool FromProgId(object[] __args, ref Type __result)
        {
            __result = FindByProgId((string)__args[0]);
            return false;
        }

        private static bool FromClsid(object[] __args, ref Type __result)
        {
            __result = FindByClsid((Guid)__args[0]);
            return false;
        }

        public static Type FindByProgId(string progId)
        {
            if (string.IsNullOrEmpty(progId))
                return null;
            foreach (Type type in ComVisibleClasses())
            {
                ProgIdAttribute attribute = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
                string registered = attribute != null ? attribute.Value : type.FullName;
                if (string.Equals(registered, progId, StringComparison.OrdinalIgnoreCase))
                    return type;
            }
            return null;
        }

        public static Type FindByClsid(Guid clsid)
        {
            foreach (Type type in ComVisibleClasses())
            {
                if (Attribute.IsDefined(type, typeof(GuidAttribute)) && type.GUID == clsid)
                    return type;
            }
            return null;
        }

        /// <summary>The public, creatable classes of the loaded assemblies (those that can be registered for COM).</summary>
        private static System.Collections.Generic.IEnumerable<Type> ComVisibleClasses()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                    continue;
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = Array.FindAll(e.Types, t => t != null);
                }
                foreach (Type type in types)
                {
                    bool creatable;
                    try
                    {
                        creatable = type.IsClass && !type.IsAbstract && type.IsPublic && type.GetConstructor(Type.EmptyTypes) != null;
                    }
                    catch (TypeLoadException)
                    {
                        creatable = false;
                    }
                    if (creatable)
                        yield return type;
                }
            }
        }
    }
}
