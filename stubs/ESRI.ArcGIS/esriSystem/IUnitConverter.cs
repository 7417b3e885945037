// Stand-in for the host GIS application's API (esriSystem): converts a value between linear units (decimal degrees
// at the equator, 1 degree = 111319.49 m).
using System;

namespace ESRI.ArcGIS.esriSystem
{
    public interface IUnitConverter
    {
        double ConvertUnits(double dValue, esriUnits inUnits, esriUnits outUnits);
    }

    public class UnitConverterClass : IUnitConverter
    {
        public double ConvertUnits(double dValue, esriUnits inUnits, esriUnits outUnits)
        {
            if (inUnits == outUnits)
                return dValue;
            return dValue * MetersPer(inUnits) / MetersPer(outUnits);
        }

        private static double MetersPer(esriUnits units)
        {
            switch (units)
            {
                case esriUnits.esriInches: return 0.0254;
                case esriUnits.esriPoints: return 0.0254 / 72.0;
                case esriUnits.esriFeet: return 0.3048;
                case esriUnits.esriYards: return 0.9144;
                case esriUnits.esriMiles: return 1609.344;
                case esriUnits.esriNauticalMiles: return 1852.0;
                case esriUnits.esriMillimeters: return 0.001;
                case esriUnits.esriCentimeters: return 0.01;
                case esriUnits.esriMeters: return 1.0;
                case esriUnits.esriKilometers: return 1000.0;
                case esriUnits.esriDecimalDegrees: return 111319.49079327357;
                case esriUnits.esriDecimeters: return 0.1;
                default: throw new ArgumentException("Unknown units: " + units);
            }
        }
    }
}
