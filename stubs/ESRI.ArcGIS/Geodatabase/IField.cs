// Stand-in for the host GIS API: a field of a table or feature class.
using System;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IField
    {
        string Name { get; }
        string AliasName { get; }
        esriFieldType Type { get; }
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
        bool IsNullable { get; }
        bool Editable { get; }
        bool Required { get; }
        object DefaultValue { get; }
        IGeometryDef GeometryDef { get; }
        /// <summary>The variant type (VT_*) of the field's values.</summary>
        int VarType { get; }
        /// <summary>
        /// Clone is not a member of IField in ArcObjects, where a field is copied through IClone;
        /// this stub adds it to the interface.
        /// </summary>
        IField Clone();
    }

    public interface IFieldEdit : IField
    {
        new string Name { get; set; }
        new string AliasName { get; set; }
        new esriFieldType Type { get; set; }
        new int Length { get; set; }
        new int Precision { get; set; }
        new int Scale { get; set; }
        new bool IsNullable { get; set; }
        new bool Editable { get; set; }
        new bool Required { get; set; }
        new object DefaultValue { get; set; }
        new IGeometryDef GeometryDef { get; set; }
        string Name_2 { set; }
        string AliasName_2 { set; }
        esriFieldType Type_2 { set; }
        int Length_2 { set; }
        int Precision_2 { set; }
        int Scale_2 { set; }
        bool IsNullable_2 { set; }
        bool Editable_2 { set; }
        bool Required_2 { set; }
        object DefaultValue_2 { set; }
        IGeometryDef GeometryDef_2 { set; }
    }

    public class Field : IFieldEdit, ESRI.ArcGIS.esriSystem.IClone
    {
        private string m_name = "";
        private string m_alias;

        public Field()
        {
            IsNullable = true;
            Editable = true;
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value ?? ""; }
        }
        public string AliasName
        {
            get { return string.IsNullOrEmpty(m_alias) ? m_name : m_alias; }
            set { m_alias = value; }
        }

        private esriFieldType m_type;

        /// <summary>
        /// VT_I2 (2) small integers, VT_I4 (3) integers and OIDs, VT_R4 (4), VT_R8 (5), VT_DATE (7),
        /// VT_BSTR (8) text and GUIDs, VT_UNKNOWN (13) geometries and rasters, VT_ARRAY|VT_UI1 (8209) blobs.
        /// </summary>
        public int VarType
        {
            get
            {
                switch (m_type)
                {
                    case esriFieldType.esriFieldTypeSmallInteger: return 2;
                    case esriFieldType.esriFieldTypeInteger:
                    case esriFieldType.esriFieldTypeOID: return 3;
                    case esriFieldType.esriFieldTypeSingle: return 4;
                    case esriFieldType.esriFieldTypeDouble: return 5;
                    case esriFieldType.esriFieldTypeDate: return 7;
                    case esriFieldType.esriFieldTypeGeometry:
                    case esriFieldType.esriFieldTypeRaster: return 13;
                    case esriFieldType.esriFieldTypeBlob: return 8209;
                    default: return 8;
                }
            }
        }

        public esriFieldType Type
        {
            get { return m_type; }
            set { Type_2 = value; }
        }

        public int Length { get; set; }
        public int Precision { get; set; }
        public int Scale { get; set; }
        public bool IsNullable { get; set; }
        public bool Editable { get; set; }
        public bool Required { get; set; }
        public object DefaultValue { get; set; }
        public IGeometryDef GeometryDef { get; set; }

        public string Name_2 { set { m_name = value ?? ""; } }
        public string AliasName_2 { set { m_alias = value; } }

        public esriFieldType Type_2
        {
            set
            {
                m_type = value;
                if (value == esriFieldType.esriFieldTypeOID || value == esriFieldType.esriFieldTypeGeometry)
                {
                    Required = true;
                    IsNullable = value == esriFieldType.esriFieldTypeGeometry;
                    Editable = value == esriFieldType.esriFieldTypeGeometry;
                }
                if (value == esriFieldType.esriFieldTypeString && Length == 0)
                    Length = 50;
            }
        }

        public int Length_2 { set { Length = value; } }
        public int Precision_2 { set { Precision = value; } }
        public int Scale_2 { set { Scale = value; } }
        public bool IsNullable_2 { set { IsNullable = value; } }
        public bool Editable_2 { set { Editable = value; } }
        public bool Required_2 { set { Required = value; } }
        public object DefaultValue_2 { set { DefaultValue = value; } }
        public IGeometryDef GeometryDef_2 { set { GeometryDef = value; } }

        public IField Clone()
        {
            return (IField)((ESRI.ArcGIS.esriSystem.IClone)this).Clone();
        }

        ESRI.ArcGIS.esriSystem.IClone ESRI.ArcGIS.esriSystem.IClone.Clone()
        {
            Field f = (Field)MemberwiseClone();
            if (GeometryDef is ESRI.ArcGIS.esriSystem.IClone)
                f.GeometryDef = (IGeometryDef)((ESRI.ArcGIS.esriSystem.IClone)GeometryDef).Clone();
            return f;
        }

        public void Assign(ESRI.ArcGIS.esriSystem.IClone src)
        {
            Field f = (Field)src;
            m_name = f.m_name; m_alias = f.m_alias; m_type = f.m_type; Length = f.Length; Precision = f.Precision; Scale = f.Scale;
            IsNullable = f.IsNullable; Editable = f.Editable; Required = f.Required; DefaultValue = f.DefaultValue; GeometryDef = f.GeometryDef;
        }

        public bool IsEqual(ESRI.ArcGIS.esriSystem.IClone other)
        {
            Field f = other as Field;
            return f != null && string.Equals(f.m_name, m_name, StringComparison.OrdinalIgnoreCase) && f.Type == Type;
        }

        public bool IsIdentical(ESRI.ArcGIS.esriSystem.IClone other)
        {
            return ReferenceEquals(this, other);
        }

        public override string ToString()
        {
            return m_name;
        }
    }

    /// <summary>A field is also a geoprocessing value (of the field type): its text is the field name.</summary>
    public class FieldClass : Field, ESRI.ArcGIS.Geoprocessing.IGPValue
    {
        ESRI.ArcGIS.Geoprocessing.IGPDataType ESRI.ArcGIS.Geoprocessing.IGPValue.DataType
        {
            get { return new ESRI.ArcGIS.Geoprocessing.FieldTypeClass(); }
        }

        string ESRI.ArcGIS.Geoprocessing.IGPValue.GetAsText()
        {
            return Name;
        }

        IGPMessage ESRI.ArcGIS.Geoprocessing.IGPValue.SetAsText(string text)
        {
            Name = text;
            return null;
        }

        bool ESRI.ArcGIS.Geoprocessing.IGPValue.IsEmpty()
        {
            return string.IsNullOrEmpty(Name);
        }

        void ESRI.ArcGIS.Geoprocessing.IGPValue.Empty()
        {
            Name = null;
        }
    }
}
