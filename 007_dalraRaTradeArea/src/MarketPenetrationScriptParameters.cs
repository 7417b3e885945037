using System;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;

using dalraRa.GpFunctions;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// The arguments of the market penetration tool (MarketPenetrationScript, run by the component
	/// processor), named as the tool's parameters; GetScriptParameters gives them in the tool's
	/// order, "#" for those not given.
	/// </summary>
	public class MarketPenetrationScriptParameters
	{
		public bool in_use_std_geo;
		public string in_layer_id_string;
		public string in_id_field;
		public string in_name_field;
		public string in_store_id_field;
		public bool in_use_demo_data_bool;
		public string in_market_counts_field;
		public IFeatureLayer in_customer_layer;
		public bool in_use_selected_areas;
		public bool use_selected_customers;
		public string in_customer_weight_field;
		public string in_customer_store_id_field;
		public string in_report_title;
		public string out_report_folder;
		public string out_features;
		public string in_analysis_extent;

		public string ScriptToolName
		{
			get { return GPMarketPenetration.GPNAME; }
		}

		public IVariantArray GetScriptParameters()
		{
			IVariantArray parameters = new VarArrayClass();
			parameters.Add(in_use_std_geo ? "True" : "False");
			parameters.Add(Value(in_layer_id_string));
			parameters.Add("#");
			parameters.Add(Value(in_id_field));
			parameters.Add(Value(in_name_field));
			parameters.Add(Value(in_store_id_field));
			parameters.Add(in_use_demo_data_bool ? "True" : "False");
			parameters.Add(Value(in_market_counts_field));
			parameters.Add(in_customer_layer != null ? (object)in_customer_layer : "#");
			parameters.Add(in_use_selected_areas ? "True" : "False");
			parameters.Add(use_selected_customers ? "True" : "False");
			parameters.Add(Value(in_customer_weight_field));
			parameters.Add(Value(in_customer_store_id_field));
			parameters.Add(Value(in_report_title));
			parameters.Add(Value(out_report_folder));
			parameters.Add(Value(out_features));
			parameters.Add(Value(in_analysis_extent));
			// A title is set only when the user asked for the report.
			parameters.Add(in_report_title != null ? "True" : "False");
			return parameters;
		}

		private static object Value(string text)
		{
			return string.IsNullOrEmpty(text) ? "#" : text;
		}
	}
}
