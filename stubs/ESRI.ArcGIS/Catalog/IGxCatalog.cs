// Stand-in for the host GIS application's API (Catalog): the catalog, which finds its objects by full name.
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.Catalog
{
    public interface IGxCatalog
    {
        /// <summary>The object(s) of that full name: one IGxObject when count is 1, an IEnumGxObject when more, null when none.</summary>
        object GetObjectFromFullName(string name, out int numFound);
    }

    /// <summary>The catalog's objects as registered by whoever shows them (keyed by full name, compared case-insensitively).</summary>
    public class GxCatalog : IGxCatalog
    {
        private readonly List<IGxObject> m_objects = new List<IGxObject>();

        public void Add(IGxObject gxObject)
        {
            m_objects.Add(gxObject);
        }

        public object GetObjectFromFullName(string name, out int numFound)
        {
            GxObjectArray found = new GxObjectArray();
            foreach (IGxObject o in m_objects)
                if (string.Equals(o.FullName, name, StringComparison.OrdinalIgnoreCase))
                    found.Insert(-1, o);
            numFound = found.Count;
            if (numFound == 0)
                return null;
            return numFound == 1 ? (object)found.Item(0) : found;
        }
    }
}
