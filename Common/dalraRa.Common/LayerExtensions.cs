using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ESRI.ArcGIS.Carto;

namespace dalraRa.Common
{
    /// <summary>
    /// Named values attached to layers by the product (e.g. "BAAttachedLayerId", which ties a
    /// layer to the project explorer's node), kept while the layer object lives.
    /// </summary>
    public static class LayerExtensions
    {
        private static readonly ConditionalWeakTable<ILayer, Dictionary<string, object>> s_values = new ConditionalWeakTable<ILayer, Dictionary<string, object>>();

        public static void SetValue(this ILayer layer, string name, object value)
        {
            s_values.GetOrCreateValue(layer)[name] = value;
        }

        /// <summary>The value, or null when none was attached.</summary>
        public static object GetValue(this ILayer layer, string name)
        {
            Dictionary<string, object> values;
            object value;
            if (s_values.TryGetValue(layer, out values) && values.TryGetValue(name, out value))
                return value;
            return null;
        }

        /// <summary>Whether any feature of the layer is selected.</summary>
        public static bool AnyFeatures(this IFeatureSelection selection)
        {
            return selection.SelectionSet != null && selection.SelectionSet.Count > 0;
        }
    }
}
