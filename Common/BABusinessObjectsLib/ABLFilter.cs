using System;

namespace BABusinessObjectsLib
{
    /// <summary>
    /// A filter of search results on one field: a value (rows holding it) or a range (rows whose
    /// value lies between Min and Max, both included). NumberOfFeatures = the rows of the
    /// results it was counted on; -1 when not counted.
    /// </summary>
    public interface ABLFilter
    {
        int FieldIndex { get; }
        object SingleValue { get; }
        int NumberOfFeatures { get; }
        bool IsRange { get; }
        double Min { get; }
        double Max { get; }

        void InitRange(int fieldIndex, double min, double max);
        void InitValue(int fieldIndex, object value, int numberOfFeatures);

        /// <summary>Whether a row's value of the field passes the filter.</summary>
        bool Passes(object value);
    }

    public class ABLFilterClass : ABLFilter
    {
        public int FieldIndex { get; private set; }
        public object SingleValue { get; private set; }
        public int NumberOfFeatures { get; set; }
        public bool IsRange { get; private set; }
        public double Min { get; private set; }
        public double Max { get; private set; }

        public ABLFilterClass()
        {
            NumberOfFeatures = -1;
        }

        public void InitRange(int fieldIndex, double min, double max)
        {
            FieldIndex = fieldIndex;
            IsRange = true;
            Min = min;
            Max = max;
            SingleValue = min;
        }

        public void InitValue(int fieldIndex, object value, int numberOfFeatures)
        {
            FieldIndex = fieldIndex;
            IsRange = false;
            SingleValue = value;
            NumberOfFeatures = numberOfFeatures;
        }

        public bool Passes(object value)
        {
            if (value is DBNull)
                value = null;
            if (IsRange)
            {
                if (value == null)
                    return false;
                double v = Convert.ToDouble(value);
                return v >= Min && v <= Max;
            }
            return SingleValue == null ? value == null : value != null && Equals(Convert.ToString(SingleValue), Convert.ToString(value));
        }
    }
}
