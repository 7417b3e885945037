/*
 * Wraps one business row as an OID and an array of field values indexed like the fields of the
 * feature class; rows built by the search results leave unread fields null.
 */
namespace BABusinessObjectsLib
{
    /// <summary>The values of one business (one per field of the business feature class) and its OID.</summary>
    public interface ABLRowValues
    {
        int Count { get; }
        int OID { get; }
        object GetAt(int fieldIndex);
        void SetAt(int fieldIndex, ref object value);
    }

    public class ABLRowValuesClass : ABLRowValues
    {
        private readonly object[] m_values;

        public ABLRowValuesClass(int oid, object[] values)
        {
            OID = oid;
            m_values = values;
        }

        public int Count
        {
            get { return m_values.Length; }
        }

        public int OID { get; private set; }

        public object GetAt(int fieldIndex)
        {
            return m_values[fieldIndex];
        }

        public void SetAt(int fieldIndex, ref object value)
        {
            // Writes into the array given to the constructor, so the caller's array sees the
            // change; value itself is left as passed.
            m_values[fieldIndex] = value;
        }
    }
}
