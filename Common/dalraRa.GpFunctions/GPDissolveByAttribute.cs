/*
 * Dissolves polygons by classes of a numeric field. ExecuteFunction reads each polygon's geometry
 * and value through GPThematicMapping and takes the class breaks and the minimum from it. It then
 * unions the polygons of each class into one geometry and writes one feature for each class that
 * holds one. Each break is a class's upper bound, so class i spans from the previous break, or
 * from the minimum for the first class, up to breaks[i].
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Contours (dissolve by attribute): the polygons of InputFeatureLayer put in ClassCount
	/// classes of equal width of ClassField's values (as the thematic map classes them) and
	/// dissolved into one area per class. OutputFeatureClass gets CLASS (from 1), MIN_VALUE and
	/// MAX_VALUE (the class's bounds) for each class that holds a polygon.
	/// </summary>
	[Guid("6F1C8B37-2D9A-4E56-A3B4-81E5D7C0F962")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPDissolveByAttribute : BaseGPFunction
	{
		public const string GPNAME = "DissolveByAttribute";
		public const string OUTPUT_FEATURE_CLASS = "OutputFeatureClass";
		public const string CLASS_FIELD_NAME = "CLASS";
		public const string MIN_FIELD_NAME = "MIN_VALUE";
		public const string MAX_FIELD_NAME = "MAX_VALUE";

		public GPDissolveByAttribute()
		{
			m_name = GPNAME;
			m_displayName = "Dissolve by Attribute";
			m_description = "Dissolves polygons into one area per class of a numeric field's values.";
			m_helpContext = 0;
		}

		public override IArray ParameterInfo
		{
			get
			{
				m_paramsSupport.Clear();
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(GPThematicMapping.INPUT_FEATURE_LAYER,
					"Input Feature Layer", new GPFeatureLayerTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(GPThematicMapping.CLASS_FIELD, "Class Field", ""));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(GPThematicMapping.CLASS_COUNT,
					"Number of Classes", new GPLongTypeClass(), 5));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateOutputParam(OUTPUT_FEATURE_CLASS,
					"Output Feature Class", new DEFeatureClassTypeClass()));
				return m_paramsSupport.Parameters;
			}
		}

		protected override void ExecuteFunction(IGPMessages messages)
		{
			base.ExecuteFunction(messages);

			IFeatureClass input = m_paramsSupport.GetFeatureClass(GPThematicMapping.INPUT_FEATURE_LAYER);
			if (input == null || input.ShapeType != esriGeometryType.esriGeometryPolygon)
				throw new BAException("The input must be a polygon layer.");
			List<KeyValuePair<IGeometry, double>> values = GPThematicMapping.ReadValues(input,
				m_paramsSupport.GetStringValue(GPThematicMapping.CLASS_FIELD));
			double minimum;
			// The class count is read as a double and truncated to an int.
			double[] breaks = GPThematicMapping.ClassBreaks(values,
				(int)m_paramsSupport.GetDoubleValue(GPThematicMapping.CLASS_COUNT), out minimum);

			// One slot per class; a slot stays null until a polygon falls in it, and that is how
			// empty classes are skipped when writing.
			IGeometry[] classAreas = new IGeometry[breaks.Length];
			foreach (KeyValuePair<IGeometry, double> value in values)
			{
				TradeAreaFunctionUtilities.CheckCancel(m_trackCancel);
				// A polygon with a null or empty shape is left out of every class, but it is still
				// counted in the final message.
				if (value.Key == null || value.Key.IsEmpty)
					continue;
				int index = GPThematicMapping.ClassOf(breaks, value.Value);
				// The first polygon of a class is kept as it is, and each later one is unioned
				// into it, so each slot ends up as a single geometry for its class.
				classAreas[index] = classAreas[index] == null ? value.Key : ((ITopologicalOperator)classAreas[index]).Union(value.Key);
			}

			// The output takes the input's spatial reference, so it matches the unioned input
			// shapes.
			IFieldsEdit fields = (IFieldsEdit)TradeAreaFunctionUtilities.OutputFields(null, ((IGeoDataset)input).SpatialReference, false);
			fields.AddField(NewField(CLASS_FIELD_NAME, esriFieldType.esriFieldTypeInteger));
			fields.AddField(NewField(MIN_FIELD_NAME, esriFieldType.esriFieldTypeDouble));
			fields.AddField(NewField(MAX_FIELD_NAME, esriFieldType.esriFieldTypeDouble));
			string outputPath = m_paramsSupport.GetGPValueAsText(OUTPUT_FEATURE_CLASS);
			IFeatureClass output = TradeAreaFunctionUtilities.CreateOutputFeatureClass(outputPath, (IFields)fields);
			// The insert cursor buffers features; the Flush after the loop writes them out.
			IFeatureCursor insert = output.Insert(true);
			int written = 0;
			for (int i = 0; i < breaks.Length; i++)
			{
				if (classAreas[i] == null)
					continue;
				IFeatureBuffer buffer = output.CreateFeatureBuffer();
				buffer.Shape = classAreas[i];
				// Class numbers are kept, not renumbered: with five classes and nothing in the
				// second, the features get CLASS 1, 3, 4 and 5.
				buffer.set_Value(output.FindField(CLASS_FIELD_NAME), i + 1);
				// Example: with minimum 0 and breaks 10, 20 and 30, class 2 gets MIN_VALUE 10 and
				// MAX_VALUE 20.
				buffer.set_Value(output.FindField(MIN_FIELD_NAME), i == 0 ? minimum : breaks[i - 1]);
				buffer.set_Value(output.FindField(MAX_FIELD_NAME), breaks[i]);
				insert.InsertFeature(buffer);
				written++;
			}
			insert.Flush();
			messages.AddMessage(string.Format("{0}: {1} polygons dissolved into {2} areas written to {3}.",
				m_displayName, values.Count, written, outputPath));
		}

		/// <summary>
		/// Sets only the field's name and type and leaves its other properties at their defaults.
		/// </summary>
		private static IField NewField(string name, esriFieldType type)
		{
			IFieldEdit field = new FieldClass();
			field.Name_2 = name;
			field.Type_2 = type;
			return (IField)field;
		}
	}
}
