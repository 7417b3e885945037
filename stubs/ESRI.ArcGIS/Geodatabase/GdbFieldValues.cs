// Stand-in for the host GIS API: converts values to a field's type as the host stores them (null becomes DBNull).
using System;
using System.Globalization;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public static class GdbFieldValues
    {
        public static object Convert(IField field, object value)
        {
            if (value == null || value is DBNull)
                return DBNull.Value;
            if (value is string && ((string)value).Length == 0 && field.Type != esriFieldType.esriFieldTypeString)
                return DBNull.Value;
            CultureInfo ci = CultureInfo.InvariantCulture;
            switch (field.Type)
            {
                case esriFieldType.esriFieldTypeSmallInteger:
                    return System.Convert.ToInt16(value, ci);
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeOID:
                    return System.Convert.ToInt32(value, ci);
                case esriFieldType.esriFieldTypeSingle:
                    return System.Convert.ToSingle(value, ci);
                case esriFieldType.esriFieldTypeDouble:
                    return System.Convert.ToDouble(value, ci);
                case esriFieldType.esriFieldTypeString:
                case esriFieldType.esriFieldTypeGUID:
                case esriFieldType.esriFieldTypeGlobalID:
                case esriFieldType.esriFieldTypeXML:
                    return value is IFormattable ? ((IFormattable)value).ToString(null, ci) : value.ToString();
                case esriFieldType.esriFieldTypeDate:
                    return System.Convert.ToDateTime(value, ci);
                case esriFieldType.esriFieldTypeGeometry:
                    if (!(value is IGeometry))
                        throw new ArgumentException("Not a geometry: " + value);
                    return value;
                default:
                    return value;
            }
        }
    }
}
