// Stand-in for the host GIS application's API (Geoprocessing): helpers of geoprocessing functions: values from text,
// the layers of the running application's focus map, and the feature class a layer value or dataset path stands for.
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPUtilities
    {
        IGPValue CreateParameterValue(string text, IGPDataType dataType, esriGPParameterDirection direction);
        /// <summary>The layer of that name in the running application's focus map (group layers searched), or null.</summary>
        ILayer FindMapLayer(string name);
        /// <summary>The value of a parameter (or the value itself when given a value).</summary>
        IGPValue UnpackGPValue(object parameterOrValue);
        /// <summary>The feature class that a feature layer value or a feature class path stands for, and the layer's
        /// definition query (null when it has none).</summary>
        void DecodeFeatureLayer(IGPValue value, out IFeatureClass featureClass, out IQueryFilter queryFilter);
        /// <summary>Opens the dataset (feature class or table) that a value's text names as a path; null if none.</summary>
        object OpenDataset(IGPValue value);
    }

    public class GPUtilities : IGPUtilities
    {
        public IGPValue CreateParameterValue(string text, IGPDataType dataType, esriGPParameterDirection direction)
        {
            return dataType.CreateValue(text);
        }

        public ILayer FindMapLayer(string name)
        {
            ESRI.ArcGIS.Framework.AppRef app = ESRI.ArcGIS.Framework.AppRef.Running;
            ESRI.ArcGIS.ArcMapUI.IMxDocument doc = app == null ? null : app.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument;
            if (doc == null || string.IsNullOrEmpty(name))
                return null;
            IMap map = doc.FocusMap;
            for (int i = 0; i < map.LayerCount; i++)
            {
                ILayer found = Find(map.get_Layer(i), name);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static ILayer Find(ILayer layer, string name)
        {
            if (string.Equals(layer.Name, name, StringComparison.OrdinalIgnoreCase))
                return layer;
            ICompositeLayer composite = layer as ICompositeLayer;
            if (composite != null)
                for (int i = 0; i < composite.Count; i++)
                {
                    ILayer found = Find(composite.get_Layer(i), name);
                    if (found != null)
                        return found;
                }
            return null;
        }

        public IGPValue UnpackGPValue(object parameterOrValue)
        {
            IGPParameter parameter = parameterOrValue as IGPParameter;
            return parameter != null ? parameter.Value : parameterOrValue as IGPValue;
        }

        public void DecodeFeatureLayer(IGPValue value, out IFeatureClass featureClass, out IQueryFilter queryFilter)
        {
            featureClass = null;
            queryFilter = null;
            if (value == null || value.IsEmpty())
                return;
            GPFeatureLayer layerValue = value as GPFeatureLayer;
            IFeatureLayer layer = layerValue != null ? layerValue.Layer as IFeatureLayer : null;
            if (layer == null)
                layer = FindMapLayer(value.GetAsText()) as IFeatureLayer;
            if (layer != null)
            {
                featureClass = layer.FeatureClass;
                IFeatureLayerDefinition definition = layer as IFeatureLayerDefinition;
                if (definition != null && !string.IsNullOrEmpty(definition.DefinitionExpression))
                    queryFilter = new QueryFilterClass { WhereClause = definition.DefinitionExpression };
                return;
            }
            featureClass = OpenDataset(value) as IFeatureClass;
        }

        public object OpenDataset(IGPValue value)
        {
            IWorkspaceFactory factory;
            string workspacePath, name;
            if (value == null || !WorkspaceFactories.SplitDatasetPath(value.GetAsText(), out factory, out workspacePath, out name))
                return null;
            IFeatureWorkspace workspace = factory.OpenFromFile(workspacePath, 0) as IFeatureWorkspace;
            if (workspace == null)
                return null;
            try
            {
                return workspace.OpenFeatureClass(name);
            }
            catch
            {
                return workspace.OpenTable(name);
            }
        }
    }

    public class GPUtilitiesClass : GPUtilities
    {
    }
}
