using System;
using System.Xml.Serialization;

using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Common
{
	/// <summary>
	/// The rings of a trade area as a ring page defines them: the distance units and either a fixed
	/// set of radii (StaticRings) or radii taken from a store field (DataDrivenRings). Exactly one of
	/// the two is set; the components pick the geoprocessing function by which one it is.
	/// </summary>
	[Serializable]
	public class RingsDefinition
	{
		private esriUnits m_units = esriUnits.esriUnknownUnits;
		private StaticRingsCollection m_staticRings;
		private DataDrivenRings m_dataDrivenRings;

		/// <summary>
		/// For the XML serializer only.
		/// </summary>
		public RingsDefinition()
		{
		}

		public RingsDefinition(esriUnits units, StaticRingsCollection staticRings)
		{
			m_units = units;
			m_staticRings = staticRings;
		}

		public RingsDefinition(esriUnits units, DataDrivenRings dataDrivenRings)
		{
			m_units = units;
			m_dataDrivenRings = dataDrivenRings;
		}

		/// <summary>
		/// Distance units of the radii; esriUnknownUnits stands for drive-time minutes.
		/// </summary>
		public esriUnits Units
		{
			get { return m_units; }
			set { m_units = value; }
		}

		/// <summary>
		/// Fixed radii, or null for data-driven rings.
		/// </summary>
		public StaticRingsCollection StaticRings
		{
			get { return m_staticRings; }
			set { m_staticRings = value; }
		}

		/// <summary>
		/// Field-driven radii, or null for fixed rings.
		/// </summary>
		public DataDrivenRings DataDrivenRings
		{
			get { return m_dataDrivenRings; }
			set { m_dataDrivenRings = value; }
		}
	}
}
