using System.IO;
using System.Xml.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
    /// <summary>
    /// Values written into the metadata of the layers the product makes: what the layer holds
    /// and the layers it was made from. They are kept beside the data, in
    /// "&lt;dataset file&gt;.ba.xml" (&lt;BAMetadata LayerType=".." CustomerLayerPath=".."
    /// CustomerLayerName=".." StoreIDField=".."/&gt;); a dataset without that file has empty values.
    /// </summary>
    public class MetadataValues
    {
        private readonly string m_path;

        public MetadataValues(ILayer layer) : this(((IFeatureLayer)layer).FeatureClass)
        {
        }

        public MetadataValues(IFeatureClass featureClass)
        {
            m_path = DBUtilities.GetDatasetFilePath((IDataset)featureClass) + ".ba.xml";
            LayerType = LayerTypes.Undefined;
            if (!File.Exists(m_path))
                return;
            XElement root = XDocument.Load(m_path).Root;
            LayerTypes type;
            if (System.Enum.TryParse((string)root.Attribute("LayerType"), out type))
                LayerType = type;
            CustomerLayerPath = (string)root.Attribute("CustomerLayerPath");
            CustomerLayerName = (string)root.Attribute("CustomerLayerName");
            StoreIDField = (string)root.Attribute("StoreIDField");
        }

        public LayerTypes LayerType { get; set; }

        /// <summary>The path of the customer feature class the layer was made from.</summary>
        public string CustomerLayerPath { get; set; }

        public string CustomerLayerName { get; set; }

        /// <summary>The field holding the ID of the store each feature belongs to.</summary>
        public string StoreIDField { get; set; }

        /// <summary>Writes the values beside the data.</summary>
        public void Save()
        {
            XElement root = new XElement("BAMetadata", new XAttribute("LayerType", LayerType.ToString()));
            if (CustomerLayerPath != null)
                root.Add(new XAttribute("CustomerLayerPath", CustomerLayerPath));
            if (CustomerLayerName != null)
                root.Add(new XAttribute("CustomerLayerName", CustomerLayerName));
            if (StoreIDField != null)
                root.Add(new XAttribute("StoreIDField", StoreIDField));
            new XDocument(root).Save(m_path);
        }

        /// <summary>
        /// What a layer holds: the kind of project item it comes from, or its geometry for plain
        /// layers. Polygon and Point are also filter bits of the layers combo (the polygon bit and
        /// the feature layers bit), so that DatasetTypes.Feature (the point bit) + Polygon + Point
        /// lists the point and polygon feature layers; the other kinds are numbered past them.
        /// </summary>
        public enum LayerTypes
        {
            Undefined,
            Analysis = 16,
            CustomData,
            Customer,
            Customers,
            CustomerPoints,
            baltCustomer,
            Displacement,
            Model,
            NetworkBarriers,
            Point = 8,
            Polygon = 4,
            SegmentationAnalysis = 25,
            Store,
            StorePoints,
            StudyArea,
            Territories,
            TradeArea
        }
    }
}
