// Stand-in for the host GIS API: renderers are plain data holders (nothing is drawn).
using ESRI.ArcGIS.Display;

namespace ESRI.ArcGIS.Carto
{
    /// <summary>
    /// This is empty in this stub, while the real interface also declares drawing members such as
    /// Draw and CanRender.
    /// </summary>
    public interface IFeatureRenderer
    {
    }

    public interface ISimpleRenderer
    {
        ISymbol Symbol { get; set; }
        string Label { get; set; }
        string Description { get; set; }
    }

    public class SimpleRendererClass : ISimpleRenderer, IFeatureRenderer
    {
        public ISymbol Symbol { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
    }

    /// <summary>Classes of a numeric field: class i holds the values above break i-1 (MinimumBreak for the first) up to break i.</summary>
    public interface IClassBreaksRenderer
    {
        string Field { get; set; }
        int BreakCount { get; set; }
        double MinimumBreak { get; set; }
        double get_Break(int index);
        void set_Break(int index, double value);
        ISymbol get_Symbol(int index);
        void set_Symbol(int index, ISymbol symbol);
        string get_Label(int index);
        void set_Label(int index, string label);
    }

    public class ClassBreaksRendererClass : IClassBreaksRenderer, IFeatureRenderer
    {
        private double[] m_breaks = new double[0];
        private ISymbol[] m_symbols = new ISymbol[0];
        private string[] m_labels = new string[0];

        public string Field { get; set; }
        public double MinimumBreak { get; set; }

        public int BreakCount
        {
            get { return m_breaks.Length; }
            set
            {
                System.Array.Resize(ref m_breaks, value);
                System.Array.Resize(ref m_symbols, value);
                System.Array.Resize(ref m_labels, value);
            }
        }

        public double get_Break(int index) { return m_breaks[index]; }
        public void set_Break(int index, double value) { m_breaks[index] = value; }
        public ISymbol get_Symbol(int index) { return m_symbols[index]; }
        public void set_Symbol(int index, ISymbol symbol) { m_symbols[index] = symbol; }
        public string get_Label(int index) { return m_labels[index]; }
        public void set_Label(int index, string label) { m_labels[index] = label; }
    }
}
