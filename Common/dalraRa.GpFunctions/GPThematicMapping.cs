using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Thematic map: the values of ClassField of InputFeatureLayer in ClassCount classes of equal
	/// width from the smallest value to the largest, drawn by a class-breaks renderer that the
	/// function sets on the layer (light to dark by class).
	/// </summary>
	[Guid("2A6E9C14-5B3D-4F78-8E01-C7D4B9A2F356")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPThematicMapping : BaseGPFunction
	{
		public const string GPNAME = "ThematicMapping";
		public const string INPUT_FEATURE_LAYER = "InputFeatureLayer";
		public const string CLASS_FIELD = "ClassField";
		public const string CLASS_COUNT = "ClassCount";

		public GPThematicMapping()
		{
			m_name = GPNAME;
			m_displayName = "Thematic Mapping";
			m_description = "Draws a layer by classes of a numeric field's values.";
			m_helpContext = 0;
		}

		public override IArray ParameterInfo
		{
			get
			{
				m_paramsSupport.Clear();
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(INPUT_FEATURE_LAYER,
					"Input Feature Layer", new GPFeatureLayerTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(CLASS_FIELD, "Class Field", ""));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(CLASS_COUNT,
					"Number of Classes", new GPLongTypeClass(), 5));
				return m_paramsSupport.Parameters;
			}
		}

		protected override void ExecuteFunction(IGPMessages messages)
		{
			base.ExecuteFunction(messages);

			IGeoFeatureLayer layer = m_paramsSupport.GetFeatureLayer(INPUT_FEATURE_LAYER) as IGeoFeatureLayer;
			if (layer == null || layer.FeatureClass == null)
				throw new BAException("The layer to map is not set.");
			string field = m_paramsSupport.GetStringValue(CLASS_FIELD);
			List<KeyValuePair<IGeometry, double>> values = ReadValues(layer.FeatureClass, field);
			double minimum;
			double[] breaks = ClassBreaks(values, (int)m_paramsSupport.GetDoubleValue(CLASS_COUNT), out minimum);

			IClassBreaksRenderer renderer = new ClassBreaksRendererClass();
			renderer.Field = field;
			renderer.BreakCount = breaks.Length;
			renderer.MinimumBreak = minimum;
			for (int i = 0; i < breaks.Length; i++)
			{
				renderer.set_Break(i, breaks[i]);
				renderer.set_Label(i, (i == 0 ? minimum : breaks[i - 1]).ToString("G6", CultureInfo.CurrentCulture)
					+ " - " + breaks[i].ToString("G6", CultureInfo.CurrentCulture));
				int shade = breaks.Length == 1 ? 128 : 230 - 200 * i / (breaks.Length - 1);
				IRgbColor color = new RgbColorClass();
				color.Red = 255;
				color.Green = shade;
				color.Blue = shade / 2;
				ISimpleFillSymbol symbol = new SimpleFillSymbolClass();
				symbol.Color = color;
				renderer.set_Symbol(i, (ISymbol)symbol);
			}
			layer.Renderer = (IFeatureRenderer)renderer;
			messages.AddMessage(string.Format("{0}: {1} classes of {2} from {3} to {4}.",
				m_displayName, breaks.Length, field, minimum, breaks[breaks.Length - 1]));
		}

		/// <summary>
		/// The shapes and values of a numeric field of the features (those with no value are left
		/// out); a missing field, one that isn't numeric, or no value at all is an error.
		/// </summary>
		public static List<KeyValuePair<IGeometry, double>> ReadValues(IFeatureClass featureClass, string fieldName)
		{
			int index = featureClass.FindField(fieldName ?? "");
			if (index < 0)
				throw new BAException(string.Format("Field '{0}' is not found.", fieldName));
			switch (featureClass.Fields.get_Field(index).Type)
			{
				case esriFieldType.esriFieldTypeDouble:
				case esriFieldType.esriFieldTypeSingle:
				case esriFieldType.esriFieldTypeInteger:
				case esriFieldType.esriFieldTypeSmallInteger:
					break;
				default:
					throw new BAException(string.Format("Field '{0}' is not numeric.", fieldName));
			}
			List<KeyValuePair<IGeometry, double>> values = new List<KeyValuePair<IGeometry, double>>();
			IFeatureCursor cursor = featureClass.Search(null, false);
			for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
			{
				object value = feature.get_Value(index);
				if (value != null && !(value is DBNull))
					values.Add(new KeyValuePair<IGeometry, double>(feature.ShapeCopy, Convert.ToDouble(value, CultureInfo.InvariantCulture)));
			}
			Marshal.ReleaseComObject(cursor);
			if (values.Count == 0)
				throw new BAException(string.Format("Field '{0}' has no values.", fieldName));
			return values;
		}

		/// <summary>
		/// The upper breaks of count classes of equal width from the smallest value (minimum) to the
		/// largest; the last break is the largest value.
		/// </summary>
		public static double[] ClassBreaks(IList<KeyValuePair<IGeometry, double>> values, int count, out double minimum)
		{
			if (count < 1)
				throw new BAException("The number of classes must be at least 1.");
			minimum = double.MaxValue;
			double maximum = double.MinValue;
			foreach (KeyValuePair<IGeometry, double> value in values)
			{
				minimum = Math.Min(minimum, value.Value);
				maximum = Math.Max(maximum, value.Value);
			}
			double[] breaks = new double[count];
			for (int i = 0; i < count; i++)
				breaks[i] = minimum + (maximum - minimum) * (i + 1) / count;
			breaks[count - 1] = maximum;
			return breaks;
		}

		/// <summary>The class of a value: the first whose upper break it doesn't pass.</summary>
		public static int ClassOf(double[] breaks, double value)
		{
			for (int i = 0; i < breaks.Length - 1; i++)
				if (value <= breaks[i])
					return i;
			return breaks.Length - 1;
		}
	}
}
