using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;

namespace dalraRa.Controls.Controls
{
    /// <summary>A layer offered by a LayersDropDownTreeView: its name, where it comes from and its fields.</summary>
    public abstract class LayerItem
    {
        public string Name { get; protected set; }
        public abstract LayerItemType LayerType { get; }

        /// <summary>The layer's fields as variables (name, alias).</summary>
        public Variable[] Fields { get; protected set; }

        /// <summary>The field that identifies the layer's features (null when none fits).</summary>
        public Variable DefaultIdField { get; protected set; }

        /// <summary>The field that names the layer's features (null when none fits).</summary>
        public Variable DefaultNameField { get; protected set; }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>The fields of the layer of that name and kind (a map layer's fields; none for the others).</summary>
        public static Variable[] GetVariables(LayerItemType layerType, string layerName)
        {
            if (layerType != LayerItemType.MapLayer && layerType != LayerItemType.Local)
                return new Variable[0];
            IFeatureLayer layer = FindMapLayer(layerName);
            return layer == null ? new Variable[0] : new LayerItemLocal(layer).Fields;
        }

        private static IFeatureLayer FindMapLayer(string name)
        {
            ESRI.ArcGIS.Framework.IApplication app = UtilitiesDesktop.GetApplication();
            ESRI.ArcGIS.ArcMapUI.IMxDocument doc = app == null ? null : app.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument;
            IMap map = doc == null ? null : doc.FocusMap;
            if (map == null)
                return null;
            IEnumLayer layers = map.get_Layers(null, true);
            layers.Reset();
            for (ILayer layer = layers.Next(); layer != null; layer = layers.Next())
            {
                if (layer is IFeatureLayer && string.Equals(layer.Name, name, System.StringComparison.OrdinalIgnoreCase))
                    return (IFeatureLayer)layer;
            }
            return null;
        }
    }

    /// <summary>A feature layer of the map.</summary>
    public class LayerItemLocal : LayerItem
    {
        public LayerItemLocal(IFeatureLayer layer)
        {
            Layer = layer;
            Name = ((ILayer)layer).Name;
            List<Variable> fields = new List<Variable>();
            IFeatureClass fc = layer.FeatureClass;
            if (fc != null)
            {
                for (int i = 0; i < fc.Fields.FieldCount; i++)
                {
                    IField field = fc.Fields.get_Field(i);
                    if (field.Type == esriFieldType.esriFieldTypeGeometry || field.Type == esriFieldType.esriFieldTypeBlob)
                        continue;
                    Variable variable = new Variable { Name = field.Name, Alias = field.AliasName };
                    fields.Add(variable);
                    if (DefaultIdField == null && (field.Type == esriFieldType.esriFieldTypeOID || field.Name.EndsWith("ID", System.StringComparison.OrdinalIgnoreCase)))
                        DefaultIdField = variable;
                    if (DefaultNameField == null && field.Type == esriFieldType.esriFieldTypeString)
                        DefaultNameField = variable;
                }
            }
            Fields = fields.ToArray();
            if (DefaultIdField == null)
                DefaultIdField = new Variable { Name = "" };
            if (DefaultNameField == null)
                DefaultNameField = new Variable { Name = "" };
        }

        /// <summary>The item of the layer; null when there is no layer.</summary>
        public static LayerItemLocal CreateLayerItemLocal(IFeatureLayer layer)
        {
            return layer == null ? null : new LayerItemLocal(layer);
        }

        public IFeatureLayer Layer { get; private set; }

        public override LayerItemType LayerType
        {
            get { return LayerItemType.MapLayer; }
        }
    }

    /// <summary>A standard geography layer of the online data service (no fields here).</summary>
    public class LayerItemOnline : LayerItem
    {
        public LayerItemOnline(string name)
        {
            Name = name;
            Fields = new Variable[0];
            DefaultIdField = new Variable { Name = "" };
            DefaultNameField = new Variable { Name = "" };
        }

        public override LayerItemType LayerType
        {
            get { return LayerItemType.Online; }
        }
    }
}
