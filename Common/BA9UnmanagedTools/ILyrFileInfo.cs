namespace BA9UnmanagedTools
{
    /// <summary>
    /// Reads what a layer file (.lyr) holds without adding it to a map.
    /// </summary>
    public interface ILyrFileInfo
    {
        void Load(string fileName);
        /// <summary>Name of the file's layer; empty when the file holds none or can't be read.</summary>
        string LayerName { get; }
    }

    public class LyrFileInfoClass : ILyrFileInfo
    {
        private string m_layerName = string.Empty;

        public void Load(string fileName)
        {
            m_layerName = string.Empty;
            try
            {
                ESRI.ArcGIS.Carto.ILayerFile layerFile = new ESRI.ArcGIS.Carto.LayerFileClass();
                layerFile.Open(fileName);
                if (layerFile.Layer != null && layerFile.Layer.Name != null)
                    m_layerName = layerFile.Layer.Name;
                layerFile.Close();
            }
            catch (System.Exception)
            {
                m_layerName = string.Empty;
            }
        }

        public string LayerName
        {
            get { return m_layerName; }
        }
    }
}
