using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Market penetration of trade areas: in each area, the customers of its store (weighted when
	/// a weight field is given) against the total market count (TMC) of the area: a numeric field
	/// of the area (c_tmcCodeFieldEng), or a field of a geography layer summed over the area (a
	/// polygon counts by the share of its area inside). The
	/// result is a copy of the areas with CUST_CNT, TMC and PENETR (percent), and, when a report
	/// folder is given, a report of the same figures.
	/// </summary>
	public static class GPMarketPenetration
	{
		/// <summary>TMC type: the TMC field of the geography layer.</summary>
		public const string c_tmcCodeFieldEng = "TMC_FIELD";
		/// <summary>TMC type: online data.</summary>
		public const string c_tmcCodeOnlineEng = "TMC_ONLINE";
		/// <summary>TMC type: a summarization of the geography layer.</summary>
		public const string c_tmcCodeSumEng = "TMC_SUMMARIZATION";

		public const string CUSTOMERS_FIELD = "CUST_CNT";
		public const string TMC_FIELD = "TMC";
		public const string PENETRATION_FIELD = "PENETR";

		/// <summary>
		/// Declares the market penetration parameters (the areas' output parameter is the caller's).
		/// </summary>
		internal static void AddParameters(BaseGPFunction.GPParametersSupport support)
		{
			support.AddParameter(support.CreateInputParam(Constants.c_FtrLayerCutomerInputName,
				"Customer Layer", new GPFeatureLayerTypeClass(), null));
			support.AddParameter(support.CreateInputParam(Constants.c_GPrmUseSelectedCustomers,
				"Use Selected Customers", new GPBooleanTypeClass(), false));
			support.AddParameter(support.CreateInputParam(Constants.c_FieldNameCustomerWeight,
				"Customer Weight Field", new GPStringTypeClass(), null, false));
			support.AddParameter(support.CreateInputStringParam(MarketPenetrationParamNames.c_GPrmTMCType,
				"Total Market Count", c_tmcCodeSumEng));
			support.AddParameter(support.CreateInputParam(MarketPenetrationParamNames.c_GPrmTMCField,
				"TMC Field", new GPStringTypeClass(), null, false));
			support.AddParameter(support.CreateInputParam(MarketPenetrationParamNames.c_customerInputStoreId,
				"Store ID Field of Customers", new GPStringTypeClass(), null, false));
			support.AddParameter(support.CreateInputParam(MarketPenetrationParamNames.c_storeInputStoreId,
				"Store ID Field", new GPStringTypeClass(), null, false));
			support.AddParameter(support.CreateInputParam(Constants.c_FtrLayerGeographyInputName,
				"Geography Layer", new GPFeatureLayerTypeClass(), null, false));
			support.AddParameter(support.CreateInputParam(Constants.c_GPrmTMCSummarization,
				"TMC Summarization", new GPStringTypeClass(), null, false));
			support.AddParameter(support.CreateInputParam(MarketPenetrationParamNames.c_reportDirectory,
				"Report Folder", new GPStringTypeClass(), null, false));
			support.AddParameter(support.CreateInputParam(Constants.c_GPrmReportTitle,
				"Report Title", new GPStringTypeClass(), null, false));
		}

		internal static void CheckParameters(BaseGPFunction.GPParametersSupport support)
		{
			if (support.GetStringValue(MarketPenetrationParamNames.c_GPrmTMCType) == c_tmcCodeOnlineEng)
			{
				throw new BAException("Online data need a signed-in organizational account.");
			}
		}

		/// <summary>
		/// Counts the penetration in each area of the areas' class and writes the result at
		/// outputPath (and the report when a report folder is set).
		/// </summary>
		internal static void Execute(BaseGPFunction.GPParametersSupport support, IFeatureClass areas,
			string storeIdFieldName, string outputPath, ITrackCancel trackCancel, IGPMessages messages)
		{
			CheckParameters(support);

			IFeatureLayer customerLayer = support.GetFeatureLayer(Constants.c_FtrLayerCutomerInputName);
			if (customerLayer == null || customerLayer.FeatureClass == null)
			{
				throw new BAException("The customer layer is not set.");
			}
			IFeatureClass customerClass = customerLayer.FeatureClass;
			string customerStoreField = support.GetFieldValue(MarketPenetrationParamNames.c_customerInputStoreId);
			int customerStoreIndex = string.IsNullOrEmpty(customerStoreField) ? -1 : customerClass.FindField(customerStoreField);
			string weightField = support.GetFieldValue(Constants.c_FieldNameCustomerWeight);
			int weightIndex = string.IsNullOrEmpty(weightField) ? -1 : customerClass.FindField(weightField);

			HashSet<int> selected = null;
			if (support.GetBoolValue(Constants.c_GPrmUseSelectedCustomers))
			{
				selected = new HashSet<int>();
				IFeatureSelection selection = customerLayer as IFeatureSelection;
				if (selection != null && selection.SelectionSet != null)
				{
					IEnumIDs ids = selection.SelectionSet.IDs;
					ids.Reset();
					for (int oid = ids.Next(); oid >= 0; oid = ids.Next())
						selected.Add(oid);
				}
			}

			// Customers: location, store ID and weight.
			List<KeyValuePair<IPoint, KeyValuePair<string, double>>> customers = new List<KeyValuePair<IPoint, KeyValuePair<string, double>>>();
			IFeatureCursor cursor = customerClass.Search(null, false);
			try
			{
				for (IFeature customer = cursor.NextFeature(); customer != null; customer = cursor.NextFeature())
				{
					if (selected != null && !selected.Contains(customer.OID))
						continue;
					IGeometry shape = customer.ShapeCopy;
					if (shape == null || shape.IsEmpty)
						continue;
					IPoint location = shape as IPoint ?? ((IArea)shape).Centroid;
					string storeId = customerStoreIndex < 0 ? null : Convert.ToString(customer.get_Value(customerStoreIndex), CultureInfo.InvariantCulture);
					object weightValue = weightIndex < 0 ? null : customer.get_Value(weightIndex);
					double weight = weightIndex < 0 ? 1 : (weightValue == null || weightValue is DBNull ? 0 : Convert.ToDouble(weightValue, CultureInfo.InvariantCulture));
					customers.Add(new KeyValuePair<IPoint, KeyValuePair<string, double>>(location,
						new KeyValuePair<string, double>(storeId, weight)));
				}
			}
			finally
			{
				Marshal.ReleaseComObject(cursor);
			}

			// Total market count: a numeric field of the areas, or a field of the geography layer
			// summed over each area.
			string tmcType = support.GetStringValue(MarketPenetrationParamNames.c_GPrmTMCType);
			string tmcField = support.GetFieldValue(MarketPenetrationParamNames.c_GPrmTMCField);
			int areaTmcIndex = -1;
			List<KeyValuePair<IGeometry, double>> market = null;
			if (tmcType == c_tmcCodeFieldEng)
			{
				areaTmcIndex = string.IsNullOrEmpty(tmcField) ? -1 : areas.FindField(tmcField);
				if (areaTmcIndex < 0)
				{
					throw new BAException(string.Format("Field '{0}' of the total market count is not found in the areas.", tmcField));
				}
			}
			else
			{
				IFeatureLayer geographyLayer = support.GetFeatureLayer(Constants.c_FtrLayerGeographyInputName);
				string summarization = support.GetStringValue(Constants.c_GPrmTMCSummarization);
				string geographyField = string.IsNullOrEmpty(summarization) ? tmcField : summarization;
				if (geographyLayer == null || geographyLayer.FeatureClass == null || string.IsNullOrEmpty(geographyField))
				{
					throw new BAException("The geography layer and its total market count field are not set.");
				}
				market = TradeAreaFunctionUtilities.ReadCounts(geographyLayer.FeatureClass, geographyField);
			}

			// Output: the areas with the counts.
			IFieldsEdit fields = (IFieldsEdit)TradeAreaFunctionUtilities.OutputFields(areas.Fields, ((IGeoDataset)areas).SpatialReference);
			foreach (string name in new string[] { CUSTOMERS_FIELD, TMC_FIELD, PENETRATION_FIELD })
			{
				IFieldEdit field = new FieldClass();
				field.Name_2 = name;
				field.Type_2 = esriFieldType.esriFieldTypeDouble;
				fields.AddField(field);
			}
			IFeatureClass output = TradeAreaFunctionUtilities.CreateOutputFeatureClass(outputPath, (IFields)fields);

			StringBuilder rows = new StringBuilder();
			int ringIndex = areas.FindField(TradeAreaFunctionUtilities.RING_FIELD);
			int areaStoreIndex = areas.FindField(storeIdFieldName);
			IFeatureCursor insert = output.Insert(true);
			IFeatureCursor areaCursor = areas.Search(null, false);
			try
			{
				for (IFeature area = areaCursor.NextFeature(); area != null; area = areaCursor.NextFeature())
				{
					TradeAreaFunctionUtilities.CheckCancel(trackCancel);
					IGeometry shape = area.ShapeCopy;
					object storeId = area.get_Value(areaStoreIndex);
					string storeText = Convert.ToString(storeId, CultureInfo.InvariantCulture);
					int ring = Convert.ToInt32(area.get_Value(ringIndex), CultureInfo.InvariantCulture);

					double count = 0;
					foreach (KeyValuePair<IPoint, KeyValuePair<string, double>> customer in customers)
					{
						if (customerStoreIndex >= 0 && customer.Value.Key != storeText)
							continue;
						if (!((IRelationalOperator)shape).Disjoint(customer.Key))
							count += customer.Value.Value;
					}
					double tmc;
					if (areaTmcIndex >= 0)
					{
						object value = area.get_Value(areaTmcIndex);
						tmc = value == null || value is DBNull ? 0 : Convert.ToDouble(value, CultureInfo.InvariantCulture);
					}
					else
					{
						tmc = TradeAreaFunctionUtilities.CountWithin(shape, market);
					}

					IFeatureBuffer buffer = TradeAreaFunctionUtilities.CreateArea(output, shape, area, storeId, ring);
					buffer.set_Value(output.FindField(CUSTOMERS_FIELD), count);
					buffer.set_Value(output.FindField(TMC_FIELD), tmc);
					buffer.set_Value(output.FindField(PENETRATION_FIELD), tmc > 0 ? (object)(count / tmc * 100.0) : DBNull.Value);
					insert.InsertFeature(buffer);

					rows.AppendFormat(CultureInfo.InvariantCulture,
						"<tr><td>{0}</td><td>{1}</td><td>{2:0.##}</td><td>{3:0.##}</td><td>{4}</td></tr>\n",
						WebUtility.HtmlEncode(storeText), ring, count, tmc,
						tmc > 0 ? (count / tmc * 100.0).ToString("0.##", CultureInfo.InvariantCulture) + "%" : "");
				}
				insert.Flush();
			}
			finally
			{
				Marshal.ReleaseComObject(areaCursor);
				Marshal.ReleaseComObject(insert);
			}

			string reportDirectory = support.GetStringValue(MarketPenetrationParamNames.c_reportDirectory);
			if (!string.IsNullOrEmpty(reportDirectory))
			{
				string title = support.GetStringValue(Constants.c_GPrmReportTitle) ?? "";
				Directory.CreateDirectory(reportDirectory);
				File.WriteAllText(Path.Combine(reportDirectory, Constants.c_ReportFilename),
					"<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(title) + "</title></head><body>\n" +
					"<h1>" + WebUtility.HtmlEncode(title) + "</h1>\n<table border=\"1\">\n" +
					"<tr><th>Store</th><th>Ring</th><th>Customers</th><th>Total market</th><th>Penetration</th></tr>\n" +
					rows + "</table>\n</body></html>\n", Encoding.UTF8);
			}
			messages.AddMessage(string.Format("Market penetration of {0} areas written to {1}.", output.FeatureCount(null), outputPath));
		}
	}
}
