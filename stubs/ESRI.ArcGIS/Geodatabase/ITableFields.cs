// Stand-in for the host GIS API: the fields of a layer or standalone table as shown, each with its display information.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFieldInfo
    {
        string Alias { get; set; }
        bool Visible { get; set; }
    }

    public interface ITableFields
    {
        int FieldCount { get; }
        IField get_Field(int index);
        IFieldInfo get_FieldInfo(int index);
        int FindField(string fieldName);
        IndexedProperty<IFieldInfo> FieldInfo { get; }
    }

    public class FieldInfo : IFieldInfo
    {
        public string Alias { get; set; }
        public bool Visible { get; set; }
    }

    public class FieldInfoClass : FieldInfo
    {
    }
}
