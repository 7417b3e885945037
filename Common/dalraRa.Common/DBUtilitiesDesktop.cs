using System;
using System.Collections;
using System.IO;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
    /// <summary>
    /// Data helpers that work with layers and layer files.
    /// </summary>
    public static class DBUtilitiesDesktop
    {
        /// <summary>
        /// The path of the feature class a layer file shows; when the layer file doesn't exist
        /// yet, the shapefile beside it with the same name (where a function writes the item's
        /// output before the layer file is made).
        /// </summary>
        public static string GetMainFeatureClassPathByLayerPath(string layerPath)
        {
            if (File.Exists(layerPath))
            {
                IFeatureLayer layer = DBUtilities.OpenLayerFile(layerPath) as IFeatureLayer;
                if (layer != null && layer.FeatureClass != null)
                    return DBUtilities.GetFeatureClassPath(layer.FeatureClass);
            }
            return Path.ChangeExtension(layerPath, ".shp");
        }

        /// <summary>The feature class at the path (see DBUtilities.OpenDataset), or null.</summary>
        public static IFeatureClass OpenFeatureClass(string path)
        {
            return DBUtilities.OpenDataset(path) as IFeatureClass;
        }

        /// <summary>Deletes the dataset (nothing when it is null).</summary>
        public static void DeleteDataset(IDataset dataset)
        {
            if (dataset != null && dataset.CanDelete())
                dataset.Delete();
        }

        /// <summary>The first feature layer of the map (also in groups) showing the feature class.</summary>
        public static IFeatureLayer FindFeatureLayerByFeatureClass(IMap map, IFeatureClass featureClass)
        {
            for (int i = 0; map != null && i < map.LayerCount; i++)
            {
                IFeatureLayer found = Find(map.get_Layer(i), (IDataset)featureClass);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static IFeatureLayer Find(ILayer layer, IDataset dataset)
        {
            IFeatureLayer featureLayer = layer as IFeatureLayer;
            if (featureLayer != null && featureLayer.FeatureClass != null && DBUtilities.IsSameDataset((IDataset)featureLayer.FeatureClass, dataset))
                return featureLayer;
            ICompositeLayer composite = layer as ICompositeLayer;
            for (int i = 0; composite != null && i < composite.Count; i++)
            {
                IFeatureLayer found = Find(composite.get_Layer(i), dataset);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The name of the first field whose name matches one of the candidates, ignoring case:
        /// first an equal name, else a name containing a candidate; empty when none matches.
        /// </summary>
        public static string FindSimilarField(IFields fields, IList candidates)
        {
            foreach (object candidate in candidates)
                for (int i = 0; i < fields.FieldCount; i++)
                    if (string.Equals(fields.get_Field(i).Name, candidate.ToString(), StringComparison.OrdinalIgnoreCase))
                        return fields.get_Field(i).Name;
            foreach (object candidate in candidates)
                for (int i = 0; i < fields.FieldCount; i++)
                    if (fields.get_Field(i).Name.IndexOf(candidate.ToString(), StringComparison.OrdinalIgnoreCase) >= 0)
                        return fields.get_Field(i).Name;
            return string.Empty;
        }
    }
}
