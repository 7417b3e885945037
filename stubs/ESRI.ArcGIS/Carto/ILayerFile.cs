// Stand-in for the host GIS API: a layer file (.lyr) keeps a layer's name, visibility, definition query and data source
// (workspace factory, workspace path, dataset name) as a small XML document; group layers keep their children.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface ILayerFile
    {
        ILayer Layer { get; }
        string Filename { get; }
        bool get_IsLayerFile(string fileName);
        bool get_IsPresent(string fileName);
        void Open(string fileName);
        void New(string fileName);
        void Save();
        void SaveAs(string fileName);
        void ReplaceContents(ILayer layer);
        void Close();
    }

    public class LayerFile : ILayerFile
    {
        public ILayer Layer { get; private set; }
        public string Filename { get; private set; }

        public bool get_IsLayerFile(string fileName)
        {
            try
            {
                return File.Exists(fileName) && XDocument.Load(fileName).Root.Name.LocalName == "LayerFile";
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool get_IsPresent(string fileName)
        {
            return File.Exists(fileName);
        }

        public void Open(string fileName)
        {
            if (!get_IsLayerFile(fileName))
                throw new System.Runtime.InteropServices.COMException("Not a layer file: " + fileName);
            Filename = fileName;
            Layer = ReadLayer(XDocument.Load(fileName).Root.Elements().First());
        }

        public void New(string fileName)
        {
            Filename = fileName;
            Layer = null;
        }

        public void Save()
        {
            SaveAs(Filename);
        }

        public void SaveAs(string fileName)
        {
            if (Layer == null)
                throw new InvalidOperationException("The layer file has no layer");
            new XDocument(new XElement("LayerFile", WriteLayer(Layer))).Save(fileName);
            Filename = fileName;
        }

        public void ReplaceContents(ILayer layer)
        {
            Layer = layer;
        }

        public void Close()
        {
        }

        private static XElement WriteLayer(ILayer layer)
        {
            // Only the name, visibility, definition query, data source and child layers are
            // written. A real layer file also keeps the renderer and the other display properties,
            // so a layer saved and read back here loses them.
            var e = new XElement(layer is IGroupLayer ? "GroupLayer" : layer is IFeatureLayer ? "FeatureLayer" : "Layer",
                new XAttribute("name", layer.Name ?? ""),
                new XAttribute("visible", layer.Visible));
            IFeatureLayer fl = layer as IFeatureLayer;
            if (fl != null)
            {
                IFeatureLayerDefinition def = layer as IFeatureLayerDefinition;
                if (def != null && !string.IsNullOrEmpty(def.DefinitionExpression))
                    e.Add(new XAttribute("definition", def.DefinitionExpression));
                IDataLayer dl = layer as IDataLayer;
                IDatasetName dsName = dl == null ? null : dl.DataSourceName as IDatasetName;
                if (dsName != null && dsName.WorkspaceName != null)
                {
                    e.Add(new XAttribute("factory", dsName.WorkspaceName.WorkspaceFactoryProgID ?? ""),
                        new XAttribute("workspace", dsName.WorkspaceName.PathName ?? ""),
                        new XAttribute("dataset", dsName.Name ?? ""));
                }
            }
            ICompositeLayer c = layer as ICompositeLayer;
            if (c != null)
            {
                for (int i = 0; i < c.Count; i++)
                    e.Add(WriteLayer(c.get_Layer(i)));
            }
            return e;
        }

        private static ILayer ReadLayer(XElement e)
        {
            ILayer layer;
            if (e.Name.LocalName == "GroupLayer")
            {
                var g = new GroupLayerClass();
                foreach (XElement child in e.Elements())
                    g.Add(ReadLayer(child));
                layer = g;
            }
            else
            {
                // Every element except a group is read back as a feature layer, even one written
                // as a plain "Layer", whereas a real layer file restores the layer's own kind.
                var fl = new FeatureLayerClass();
                string factory = (string)e.Attribute("factory");
                if (!string.IsNullOrEmpty(factory))
                {
                    var wsName = new WorkspaceNameClass();
                    wsName.WorkspaceFactoryProgID = factory;
                    wsName.PathName = (string)e.Attribute("workspace");
                    var fcName = new FeatureClassNameClass();
                    fcName.Name = (string)e.Attribute("dataset");
                    fcName.WorkspaceName = wsName;
                    fl.DataSourceName = fcName;
                    fl.Connect(null);
                }
                fl.DefinitionExpression = (string)e.Attribute("definition");
                layer = fl;
            }
            layer.Name = (string)e.Attribute("name");
            layer.Visible = (bool?)e.Attribute("visible") ?? true;
            return layer;
        }
    }

    public class LayerFileClass : LayerFile
    {
    }
}
