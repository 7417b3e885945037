using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;
using dalraRa.GpFunctions;

namespace dalraRa.Analysis
{
	/// <summary>
	/// Market ranking (MarketRankingCommand): the features of a layer ranked by a numeric field,
	/// the largest value first (GPMarketRanking), as a new layer item of the project's analyses.
	/// </summary>
	[ComVisible(true)]
	[Guid("8C2D5E7A-1F43-4A96-B0D8-E3F5A7C9B124")]
	[ClassInterface(ClassInterfaceType.None)]
	public class MarketRankingComponent : FindSimilarComponent
	{
		public override string Name
		{
			get { return "Market Ranking"; }
		}

		public override string Caption
		{
			get { return "Market Ranking"; }
		}

		protected override bool FindSimilar
		{
			get { return false; }
		}

		protected override IGPFunction CreateFunction(IPropertySet resultProperties, string outputPath, out IArray parameters)
		{
			GPMarketRanking function = new GPMarketRanking();
			parameters = function.ParameterInfo;
			BaseGPFunction.GPParametersSupport support = function.ParamsSupport;
			support.SetFeatureLayer(GPMarketRanking.INPUT_LAYER, (IFeatureLayer)GetProperty("RankingLayer", resultProperties));
			support.SetFieldValue(GPMarketRanking.RANK_FIELD, ((string[])GetProperty("RankingFields", resultProperties))[0]);
			support.SetDEFeatureClassValue(GPMarketRanking.OUTPUT_FEATURE_CLASS, outputPath);
			return function;
		}
	}
}
