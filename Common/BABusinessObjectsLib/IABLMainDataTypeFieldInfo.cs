using ESRI.ArcGIS.Geodatabase;

namespace BABusinessObjectsLib
{
    /// <summary>
    /// A business field holding type codes (e.g. SIC/NAICS) whose names come from a type table:
    /// NameField holds the type name, ValueField the code.
    /// </summary>
    public interface IABLMainDataTypeFieldInfo : IABLMainDataFieldInfo
    {
        ITable TypeTable { get; set; }
        string NameField { get; set; }
        string ValueField { get; set; }
    }

    public class ABLMainDataTypeFieldInfoClass : ABLMainDataFieldInfoClass, IABLMainDataTypeFieldInfo
    {
        public ITable TypeTable { get; set; }
        public string NameField { get; set; }
        public string ValueField { get; set; }
    }
}
