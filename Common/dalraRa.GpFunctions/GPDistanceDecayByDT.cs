using System;
using System.IO;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Distance decay by drive times: builds drive-time areas around the stores (written to the
	/// generated areas' feature class), then the market penetration of each area
	/// (OutputFeatureClass).
	/// </summary>
	[Guid("D7319CC5-A1E1-4174-AAA2-73F9819AB9CD")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPDistanceDecayByDT : GPDriveTime
	{
		public new const string GPNAME = "DistanceDecayByDT";

		public GPDistanceDecayByDT()
		{
			m_name = GPNAME;
			m_displayName = "Distance Decay by Drive Times";
			m_description = "Creates drive-time areas around stores and the market penetration in each of them.";
		}

		protected override string RadiiParameterName
		{
			get { return Constants.c_GPrmRadii; }
		}

		public override IArray ParameterInfo
		{
			get
			{
				IArray baseParameters = base.ParameterInfo;
				GPDistanceDecayByDT.AddDecayParameters(m_paramsSupport);
				return m_paramsSupport.Parameters;
			}
		}

		protected override void ValidateValues()
		{
			base.ValidateValues();
			GPMarketPenetration.CheckParameters(m_paramsSupport);
		}

		protected override string AreasPath
		{
			get { return GeneratedAreasPath(m_paramsSupport, m_outputPath); }
		}

		protected override void ExecuteFunction(IGPMessages messages)
		{
			base.ExecuteFunction(messages);
			GPMarketPenetration.Execute(m_paramsSupport, m_areas, m_storeIdFieldName, m_outputPath, m_trackCancel, messages);
		}

		/// <summary>
		/// Declares what a distance decay function adds to its areas' parameters: the generated
		/// areas' path, then the market penetration's parameters.
		/// </summary>
		internal static void AddDecayParameters(BaseGPFunction.GPParametersSupport support)
		{
			support.AddParameter(support.CreateInputParam(Constants.c_MarketPenetrGeneratedLayer,
				"Areas", new GPStringTypeClass(), null, false));
			GPMarketPenetration.AddParameters(support);
		}

		/// <summary>
		/// The generated areas' path; when it isn't set, the output's path with the areas' suffix
		/// ("x.shp" gives "x_areas.shp").
		/// </summary>
		internal static string GeneratedAreasPath(BaseGPFunction.GPParametersSupport support, string outputPath)
		{
			string path = support.GetStringValue(Constants.c_MarketPenetrGeneratedLayer);
			if (!string.IsNullOrEmpty(path))
				return path;
			if (outputPath.EndsWith(Constants.c_ExtSHP, StringComparison.OrdinalIgnoreCase))
				return outputPath.Substring(0, outputPath.Length - Constants.c_ExtSHP.Length) + Constants.c_AreaLayerSuffics + Constants.c_ExtSHP;
			return outputPath + Constants.c_AreaLayerSuffics;
		}
	}
}
