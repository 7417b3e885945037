/*
 * Finds, for a customer's location, the nearest of the sites in m_sites, measured by the proximity
 * distance from each site's location to the customer's point.
 */
using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Geometry;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Assigns each customer to the nearest store: the store's ID goes into the customer's
	/// LinkField.
	/// </summary>
	[Guid("C16659BD-3303-46DC-A989-93978F2CB402")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPAssignStoresByLocation : BaseAssignCustomersFunction
	{
		public const string GPNAME = "AssignStoresByLocation";

		public GPAssignStoresByLocation()
		{
			m_name = GPNAME;
			m_displayName = "Assign Customers by Closest Store";
			m_description = "Assigns each customer to the nearest store.";
			m_helpContext = 0;
		}

		protected override TradeAreaFunctionUtilities.Site FindSite(IPoint location)
		{
			TradeAreaFunctionUtilities.Site nearest = null;
			double nearestDistance = double.MaxValue;
			foreach (TradeAreaFunctionUtilities.Site site in m_sites)
			{
				double distance = ((IProximityOperator)site.Location).ReturnDistance(location);
				// The strict less-than keeps the earlier site when two are equally near. With no
				// sites, the result stays null.
				if (distance < nearestDistance)
				{
					nearestDistance = distance;
					nearest = site;
				}
			}
			return nearest;
		}
	}
}
