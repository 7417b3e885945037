// Stand-in for the host GIS application's API (Geoprocessing): the toolboxes' contents, as a list of function
// names. The product's function library registers its functions here (name -> new function); the geoprocessor
// and IGPTool lookups find them by name.
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.Geoprocessing
{
    public static class GPFunctionRegistry
    {
        private static readonly Dictionary<string, Func<IGPFunction>> s_functions = new Dictionary<string, Func<IGPFunction>>(StringComparer.OrdinalIgnoreCase);

        public static void Register(string name, Func<IGPFunction> create)
        {
            s_functions[name] = create;
        }

        public static IEnumerable<string> Names
        {
            get { return s_functions.Keys; }
        }

        /// <summary>A new instance of the function of that name (a "Name_ToolboxAlias" name works too); null when none.</summary>
        public static IGPFunction Create(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            Func<IGPFunction> create;
            if (s_functions.TryGetValue(name, out create))
                return create();
            int underscore = name.LastIndexOf('_');
            if (underscore > 0 && s_functions.TryGetValue(name.Substring(0, underscore), out create))
                return create();
            return null;
        }
    }
}
