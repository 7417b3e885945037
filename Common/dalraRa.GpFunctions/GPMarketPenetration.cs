/*
 * Computes market penetration for polygon areas: each area's customer total (a count, or a sum of
 * weights) is divided by a total market count (TMC). The result is written as a copy of the areas
 * with three double fields, plus an optional HTML table. There are two ways in. As a tool,
 * InitFunction resolves the areas layer, and ExecuteFunction then reads the TMC from a field of
 * the areas. From other code, the static AddParameters, CheckParameters and Execute run on an
 * areas feature class passed in, where the TMC may instead be summed from a geography layer. Both
 * paths load all customers into memory once with ReadCustomers and then call WritePenetration,
 * which tests every customer against every area.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Market penetration of areas: in each area, the customers (weighted when a weight field is
	/// given; only the customers of the area's store when both store ID fields are given) against
	/// the total market count (TMC) of the area: a numeric field of the area, or a field of a
	/// geography layer summed over the area (a polygon counts by the share of its area inside).
	/// The result is a copy of the areas with CUST_CNT, TMC and PENETR (percent) and, when a report
	/// folder is given, a report of the same figures. As a tool (MarketPenetrationScript) it takes
	/// the market penetration components' positional parameters; the distance decay functions use
	/// its steps on the areas they build.
	/// </summary>
	[Guid("DCE45ECB-2D3B-473C-A472-32F068B6CFA8")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPMarketPenetration : BaseGPFunction
	{
		/// <summary>
		/// Tool name the constructor stores in m_name.
		/// </summary>
		public const string GPNAME = "MarketPenetrationScript";

		/// <summary>TMC type: the TMC field of the areas.</summary>
		public const string c_tmcCodeFieldEng = "TMC_FIELD";
		/// <summary>TMC type: online data.</summary>
		public const string c_tmcCodeOnlineEng = "TMC_ONLINE";
		/// <summary>TMC type: a summarization of the geography layer.</summary>
		public const string c_tmcCodeSumEng = "TMC_SUMMARIZATION";

		/// <summary>
		/// The three output fields are added as doubles by WritePenetration; PENETR is left null
		/// when the TMC of an area is not above zero.
		/// </summary>
		public const string CUSTOMERS_FIELD = "CUST_CNT";
		public const string TMC_FIELD = "TMC";
		public const string PENETRATION_FIELD = "PENETR";

		// The tool's parameters, in the order the components pass them.
		public const string IN_USE_STD_GEO = "in_use_std_geo";
		public const string IN_LAYER_ID_STRING = "in_layer_id_string";
		public const string IN_LAYER = "in_layer";
		public const string IN_ID_FIELD = "in_id_field";
		public const string IN_NAME_FIELD = "in_name_field";
		public const string IN_STORE_ID_FIELD = "in_store_id_field";
		/// <summary>
		/// When this boolean is true, InitFunction refuses the run.
		/// </summary>
		public const string IN_USE_DEMO_DATA = "in_use_demo_data_bool";
		public const string IN_MARKET_COUNTS_FIELD = "in_market_counts_field";
		public const string IN_CUSTOMER_LAYER = "in_customer_layer";
		public const string IN_USE_SELECTED_AREAS = "in_use_selected_areas";
		public const string USE_SELECTED_CUSTOMERS = "use_selected_customers";
		public const string IN_CUSTOMER_WEIGHT_FIELD = "in_customer_weight_field";
		public const string IN_CUSTOMER_STORE_ID_FIELD = "in_customer_store_id_field";
		public const string IN_REPORT_TITLE = "in_report_title";
		public const string IN_REPORT_FOLDER = "in_report_folder";
		/// <summary>
		/// The output path is declared as a string parameter, and InitFunction requires it to be
		/// set.
		/// </summary>
		public const string OUT_FEATURE_CLASS = "out_feature_class";
		public const string IN_ANALYSIS_EXTENT = "in_analysis_extent";
		/// <summary>
		/// Unless this is true, ExecuteFunction passes no report folder, so no report is written
		/// even when IN_REPORT_FOLDER is given.
		/// </summary>
		public const string IN_CREATE_REPORTS = "in_create_reports";

		/// <summary>
		/// A customer: where it is, its store's ID and its weight.
		/// </summary>
		private class Customer
		{
			/// <summary>
			/// The customer's point itself, or the centroid of an area-shaped customer.
			/// </summary>
			public IPoint Location;
			/// <summary>
			/// Null without a store field; it is matched against an area's store ID by plain string
			/// equality.
			/// </summary>
			public string StoreId;
			/// <summary>
			/// 1 without a weight field; a null or DBNull weight counts as 0.
			/// </summary>
			public double Weight;
		}

		/// <summary>
		/// Set by InitFunction and read by ExecuteFunction, so InitFunction must run first; it may
		/// be a new layer that only wraps an opened feature class.
		/// </summary>
		private IFeatureLayer m_areasLayer;

		public GPMarketPenetration()
		{
			m_name = GPNAME;
			m_displayName = "Market Penetration";
			m_description = "Counts the customers in areas against the areas' total market.";
			m_helpContext = 0;
		}

		/// <summary>
		/// The list is cleared and rebuilt on every read, and parameters are passed by position, so
		/// the order of the AddParameter calls must stay as it is.
		/// </summary>
		public override IArray ParameterInfo
		{
			get
			{
				m_paramsSupport.Clear();
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(IN_USE_STD_GEO, "Standard Geography", new GPBooleanTypeClass(), false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(IN_LAYER_ID_STRING, "Areas", new GPStringTypeClass(), null, false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(IN_LAYER, "Area Layer", new GPFeatureLayerTypeClass(), null, false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(IN_ID_FIELD, "Area ID Field", new GPStringTypeClass(), null, false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(IN_NAME_FIELD, "Area Name Field", new GPStringTypeClass(), null, false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(IN_STORE_ID_FIELD, "Store ID Field of Areas", new GPStringTypeClass(), null, false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(IN_USE_DEMO_DATA, "Market Counts From Data", new GPBooleanTypeClass(), false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(IN_MARKET_COUNTS_FIELD, "Market Counts", new GPStringTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(IN_CUSTOMER_LAYER, "Customer Layer", new GPFeatureLayerTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(IN_USE_SELECTED_AREAS, "Use Selected Areas", new GPBooleanTypeClass(), false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(USE_SELECTED_CUSTOMERS, "Use Selected Customers", new GPBooleanTypeClass(), false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(IN_CUSTOMER_WEIGHT_FIELD, "Customer Weight Field", new GPStringTypeClass(), null, false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(IN_CUSTOMER_STORE_ID_FIELD, "Store ID Field of Customers", new GPStringTypeClass(), null, false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(IN_REPORT_TITLE, "Report Title", new GPStringTypeClass(), null, false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(IN_REPORT_FOLDER, "Report Folder", new GPStringTypeClass(), null, false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateOutputParam(OUT_FEATURE_CLASS, "Output Feature Class", new GPStringTypeClass()));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(IN_ANALYSIS_EXTENT, "Analysis Extent", new GPStringTypeClass(), null, false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(IN_CREATE_REPORTS, "Create Reports", new GPBooleanTypeClass(), false));
				return m_paramsSupport.Parameters;
			}
		}

		/// <summary>
		/// Resolves the areas layer and rejects inputs this tool cannot serve, throwing BAException
		/// rather than returning false.
		/// </summary>
		protected override bool InitFunction(IGPMessages messages)
		{
			if (!base.InitFunction(messages))
				return false;

			// The areas: the layer itself, else the map layer of that name, else the dataset at
			// that path.
			m_areasLayer = m_paramsSupport.GetFeatureLayer(IN_LAYER);
			// Text gives null for "" or "#", so an unset name skips both lookups below.
			string layerName = Text(IN_LAYER_ID_STRING);
			if (m_areasLayer == null && layerName != null)
			{
				// Second try: a layer of that name in the current map document.
				m_areasLayer = UtilitiesDesktop.FindLayerInDocByName(layerName, dalraRa.ArcGIS.Document as IMxDocument) as IFeatureLayer;
			}
			if (m_areasLayer == null && layerName != null)
			{
				// Last try: the name is opened as a dataset path and wrapped in a new layer.
				IFeatureClass featureClass = DBUtilitiesDesktop.OpenFeatureClass(layerName);
				if (featureClass != null)
				{
					m_areasLayer = new FeatureLayerClass();
					m_areasLayer.FeatureClass = featureClass;
				}
			}
			// Failing all three lookups ends the run here.
			if (m_areasLayer == null || m_areasLayer.FeatureClass == null)
			{
				// Standard geography levels come with the extension's data.
				throw new BAException("The areas are not available: standard geography needs the extension's data.");
			}
			if (m_paramsSupport.GetBoolValue(IN_USE_DEMO_DATA))
			{
				throw new BAException("Market counts from demographic data need the extension's data, which is not available.");
			}
			if (Text(OUT_FEATURE_CLASS) == null)
			{
				throw new BAException("The output feature class is not set.");
			}
			return true;
		}

		/// <summary>
		/// Reads the TMC from a field of the areas, then delegates the counting and writing to
		/// WritePenetration.
		/// </summary>
		protected override void ExecuteFunction(IGPMessages messages)
		{
			base.ExecuteFunction(messages);

			IFeatureClass areas = m_areasLayer.FeatureClass;
			string tmcField = Text(IN_MARKET_COUNTS_FIELD);
			// An unset field name gives -1, and the message then shows an empty name because
			// string.Format prints null as empty.
			int tmcIndex = tmcField == null ? -1 : areas.FindField(tmcField);
			if (tmcIndex < 0)
			{
				throw new BAException(string.Format("Field '{0}' of the market counts is not found in the areas.", tmcField));
			}
			// Null means every area is written. A layer without a selection gives an empty set,
			// and then no area is written.
			HashSet<int> selectedAreas = m_paramsSupport.GetBoolValue(IN_USE_SELECTED_AREAS) ? SelectedOIDs(m_areasLayer) : null;

			string customerStoreField = Text(IN_CUSTOMER_STORE_ID_FIELD);
			string areaStoreField = Text(IN_STORE_ID_FIELD);
			// Store matching needs both fields; if either is missing, both are cleared, so every
			// area counts all customers.
			if (customerStoreField == null || areaStoreField == null)
			{
				customerStoreField = null;
				areaStoreField = null;
			}
			// Customers are read once, before the area loop, and shared by every area.
			List<Customer> customers = ReadCustomers(m_paramsSupport.GetFeatureLayer(IN_CUSTOMER_LAYER),
				m_paramsSupport.GetBoolValue(USE_SELECTED_CUSTOMERS), customerStoreField, Text(IN_CUSTOMER_WEIGHT_FIELD));

			string idField = Text(IN_ID_FIELD);
			int idIndex = idField == null ? -1 : areas.FindField(idField);
			string nameField = Text(IN_NAME_FIELD);
			int nameIndex = nameField == null || nameField == "<none>" ? -1 : areas.FindField(nameField);

			string outputPath = Text(OUT_FEATURE_CLASS);
			// tradeAreaFields is false here, unlike in Execute, so OutputFields is asked for the
			// plain layout.
			IFeatureClass output = WritePenetration(areas, selectedAreas, areaStoreField, false, customers,
				area => Number(area.get_Value(tmcIndex)),
				area => Label(area, idIndex, nameIndex),
				outputPath, m_paramsSupport.GetBoolValue(IN_CREATE_REPORTS) ? Text(IN_REPORT_FOLDER) : null,
				Text(IN_REPORT_TITLE), m_trackCancel);
			// FeatureCount(null) counts every row in the output, i.e. the areas just written.
			messages.AddMessage(string.Format("Market penetration of {0} areas written to {1}.", output.FeatureCount(null), outputPath));
		}

		/// <summary>
		/// The parameter's text; null for empty or "#" (not given).
		/// </summary>
		private string Text(string name)
		{
			string text = m_paramsSupport.GetStringValue(name);
			// "#" is how an unset optional parameter arrives, so it is treated the same as empty.
			return string.IsNullOrEmpty(text) || text == "#" ? null : text;
		}

		private static string Label(IFeature area, int idIndex, int nameIndex)
		{
			// Area ID "A1" and name "North" give "A1 North"; without an ID field, the OID is used
			// instead, e.g. "17 North".
			string label = idIndex >= 0 ? Convert.ToString(area.get_Value(idIndex), CultureInfo.InvariantCulture) : area.OID.ToString(CultureInfo.InvariantCulture);
			if (nameIndex >= 0)
			{
				label += " " + Convert.ToString(area.get_Value(nameIndex), CultureInfo.InvariantCulture);
			}
			return label;
		}

		#region Steps of the distance decay functions

		/// <summary>
		/// Declares the market penetration parameters of a distance decay function (its areas and
		/// output parameters are its own).
		/// </summary>
		internal static void AddParameters(BaseGPFunction.GPParametersSupport support)
		{
			// The names here come from Constants and MarketPenetrationParamNames, not from the IN_
			// constants, because the calling function owns its parameter list.
			support.AddParameter(support.CreateInputParam(Constants.c_FtrLayerCutomerInputName,
				"Customer Layer", new GPFeatureLayerTypeClass(), null));
			support.AddParameter(support.CreateInputParam(Constants.c_GPrmUseSelectedCustomers,
				"Use Selected Customers", new GPBooleanTypeClass(), false));
			support.AddParameter(support.CreateInputParam(Constants.c_FieldNameCustomerWeight,
				"Customer Weight Field", new GPStringTypeClass(), null, false));
			// The default TMC type is a summarization of the geography layer.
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

		/// <summary>
		/// Only the online TMC type is rejected; every other value passes.
		/// </summary>
		internal static void CheckParameters(BaseGPFunction.GPParametersSupport support)
		{
			if (support.GetStringValue(MarketPenetrationParamNames.c_GPrmTMCType) == c_tmcCodeOnlineEng)
			{
				throw new BAException("Online data need a signed-in organizational account.");
			}
		}

		/// <summary>
		/// The penetration of the trade areas a distance decay function wrote (each area against
		/// its own store's customers when the customers' store ID field is given), at outputPath.
		/// </summary>
		internal static void Execute(BaseGPFunction.GPParametersSupport support, IFeatureClass areas,
			string storeIdFieldName, string outputPath, ITrackCancel trackCancel, IGPMessages messages)
		{
			// Runs first, so an online TMC type fails before any data is read.
			CheckParameters(support);

			string customerStoreField = support.GetFieldValue(MarketPenetrationParamNames.c_customerInputStoreId);
			List<Customer> customers = ReadCustomers(support.GetFeatureLayer(Constants.c_FtrLayerCutomerInputName),
				support.GetBoolValue(Constants.c_GPrmUseSelectedCustomers), customerStoreField,
				support.GetFieldValue(Constants.c_FieldNameCustomerWeight));

			// Total market count: a numeric field of the areas, or a field of the geography layer
			// summed over each area.
			string tmcField = support.GetFieldValue(MarketPenetrationParamNames.c_GPrmTMCField);
			Func<IFeature, double> tmcOf;
			// Only an exact TMC_FIELD value reads the field of the areas; any other value,
			// including the default, takes the geography layer path.
			if (support.GetStringValue(MarketPenetrationParamNames.c_GPrmTMCType) == c_tmcCodeFieldEng)
			{
				int tmcIndex = string.IsNullOrEmpty(tmcField) ? -1 : areas.FindField(tmcField);
				if (tmcIndex < 0)
				{
					throw new BAException(string.Format("Field '{0}' of the total market count is not found in the areas.", tmcField));
				}
				tmcOf = area => Number(area.get_Value(tmcIndex));
			}
			else
			{
				IFeatureLayer geographyLayer = support.GetFeatureLayer(Constants.c_FtrLayerGeographyInputName);
				string summarization = support.GetStringValue(Constants.c_GPrmTMCSummarization);
				// A given summarization field takes precedence over the TMC field for the
				// geography layer.
				string geographyField = string.IsNullOrEmpty(summarization) ? tmcField : summarization;
				if (geographyLayer == null || geographyLayer.FeatureClass == null || string.IsNullOrEmpty(geographyField))
				{
					throw new BAException("The geography layer and its total market count field are not set.");
				}
				// The geography counts are read once here and then reused for every area by the
				// lambda below.
				List<KeyValuePair<IGeometry, double>> market = TradeAreaFunctionUtilities.ReadCounts(geographyLayer.FeatureClass, geographyField);
				tmcOf = area => TradeAreaFunctionUtilities.CountWithin(area.ShapeCopy, market);
			}

			int areaIdIndex = areas.FindField(TradeAreaFunctionUtilities.AREA_ID_FIELD);
			// The areas' store field is used only when the customers' store field is given. All
			// areas are written (null set), and tradeAreaFields is true.
			IFeatureClass output = WritePenetration(areas, null, string.IsNullOrEmpty(customerStoreField) ? null : storeIdFieldName,
				true, customers, tmcOf, area => Convert.ToString(area.get_Value(areaIdIndex), CultureInfo.InvariantCulture),
				outputPath, support.GetStringValue(MarketPenetrationParamNames.c_reportDirectory),
				support.GetStringValue(Constants.c_GPrmReportTitle), trackCancel);
			messages.AddMessage(string.Format("Market penetration of {0} areas written to {1}.", output.FeatureCount(null), outputPath));
		}

		#endregion

		#region Counting

		/// <summary>
		/// Null and DBNull become 0; other values are converted with the invariant culture, so the
		/// string "12.5" gives 12.5.
		/// </summary>
		private static double Number(object value)
		{
			return value == null || value is DBNull ? 0 : Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The selection's IDs enumerator yields a negative value once it is exhausted, which ends
		/// the loop.
		/// </summary>
		private static HashSet<int> SelectedOIDs(IFeatureLayer layer)
		{
			HashSet<int> selected = new HashSet<int>();
			IFeatureSelection selection = layer as IFeatureSelection;
			if (selection != null && selection.SelectionSet != null)
			{
				IEnumIDs ids = selection.SelectionSet.IDs;
				ids.Reset();
				for (int oid = ids.Next(); oid >= 0; oid = ids.Next())
					selected.Add(oid);
			}
			return selected;
		}

		/// <summary>
		/// The customers (all or the selected ones) with their store's ID (when the field is
		/// given) and weight (1 without a weight field).
		/// </summary>
		private static List<Customer> ReadCustomers(IFeatureLayer customerLayer, bool selectedOnly, string storeIdField, string weightField)
		{
			// The customer layer is required on both paths, so its absence is an error rather than
			// an empty list.
			if (customerLayer == null || customerLayer.FeatureClass == null)
			{
				throw new BAException("The customer layer is not set.");
			}
			IFeatureClass customerClass = customerLayer.FeatureClass;
			// A named field that is missing throws here, before any customer is read.
			int storeIndex = FieldIndex(customerClass, storeIdField);
			int weightIndex = FieldIndex(customerClass, weightField);
			HashSet<int> selected = selectedOnly ? SelectedOIDs(customerLayer) : null;

			List<Customer> customers = new List<Customer>();
			IFeatureCursor cursor = customerClass.Search(null, false);
			try
			{
				for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
				{
					if (selected != null && !selected.Contains(feature.OID))
						continue;
					IGeometry shape = feature.ShapeCopy;
					// Customers without a shape, or with an empty one, are skipped and count
					// nowhere.
					if (shape == null || shape.IsEmpty)
						continue;
					Customer customer = new Customer();
					// Points are used as they are; any other shape is cast to IArea and its
					// centroid is used.
					customer.Location = shape as IPoint ?? ((IArea)shape).Centroid;
					customer.StoreId = storeIndex < 0 ? null : Convert.ToString(feature.get_Value(storeIndex), CultureInfo.InvariantCulture);
					customer.Weight = weightIndex < 0 ? 1 : Number(feature.get_Value(weightIndex));
					customers.Add(customer);
				}
			}
			finally
			{
				Marshal.ReleaseComObject(cursor);
			}
			return customers;
		}

		/// <summary>
		/// Index of the named field; -1 when no field is named ("", "#", "&lt;none&gt;"); a named
		/// field that is missing is an error.
		/// </summary>
		private static int FieldIndex(IFeatureClass featureClass, string fieldName)
		{
			if (string.IsNullOrEmpty(fieldName) || fieldName == "#" || fieldName == "<none>")
				return -1;
			int index = featureClass.FindField(fieldName);
			if (index < 0)
			{
				throw new BAException(string.Format("Field '{0}' is not found in the customer layer.", fieldName));
			}
			return index;
		}

		/// <summary>
		/// Writes the areas (all, or the given ones) with their customer count, total market count
		/// and penetration at outputPath, and the report into reportDirectory when it is given.
		/// With areaStoreIdField an area counts only the customers of its store.
		/// </summary>
		private static IFeatureClass WritePenetration(IFeatureClass areas, HashSet<int> areaOIDs, string areaStoreIdField,
			bool tradeAreaFields, List<Customer> customers, Func<IFeature, double> tmcOf, Func<IFeature, string> labelOf,
			string outputPath, string reportDirectory, string reportTitle, ITrackCancel trackCancel)
		{
			IFieldsEdit fields = (IFieldsEdit)TradeAreaFunctionUtilities.OutputFields(areas.Fields,
				((IGeoDataset)areas).SpatialReference, tradeAreaFields);
			foreach (string name in new string[] { CUSTOMERS_FIELD, TMC_FIELD, PENETRATION_FIELD })
			{
				IFieldEdit field = new FieldClass();
				field.Name_2 = name;
				field.Type_2 = esriFieldType.esriFieldTypeDouble;
				fields.AddField(field);
			}
			IFeatureClass output = TradeAreaFunctionUtilities.CreateOutputFeatureClass(outputPath, (IFields)fields);

			// A store field name that the areas lack also gives -1, which turns store matching off
			// for every area.
			int areaStoreIndex = string.IsNullOrEmpty(areaStoreIdField) ? -1 : areas.FindField(areaStoreIdField);
			StringBuilder rows = new StringBuilder();
			// Two cursors are open at once, and both are released in the finally block even if
			// cancellation or an error interrupts the loop.
			IFeatureCursor insert = output.Insert(true);
			IFeatureCursor areaCursor = areas.Search(null, false);
			try
			{
				for (IFeature area = areaCursor.NextFeature(); area != null; area = areaCursor.NextFeature())
				{
					// Cancellation is checked once per area, before that area is counted.
					TradeAreaFunctionUtilities.CheckCancel(trackCancel);
					if (areaOIDs != null && !areaOIDs.Contains(area.OID))
						continue;
					IGeometry shape = area.ShapeCopy;
					string storeId = areaStoreIndex < 0 ? null : Convert.ToString(area.get_Value(areaStoreIndex), CultureInfo.InvariantCulture);

					double count = 0;
					foreach (Customer customer in customers)
					{
						// With store matching on, a customer whose StoreId is null, or different,
						// is skipped; store "12" counts only customers with "12".
						if (storeId != null && customer.StoreId != storeId)
							continue;
						// Not disjoint means inside or on the boundary, so a customer on a shared
						// edge counts in both areas.
						if (!((IRelationalOperator)shape).Disjoint(customer.Location))
							count += customer.Weight;
					}
					double tmc = tmcOf(area);

					IFeatureBuffer buffer = TradeAreaFunctionUtilities.CreateFeature(output, shape, area);
					buffer.set_Value(output.FindField(CUSTOMERS_FIELD), count);
					buffer.set_Value(output.FindField(TMC_FIELD), tmc);
					// 25 customers against a TMC of 500 give 25 / 500 * 100 = 5; a TMC of 0 or
					// less stores null instead of dividing.
					buffer.set_Value(output.FindField(PENETRATION_FIELD), tmc > 0 ? (object)(count / tmc * 100.0) : DBNull.Value);
					insert.InsertFeature(buffer);

					// Figures are formatted with "0.##", so 3.14159 appears as 3.14, and the
					// penetration cell stays blank when the TMC is not above zero. Labels are
					// HTML-encoded.
					rows.AppendFormat(CultureInfo.InvariantCulture,
						"<tr><td>{0}</td><td>{1:0.##}</td><td>{2:0.##}</td><td>{3}</td></tr>\n",
						WebUtility.HtmlEncode(labelOf(area)), count, tmc,
						tmc > 0 ? (count / tmc * 100.0).ToString("0.##", CultureInfo.InvariantCulture) + "%" : "");
				}
				// Flush writes the buffered inserts before the cursor is released.
				insert.Flush();
			}
			finally
			{
				Marshal.ReleaseComObject(areaCursor);
				Marshal.ReleaseComObject(insert);
			}

			// No report is written for an empty folder or "#"; the output feature class is written
			// either way.
			if (!string.IsNullOrEmpty(reportDirectory) && reportDirectory != "#")
			{
				string title = string.IsNullOrEmpty(reportTitle) || reportTitle == "#" ? "Market Penetration" : reportTitle;
				Directory.CreateDirectory(reportDirectory);
				// The report always uses the file name from Constants, so a second run into the
				// same folder replaces the earlier file.
				File.WriteAllText(Path.Combine(reportDirectory, Constants.c_ReportFilename),
					"<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(title) + "</title></head><body>\n" +
					"<h1>" + WebUtility.HtmlEncode(title) + "</h1>\n<table border=\"1\">\n" +
					"<tr><th>Area</th><th>Customers</th><th>Total market</th><th>Penetration</th></tr>\n" +
					rows + "</table>\n</body></html>\n", Encoding.UTF8);
			}
			return output;
		}

		#endregion
	}
}
