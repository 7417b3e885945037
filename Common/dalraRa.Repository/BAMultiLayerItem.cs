using System.IO;
using dalraRa.BAInterfaces;
using System.Collections.Generic;
using ESRI.ArcGIS.Catalog;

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
        /// The main layer file as a catalog layer; null while the file doesn't exist.
        /// </summary>
        public IGxObject MainLayer
        {
            get
            {
                string path = MainLayerPath;
                if (!File.Exists(path))
                    return null;
                return new GxLayerClass { Path = path };
            }
        }

        /// <summary>
        /// The item's layer files as catalog layers, the main layer first.
        /// </summary>
        public IEnumerable<IGxObject> Layers
        {
            get
            {
                List<IGxObject> layers = new List<IGxObject>();
                IGxObject main = MainLayer;
                if (main != null)
                    layers.Add(main);
                if (Directory.Exists(FullPath))
                    foreach (string file in Directory.GetFiles(FullPath, "*.lyr"))
                        if (main == null || !string.Equals(System.IO.Path.GetFullPath(file), System.IO.Path.GetFullPath(MainLayerPath), System.StringComparison.OrdinalIgnoreCase))
                            layers.Add(new GxLayerClass { Path = file });
                return layers;
            }
        }
    }
}
