using System;

namespace dalraRa.Common
{
	/// <summary>
	/// Radii taken from a numeric field of the stores: a store's radius is its field value divided by
	/// the value that stands for one distance unit.
	/// </summary>
	[Serializable]
	public class DataDrivenRings
	{
		private string m_fieldName;
		private double m_valuePerUnit = 1;

		/// <summary>
		/// For the XML serializer only.
		/// </summary>
		public DataDrivenRings()
		{
		}

		public DataDrivenRings(string fieldName, double valuePerUnit)
		{
			m_fieldName = fieldName;
			m_valuePerUnit = valuePerUnit;
		}

		public string FieldName
		{
			get { return m_fieldName; }
			set { m_fieldName = value; }
		}

		/// <summary>
		/// Field value that equals one distance unit of radius.
		/// </summary>
		public double ValuePerUnit
		{
			get { return m_valuePerUnit; }
			set { m_valuePerUnit = value; }
		}
	}
}
