// Stand-in for the host GIS application's API (Geoprocessing): a tool of a toolbox; here each tool is a registered function.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPTool
    {
        string Name { get; }
        string DisplayName { get; }
        IArray ParameterInfo { get; }
    }

    public class GPFunctionTool : IGPTool
    {
        private readonly IGPFunction m_function;

        public GPFunctionTool(IGPFunction function)
        {
            m_function = function;
        }

        /// <summary>The tool of a registered function; null when no function has that name.</summary>
        public static GPFunctionTool Find(string name)
        {
            IGPFunction f = GPFunctionRegistry.Create(name);
            return f == null ? null : new GPFunctionTool(f);
        }

        public IGPFunction Function
        {
            get { return m_function; }
        }

        public string Name
        {
            get { return m_function.Name; }
        }

        public string DisplayName
        {
            get { return m_function.DisplayName; }
        }

        public IArray ParameterInfo
        {
            get { return m_function.ParameterInfo; }
        }
    }
}
