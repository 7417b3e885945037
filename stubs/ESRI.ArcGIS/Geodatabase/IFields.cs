// Stand-in for the host GIS API: the field list of a table or feature class.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFields
    {
        int FieldCount { get; }
        IField get_Field(int index);
        int FindField(string name);
        IndexedProperty<IField> Field { get; }
    }

    public interface IFieldsEdit : IFields
    {
        void set_Field(int index, IField field);
        void AddField(IField field);
        void DeleteField(IField field);
    }

    public class FieldsClass : IFieldsEdit, ESRI.ArcGIS.esriSystem.IClone
    {
        private readonly List<IField> m_fields = new List<IField>();

        public int FieldCount { get { return m_fields.Count; } }

        public IndexedProperty<IField> Field { get { return new IndexedProperty<IField>(get_Field, set_Field); } }

        public IField get_Field(int index)
        {
            return m_fields[index];
        }

        /// <summary>Index of the field, by name without case (a "table.field" name matches by its last part); -1 if none.</summary>
        public int FindField(string name)
        {
            if (string.IsNullOrEmpty(name))
                return -1;
            for (int i = 0; i < m_fields.Count; i++)
            {
                if (m_fields[i] != null && string.Equals(m_fields[i].Name, name, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            int dot = name.LastIndexOf('.');
            if (dot >= 0)
                return FindField(name.Substring(dot + 1));
            return -1;
        }

        public void set_Field(int index, IField field)
        {
            while (m_fields.Count <= index)
                m_fields.Add(null);
            m_fields[index] = field;
        }

        public void AddField(IField field)
        {
            m_fields.Add(field);
        }

        public void DeleteField(IField field)
        {
            int i = m_fields.IndexOf(field);
            if (i < 0 && field != null)
                i = FindField(field.Name);
            if (i >= 0)
                m_fields.RemoveAt(i);
        }

        public ESRI.ArcGIS.esriSystem.IClone Clone()
        {
            var copy = new FieldsClass();
            foreach (IField f in m_fields)
                copy.m_fields.Add(f is ESRI.ArcGIS.esriSystem.IClone ? (IField)((ESRI.ArcGIS.esriSystem.IClone)f).Clone() : f);
            return copy;
        }

        public void Assign(ESRI.ArcGIS.esriSystem.IClone src)
        {
            FieldsClass other = (FieldsClass)src;
            m_fields.Clear();
            m_fields.AddRange(((FieldsClass)other.Clone()).m_fields);
        }

        public bool IsEqual(ESRI.ArcGIS.esriSystem.IClone other)
        {
            FieldsClass f = other as FieldsClass;
            return f != null && f.m_fields.Count == m_fields.Count
                && m_fields.Zip(f.m_fields, (a, b) => a != null && b != null && string.Equals(a.Name, b.Name, StringComparison.OrdinalIgnoreCase) && a.Type == b.Type).All(x => x);
        }

        public bool IsIdentical(ESRI.ArcGIS.esriSystem.IClone other)
        {
            return ReferenceEquals(this, other);
        }
    }
}
