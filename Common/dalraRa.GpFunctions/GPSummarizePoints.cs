/*
 * Counts the points lying inside each boundary polygon, sums chosen numeric fields of those
 * points, and writes one output feature per boundary. ExecuteFunction resolves the layers and
 * fields up front through LayerClass and FieldIndex, so a missing layer or field fails before
 * anything is read. It then loads every point's shape and values into memory, using GetSelected
 * for a non-empty selection. When CreateFeatureClass is set, it builds the output schema with
 * CopyField and NewField and tests each boundary against every loaded point. Number turns field
 * values into doubles for the sums.
 */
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
	/// Summarizes the points of InputPointLayer (its selected ones with UseSelectedFeatures) by the
	/// polygons of InputBoundaryLayer: OutputFeatureClass gets one feature per boundary with the
	/// boundary's shape, its IDField (and NameField), the number of points inside (POINT_CNT) and the
	/// sum over those points of each field of SummarizePointsFields (names joined by ';', each kept
	/// under its own name).
	/// </summary>
	[Guid("5C2E8A71-94B3-4F0D-A6E2-7B1D3C9F0A58")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPSummarizePoints : BaseGPFunction
	{
		public const string GPNAME = "SummarizePoints";
		public const string INPUT_POINT_LAYER = "InputPointLayer";
		public const string USE_SELECTED_FEATURES = "UseSelectedFeatures";
		public const string INPUT_BOUNDARY_LAYER = "InputBoundaryLayer";
		public const string ID_FIELD = "IDField";
		public const string NAME_FIELD = "NameField";
		public const string SUMMARIZE_POINTS_FIELDS = "SummarizePointsFields";
		public const string CREATE_REPORT = "CreateReport";
		public const string CREATE_FEATURE_CLASS = "CreateFeatureClass";
		public const string OUTPUT_FEATURE_CLASS = "OutputFeatureClass";
		public const string POINT_COUNT_FIELD = "POINT_CNT";

		public GPSummarizePoints()
		{
			m_name = GPNAME;
			m_displayName = "Summarize Points";
			m_description = "Counts the points in each boundary and sums their fields.";
			m_helpContext = 0;
		}

		public override IArray ParameterInfo
		{
			get
			{
				m_paramsSupport.Clear();
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(INPUT_POINT_LAYER,
					"Input Point Layer", new GPFeatureLayerTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(USE_SELECTED_FEATURES,
					"Use Selected Features", new GPBooleanTypeClass(), false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(INPUT_BOUNDARY_LAYER,
					"Input Boundary Layer", new GPFeatureLayerTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(ID_FIELD,
					"ID Field", ""));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(NAME_FIELD,
					"Name Field", ""));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(SUMMARIZE_POINTS_FIELDS,
					"Fields to Summarize", ""));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(CREATE_REPORT,
					"Create Report", new GPBooleanTypeClass(), false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(CREATE_FEATURE_CLASS,
					"Create Feature Class", new GPBooleanTypeClass(), true));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateOutputParam(OUTPUT_FEATURE_CLASS,
					"Output Feature Class", new DEFeatureClassTypeClass()));
				return m_paramsSupport.Parameters;
			}
		}

		/// <summary>
		/// The what text only fills the error message, naming the layer whose feature class is
		/// missing.
		/// </summary>
		private static IFeatureClass LayerClass(IFeatureLayer layer, string what)
		{
			if (layer == null || layer.FeatureClass == null)
				throw new BAException(string.Format("The {0} is not set.", what));
			return layer.FeatureClass;
		}

		/// <summary>
		/// Resolves a field by name or throws, naming the field and the layer. Every required field
		/// goes through here, so a misspelt name fails before any output is created.
		/// </summary>
		private static int FieldIndex(IFeatureClass featureClass, string name, string what)
		{
			int index = featureClass.FindField(name);
			if (index < 0)
				throw new BAException(string.Format("Field '{0}' is not found in the {1}.", name, what));
			return index;
		}

		protected override void ExecuteFunction(IGPMessages messages)
		{
			base.ExecuteFunction(messages);

			IFeatureLayer pointLayer = m_paramsSupport.GetFeatureLayer(INPUT_POINT_LAYER);
			IFeatureClass points = LayerClass(pointLayer, "point layer");
			IFeatureClass boundaries = LayerClass(m_paramsSupport.GetFeatureLayer(INPUT_BOUNDARY_LAYER), "boundary layer");
			string idField = m_paramsSupport.GetStringValue(ID_FIELD);
			string nameField = m_paramsSupport.GetStringValue(NAME_FIELD);
			int idIndex = FieldIndex(boundaries, idField, "boundary layer");
			// -1 when no name field is given or it names the ID field (compared
			// case-insensitively), so the same column isn't added to the output twice.
			int nameIndex = string.IsNullOrEmpty(nameField) || string.Equals(nameField, idField, StringComparison.OrdinalIgnoreCase)
				? -1 : FieldIndex(boundaries, nameField, "boundary layer");
			string[] sumFields = (m_paramsSupport.GetStringValue(SUMMARIZE_POINTS_FIELDS) ?? "")
				.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Trim()).ToArray();
			// Resolved up front so a missing sum field stops the tool before points are read;
			// sumIndexes[i] pairs with sumFields[i].
			int[] sumIndexes = sumFields.Select(f => FieldIndex(points, f, "point layer")).ToArray();

			// The points (selected ones only when asked) with the values to add up.
			ISelectionSet selection = null;
			if (m_paramsSupport.GetBoolValue(USE_SELECTED_FEATURES) && pointLayer is IFeatureSelection)
				selection = ((IFeatureSelection)pointLayer).SelectionSet;
			List<KeyValuePair<IGeometry, double[]>> pointValues = new List<KeyValuePair<IGeometry, double[]>>();
			// An empty selection falls back to all points, so UseSelectedFeatures with nothing
			// selected summarizes every point.
			ICursor cursor = selection != null && selection.Count > 0 ? GetSelected(selection) : (ICursor)points.Search(null, false);
			for (IRow row = cursor.NextRow(); row != null; row = cursor.NextRow())
			{
				IGeometry shape = ((IFeature)row).ShapeCopy;
				if (shape == null || shape.IsEmpty)
					continue;
				// Each point keeps a copy of its shape and its values in sumFields order, so the
				// boundary loop needs no further reads from the point layer.
				pointValues.Add(new KeyValuePair<IGeometry, double[]>(shape, sumIndexes.Select(i => Number(row.get_Value(i))).ToArray()));
			}

			// Without CreateFeatureClass the tool stops here, after reading the points, and writes
			// nothing.
			if (!m_paramsSupport.GetBoolValue(CREATE_FEATURE_CLASS))
				return;

			IFieldsEdit fields = (IFieldsEdit)TradeAreaFunctionUtilities.OutputFields(null, ((IGeoDataset)boundaries).SpatialReference, false);
			fields.AddField(CopyField(boundaries.Fields.get_Field(idIndex)));
			if (nameIndex >= 0)
				fields.AddField(CopyField(boundaries.Fields.get_Field(nameIndex)));
			// POINT_CNT is an integer column; each summed field becomes a double under its own
			// name, after the ID and name fields.
			fields.AddField(NewField(POINT_COUNT_FIELD, esriFieldType.esriFieldTypeInteger));
			foreach (string name in sumFields)
				fields.AddField(NewField(name, esriFieldType.esriFieldTypeDouble));
			string outputPath = m_paramsSupport.GetGPValueAsText(OUTPUT_FEATURE_CLASS);
			IFeatureClass output = TradeAreaFunctionUtilities.CreateOutputFeatureClass(outputPath, (IFields)fields);

			IFeatureCursor insert = output.Insert(true);
			IFeatureCursor boundaryCursor = boundaries.Search(null, false);
			int written = 0;
			for (IFeature boundary = boundaryCursor.NextFeature(); boundary != null; boundary = boundaryCursor.NextFeature())
			{
				TradeAreaFunctionUtilities.CheckCancel(m_trackCancel);
				// Every boundary is tested against every loaded point, so the work grows with
				// boundaries times points. A point inside two overlapping boundaries counts in
				// both.
				IRelationalOperator area = (IRelationalOperator)boundary.ShapeCopy;
				int count = 0;
				double[] sums = new double[sumFields.Length];
				foreach (KeyValuePair<IGeometry, double[]> point in pointValues)
				{
					if (!area.Contains(point.Key))
						continue;
					count++;
					for (int i = 0; i < sums.Length; i++)
						sums[i] += point.Value[i];
				}

				IFeatureBuffer buffer = output.CreateFeatureBuffer();
				// A fresh copy of the shape is written; the one above served only the Contains
				// tests.
				buffer.Shape = boundary.ShapeCopy;
				buffer.set_Value(output.FindField(idField), boundary.get_Value(idIndex));
				if (nameIndex >= 0)
					buffer.set_Value(output.FindField(nameField), boundary.get_Value(nameIndex));
				// A boundary with no points inside still gets a feature, with count 0 and every
				// sum 0.
				buffer.set_Value(output.FindField(POINT_COUNT_FIELD), count);
				for (int i = 0; i < sums.Length; i++)
					buffer.set_Value(output.FindField(sumFields[i]), sums[i]);
				insert.InsertFeature(buffer);
				written++;
			}
			// Writes the features still held by the buffered insert cursor.
			insert.Flush();
			messages.AddMessage(string.Format("{0}: {1} points summarized into {2} boundaries written to {3}.",
				m_displayName, pointValues.Count, written, outputPath));
		}

		private static ICursor GetSelected(ISelectionSet selection)
		{
			ICursor cursor;
			// Searches the whole selection with no filter and a non-recycling cursor, so each
			// returned row stays valid after the next NextRow call.
			selection.Search(null, false, out cursor);
			return cursor;
		}

		private static double Number(object value)
		{
			// Null or DBNull counts as 0. Other values are formatted and parsed with the invariant
			// culture, so 12.5 or "12.5" give 12.5, and text that isn't a number gives 0 rather
			// than an error.
			if (value == null || value is DBNull)
				return 0;
			double d;
			return double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
		}

		private static IField CopyField(IField source)
		{
			// The clone keeps the source field's definition; it is set editable and not required
			// before it joins the output fields.
			IFieldEdit copy = (IFieldEdit)((IClone)source).Clone();
			copy.Editable_2 = true;
			copy.Required_2 = false;
			return (IField)copy;
		}

		private static IField NewField(string name, esriFieldType type)
		{
			IFieldEdit field = new FieldClass();
			field.Name_2 = name;
			field.Type_2 = type;
			return (IField)field;
		}
	}
}
