/*
 * Parses a response dictionary into per-feature attribute dictionaries, point coordinates, a field
 * collection and a column table keyed by field name. The constructor reads the features, fields
 * and aliases from results[0].value, and an optional provider name from the messages list. Any
 * failure during that read is rethrown as a user-facing unsupported-format exception. It then
 * appends a point geometry field after the response fields. Finally it builds one value array per
 * field, placing each feature's attribute at its field's column and the feature's coordinate pair
 * in the shape column; the indexer and ToString read this state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;


namespace dalraRa.BAAddBusinessListings {


	/// <summary>ABL Searlch results from Get Enterprise (from JSON).</summary>
	internal class GEFoundResults : OnlineABLCommon {

		/// <summary>Attribute dictionaries for each feature.</summary>
		public IList<IDictionary<string, object>>  AttributesOfFeatures { get; private set; }
		/// <summary>List of points read from the response.</summary>
		/// <remarks>NAN is used for missing coordinates and for any exceptions during reading.</remarks>
		public IList<KeyValuePair<double, double>> Geometries { get; private set; }
		/// <summary>Collection of fields.</summary>
		/// <remarks>Fake shape field is added at the end.</remarks>
		public OnlineABLFields                     Fields { get; private set; }
		/// <summary>Count of all feature.</summary>
		public int                                 Count { get; private set; }
		/// <summary>field name -> column</summary>
		public IDictionary<string, object[]>       FieldNameToValues { get; private set; }
		/// <summary>Name of the data provider reported in the response messages.</summary>
		public string                              DataProviderName { get; private set; }
		
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		public GEFoundResults(IDictionary<string, object> responseDict) {
			List<FieldWrapper> geFields = null;
			ESRI.ArcGIS.Geometry.ISpatialReference spRef = null;

			try {
				var mainSubDict                        = responseDict["results"]                                    // dict
					.castTo<IList<object>>()[0]                                                                     // list[0]
					.castTo<IDictionary<string, object>>()["value"]                 .castTo<IDictionary<string, object>>();// dict
				// Picks the named sub-dictionary from each entry of the features list, so the
				// attribute and geometry lists keep the feature order and index i refers to the
				// same feature in both.
				Func<string, IList<IDictionary<string, object>>> key2dictList = (keyName) =>
					((IList<object>)mainSubDict["features"])
						.map(c => (IDictionary<string, object>)((IDictionary<string, object>)c)[keyName]);
				AttributesOfFeatures = key2dictList("attributes");
				Geometries = key2dictList("geometry")
					.map<IDictionary<string, object>, KeyValuePair<double, double>> (xyDict =>
						Utils.tryGet<KeyValuePair<double, double>>(() =>
							Utils.pair(Convert.ToDouble(xyDict["x"]),
							           Convert.ToDouble(xyDict ["y"])
							  ),
						    Utils.pair(Double.NaN, Double.NaN))
				);
				fieldsInfos_ = ((IList<object>)mainSubDict["fields"]).map(c => (IDictionary<string, object>)c);
				fieldNameToAlias_ = ((IDictionary<string, object>)mainSubDict["fieldAliases"])
						.map(p => Utils.pair(p.Key, (string)p.Value))
						.ToDictionary();
				// The provider name is optional: any failure while looking it up yields null, so a
				// response without a provider message still parses.
				DataProviderName = Utils.tryGet(() =>
						responseDict                                               [ "messages"  ] .castTo<IList<object>>           ()
							.FirstOrDefault(item => item is IDictionary<string, object> &&
							       ((IDictionary<string, object>)item).ContainsKey("provider")) .castTo<IDictionary<string, object>>()
							                                                            ["provider"] as string
					, default(string));
				// Each field's index is its position in the response's fields list, and a field
				// description without a length gets -1.
				geFields = fieldsInfos_
					.mapWithIndex((fiDict, fieldIndex) => new FieldWrapper((string)fiDict["name"],
						Utils.parseFieldType((string) fiDict ["type"]),
						(string)fiDict["alias"], fieldIndex, false,
						(int)fiDict.get("length", () => -1), null))
					.ToList();

				// The coordinate system code is read from the same results[0].value path and cast
				// to int.
				var wkid   = (int)((dynamic)responseDict)["results"][0]["value"]["spatialReference"]["wkid"];
				spRef = dalraRa.Common.SRUtilities.CreateSpatialReference(wkid);
			}
			catch (Exception ex) {
				// Missing keys or wrong types anywhere above end up here, with the original
				// exception kept as the inner one.
				throw new dalraRa.Common.BAUserInfoException(res.localization.IDS_ERR_UNSUPPORTED_FORMAT_OF_RESPONSE, ex);
			}

			var shapeFieldDefinition   = Utils.makeGeomDef(ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPoint,
				spRef, 1, default(KeyValuePair<int, int>?), 2, false, false);
			// The shape field takes the next free index, e.g. with 3 response fields (indexes 0 to
			// 2) it gets index 3.
			FieldWrapper shapeFieldInfo = new FieldWrapper(OnlineABLSearchResults.ShapeField, ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeGeometry,
				"Shape", geFields.Count, false, -1, shapeFieldDefinition);
			geFields.Add(shapeFieldInfo);
			Fields = new OnlineABLFields(geFields.ToArray());
			
			Count = AttributesOfFeatures.Count;
			if (Count > 0) {
				// Maps each response field name to its column; attribute keys not listed among the
				// fields are skipped, and a field missing from a feature leaves null in that cell.
				var fieldName2Index = fieldsInfos_.mapWithIndex((fieldInfo, idx) =>
					Utils.pair((string)fieldInfo["name"], idx)).ToDictionary();
				// One array of Count slots per field, shape field included, filled column by
				// feature.
				var valuesTable = Fields.Items.map<IFieldWrapper, object[]>(_ => new object[Count])
					.ToArray();
				var attrs = AttributesOfFeatures;
				for (int record_i = 0; record_i < Count; record_i++) {
					var aDict = attrs[record_i];
					// handle fields with regular attributes
					foreach (var kvPair in aDict) {
						int index;
						if (fieldName2Index.TryGetValue(kvPair.Key, out index)) {
							valuesTable[index][record_i] = kvPair.Value;
						}
					}
					// handle Shape field
					valuesTable[shapeFieldInfo.FieldIndex][record_i] = Geometries[record_i];
				}
				// Keys each column by its field's name, so for 2 features every field maps to a
				// 2-element array.
				FieldNameToValues = valuesTable
					.mapWithIndex((values, fieldIndex) => Utils.pair(Fields.Items[fieldIndex].Name, values))                                          .ToDictionary();
			}
			else {
				// With no features every field, shape included, still maps to an empty array, so
				// the indexer works for any field name.
				AttributesOfFeatures       = new List<IDictionary<string, object>> ();
				FieldNameToValues          = Fields.Items.map(fieldInfo =>
					Utils.pair(fieldInfo.Name, new object[] { })).ToDictionary();
			}
		}

		/// <summary>All the results of same field.</summary>
		public object[] this[string fieldName] {
			get { return FieldNameToValues[fieldName]; }
		}

		/// <summary>Shows results of a web service.</summary>
		/// <returns>Multi-line string</returns>
		public override string ToString() {
			// The fields dump joins the field descriptions with ";", while the features dump puts
			// each feature on its own line.
			return new StringBuilder()
				.AppendLine("messages:", DataProviderName.repr())
				.AppendLine("--------- field aliases: ----------")
				.AppendLine(((IEnumerable<KeyValuePair<string, string>>)fieldNameToAlias_).repr())// dictionary
				.AppendLine("-------- fields: ----------"   )
				.AppendLine(fieldsInfos_            .map(c => ((IEnumerable<KeyValuePair<string, object>>)c).repr()).join(";")) // array of dicts
				.AppendLine("------- features: ---------"  )
				.AppendLine(AttributesOfFeatures    .map(c => ((IEnumerable<KeyValuePair<string, object>>)c).repr()).join(Utils.NewLine)) // array of dicts
			.ToString();
		}

		/// <summary>Field descriptions read from the response.</summary>
		private IList<IDictionary<string, object>> fieldsInfos_;
		/// <summary>Aliases for fields.</summary>
		private IDictionary<string, string>        fieldNameToAlias_;
	}
}
