/*
 * Turns packed per-record field values back into typed objects. Each GetValue call asks the
 * PackedValues store to fill one shared value buffer for an index. It then reads those bytes by
 * the esriFieldType fixed at construction: UTF-8 text for strings, and BitConverter in machine
 * byte order for the numeric and date types. The string variants turn a missing value into an
 * empty string, and the overloads taking FieldValueForOID pass its OID as the index. Every call
 * writes into the same instance buffers, so concurrent calls on one instance would overwrite each
 * other's bytes.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BAAddBusinessListings.BusinessIndexBuilder
{
    public class FieldValueProvider
    {
        /// <summary>
        /// Source of the packed bytes; FillBufferByValue is the only member called after
        /// construction.
        /// </summary>
        private PackedValues m_packedValues;
        private System.Text.UTF8Encoding m_utf8Encoder;
        /// <summary>
        /// Counts GetValue calls so that every ten-millionth call can pump messages and force a
        /// collection.
        /// </summary>
        private int m_cntCallOfGetValue = 0;

        //reusable buffers
        private byte[] m_reusableBufferOfValue;
        /// <summary>
        /// Fixed-width scratch buffers, allocated once so that decoding a value does not allocate a
        /// new array per call.
        /// </summary>
        private byte[] m_reusableBufferForIntegerValue;
        private byte[] m_reusableBufferForSmallIntegerValue;
        private byte[] m_reusableBufferForDoubleValue;
        private byte[] m_reusableBufferForSingleValue;
        private byte[] m_reusableBufferForDateValue;

        /// <summary>
        /// Set once in the constructor. Types other than string, integer, small integer, double,
        /// single and date match no branch, so GetValue returns null for them.
        /// </summary>
        private esriFieldType m_fieldType;

        public FieldValueProvider(PackedValues packedValues, esriFieldType fieldType)
        {
            m_packedValues = packedValues;
            m_fieldType = fieldType;

            //allocate reusable buffers
            m_reusableBufferOfValue                     = new byte[packedValues.MaxNumberOfBytesInValue];
            m_reusableBufferForIntegerValue             = new byte[sizeof(int)];
            // sizeof(int)/2 is 2 bytes, the same width as the short read in the small-integer
            // branch.
            m_reusableBufferForSmallIntegerValue        = new byte[sizeof(int)/2];
            m_reusableBufferForDoubleValue              = new byte[sizeof(double)];
            // Dates take 8 bytes because they are stored as a double in OLE Automation date form.
            m_reusableBufferForDateValue                = new byte[sizeof(double)];
            m_reusableBufferForSingleValue              = new byte[sizeof(float)];

            m_utf8Encoder = new System.Text.UTF8Encoding();
        }

        public IComparable GetValue(int index)
        {
            int numberOfBytesFilled;
             // FillBufferByValue writes the value for index into the shared buffer and reports how
             // many bytes it wrote. Only that prefix is valid; later bytes may still hold an
             // earlier, longer value.
             m_packedValues.FillBufferByValue(index, m_reusableBufferOfValue, out numberOfBytesFilled);

            IComparable val = null;
            // Zero filled bytes means a missing value and yields null whatever the field type.
            if (numberOfBytesFilled == 0)
            {
                val = null;
            }
            else if (m_fieldType == esriFieldType.esriFieldTypeString)
            {
                // Strings have no fixed width, so only the filled byte count is decoded.
                val = m_utf8Encoder.GetString(m_reusableBufferOfValue, 0, numberOfBytesFilled);
            }
            else if (m_fieldType == esriFieldType.esriFieldTypeInteger)
            {
                 // Each numeric branch requires an exact width. For example, an integer field that
                 // filled 2 bytes throws here instead of reading 2 leftover bytes.
                 if (numberOfBytesFilled != sizeof(int))
                {
                     throw new Exception("Exception at FieldValueProvider#GetValue() for esriFieldTypeInteger field type for index " 
                         + index + " : numberOfBytesFilled != sizeof(int) where numberOfBytesFilled = " + numberOfBytesFilled);
                }
                // The copy places exactly the value's bytes at offset 0, where BitConverter reads
                // them.
                Array.Copy(m_reusableBufferOfValue, m_reusableBufferForIntegerValue, sizeof(int));
                val = System.BitConverter.ToInt32(m_reusableBufferForIntegerValue, 0);
            }
            else if (m_fieldType == esriFieldType.esriFieldTypeSmallInteger)
            {
                 if (numberOfBytesFilled != sizeof(short))
                {
                     throw new Exception("Exception at FieldValueProvider#GetValue() for esriFieldTypeSmallInteger field type for index " 
                         + index + " : numberOfBytesFilled != sizeof(short) where numberOfBytesFilled = " + numberOfBytesFilled);
                }
                Array.Copy(m_reusableBufferOfValue, m_reusableBufferForSmallIntegerValue, sizeof(short));
                val = System.BitConverter.ToInt16(m_reusableBufferForSmallIntegerValue, 0);
            }
            else if (m_fieldType == esriFieldType.esriFieldTypeDouble)
            {
                 if (numberOfBytesFilled != sizeof(double))
                {
                     throw new Exception("Exception at FieldValueProvider#GetValue() for esriFieldTypeDouble field type for index " 
                         + index + " : numberOfBytesFilled != sizeof(short) where numberOfBytesFilled = " + numberOfBytesFilled);
                }
                Array.Copy(m_reusableBufferOfValue, m_reusableBufferForDoubleValue, sizeof(double));
                val = System.BitConverter.ToDouble(m_reusableBufferForDoubleValue, 0);
            }
            else if (m_fieldType == esriFieldType.esriFieldTypeSingle)
            {
                 if (numberOfBytesFilled != sizeof(float))
                {
                     throw new Exception("Exception at FieldValueProvider#GetValue() for esriFieldTypeSingle field type for index " 
                         + index + " : numberOfBytesFilled != sizeof(short) where numberOfBytesFilled = " + numberOfBytesFilled);
                }
                Array.Copy(m_reusableBufferOfValue, m_reusableBufferForDoubleValue, sizeof(float));
                val = System.BitConverter.ToSingle(m_reusableBufferForDoubleValue, 0);
            }
            else if (m_fieldType == esriFieldType.esriFieldTypeDate)
            {
                if (numberOfBytesFilled != sizeof(long))
                {
                    throw new Exception("Exception at FieldValueProvider#GetValue() for esriFieldTypeDate field type for index "
                        + index + " : numberOfBytesFilled != sizeof(long) where numberOfBytesFilled = " + numberOfBytesFilled);
                }
                Array.Copy(m_reusableBufferOfValue, m_reusableBufferForDateValue, sizeof(long));
                // The 8 bytes are read as a double and FromOADate turns that OLE Automation value
                // into a DateTime.
                val = DateTime.FromOADate(System.BitConverter.ToDouble(m_reusableBufferForDateValue, 0));
            }

            m_cntCallOfGetValue++;
            // On every 10,000,000th call, DoEvents lets the Windows Forms message loop run during
            // long scans. The collect, wait-for-finalizers, collect sequence also reclaims objects
            // whose finalizers ran in the first pass.
            if (m_cntCallOfGetValue % 10000000 == 0)
            {
                Application.DoEvents();
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();
            }

            return val;
        }

        /// <summary>
        /// Uses featureInfo.OID directly as the index into the packed values.
        /// </summary>
        public IComparable GetValue2(FieldValueForOID featureInfo)
        {
            return GetValue(featureInfo.OID);
        }

        /// <summary>
        /// A null value, including a zero-byte one, becomes an empty string. Other values use their
        /// own ToString, so numbers and dates follow the current culture.
        /// </summary>
        public String GetValueAsString(int index)
        {
            Object val = GetValue(index);
            if (val == null)
                return "";
            else
                return val.ToString();
        }

        public String GetValueAsString2(FieldValueForOID featureInfo)
        {
            return GetValueAsString(featureInfo.OID);
        }

    }
}
