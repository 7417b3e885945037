// Stand-in for the host GIS API: colours are plain data holders.
namespace ESRI.ArcGIS.Display
{
    public interface IColor
    {
        int RGB { get; set; }
    }

    public interface IRgbColor : IColor
    {
        int Red { get; set; }
        int Green { get; set; }
        int Blue { get; set; }
    }

    public class RgbColor : IRgbColor
    {
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }

        /// <summary>The colour as one number: red in the low byte, then green, then blue.</summary>
        public int RGB
        {
            get { return Red | (Green << 8) | (Blue << 16); }
            set
            {
                Red = value & 0xFF;
                Green = (value >> 8) & 0xFF;
                Blue = (value >> 16) & 0xFF;
            }
        }
    }

    public class RgbColorClass : RgbColor
    {
    }
}
