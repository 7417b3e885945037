// Stand-in for the host GIS application's API (esriSystem): the component categories. A class belongs to a category
// when the registry has HKEY_CLASSES_ROOT\CLSID\{class}\Implemented Categories\{category} (as the classes' COM
// registration functions write it).
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace ESRI.ArcGIS.esriSystem
{
    /// <summary>
    /// Empty in this stub; the library's category manager has methods that create categories and
    /// register classes in them.
    /// </summary>
    public interface IComponentCategoryManager
    {
    }

    public interface IComponentCategoryInfo
    {
        IEnumUID GetComponentsInCategory(UID category);
    }

    public interface IEnumUID
    {
        void Reset();
        IUID Next();
    }

    public class ComponentCategoryManagerClass : IComponentCategoryManager, IComponentCategoryInfo
    {
        public IEnumUID GetComponentsInCategory(UID category)
        {
            List<IUID> found = new List<IUID>();
            Guid categoryId;
            if (Guid.TryParse(Convert.ToString(category.Value), out categoryId))
            {
                using (RegistryKey clsids = Registry.ClassesRoot.OpenSubKey("CLSID"))
                {
                    if (clsids != null)
                    {
                        foreach (string clsid in clsids.GetSubKeyNames())
                        {
                            using (RegistryKey categories = clsids.OpenSubKey(clsid + @"\Implemented Categories"))
                            {
                                if (categories == null)
                                    continue;
                                foreach (string c in categories.GetSubKeyNames())
                                {
                                    Guid g;
                                    if (Guid.TryParse(c, out g) && g == categoryId)
                                    {
                                        UID uid = new UIDClass();
                                        uid.Value = clsid;
                                        found.Add(uid);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return new EnumUID(found);
        }

        private class EnumUID : IEnumUID
        {
            private readonly List<IUID> m_items;
            private int m_pos;

            public EnumUID(List<IUID> items)
            {
                m_items = items;
            }

            public void Reset()
            {
                m_pos = 0;
            }

            public IUID Next()
            {
                return m_pos < m_items.Count ? m_items[m_pos++] : null;
            }
        }
    }
}
