using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Find similar: the features of a layer ranked by how much they differ from a reference
	/// feature of it over numeric fields. A field's difference is standardized by the standard
	/// deviation of its values over the layer, and a feature's difference (DIFF) is the root of
	/// the sum of the squares over the fields: the smallest difference is ranked first. The
	/// reference feature itself and features lacking a value are left out.
	/// </summary>
	[Guid("2D8A4F61-3C9E-4B7A-8D15-F0E6B2A9C734")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPFindSimilar : BaseGPFunction
	{
		public const string GPNAME = "FindSimilar";
		public const string INPUT_LAYER = GPMarketRanking.INPUT_LAYER;
		public const string REFERENCE_FEATURE = "ReferenceFeature";
		public const string FIELDS = "Fields";
		public const string OUTPUT_FEATURE_CLASS = GPMarketRanking.OUTPUT_FEATURE_CLASS;

		/// <summary>The field of the output that holds a feature's difference from the reference.</summary>
		public const string DIFFERENCE_FIELD = "DIFF";

		public GPFindSimilar()
		{
			m_name = GPNAME;
			m_displayName = "Find Similar";
			m_description = "Ranks the features of a layer by their likeness to a reference feature over numeric fields.";
			m_helpContext = 0;
		}

		public override IArray ParameterInfo
		{
			get
			{
				m_paramsSupport.Clear();
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(INPUT_LAYER,
					"Input Layer", new GPFeatureLayerTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(REFERENCE_FEATURE,
					"Reference Feature ID", new GPLongTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(FIELDS,
					"Fields To Compare", new GPMultiValueTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateOutputParam(OUTPUT_FEATURE_CLASS,
					"Output Feature Class", new GPStringTypeClass()));
				return m_paramsSupport.Parameters;
			}
		}

		protected override void ExecuteFunction(IGPMessages messages)
		{
			IFeatureClass input = GPMarketRanking.InputClass(m_paramsSupport, INPUT_LAYER);
			int referenceId = int.Parse(m_paramsSupport.GetGPValueAsText(REFERENCE_FEATURE), CultureInfo.InvariantCulture);
			ArrayList fieldNames = m_paramsSupport.GetMultiValue(FIELDS);
			if (fieldNames == null || fieldNames.Count == 0)
				throw new BAException("No field to compare is chosen.");
			int[] indexes = new int[fieldNames.Count];
			for (int f = 0; f < indexes.Length; f++)
				indexes[f] = GPMarketRanking.NumericField(input, Convert.ToString(fieldNames[f], CultureInfo.InvariantCulture));

			// The values of every feature that has all of them.
			List<IFeature> features = new List<IFeature>();
			List<double[]> values = new List<double[]>();
			double[] reference = null;
			IFeatureCursor cursor = input.Search(null, false);
			try
			{
				for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
				{
					double[] row = new double[indexes.Length];
					bool complete = true;
					for (int f = 0; f < indexes.Length && complete; f++)
					{
						object value = feature.get_Value(indexes[f]);
						complete = value != null && !(value is DBNull);
						if (complete)
							row[f] = Convert.ToDouble(value, CultureInfo.InvariantCulture);
					}
					if (feature.OID == referenceId)
						reference = complete ? row : null;
					else if (complete)
					{
						features.Add(feature);
						values.Add(row);
					}
				}
			}
			finally
			{
				Marshal.ReleaseComObject(cursor);
			}
			if (reference == null)
				throw new BAException(string.Format("Feature {0} is not found in the input layer, or lacks a value.", referenceId));

			double[] deviation = StandardDeviations(values, reference);
			List<KeyValuePair<IFeature, double>> ranked = new List<KeyValuePair<IFeature, double>>();
			for (int i = 0; i < features.Count; i++)
			{
				double sum = 0;
				for (int f = 0; f < indexes.Length; f++)
				{
					// A field whose values are all equal tells no feature from another.
					if (deviation[f] > 0)
						sum += Math.Pow((values[i][f] - reference[f]) / deviation[f], 2);
				}
				ranked.Add(new KeyValuePair<IFeature, double>(features[i], Math.Sqrt(sum)));
			}
			ranked.Sort((a, b) => a.Value.CompareTo(b.Value));

			GPMarketRanking.WriteRanked(input, ranked, DIFFERENCE_FIELD,
				m_paramsSupport.GetGPValueAsText(OUTPUT_FEATURE_CLASS), m_trackCancel);
			messages.AddMessage(string.Format("{0} features ranked by their likeness to feature {1}.", ranked.Count, referenceId));
		}

		/// <summary>The standard deviation of each field's values over the features and the reference.</summary>
		private static double[] StandardDeviations(List<double[]> values, double[] reference)
		{
			double[] deviation = new double[reference.Length];
			int count = values.Count + 1;
			for (int f = 0; f < reference.Length; f++)
			{
				double sum = reference[f];
				foreach (double[] row in values)
					sum += row[f];
				double mean = sum / count;
				double squares = Math.Pow(reference[f] - mean, 2);
				foreach (double[] row in values)
					squares += Math.Pow(row[f] - mean, 2);
				deviation[f] = Math.Sqrt(squares / count);
			}
			return deviation;
		}
	}
}
