using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Market ranking: the features of a layer ranked by a numeric field, the largest value first.
	/// The output holds a copy of each feature with its RANK (features of equal value share a rank);
	/// features with no value are left out.
	/// </summary>
	[Guid("6B0E3C1A-8F47-4D2B-9E55-1A7C3D9B4E21")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPMarketRanking : BaseGPFunction
	{
		public const string GPNAME = "MarketRanking";
		public const string INPUT_LAYER = "InputLayer";
		public const string RANK_FIELD = "RankField";
		public const string OUTPUT_FEATURE_CLASS = "OutputFeatureClass";

		/// <summary>The field of the output that holds the rank (1: first).</summary>
		public const string RANK_OUTPUT_FIELD = "RANK";

		public GPMarketRanking()
		{
			m_name = GPNAME;
			m_displayName = "Market Ranking";
			m_description = "Ranks the features of a layer by the values of a numeric field.";
			m_helpContext = 0;
		}

		public override IArray ParameterInfo
		{
			get
			{
				m_paramsSupport.Clear();
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(INPUT_LAYER,
					"Input Layer", new GPFeatureLayerTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(RANK_FIELD,
					"Rank By Field", new GPStringTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateOutputParam(OUTPUT_FEATURE_CLASS,
					"Output Feature Class", new GPStringTypeClass()));
				return m_paramsSupport.Parameters;
			}
		}

		protected override void ExecuteFunction(IGPMessages messages)
		{
			IFeatureClass input = InputClass(m_paramsSupport, INPUT_LAYER);
			string fieldName = m_paramsSupport.GetFieldValue(RANK_FIELD);
			int fieldIndex = NumericField(input, fieldName);

			List<KeyValuePair<IFeature, double>> values = new List<KeyValuePair<IFeature, double>>();
			IFeatureCursor cursor = input.Search(null, false);
			try
			{
				for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
				{
					object value = feature.get_Value(fieldIndex);
					if (value != null && !(value is DBNull))
						values.Add(new KeyValuePair<IFeature, double>(feature, Convert.ToDouble(value, CultureInfo.InvariantCulture)));
				}
			}
			finally
			{
				Marshal.ReleaseComObject(cursor);
			}
			// Largest first; the sort is stable, so equal values keep the layer's order.
			List<KeyValuePair<IFeature, double>> ranked = values.OrderByDescending(v => v.Value).ToList();

			string path = m_paramsSupport.GetGPValueAsText(OUTPUT_FEATURE_CLASS);
			WriteRanked(input, ranked, null, path, m_trackCancel);
			messages.AddMessage(string.Format("{0} features ranked by {1}.", ranked.Count, fieldName));
		}

		/// <summary>The feature class of the layer that the value carries; throws when none.</summary>
		internal static IFeatureClass InputClass(GPParametersSupport support, string name)
		{
			IFeatureClass input = support.GetFeatureClass(name);
			if (input == null)
				throw new BAException("The input layer is not set.");
			return input;
		}

		/// <summary>The index of the numeric field of that name; throws when there is none.</summary>
		internal static int NumericField(IFeatureClass featureClass, string fieldName)
		{
			int index = string.IsNullOrEmpty(fieldName) ? -1 : featureClass.FindField(fieldName);
			if (index < 0)
				throw new BAException(string.Format("Field '{0}' is not found in the input layer.", fieldName));
			esriFieldType type = featureClass.Fields.get_Field(index).Type;
			if (type != esriFieldType.esriFieldTypeDouble && type != esriFieldType.esriFieldTypeSingle
				&& type != esriFieldType.esriFieldTypeInteger && type != esriFieldType.esriFieldTypeSmallInteger)
				throw new BAException(string.Format("Field '{0}' is not numeric.", fieldName));
			return index;
		}

		/// <summary>
		/// Writes the features in the given order to a new feature class at the path: the input's
		/// shape type and attribute fields, then RANK and, where a name is given, the value by which
		/// they were ordered. Equal values share a rank.
		/// </summary>
		internal static IFeatureClass WriteRanked(IFeatureClass input, IList<KeyValuePair<IFeature, double>> ranked,
			string valueFieldName, string path, ITrackCancel trackCancel)
		{
			IFieldsEdit fields = TradeAreaFunctionUtilities.OidAndShapeFields(input.ShapeType, ((IGeoDataset)input).SpatialReference);
			for (int i = 0; i < input.Fields.FieldCount; i++)
			{
				IField source = input.Fields.get_Field(i);
				if (source.Type == esriFieldType.esriFieldTypeOID || source.Type == esriFieldType.esriFieldTypeGeometry
					|| fields.FindField(source.Name) >= 0 || string.Equals(source.Name, RANK_OUTPUT_FIELD, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(source.Name, valueFieldName, StringComparison.OrdinalIgnoreCase))
					continue;
				IFieldEdit copy = (IFieldEdit)((IClone)source).Clone();
				copy.Editable_2 = true;
				copy.Required_2 = false;
				fields.AddField(copy);
			}
			IFieldEdit rankField = new FieldClass();
			rankField.Name_2 = RANK_OUTPUT_FIELD;
			rankField.Type_2 = esriFieldType.esriFieldTypeInteger;
			fields.AddField(rankField);
			if (valueFieldName != null)
			{
				IFieldEdit valueField = new FieldClass();
				valueField.Name_2 = valueFieldName;
				valueField.Type_2 = esriFieldType.esriFieldTypeDouble;
				fields.AddField(valueField);
			}

			IFeatureClass output = TradeAreaFunctionUtilities.CreateOutputFeatureClass(path, (IFields)fields);
			int rankIndex = output.FindField(RANK_OUTPUT_FIELD);
			int valueIndex = valueFieldName == null ? -1 : output.FindField(valueFieldName);
			IFeatureCursor insertCursor = output.Insert(true);
			int rank = 0;
			for (int i = 0; i < ranked.Count; i++)
			{
				TradeAreaFunctionUtilities.CheckCancel(trackCancel);
				if (i == 0 || ranked[i].Value != ranked[i - 1].Value)
					rank = i + 1;
				IFeatureBuffer buffer = TradeAreaFunctionUtilities.CreateFeature(output, ranked[i].Key.ShapeCopy, ranked[i].Key);
				buffer.set_Value(rankIndex, rank);
				if (valueIndex >= 0)
					buffer.set_Value(valueIndex, ranked[i].Value);
				insertCursor.InsertFeature(buffer);
			}
			insertCursor.Flush();
			Marshal.ReleaseComObject(insertCursor);
			return output;
		}
	}
}
