using System.Collections.Generic;
using ESRI.ArcGIS.Carto;

namespace dalraRa.Common
{
    /// <summary>
    /// Layer enumeration of maps.
    /// </summary>
    public static class MapExtensions
    {
        /// <summary>
        /// The map's layers from top to bottom; recursive also yields the layers inside group
        /// layers (after their group).
        /// </summary>
        public static IEnumerable<ILayer> GetLayers(this IMap map, bool recursive)
        {
            for (int i = 0; i < map.LayerCount; i++)
                foreach (ILayer layer in Expand(map.get_Layer(i), recursive))
                    yield return layer;
        }

        private static IEnumerable<ILayer> Expand(ILayer layer, bool recursive)
        {
            yield return layer;
            ICompositeLayer composite = layer as ICompositeLayer;
            if (!recursive || composite == null)
                yield break;
            for (int i = 0; i < composite.Count; i++)
                foreach (ILayer child in Expand(composite.get_Layer(i), true))
                    yield return child;
        }
    }
}
