// Stand-in for the host GIS application's API (Geoprocessing): the feature layer data type. Its value is a layer's
// name or a dataset path as text, and may carry the layer object itself.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPFeatureLayer : GPValue
    {
        public string Text { get; set; }

        /// <summary>The layer object when the value was made from one (else null: the text names it).</summary>
        public object Layer { get; set; }

        public override IGPDataType DataType
        {
            get { return new GPFeatureLayerTypeClass(); }
        }

        public override string GetAsText()
        {
            return Text ?? "";
        }

        public override IGPMessage SetAsText(string text)
        {
            Text = text;
            Layer = null;
            return null;
        }

        public override bool IsEmpty()
        {
            return string.IsNullOrEmpty(Text) && Layer == null;
        }

        public override void Empty()
        {
            Text = null;
            Layer = null;
        }
    }

    public class GPFeatureLayerClass : GPFeatureLayer
    {
    }

    public class GPFeatureLayerType : GPDataType
    {
        public override string Name
        {
            get { return "GPFeatureLayer"; }
        }

        protected override IGPValue NewValue()
        {
            return new GPFeatureLayerClass();
        }
    }

    public class GPFeatureLayerTypeClass : GPFeatureLayerType
    {
    }
}
