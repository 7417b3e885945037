// Stand-in for the host GIS application's API (Geoprocessing): a parameter of a tool (its name, data type, direction
// and value). IGPParameter reads it, IGPParameterEdit sets it up.
namespace ESRI.ArcGIS.Geoprocessing
{
    /// <summary>
    /// A tool parameter has a read view and an edit view, and GPParameter implements both as plain
    /// properties over one set of values, enabled by default.
    /// </summary>
    public interface IGPParameter
    {
        string Name { get; }
        string DisplayName { get; }
        IGPDataType DataType { get; }
        IGPValue Value { get; }
        esriGPParameterDirection Direction { get; }
        esriGPParameterType ParameterType { get; }
        bool Enabled { get; }
        bool Altered { get; }
        IGPDomain Domain { get; }
        string Category { get; }
    }

    public interface IGPParameter3 : IGPParameter
    {
    }

    public interface IGPParameterEdit
    {
        string Name { get; set; }
        string DisplayName { get; set; }
        IGPDataType DataType { get; set; }
        IGPValue Value { get; set; }
        esriGPParameterDirection Direction { get; set; }
        esriGPParameterType ParameterType { get; set; }
        bool Enabled { get; set; }
        bool Altered { get; set; }
        IGPDomain Domain { get; set; }
        string Category { get; set; }
    }

    public interface IGPParameterEdit3 : IGPParameterEdit
    {
    }

    public class GPParameter : IGPParameter3, IGPParameterEdit3
    {
        public GPParameter()
        {
            Enabled = true;
        }

        public string Name { get; set; }
        public string DisplayName { get; set; }
        public IGPDataType DataType { get; set; }
        public IGPValue Value { get; set; }
        public esriGPParameterDirection Direction { get; set; }
        public esriGPParameterType ParameterType { get; set; }
        public bool Enabled { get; set; }
        public bool Altered { get; set; }
        public IGPDomain Domain { get; set; }
        public string Category { get; set; }

        public override string ToString()
        {
            return Name + "=" + (Value == null ? "" : Value.GetAsText());
        }
    }

    public class GPParameterClass : GPParameter
    {
    }
}
