using System.IO;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
    /// <summary>
    /// A layer named by Uri: the path of a data set or layer file, or the name of a layer of the
    /// map. FeatureLayer opens it (null when nothing answers to the Uri).
    /// </summary>
    public class LayerReference
    {
        public string Uri { get; set; }

        public IFeatureLayer FeatureLayer
        {
            get
            {
                if (string.IsNullOrEmpty(Uri))
                    return null;
                // A .lyr path that doesn't exist goes on to be tried as a data set and then as a
                // layer name.
                if (Uri.EndsWith(".lyr", System.StringComparison.OrdinalIgnoreCase) && File.Exists(Uri))
                    return DBUtilities.OpenLayerFile(Uri) as IFeatureLayer;
                IFeatureClass featureClass = null;
                try
                {
                    // A failed open is no error, because the Uri may instead be the name of a
                    // layer in the map.
                    featureClass = DBUtilities.OpenDataset(Uri) as IFeatureClass;
                }
                catch (System.Exception ex)
                {
                    Logger.Trace("LayerReference: " + ex.Message);
                }
                if (featureClass != null)
                {
                    IFeatureLayer layer = new FeatureLayerClass();
                    layer.FeatureClass = featureClass;
                    // For example, "C:\data\stores.shp" gives the layer name "stores".
                    layer.Name = Path.GetFileNameWithoutExtension(Uri);
                    return layer;
                }
                IApplication application = UtilitiesDesktop.GetApplication();
                IMxDocument document = application != null ? application.Document as IMxDocument : null;
                // Only the focus map is searched, and the first match in depth-first order wins.
                return document != null ? FindLayer(document.FocusMap, Uri) : null;
            }
        }

        private static IFeatureLayer FindLayer(IMap map, string name)
        {
            for (int i = 0; i < map.LayerCount; i++)
            {
                IFeatureLayer found = FindLayer(map.get_Layer(i), name);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static IFeatureLayer FindLayer(ILayer layer, string name)
        {
            ICompositeLayer group = layer as ICompositeLayer;
            for (int i = 0; group != null && i < group.Count; i++)
            {
                IFeatureLayer found = FindLayer(group.get_Layer(i), name);
                if (found != null)
                    return found;
            }
            // The children of a group are searched before the group itself. Names must match
            // exactly, including case.
            return layer is IFeatureLayer && layer.Name == name ? (IFeatureLayer)layer : null;
        }
    }
}
