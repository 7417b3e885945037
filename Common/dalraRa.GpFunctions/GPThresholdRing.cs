/*
 * Builds threshold rings around each store for the trade-area base class. CreateAreas reads the
 * threshold layer's population once, then for every store and every threshold asks
 * RadiusForThreshold for the smallest radius whose circle holds that population, and adds that
 * circle to the store's list. RadiusForThreshold bisects between zero and a radius that reaches
 * past the layer's whole extent, counting population through PopulationWithin at each step.
 * ValidateValues rejects online data and an unset field before any ring is made.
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
	/// Threshold rings: each ring grows around its store until the population it holds reaches
	/// the ring's threshold (RingsCollection, innermost first). The population comes from a
	/// field of a layer (ThresholdFeatureLayer, ThresholdPopulationField): a point counts whole
	/// when inside the ring, a polygon counts by the share of its area inside the ring.
	/// </summary>
	[Guid("6AECEE74-33C7-4A62-A424-0428EFFDE0FF")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPThresholdRing : BaseTradeAreaFunction
	{
		public const string GPNAME = "ThresholdRings";
		public const string RINGS_COLLECTION = "RingsCollection";
		public const string USE_ONLINE_DATA = "UseOnlineData";
		public const string THRESHOLD_FEATURE_LAYER = "ThresholdFeatureLayer";
		public const string THRESHOLD_POPULATION_FIELD = "ThresholdPopulationField";
		public const string USED_ALGORITHM = "UsedAlghoritm";
		public const string BARRIER_FEATURE_CLASSES = "BarrierFeatureClasses";

		/// <summary>
		/// Relative precision of a ring's radius.
		/// </summary>
		private const double RADIUS_PRECISION = 1e-6;

		public GPThresholdRing()
		{
			m_name = GPNAME;
			m_displayName = "Threshold Rings";
			m_description = "Creates rings around stores that grow until they hold the given population.";
			m_helpContext = 0;
		}

		public override IArray ParameterInfo
		{
			get
			{
				m_paramsSupport.Clear();
				AddStoreParameters();
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(USE_ONLINE_DATA,
					"Use Online Data", new GPBooleanTypeClass(), false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(THRESHOLD_FEATURE_LAYER,
					"Threshold Layer", new GPFeatureLayerTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(THRESHOLD_POPULATION_FIELD,
					"Threshold Field", new GPStringTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(RINGS_COLLECTION,
					"Thresholds", new GPMultiValueTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(DONUT,
					"Donut Rings", new GPBooleanTypeClass(), false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(USED_ALGORITHM,
					"Method", "Use Standard Threshold Rings"));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(MEASURE_UNITS,
					"Distance Units", new GPStringTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(BARRIER_FEATURE_CLASSES,
					"Barriers", new GPMultiValueTypeClass(), null));
				AddOutputParameter();
				return m_paramsSupport.Parameters;
			}
		}

		protected override bool RemoveOverlap
		{
			get { return false; }
		}

		protected List<double> Thresholds
		{
			get
			{
				return GetRadii(RINGS_COLLECTION);
			}
		}

		protected override void ValidateValues()
		{
			List<double> thresholds = Thresholds;
			// Online data is never accepted here: setting this flag always ends the run with an
			// error.
			if (m_paramsSupport.GetBoolValue(USE_ONLINE_DATA))
			{
				throw new BAException("Online data need a signed-in organizational account.");
			}
			if (string.IsNullOrEmpty(m_paramsSupport.GetFieldValue(THRESHOLD_POPULATION_FIELD)))
			{
				throw new BAException("The threshold field is not set.");
			}
		}

		protected override IList<IList<IGeometry>> CreateAreas(IGPMessages messages)
		{
			List<double> thresholds = Thresholds;

			IFeatureLayer thresholdLayer = m_paramsSupport.GetFeatureLayer(THRESHOLD_FEATURE_LAYER);
			// The parameter may hold a map layer or a bare feature class; the layer's class is
			// used first, and only when there is no layer is the value read as a feature class.
			IFeatureClass thresholdClass = thresholdLayer != null
				? thresholdLayer.FeatureClass
				: m_paramsSupport.GetFeatureClass(THRESHOLD_FEATURE_LAYER);
			if (thresholdClass == null)
			{
				throw new BAException("The threshold layer is not set.");
			}
			string fieldName = m_paramsSupport.GetFieldValue(THRESHOLD_POPULATION_FIELD);
			List<KeyValuePair<IGeometry, double>> population = TradeAreaFunctionUtilities.ReadCounts(thresholdClass, fieldName);
			if (population.Count == 0)
			{
				throw new BAException("The threshold layer holds no population.");
			}
			// The total lets each threshold be checked before any search, so the search never
			// looks for more than the layer can give.
			double total = population.Sum(p => p.Value);

			// The envelope starts empty and grows by each feature's envelope, so it ends as the
			// extent of every feature that has population.
			IEnvelope extent = new EnvelopeClass();
			foreach (KeyValuePair<IGeometry, double> item in population)
			{
				extent.Union(item.Key.Envelope);
			}

			IList<IList<IGeometry>> areas = new List<IList<IGeometry>>();
			foreach (TradeAreaFunctionUtilities.Site site in m_sites)
			{
				// Far enough from the store to hold the whole layer.
				double dx = Math.Max(Math.Abs(extent.XMin - site.Location.X), Math.Abs(extent.XMax - site.Location.X));
				double dy = Math.Max(Math.Abs(extent.YMin - site.Location.Y), Math.Abs(extent.YMax - site.Location.Y));
				// The distance from the store to the farthest corner of the extent, so a circle of
				// that radius covers the whole layer wherever the store lies. For example, a store
				// at (0,0) with extent x from -3 to 4 and y from -1 to 2 gives dx 4, dy 2, and
				// sqrt(20) × 1.01 ≈ 4.517. The small addend keeps the radius above zero when the
				// store sits on the only point.
				double maxRadius = Math.Sqrt(dx * dx + dy * dy) * 1.01 + 1e-9;

				List<IGeometry> rings = new List<IGeometry>();
				foreach (double threshold in thresholds)
				{
					TradeAreaFunctionUtilities.CheckCancel(m_trackCancel);
					// A threshold above the total could not be reached even by the largest circle,
					// so the run stops here.
					if (threshold > total)
					{
						throw new BAException(string.Format(CultureInfo.CurrentCulture,
							"The threshold {0} is more than the whole layer holds ({1}).", threshold, total));
					}
					// Rings are added in the order of the thresholds, so the list order follows
					// RINGS_COLLECTION.
					double radius = RadiusForThreshold(site.Location, population, threshold, maxRadius);
					rings.Add(TradeAreaFunctionUtilities.Circle(site.Location, radius));
				}
				areas.Add(rings);
			}
			return areas;
		}

		/// <summary>
		/// The smallest radius (map units) around the point whose ring holds the threshold, found by
		/// halving the interval between a ring that holds too little and one that holds enough.
		/// </summary>
		internal static double RadiusForThreshold(IPoint center, IList<KeyValuePair<IGeometry, double>> population,
			double threshold, double maxRadius)
		{
			// The low end is treated as holding too little and the high end as holding enough. The
			// check against the total and maxRadius covering the extent make the start of the high
			// end hold the threshold.
			double low = 0;
			double high = maxRadius;
			// The interval is halved until it is no wider than a millionth of maxRadius, about
			// twenty rounds, since 2^20 is just over a million.
			while (high - low > maxRadius * RADIUS_PRECISION)
			{
				double middle = (low + high) / 2;
				if (PopulationWithin(center, middle, population) >= threshold)
				{
					high = middle;
				}
				else
				{
					low = middle;
				}
			}
			// The high end is returned, so the ring holds at least the threshold rather than just
			// under it.
			return high;
		}

		/// <summary>
		/// Population inside the circle around the point.
		/// </summary>
		internal static double PopulationWithin(IPoint center, double radius, IList<KeyValuePair<IGeometry, double>> population)
		{
			// A new circle is built for every count, so each bisection round counts the whole
			// population list again.
			return TradeAreaFunctionUtilities.CountWithin(TradeAreaFunctionUtilities.Circle(center, radius), population);
		}
	}
}
