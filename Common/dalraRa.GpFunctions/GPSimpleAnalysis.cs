/*
 * Builds nested, customer-based trade areas for each store as a BaseTradeAreaFunction tool.
 * ParameterInfo declares the inputs, and ValidateValues checks the percentages and the link field.
 * CreateAreas reads all customers once. Then, store by store, it keeps that store's customers
 * within the cutoff and sorts them by distance. For each percentage it takes the nearest ones
 * until their share of the total weight is reached. Hull turns each store-plus-customers point set
 * into a polygon, and the result holds one list per store, in m_sites order, with one geometry per
 * percentage.
 */
using System;
using System.Collections;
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
	/// Customer-derived areas: for each store, its customers (LinkField holds the store's ID) are
	/// taken nearest first until they make up each percentage of RingsCollection (by count, or by
	/// CustomerWeightField), and the area is the hull around them and the store. Customers farther
	/// than CutoffDistance are left out when ExcludeOutlyingCustomers is set. Every AnalysisType
	/// gives the convex hull; customers that are polygons count at their centroids.
	/// </summary>
	[Guid("FFCD826C-1654-4B45-AE59-17510D0AED23")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPSimpleAnalysis : BaseTradeAreaFunction
	{
		public const string GPNAME = "CustomerDerivedAreas";
		public const string CUSTOMER_LAYER = "CustomerLayer";
		public const string LINK_FIELD = "LinkField";
		public const string CUSTOMER_WEIGHT_FIELD = "CustomerWeightField";
		public const string USE_SELECTED_FEATURES = "UseSelectedFeatures";
		public const string EXCLUDE_OUTLYING_CUSTOMERS = "ExcludeOutlyingCustomers";
		public const string CUTOFF_DISTANCE = "CutoffDistance";
		public const string RINGS_COLLECTION = "RingsCollection";
		public const string ANALYSIS_TYPE = "AnalysisType";
		public const string USE_CENTROIDS = "UseCentroids";

		/// <summary>
		/// Value of CustomerWeightField when customers aren't weighted.
		/// </summary>
		public const string NO_FIELD = "<none>";

		/// <summary>
		/// Backs SkipValidateParam; only ValidateValues reads it.
		/// </summary>
		private bool m_skipValidateParam;

		public GPSimpleAnalysis()
		{
			m_name = GPNAME;
			m_displayName = "Customer Derived Trade Areas";
			m_description = "Creates areas around each store's nearest customers that make up the given percentages.";
			m_helpContext = 0;
		}

		/// <summary>
		/// When set, Validate doesn't check the customer fields: the link field may be made by the
		/// assign tool that runs first.
		/// </summary>
		public bool SkipValidateParam
		{
			get { return m_skipValidateParam; }
			set { m_skipValidateParam = value; }
		}

		public override IArray ParameterInfo
		{
			get
			{
				// Cleared first so each read of the property rebuilds the parameter list rather
				// than appending a second copy of every parameter.
				m_paramsSupport.Clear();
				AddStoreParameters();
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(CUSTOMER_LAYER,
					"Customer Layer", new GPFeatureLayerTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(LINK_FIELD,
					"Store ID Field of Customers", ""));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(CUSTOMER_WEIGHT_FIELD,
					"Customer Weight Field", NO_FIELD));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(USE_SELECTED_FEATURES,
					"Use Selected Customers", new GPBooleanTypeClass(), false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(EXCLUDE_OUTLYING_CUSTOMERS,
					"Exclude Outlying Customers", new GPBooleanTypeClass(), false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(CUTOFF_DISTANCE,
					"Cutoff Distance", new GPDoubleTypeClass(), 0.0));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(MEASURE_UNITS,
					"Distance Units", esriUnits.esriMiles.ToString()));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(RINGS_COLLECTION,
					"Percentages", new GPMultiValueTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(ANALYSIS_TYPE,
					"Analysis Type", "SIMPLE"));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(USE_CENTROIDS,
					"Use Centroids", new GPBooleanTypeClass(), false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(DONUT,
					"Donut Areas", new GPBooleanTypeClass(), false));
				AddOutputParameter();
				return m_paramsSupport.Parameters;
			}
		}

		protected override bool RemoveOverlap
		{
			get { return false; }
		}

		/// <summary>
		/// The percentages, smallest first; each above 0 and at most 100.
		/// </summary>
		protected List<double> Percentages
		{
			get
			{
				// Only the last entry is checked against 100, so this relies on GetRadii returning
				// the values smallest first, as stated above.
				List<double> percentages = GetRadii(RINGS_COLLECTION);
				if (percentages[percentages.Count - 1] > 100)
				{
					throw new BAException("A percentage of customers can't be more than 100.");
				}
				return percentages;
			}
		}

		protected override void ValidateValues()
		{
			// Read before the skip check so that bad percentages are still reported when the field
			// checks are skipped.
			List<double> percentages = Percentages;
			if (m_skipValidateParam)
				return;
			if (string.IsNullOrEmpty(m_paramsSupport.GetFieldValue(LINK_FIELD)))
			{
				throw new BAException("The customers' store ID field is not set.");
			}
		}

		protected override IList<IList<IGeometry>> CreateAreas(IGPMessages messages)
		{
			List<double> percentages = Percentages;

			IFeatureLayer customerLayer = m_paramsSupport.GetFeatureLayer(CUSTOMER_LAYER);
			if (customerLayer == null || customerLayer.FeatureClass == null)
			{
				throw new BAException("The customer layer is not set.");
			}
			IFeatureClass customerClass = customerLayer.FeatureClass;
			string linkField = m_paramsSupport.GetFieldValue(LINK_FIELD);
			bool useSelected = m_paramsSupport.GetBoolValue(USE_SELECTED_FEATURES);
			IFeatureSelection selection = customerLayer as IFeatureSelection;
			List<TradeAreaFunctionUtilities.Site> customers = TradeAreaFunctionUtilities.ReadSites(customerClass,
				selection == null ? null : selection.SelectionSet, linkField,
				useSelected ? TradeAreaFunctionUtilities.SITES_SELECTED : TradeAreaFunctionUtilities.SITES_ALL, "");

			string weightField = m_paramsSupport.GetFieldValue(CUSTOMER_WEIGHT_FIELD);
			// -1 means unweighted, and every customer then counts as 1 in Weight. A named field
			// that FindField can't resolve also gives -1, which the next check turns into an error
			// instead of silently counting customers.
			int weightIndex = string.IsNullOrEmpty(weightField) || weightField == NO_FIELD ? -1 : customerClass.FindField(weightField);
			if (weightIndex < 0 && !string.IsNullOrEmpty(weightField) && weightField != NO_FIELD)
			{
				throw new BAException(string.Format("Field '{0}' is not found in the customer layer.", weightField));
			}

			// With no exclusion the cutoff is double.MaxValue, so every distance passes the <=
			// test below.
			double cutoff = double.MaxValue;
			if (m_paramsSupport.GetBoolValue(EXCLUDE_OUTLYING_CUSTOMERS))
			{
				cutoff = ToMapUnits(m_paramsSupport.GetDoubleValue(CUTOFF_DISTANCE), m_paramsSupport.GetMeasureUnitValue(MEASURE_UNITS));
			}

			IList<IList<IGeometry>> areas = new List<IList<IGeometry>>();
			// Exactly one entry is added to areas per store, an empty list for a store without
			// customers, so areas stays aligned with m_sites.
			foreach (TradeAreaFunctionUtilities.Site store in m_sites)
			{
				TradeAreaFunctionUtilities.CheckCancel(m_trackCancel);

				// The store's customers, nearest first, with their weights.
				List<KeyValuePair<double, TradeAreaFunctionUtilities.Site>> own = new List<KeyValuePair<double, TradeAreaFunctionUtilities.Site>>();
				foreach (TradeAreaFunctionUtilities.Site customer in customers)
				{
					// Customers belong to a store only by an exact, case-sensitive match of their
					// ID with the store's ID.
					if (!string.Equals(customer.ID, store.ID, StringComparison.Ordinal))
						continue;
					double distance = ((IProximityOperator)store.Location).ReturnDistance(customer.Location);
					// The distance and the converted cutoff are both in map units; a customer
					// exactly at the cutoff is kept.
					if (distance <= cutoff)
					{
						own.Add(new KeyValuePair<double, TradeAreaFunctionUtilities.Site>(distance, customer));
					}
				}
				own.Sort((a, b) => a.Key.CompareTo(b.Key));

				List<IGeometry> storeAreas = new List<IGeometry>();
				if (own.Count == 0)
				{
					messages.AddWarning(string.Format("Store {0} has no customers; it gets no area.", store.ID));
					areas.Add(storeAreas);
					continue;
				}

				// Built from the sorted list, so weights[i] belongs to own[i].
				double[] weights = own.Select(c => Weight(c.Value, weightIndex)).ToArray();
				double total = weights.Sum();
				foreach (double percentage in percentages)
				{
					// Nearest customers until their share reaches the percentage.
					double wanted = total * percentage / 100.0;
					double sum = 0;
					// Each percentage starts a fresh multipoint holding the store, so a larger
					// percentage takes at least as many of the same nearest customers as a smaller
					// one.
					IPointCollection points = new MultipointClass();
					object missing = Type.Missing;
					points.AddPoint(store.Location, ref missing, ref missing);
					// The i == 0 test forces the nearest customer in even when wanted is 0, as
					// when every weight is 0 or missing.
					for (int i = 0; i < own.Count && (sum < wanted || i == 0); i++)
					{
						points.AddPoint(own[i].Value.Location, ref missing, ref missing);
						sum += weights[i];
					}
					storeAreas.Add(Hull((IGeometry)points, store.Location.SpatialReference));
				}
				areas.Add(storeAreas);
			}
			return areas;
		}

		private static double Weight(TradeAreaFunctionUtilities.Site customer, int weightIndex)
		{
			// Unweighted customers count 1 each. With a weight field, null or DBNull counts 0 and
			// negative values are raised to 0, so the total is never negative.
			if (weightIndex < 0)
				return 1;
			object value = customer.Feature.get_Value(weightIndex);
			return (value == null || value is DBNull) ? 0 : Math.Max(0, Convert.ToDouble(value, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// The convex hull of the points; fewer than three points in a row get a thin band around
		/// them, so that every area is a polygon.
		/// </summary>
		private static IGeometry Hull(IGeometry points, ISpatialReference spatialReference)
		{
			// The multipoint takes the store's spatial reference before the hull and any buffer
			// are computed from it.
			points.SpatialReference = spatialReference;
			IGeometry hull = ((ITopologicalOperator)points).ConvexHull();
			// One point, two points or points in a line give a point, a polyline or a zero-area
			// hull; these are buffered into a polygon instead.
			if (hull.GeometryType != esriGeometryType.esriGeometryPolygon || ((IArea)hull).Area <= 0)
			{
				IEnvelope extent = points.Envelope;
				// The band is 1% of the larger extent side, with a floor of 1e-6. A store and one
				// customer 200 units apart east-west give width 200, height 0, band 2; coincident
				// points give band 1e-6.
				double band = Math.Max(Math.Max(extent.Width, extent.Height) / 100.0, 1e-6);
				hull = ((ITopologicalOperator)hull).Buffer(band);
			}
			return hull;
		}
	}
}
