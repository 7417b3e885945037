/*
 * Holds the field choices for one geography level of a complex base type. It keeps either a base
 * field with a geography level field, or a weight field, but not both: a non-empty value on one
 * side clears the other side through the setters. GetPropertyvalues supplies the candidate field
 * names from the owning GeographyLevelInfo's layers.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BDSWizard.BDSHierarchy
{
    public class BaseTypeFieldsInfo : PropertyValuesList<string>
    {
        BaseTypeFieldsInfo() { }

        public BaseTypeFieldsInfo(GeographyLevelInfo geoLvl)
        {
            GeoLevelInfo = geoLvl;
        }

        string __baseField;
        [TypeConverter(typeof(FieldConverter))]
        [DisplayName("Base field")]
        public string BaseField
        {
            get
            {
                return __baseField;
            }
            set
            {
                __baseField = value;
                if (!String.IsNullOrEmpty(__baseField))
                    WeightField = String.Empty;
            }
        }

        string __weightField;
        [DisplayName("Weight field")]
        [TypeConverter(typeof(FieldConverter))]
        public string WeightField
        {
            get
            {
                return __weightField;
            }
            set
            {
                if (__weightField == value)
                    return;
                __weightField = value;
                if (!String.IsNullOrEmpty(__weightField))
                {
                    // Clearing BaseField here does not cascade back, because BaseField clears
                    // WeightField only for non-empty values.
                    GLField = String.Empty;
                    BaseField = String.Empty;
                }
            }
        }

        [TypeConverter(typeof(FieldConverter))]
        [DisplayName("Geography level field")]
        public string GLField
        {
            get;
            set;
        }

        /// <summary>
        /// This is an iterator, so the wrong-name exception is raised only when enumeration starts,
        /// not at the call. Object ID and geometry fields are skipped, and a layer that isn't
        /// ITableFields yields nothing.
        /// </summary>
        public IEnumerable<string> GetPropertyvalues(string propertyName)
        {

            ITableFields tableFields;
            switch (propertyName)
            {
                case "BaseField":
                case "WeightField":
                    // Base and weight candidates come from the blocks layer, and geography level
                    // candidates come from the BDS layer.
                    tableFields = GeoLevelInfo.BlocksLayer as ITableFields;
                    break;
                case "GLField":
                    tableFields = GeoLevelInfo.BDSLayer as ITableFields;
                    break;
                default:
                    throw new Exception("Wrong property name");
            }
            if (tableFields != null)
                for (int i = 0; i < tableFields.FieldCount; i++)
                {
                    var f = tableFields.get_Field(i);
                    if (f.Type == esriFieldType.esriFieldTypeOID || f.Type == esriFieldType.esriFieldTypeGeometry)
                        continue;
                    yield return f.Name;
                }
        }
        GeographyLevelInfo __geoInfo;
        [Browsable(false)]
        public GeographyLevelInfo GeoLevelInfo
        {
            get
            {
                return __geoInfo;
            }
            protected set
            {
                __geoInfo = value;
            }
        }
    }
}
