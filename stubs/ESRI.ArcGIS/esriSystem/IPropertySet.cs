// Stand-in for the host GIS application's API (esriSystem): a set of named values (names compare case-insensitively).
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
    public interface IPropertySet
    {
        int Count { get; }
        object GetProperty(string name);
        void SetProperty(string name, object value);
        void RemoveProperty(string name);
        void GetAllProperties(out object names, out object values);
        void GetProperties(object names, out object values);
        void SetProperties(object names, object values);
        bool IsEqual(IPropertySet propertySet);
    }

    public class PropertySetClass : IPropertySet, IClone
    {
        private readonly List<KeyValuePair<string, object>> m_props = new List<KeyValuePair<string, object>>();

        public int Count
        {
            get { return m_props.Count; }
        }

        private int IndexOf(string name)
        {
            for (int i = 0; i < m_props.Count; i++)
                if (string.Equals(m_props[i].Key, name, StringComparison.OrdinalIgnoreCase))
                    return i;
            return -1;
        }

        /// <summary>Returns the value; throws a COMException when there is no such property (as the callers' try/catch readers expect).</summary>
        public object GetProperty(string name)
        {
            int i = IndexOf(name);
            if (i < 0)
                throw new System.Runtime.InteropServices.COMException("The property " + name + " was not found.");
            return m_props[i].Value;
        }

        public void SetProperty(string name, object value)
        {
            int i = IndexOf(name);
            if (i < 0)
                m_props.Add(new KeyValuePair<string, object>(name, value));
            else
                m_props[i] = new KeyValuePair<string, object>(m_props[i].Key, value);
        }

        public void RemoveProperty(string name)
        {
            int i = IndexOf(name);
            if (i >= 0)
                m_props.RemoveAt(i);
        }

        /// <summary>Names as object[] of strings and values as object[], in insertion order.</summary>
        public void GetAllProperties(out object names, out object values)
        {
            object[] n = new object[m_props.Count];
            object[] v = new object[m_props.Count];
            for (int i = 0; i < m_props.Count; i++)
            {
                n[i] = m_props[i].Key;
                v[i] = m_props[i].Value;
            }
            names = n;
            values = v;
        }

        public void GetProperties(object names, out object values)
        {
            System.Collections.IList list = names as System.Collections.IList;
            if (list == null)
                list = new object[] { names };
            object[] v = new object[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                int index = IndexOf(Convert.ToString(list[i]));
                v[i] = index < 0 ? null : m_props[index].Value;
            }
            values = v;
        }

        public void SetProperties(object names, object values)
        {
            System.Collections.IList n = names as System.Collections.IList;
            System.Collections.IList v = values as System.Collections.IList;
            if (n == null || v == null)
            {
                SetProperty(Convert.ToString(names), values);
                return;
            }
            for (int i = 0; i < n.Count; i++)
                SetProperty(Convert.ToString(n[i]), v[i]);
        }

        public bool IsEqual(IPropertySet propertySet)
        {
            if (propertySet == null || propertySet.Count != Count)
                return false;
            object values;
            propertySet.GetProperties(m_props.ConvertAll(p => (object)p.Key).ToArray(), out values);
            object[] other = (object[])values;
            for (int i = 0; i < m_props.Count; i++)
                if (!object.Equals(m_props[i].Value, other[i]))
                    return false;
            return true;
        }

        public IClone Clone()
        {
            PropertySetClass copy = new PropertySetClass();
            foreach (KeyValuePair<string, object> p in m_props)
                copy.m_props.Add(new KeyValuePair<string, object>(p.Key, p.Value is IClone ? ((IClone)p.Value).Clone() : p.Value));
            return copy;
        }

        public void Assign(IClone src)
        {
            PropertySetClass other = src as PropertySetClass;
            if (other == null)
                throw new ArgumentException("src");
            m_props.Clear();
            m_props.AddRange(other.m_props);
        }

        public bool IsEqual(IClone other)
        {
            return IsEqual(other as IPropertySet);
        }

        public bool IsIdentical(IClone other)
        {
            return ReferenceEquals(this, other);
        }
    }
}
