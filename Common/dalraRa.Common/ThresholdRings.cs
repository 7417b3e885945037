using System;

using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Common
{
	/// <summary>
	/// Threshold ring definition: StaticRings holds the thresholds (for example population totals),
	/// innermost first; each ring grows around its store until its threshold is reached.
	/// </summary>
	[Serializable]
	public class ThresholdRings : RingsDefinition
	{
		/// <summary>
		/// For the XML serializer only.
		/// </summary>
		public ThresholdRings()
		{
		}

		public ThresholdRings(StaticRingsCollection thresholds)
			: base(esriUnits.esriUnknownUnits, thresholds)
		{
		}
	}
}
