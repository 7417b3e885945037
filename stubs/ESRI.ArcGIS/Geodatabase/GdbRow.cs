// Stand-in for the host GIS API: a row (or row buffer) of a stand-in table; it holds its own copy of the values until Store().
using System;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public class GdbRow : IRow, IObject
    {
        internal readonly GdbTable m_table;
        internal readonly object[] m_values;
        private int m_oid;

        internal GdbRow(GdbTable table, int oid, object[] values)
        {
            m_table = table;
            m_oid = oid;
            m_values = values;
        }

        public IFields Fields { get { return m_table.Fields; } }
        public bool HasOID { get { return m_oid >= 0; } }
        public int OID { get { return m_oid; } }
        public ITable Table { get { return m_table; } }
        public IObjectClass Class { get { return m_table; } }

        internal void SetOid(int oid)
        {
            m_oid = oid;
        }

        public IndexedProperty<object> Value { get { return new IndexedProperty<object>(get_Value, set_Value); } }

        public object get_Value(int index)
        {
            if (index < 0 || index >= m_values.Length)
                throw new ArgumentOutOfRangeException("index", "Field index " + index + " is out of range");
            if (index == m_table.OidIndex)
                return m_oid >= 0 ? (object)m_oid : DBNull.Value;
            return m_values[index];
        }

        public void set_Value(int index, object value)
        {
            if (index < 0 || index >= m_values.Length)
                throw new ArgumentOutOfRangeException("index", "Field index " + index + " is out of range");
            IField field = m_table.Fields.get_Field(index);
            if (field.Type == esriFieldType.esriFieldTypeOID)
                return;
            object v = GdbFieldValues.Convert(field, value);
            if (field.Type == esriFieldType.esriFieldTypeString && v is string && field.Length > 0 && ((string)v).Length > field.Length && m_table.TruncatesStrings)
                v = ((string)v).Substring(0, field.Length);
            m_values[index] = v;
        }

        public void Store()
        {
            if (m_oid < 0)
                throw new InvalidOperationException("A row buffer can't be stored; insert it through a cursor");
            m_table.StoreValues(m_oid, m_values);
        }

        public void Delete()
        {
            m_table.DeleteRow(m_oid);
        }
    }

    public class GdbFeature : GdbRow, IFeature, IFeatureBuffer
    {
        internal GdbFeature(GdbFeatureClass fc, int oid, object[] values) : base(fc, oid, values)
        {
        }

        private int ShapeIndex { get { return ((GdbFeatureClass)m_table).ShapeIndex; } }

        public IGeometry Shape
        {
            get { return m_values[ShapeIndex] as IGeometry; }
            set { set_Value(ShapeIndex, value); }
        }

        public IGeometry ShapeCopy
        {
            get
            {
                IGeometry g = Shape;
                return g == null ? null : (IGeometry)((ESRI.ArcGIS.esriSystem.IClone)g).Clone();
            }
        }

        public IEnvelope Extent
        {
            get
            {
                IGeometry g = Shape;
                return g == null ? new EnvelopeClass() : g.Envelope;
            }
        }

        /// <summary>
        /// This is always esriFTSimple here. In ArcObjects, it follows the feature class, for
        /// example annotation.
        /// </summary>
        public esriFeatureType FeatureType { get { return esriFeatureType.esriFTSimple; } }
    }
}
