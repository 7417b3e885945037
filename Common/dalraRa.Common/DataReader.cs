using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
    /// <summary>
    /// Reads named values of the features of a cursor, one feature after another.
    /// </summary>
    public class DataReader
    {
        private readonly IFeatureCursor m_cursor;
        private readonly Dictionary<string, int> m_indexes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private IFeature m_feature;

        private DataReader(IFeatureClass featureClass, IFeatureCursor cursor, IEnumerable<string> names)
        {
            m_cursor = cursor;
            foreach (string name in names)
            {
                int index = featureClass.FindField(name);
                if (index < 0)
                    throw new ArgumentException("The feature class has no field " + name);
                m_indexes[name] = index;
            }
        }

        /// <summary>A reader of the named fields of the cursor's features.</summary>
        public static DataReader Create(IFeatureClass featureClass, IFeatureCursor cursor, IEnumerable<string> names)
        {
            return new DataReader(featureClass, cursor, names);
        }

        /// <summary>Moves to the next feature; false after the last.</summary>
        public bool MoveNext()
        {
            m_feature = m_cursor.NextFeature();
            return m_feature != null;
        }

        public int GetOID()
        {
            return m_feature.OID;
        }

        /// <summary>The value of a named field of the current feature (DBNull for null).</summary>
        public object GetValue(string name)
        {
            return m_feature.get_Value(m_indexes[name]);
        }
    }
}
