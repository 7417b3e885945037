/*
 * Makes the trade-area, modeling and data-collection functions known to GPFunctionRegistry. Each
 * function is registered under its GPNAME together with a delegate that builds a new instance of
 * it. A static flag lets the registration run only once per process.
 */
using System;

using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Lists the product's geoprocessing functions in the host's toolbox (GPFunctionRegistry), by
	/// their names, so that the geoprocessor and the tool lookups find them. RegisterAll runs once.
	/// </summary>
	public static class GPFunctionsRegistration
	{
		private static bool s_registered;

		public static void RegisterAll()
		{
			if (s_registered)
				return;
			// The flag is set before any registration, so a later call returns at once even if an
			// earlier registration threw partway through.
			s_registered = true;

			// Trade areas
			GPFunctionRegistry.Register(GPSimpleRing.GPNAME, () => new GPSimpleRing());
			// Each entry pairs the function's GPNAME with a delegate that creates a new object
			// when the registry invokes it.
			GPFunctionRegistry.Register(GPSummarizePoints.GPNAME, () => new GPSummarizePoints());
			GPFunctionRegistry.Register(GPDataDrivenRings.GPNAME, () => new GPDataDrivenRings());
			GPFunctionRegistry.Register(GPThresholdRing.GPNAME, () => new GPThresholdRing());
			GPFunctionRegistry.Register(GPDriveTime.GPNAME, () => new GPDriveTime());
			GPFunctionRegistry.Register(GPThiessenPolygons.GPNAME, () => new GPThiessenPolygons());
			GPFunctionRegistry.Register(GPEqualProbabilityContours.GPNAME, () => new GPEqualProbabilityContours());
			GPFunctionRegistry.Register(GPSimpleAnalysis.GPNAME, () => new GPSimpleAnalysis());
			GPFunctionRegistry.Register(GPAssignStoresByLocation.GPNAME, () => new GPAssignStoresByLocation());
			GPFunctionRegistry.Register(GPTradeAreaAssign.GPNAME, () => new GPTradeAreaAssign());
			GPFunctionRegistry.Register(GPDistanceDecayByRing.GPNAME, () => new GPDistanceDecayByRing());
			GPFunctionRegistry.Register(GPDistanceDecayByDT.GPNAME, () => new GPDistanceDecayByDT());
			GPFunctionRegistry.Register(GPMarketPenetration.GPNAME, () => new GPMarketPenetration());
			GPFunctionRegistry.Register(GPSpatialOverlay.GPNAME, () => new GPSpatialOverlay());
			GPFunctionRegistry.Register(GPThematicMapping.GPNAME, () => new GPThematicMapping());
			GPFunctionRegistry.Register(GPDissolveByAttribute.GPNAME, () => new GPDissolveByAttribute());

			// Modeling
			GPFunctionRegistry.Register(GPSaveHuffModel.GPNAME, () => new GPSaveHuffModel());

			// Data collections
			GPFunctionRegistry.Register(GPUpdateDataCollections.GPNAME, () => new GPUpdateDataCollections());
		}
	}
}
