using System;

using ESRI.ArcGIS.esriSystem;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Customers farther from their store than Distance (in MeasureUnit) are left out of its
	/// customer-derived areas when Cutoff is set.
	/// </summary>
	[Serializable]
	public class CutoffDistance
	{
		public bool Cutoff;
		public double Distance;
		public esriUnits MeasureUnit = esriUnits.esriMiles;

		public CutoffDistance()
		{
		}

		public CutoffDistance(bool cutoff, double distance, esriUnits measureUnit)
		{
			Cutoff = cutoff;
			Distance = distance;
			MeasureUnit = measureUnit;
		}
	}
}
