using System.IO;
using dalraRa.BAInterfaces;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Repository
{
    /// <summary>
    /// An item made of layer files (.lyr) in its directory: stores, customers, trade areas,
    /// study areas. Its main layer file is "&lt;item name&gt;.lyr" unless another path was set.
    /// </summary>
    public class BAMultiLayerItem : BAFolderItem, IBAMultiLayerItem, IBAStudyAreaItem
    {
        public BAMultiLayerItem(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }

        public string MainLayerPath
        {
            get
            {
                string path = Metadata.MainLayer;
                return string.IsNullOrEmpty(path) ? System.IO.Path.Combine(FullPath, Name + ".lyr") : path;
            }
            set { Metadata.MainLayer = value; }
        }

        /// <summary>
        /// The main layer opened from its layer file; null while the file doesn't exist.
        /// </summary>
        public object MainLayer
        {
            get
            {
                string path = MainLayerPath;
                if (!File.Exists(path))
                    return null;
                ESRI.ArcGIS.Carto.ILayerFile layerFile = new ESRI.ArcGIS.Carto.LayerFileClass();
                layerFile.Open(path);
                return layerFile.Layer;
            }
        }

        /// <summary>
        /// Paths of the item's layer files.
        /// </summary>
        public IArray Layers
        {
            get
            {
                IArray layers = new ArrayClass();
                if (Directory.Exists(FullPath))
                    foreach (string file in Directory.GetFiles(FullPath, "*.lyr"))
                        layers.Add(file);
                return layers;
            }
        }
    }
}
