using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Geometry;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Assigns each customer to the trade area it lies in (the smallest one when areas overlap):
	/// the area's ID field value goes into the customer's LinkField; customers outside every area
	/// get none.
	/// </summary>
	[Guid("F98E5619-6B70-4654-BE38-C45C69B686F4")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPTradeAreaAssign : BaseAssignCustomersFunction
	{
		public const string GPNAME = "TradeAreaAssign";

		public GPTradeAreaAssign()
		{
			m_name = GPNAME;
			m_displayName = "Assign Customers by Trade Areas";
			m_description = "Assigns each customer to the trade area it lies in.";
			m_helpContext = 0;
		}

		protected override string InputDisplayName
		{
			get { return "Trade Area Layer"; }
		}

		protected override TradeAreaFunctionUtilities.Site FindSite(IPoint location)
		{
			TradeAreaFunctionUtilities.Site found = null;
			double foundArea = double.MaxValue;
			foreach (TradeAreaFunctionUtilities.Site area in m_sites)
			{
				IGeometry shape = area.Feature.Shape;
				if (shape.GeometryType != esriGeometryType.esriGeometryPolygon || ((IRelationalOperator)shape).Disjoint(location))
					continue;
				double size = ((IArea)shape).Area;
				if (size < foundArea)
				{
					foundArea = size;
					found = area;
				}
			}
			return found;
		}
	}
}
