// Stand-in for the host GIS application's API (Geoprocessing): the data element types of tool parameters (feature
// class, folder, file, text file: their value is a catalog path) and the field type (its value is a field name).
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IDataElement
    {
        string CatalogPath { get; set; }
        string Name { get; }
    }

    /// <summary>A value that names a dataset, folder or file by its path.</summary>
    public class DataElementValue : GPValue, IDataElement
    {
        private readonly IGPDataType m_type;

        public DataElementValue(IGPDataType type)
        {
            m_type = type;
        }

        public string CatalogPath { get; set; }

        public string Name
        {
            get { return string.IsNullOrEmpty(CatalogPath) ? "" : System.IO.Path.GetFileName(CatalogPath.TrimEnd('\\', '/')); }
        }

        public override IGPDataType DataType
        {
            get { return m_type; }
        }

        public override string GetAsText()
        {
            return CatalogPath ?? "";
        }

        public override IGPMessage SetAsText(string text)
        {
            CatalogPath = text;
            return null;
        }

        public override bool IsEmpty()
        {
            return string.IsNullOrEmpty(CatalogPath);
        }

        public override void Empty()
        {
            CatalogPath = null;
        }
    }

    public class DEFeatureClassType : GPDataType
    {
        public override string Name
        {
            get { return "DEFeatureClass"; }
        }

        protected override IGPValue NewValue()
        {
            return new DataElementValue(this);
        }
    }

    public class DEFeatureClassTypeClass : DEFeatureClassType
    {
    }

    public class DEFolderType : GPDataType
    {
        public override string Name
        {
            get { return "DEFolder"; }
        }

        protected override IGPValue NewValue()
        {
            return new DataElementValue(this);
        }
    }

    public class DEFolderTypeClass : DEFolderType
    {
    }

    public class DEFileType : GPDataType
    {
        public override string Name
        {
            get { return "DEFile"; }
        }

        protected override IGPValue NewValue()
        {
            return new DataElementValue(this);
        }
    }

    public class DEFileTypeClass : DEFileType
    {
    }

    public class DETextFileType : GPDataType
    {
        public override string Name
        {
            get { return "DETextFile"; }
        }

        protected override IGPValue NewValue()
        {
            return new DataElementValue(this);
        }
    }

    public class DETextFileTypeClass : DETextFileType
    {
    }

    /// <summary>The field parameter type: its value is a field name (text).</summary>
    public class FieldType : GPDataType
    {
        public override string Name
        {
            get { return "Field"; }
        }

        protected override IGPValue NewValue()
        {
            return new GPStringClass();
        }
    }

    public class FieldTypeClass : FieldType
    {
    }
}
