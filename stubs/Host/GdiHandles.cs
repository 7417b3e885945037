// Stand-in for the host GIS application: the part of Windows GDI that the host's platform provides, bitmap handles.
// Commands hand their icons to the host as HBITMAP numbers (ICommand.Bitmap is an int) that the extension turns back
// into images (Image.FromHbitmap). Under Mono a "handle" is a 64-bit pointer that an int cannot hold, so GetHbitmap
// hands out small numbers here, each standing for a copy of the bitmap, and FromHbitmap gives a copy of it back.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using HarmonyLib;

namespace Host
{
    public static class GdiHandles
    {
        private static readonly Dictionary<int, Bitmap> s_bitmaps = new Dictionary<int, Bitmap>();
        private static int s_next = 0x1000;
        private static bool s_installed;

        public static void Install()
        {
            if (s_installed)
                return;
            s_installed = true;
            Harmony harmony = new Harmony("Host.GdiHandles");
            foreach (MethodInfo method in typeof(Bitmap).GetMethods(BindingFlags.Public | BindingFlags.Instance))
                if (method.Name == "GetHbitmap")
                    harmony.Patch(method, prefix: new HarmonyMethod(typeof(GdiHandles), "GetHbitmap"));
            foreach (MethodInfo method in typeof(Image).GetMethods(BindingFlags.Public | BindingFlags.Static))
                if (method.Name == "FromHbitmap")
                    harmony.Patch(method, prefix: new HarmonyMethod(typeof(GdiHandles), "FromHbitmap"));
        }

        private static bool GetHbitmap(Bitmap __instance, ref IntPtr __result)
        {
            lock (s_bitmaps)
            {
                int handle = s_next++;
                s_bitmaps[handle] = new Bitmap(__instance);
                __result = new IntPtr(handle);
            }
            return false;
        }

        private static bool FromHbitmap(object[] __args, ref Bitmap __result)
        {
            Bitmap bitmap;
            lock (s_bitmaps)
            {
                if (!s_bitmaps.TryGetValue(((IntPtr)__args[0]).ToInt32(), out bitmap))
                    throw new ExternalException("A generic error occurred in GDI+.");
                __result = new Bitmap(bitmap);
            }
            return false;
        }
    }
}
