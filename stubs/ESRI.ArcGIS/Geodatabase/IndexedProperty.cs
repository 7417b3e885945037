// Stand-in for the host GIS API: the host's indexed properties (written x.Field[i], x.Value[i] = v by the callers).
using System;

namespace ESRI.ArcGIS.Geodatabase
{
    public sealed class IndexedProperty<T>
    {
        private readonly Func<int, T> m_get;
        private readonly Action<int, T> m_set;

        public IndexedProperty(Func<int, T> get, Action<int, T> set)
        {
            m_get = get;
            m_set = set;
        }

        public T this[int index]
        {
            get { return m_get(index); }
            set
            {
                if (m_set == null)
                    throw new NotSupportedException("Read-only indexed property");
                m_set(index, value);
            }
        }
    }
}
