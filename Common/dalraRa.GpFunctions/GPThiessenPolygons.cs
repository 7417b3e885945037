using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Equal competition (Thiessen polygons): each store gets the part of the study area that is
	/// nearer to it than to any other store. The study area is the stores' extent widened on each
	/// side by half its diagonal.
	/// </summary>
	[Guid("C960EC50-878F-4165-B6CE-B9291A64D9EE")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPThiessenPolygons : BaseTradeAreaFunction
	{
		public const string GPNAME = "ThiessenPolygons";
		public const string STORE_LAYER = "StoreLayer";
		public const string STORE_ID_FIELD = "StoreIDField";

		public GPThiessenPolygons()
		{
			m_name = GPNAME;
			m_displayName = "Equal Competition";
			m_description = "Creates Thiessen polygons around stores.";
			m_helpContext = 0;
		}

		protected override string StoreLayerParameterName
		{
			get { return STORE_LAYER; }
		}

		protected override string StoreIDFieldParameterName
		{
			get { return STORE_ID_FIELD; }
		}

		public override IArray ParameterInfo
		{
			get
			{
				m_paramsSupport.Clear();
				AddStoreParameters();
				AddOutputParameter();
				return m_paramsSupport.Parameters;
			}
		}

		protected override bool RemoveOverlap
		{
			get { return true; }
		}

		protected override bool Donut
		{
			get { return false; }
		}

		protected override IList<IList<IGeometry>> CreateAreas(IGPMessages messages)
		{
			IGeometry studyArea = StudyArea(m_sites);
			IList<IList<IGeometry>> areas = new List<IList<IGeometry>>();
			foreach (TradeAreaFunctionUtilities.Site site in m_sites)
			{
				areas.Add(new List<IGeometry> { studyArea });
			}
			return areas;
		}

		/// <summary>
		/// The stores' extent widened on each side by half its diagonal (at least a mile).
		/// </summary>
		internal static IGeometry StudyArea(IList<TradeAreaFunctionUtilities.Site> sites)
		{
			double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
			foreach (TradeAreaFunctionUtilities.Site site in sites)
			{
				minX = Math.Min(minX, site.Location.X);
				minY = Math.Min(minY, site.Location.Y);
				maxX = Math.Max(maxX, site.Location.X);
				maxY = Math.Max(maxY, site.Location.Y);
			}
			double margin = Math.Max(Math.Sqrt((maxX - minX) * (maxX - minX) + (maxY - minY) * (maxY - minY)) / 2,
				TradeAreaFunctionUtilities.ToMapUnits(1, esriUnits.esriMiles, sites[0].Location.SpatialReference));
			return TradeAreaFunctionUtilities.Rectangle(minX - margin, minY - margin, maxX + margin, maxY + margin,
				sites[0].Location.SpatialReference);
		}
	}
}
