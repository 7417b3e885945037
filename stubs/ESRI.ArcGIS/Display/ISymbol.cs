// Stand-in for the host GIS API: symbols are plain data holders (nothing is drawn).
namespace ESRI.ArcGIS.Display
{
    /// <summary>
    /// Empty in this stub. The library's ISymbol also carries the drawing members, so nothing can
    /// be drawn through these symbols.
    /// </summary>
    public interface ISymbol
    {
    }

    public interface IMarkerSymbol
    {
        IColor Color { get; set; }
        double Size { get; set; }
    }

    public interface ILineSymbol
    {
        IColor Color { get; set; }
        double Width { get; set; }
    }

    public interface IFillSymbol
    {
        IColor Color { get; set; }
        ILineSymbol Outline { get; set; }
    }

    public interface ISimpleMarkerSymbol : IMarkerSymbol
    {
        esriSimpleMarkerStyle Style { get; set; }
        bool Outline { get; set; }
        IColor OutlineColor { get; set; }
        double OutlineSize { get; set; }
    }

    public interface ISimpleLineSymbol : ILineSymbol
    {
        esriSimpleLineStyle Style { get; set; }
    }

    public interface ISimpleFillSymbol : IFillSymbol
    {
        esriSimpleFillStyle Style { get; set; }
    }

    public interface IPictureMarkerSymbol : IMarkerSymbol
    {
        void CreateMarkerSymbolFromFile(esriIPictureType type, string filename);
    }

    public enum esriIPictureType
    {
        esriIPictureBitmap = 0,
        esriIPictureEMF = 1,
        esriIPicturePNG = 2,
        esriIPictureJPG = 3,
        esriIPictureGIF = 4
    }

    public class SimpleMarkerSymbolClass : ISimpleMarkerSymbol, ISymbol
    {
        public SimpleMarkerSymbolClass()
        {
            Size = 8;
        }

        public IColor Color { get; set; }
        public double Size { get; set; }
        public esriSimpleMarkerStyle Style { get; set; }
        public bool Outline { get; set; }
        public IColor OutlineColor { get; set; }
        public double OutlineSize { get; set; }
    }

    public class SimpleLineSymbolClass : ISimpleLineSymbol, ISymbol
    {
        public SimpleLineSymbolClass()
        {
            Width = 1;
        }

        public IColor Color { get; set; }
        public double Width { get; set; }
        public esriSimpleLineStyle Style { get; set; }
    }

    public class SimpleFillSymbolClass : ISimpleFillSymbol, ISymbol
    {
        public IColor Color { get; set; }
        public ILineSymbol Outline { get; set; }
        public esriSimpleFillStyle Style { get; set; }
    }

    public class PictureMarkerSymbolClass : IPictureMarkerSymbol, ISymbol
    {
        public IColor Color { get; set; }
        public double Size { get; set; }

        /// <summary>The picture file the symbol shows.</summary>
        public string PictureFile { get; private set; }

        /// <summary>
        /// The type argument is ignored and the file is never read: only its existence is checked
        /// and its path kept. The library loads the picture as the given type.
        /// </summary>
        public void CreateMarkerSymbolFromFile(esriIPictureType type, string filename)
        {
            if (!System.IO.File.Exists(filename))
                throw new System.IO.FileNotFoundException("Picture not found", filename);
            PictureFile = filename;
        }
    }
}
