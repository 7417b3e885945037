using System;
using System.Collections;
using System.Xml.Serialization;

namespace dalraRa.Common
{
	/// <summary>
	/// Fixed ring radii (or thresholds), innermost first. The pages fill it with the texts typed in
	/// their radius controls, so an entry may be a string or a number; the GP functions parse each
	/// entry as a double.
	/// </summary>
	[Serializable]
	public class StaticRingsCollection
	{
		private ArrayList m_rings = new ArrayList();

		/// <summary>
		/// For the XML serializer only.
		/// </summary>
		public StaticRingsCollection()
		{
		}

		public StaticRingsCollection(ArrayList rings)
		{
			m_rings = rings;
		}

		[XmlArrayItem(typeof(string)), XmlArrayItem(typeof(double))]
		public ArrayList Rings
		{
			get { return m_rings; }
			set { m_rings = value; }
		}
	}
}
