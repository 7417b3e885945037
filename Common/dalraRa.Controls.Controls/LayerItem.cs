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
