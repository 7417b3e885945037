// Stand-in for the host GIS API: a map document file (.mxd) kept as a small XML document: its comments and, per map,
// the name, description and layers (written like layer files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ESRI.ArcGIS.Carto
{
    public interface IMapDocument
    {
        string DocumentFilename { get; }
        int MapCount { get; }
        string Comments { get; set; }
        void New(string fileName);
        /// <summary>
        /// The password argument is ignored in this stub, unlike ArcObjects, which needs it to open
        /// a password-protected document.
        /// </summary>
        void Open(string fileName, string password);
        void Save(bool useRelativePaths, bool createThumbnail);
        void SaveAs(string fileName, bool useRelativePaths, bool createThumbnail);
        void Close();
    }

    public class MapDocumentClass : IMapDocument
    {
        private readonly List<IMap> m_maps = new List<IMap>();

        public string DocumentFilename { get; private set; }
        public int MapCount { get { return m_maps.Count; } }
        public string Comments { get; set; }

        /// <summary>The maps of the document (Map[i]).</summary>
        public IList<IMap> Map { get { return m_maps; } }

        public void New(string fileName)
        {
            m_maps.Clear();
            m_maps.Add(new MapClass());
            DocumentFilename = fileName;
            Comments = "";
            Save(false, false);
        }

        public void Open(string fileName, string password)
        {
            XElement root = XDocument.Load(fileName).Root;
            m_maps.Clear();
            Comments = (string)root.Attribute("comments") ?? "";
            foreach (XElement m in root.Elements("Map"))
            {
                var map = new MapClass();
                map.Name = (string)m.Attribute("name");
                map.Description = (string)m.Attribute("description") ?? "";
                string tmp = Path.GetTempFileName();
                try
                {
                    foreach (XElement l in m.Elements().Reverse())
                    {
                        new XDocument(new XElement("LayerFile", l)).Save(tmp);
                        var lf = new LayerFileClass();
                        lf.Open(tmp);
                        map.AddLayer(lf.Layer);
                    }
                }
                finally
                {
                    File.Delete(tmp);
                }
                m_maps.Add(map);
            }
            DocumentFilename = fileName;
        }

        /// <summary>
        /// Both flags are ignored in this stub: layer sources are written as the layer files give
        /// them, and no thumbnail is made, unlike ArcObjects.
        /// </summary>
        public void Save(bool useRelativePaths, bool createThumbnail)
        {
            SaveAs(DocumentFilename, useRelativePaths, createThumbnail);
        }

        public void SaveAs(string fileName, bool useRelativePaths, bool createThumbnail)
        {
            var root = new XElement("MapDocument", new XAttribute("comments", Comments ?? ""));
            string tmp = Path.GetTempFileName();
            try
            {
                foreach (IMap map in m_maps)
                {
                    var m = new XElement("Map", new XAttribute("name", map.Name ?? ""), new XAttribute("description", map.Description ?? ""));
                    for (int i = 0; i < map.LayerCount; i++)
                    {
                        var lf = new LayerFileClass();
                        lf.New(tmp);
                        lf.ReplaceContents(map.get_Layer(i));
                        lf.Save();
                        m.Add(XDocument.Load(tmp).Root.Elements().First());
                    }
                    root.Add(m);
                }
            }
            finally
            {
                File.Delete(tmp);
            }
            new XDocument(root).Save(fileName);
            DocumentFilename = fileName;
        }

        /// <summary>
        /// Close does nothing in this stub, so the maps and DocumentFilename stay as they were,
        /// unlike ArcObjects, which closes the document.
        /// </summary>
        public void Close()
        {
        }
    }
}
