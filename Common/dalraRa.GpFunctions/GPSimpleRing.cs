using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Simple rings: one ring polygon per store and radius (RingsCollection, in MeasureUnits).
	/// Donut rings leave out the ring inside them; RemoveOverlap gives each point of overlapping
	/// rings to the nearest store.
	/// </summary>
	[Guid("0BAC6A55-DC69-4281-8F8D-E081F710A161")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPSimpleRing : BaseTradeAreaFunction
	{
		public const string GPNAME = "SimpleRings";
		public const string RINGS_COLLECTION = "RingsCollection";

		public GPSimpleRing()
		{
			m_name = GPNAME;
			m_displayName = "Simple Rings";
			m_description = "Creates rings of the given radii around stores.";
			m_helpContext = 0;
		}

		public override IArray ParameterInfo
		{
			get
			{
				m_paramsSupport.Clear();
				AddStoreParameters();
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(RINGS_COLLECTION,
					"Radii", new GPMultiValueTypeClass(), null));
				AddRingOptionsAndOutputParameters();
				return m_paramsSupport.Parameters;
			}
		}

		/// <summary>
		/// The radii, innermost first; no radius, or one that isn't a positive number, is an error.
		/// </summary>
		protected List<double> Radii
		{
			get
			{
				return GetRadii(RINGS_COLLECTION);
			}
		}

		protected override void ValidateValues()
		{
			List<double> radii = Radii;
		}

		protected override IList<IList<IGeometry>> CreateAreas(IGPMessages messages)
		{
			List<double> radii = Radii;
			esriUnits units = m_paramsSupport.GetMeasureUnitValue(MEASURE_UNITS);

			IList<IList<IGeometry>> areas = new List<IList<IGeometry>>();
			foreach (TradeAreaFunctionUtilities.Site site in m_sites)
			{
				List<IGeometry> rings = new List<IGeometry>();
				foreach (double radius in radii)
				{
					rings.Add(TradeAreaFunctionUtilities.Circle(site.Location, ToMapUnits(radius, units)));
				}
				areas.Add(rings);
			}
			return areas;
		}
	}
}
