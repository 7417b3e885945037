// Stand-in for the host GIS application's API (Catalog): catalog objects for a file, a layer file (.lyr), a dataset
// (a shapefile) and a server connection, and the catalog filters of the open dialog.
using System.IO;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GISClient;

namespace ESRI.ArcGIS.Catalog
{
    public interface IGxFile
    {
        string Path { get; set; }
    }

    public interface IGxLayer
    {
        ILayer Layer { get; set; }
    }

    public interface IGxDataset
    {
        IDataset Dataset { get; }
    }

    /// <summary>A file of the catalog, known by its path.</summary>
    public class GxFile : IGxObject, IGxFile
    {
        public string Path { get; set; }

        public string Name
        {
            get { return System.IO.Path.GetFileName(Path); }
        }

        public string BaseName
        {
            get { return System.IO.Path.GetFileNameWithoutExtension(Path); }
        }

        public string FullName
        {
            get { return Path; }
        }

        public virtual string Category
        {
            get { return "File"; }
        }

        public bool IsValid
        {
            get { return File.Exists(Path); }
        }

        /// <summary>
        /// Parent is always null in this stub, unlike ArcCatalog, where a file's parent is the
        /// folder object that holds it.
        /// </summary>
        public IGxObject Parent
        {
            get { return null; }
        }

        public IName InternalObjectName
        {
            get { return null; }
        }

        public virtual void Refresh()
        {
        }
    }

    public class GxFileClass : GxFile
    {
    }

    /// <summary>A layer file: Layer reads it (LayerFileClass) on first use.</summary>
    public class GxLayer : GxFile, IGxLayer
    {
        private ILayer m_layer;

        public ILayer Layer
        {
            get
            {
                if (m_layer == null && IsValid)
                {
                    LayerFileClass file = new LayerFileClass();
                    file.Open(Path);
                    m_layer = file.Layer;
                }
                return m_layer;
            }
            set { m_layer = value; }
        }

        public override string Category
        {
            get { return "Layer"; }
        }

        public override void Refresh()
        {
            m_layer = null;
        }
    }

    public class GxLayerClass : GxLayer
    {
    }

    /// <summary>A shapefile: Dataset opens its feature class through the shapefile workspace of its folder.</summary>
    public class GxShapefileDataset : GxFile, IGxDataset
    {
        public IDataset Dataset
        {
            get
            {
                IWorkspaceFactory factory = new ESRI.ArcGIS.DataSourcesFile.ShapefileWorkspaceFactoryClass();
                IFeatureWorkspace workspace = (IFeatureWorkspace)factory.OpenFromFile(System.IO.Path.GetDirectoryName(Path), 0);
                return workspace.OpenFeatureClass(BaseName) as IDataset;
            }
        }

        public override string Category
        {
            get { return "Shapefile"; }
        }
    }

    public interface IGxAGSConnection
    {
        IAGSServerConnectionName AGSServerConnectionName { get; set; }
        void Connect();
        void SaveToFile(string path);
    }

    /// <summary>A GIS server connection: SaveToFile writes its connection properties (one "name=value" a line).</summary>
    public class GxAGSConnectionClass : IGxAGSConnection
    {
        public IAGSServerConnectionName AGSServerConnectionName { get; set; }

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Connect only checks that connection properties are set and marks the object as
        /// connected. Unlike ArcObjects, it never contacts a server.
        /// </summary>
        public void Connect()
        {
            if (AGSServerConnectionName == null || AGSServerConnectionName.ConnectionProperties == null)
                throw new System.InvalidOperationException("No connection properties.");
            IsConnected = true;
        }

        public void SaveToFile(string path)
        {
            object names, values;
            AGSServerConnectionName.ConnectionProperties.GetAllProperties(out names, out values);
            object[] n = (object[])names;
            object[] v = (object[])values;
            using (StreamWriter writer = new StreamWriter(path))
                for (int i = 0; i < n.Length; i++)
                    writer.WriteLine(n[i] + "=" + v[i]);
        }
    }

    public interface IGxObjectFilter
    {
        string Name { get; }
        string Description { get; }
        /// <summary>True when the filter offers the file.</summary>
        bool CanChooseFile(string path);
    }

    public class GxFilterFeatureClassesClass : IGxObjectFilter
    {
        public string Name
        {
            get { return "Feature classes"; }
        }

        public string Description
        {
            get { return "Feature classes (*.shp)"; }
        }

        /// <summary>
        /// Only the .shp extension is checked, case-insensitively, so any file with that ending
        /// passes. ArcObjects filters instead test catalog objects by their kind through
        /// CanChooseObject, not by a path.
        /// </summary>
        public bool CanChooseFile(string path)
        {
            return string.Equals(System.IO.Path.GetExtension(path), ".shp", System.StringComparison.OrdinalIgnoreCase);
        }
    }

    public class GxFilterLayersClass : IGxObjectFilter
    {
        public string Name
        {
            get { return "Layers"; }
        }

        public string Description
        {
            get { return "Layer files (*.lyr)"; }
        }

        public bool CanChooseFile(string path)
        {
            return string.Equals(System.IO.Path.GetExtension(path), ".lyr", System.StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>The folder of the signed-in user's hosted maps.</summary>
    public class GxMyHostedMapsFolderClass
    {
        public string Name
        {
            get { return "My Hosted Services"; }
        }
    }
}
