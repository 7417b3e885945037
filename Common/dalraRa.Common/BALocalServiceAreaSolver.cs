using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using BACommonInterfacesLib;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.Common
{
    /// <summary>
    /// The local drive-time solver. With no street network at hand it measures along straight
    /// lines: a distance-based area is the circle of the radius (miles), a time-based one the circle
    /// that a car at DRIVING_SPEED_MPH covers in the radius (minutes). Areas come back facility by
    /// facility, innermost first; with Donut each leaves out the area inside it.
    /// </summary>
    [Guid("1A081278-6EA9-4754-B2ED-D24C9667EE36")]
    [ClassInterface(ClassInterfaceType.None)]
    public class BALocalServiceAreaSolver : IBAServiceAreaSolver3
    {
        public const string SOLVER_ID = "BALocalDTEngine";

        /// <summary>
        /// Speed of the straight-line drive, miles per hour.
        /// </summary>
        public const double DRIVING_SPEED_MPH = 30.0;

        private const double METERS_PER_MILE = 1609.344;
        /// <summary>
        /// This is roughly one degree at the equator. It is used to turn meters into degrees for
        /// geographic coordinates.
        /// </summary>
        private const double METERS_PER_DEGREE = 111319.49;

        private esriBAServiceAreaCalcMethod m_calcMethod = esriBAServiceAreaCalcMethod.esriBASACM_TimeBased;
        private bool m_donut;
        private List<IPoint> m_facilities = new List<IPoint>();
        private double[] m_radii = new double[0];
        private IGeometry[] m_resultServiceAreas;

        public string SolverID { get { return SOLVER_ID; } }

        public string Name { get { return "Drive times along straight lines"; } }

        public bool SupportNonOverlappedAreas { get { return true; } }
        public bool SupportTraversedStreets { get { return false; } }
        public bool SupportAdditionalTraversedAttributes { get { return false; } }
        public bool SupportDetailedBorders { get { return false; } }
        public bool SupportDonuts { get { return true; } }

        public bool BuildNonOverlappedAreas { set { /* done by the caller */ } }
        public bool BuildTraversedStreets { set { /* no streets */ } }
        public int CalcMethod { set { m_calcMethod = (esriBAServiceAreaCalcMethod)value; } }
        public string CostFieldName { get { return m_calcMethod == esriBAServiceAreaCalcMethod.esriBASACM_TimeBased ? "Minutes" : "Miles"; } }
        public bool CreateDetailedBorder { set { /* circles have no detail */ } }
        public bool Donut { set { m_donut = value; } }
        public bool JoinTraversedStreetsAttributes { set { /* no streets */ } }
        public object FacilitiesIDs { set { /* areas follow the order of the facilities */ } }
        public bool IsSupportedDatasetType(esriNetworkDatasetType eDsType) { return false; }
        public IFields TraversedStreetsFields { get { return null; } }
        public object ResultTraversedStreets { get { return null; } }

        public object Facilities
        {
            set
            {
                m_facilities.Clear();
                // The value must be an object[]. Items that are not points are skipped, so the
                // areas follow only the facilities that are points.
                foreach (object facility in (object[])value)
                {
                    IPoint point = facility as IPoint;
                    if (point != null)
                    {
                        m_facilities.Add(point);
                    }
                }
            }
        }

        public object Radii
        {
            set
            {
                // The array is cloned so that sorting doesn't reorder the caller's array.
                // Ascending order puts the innermost area first, and each donut subtracts the area
                // before it.
                m_radii = (double[])((double[])value).Clone();
                Array.Sort(m_radii);
            }
        }

        public object ResultServiceAreas { get { return m_resultServiceAreas; } }

        public void Solve()
        {
            List<IGeometry> areas = new List<IGeometry>();
            foreach (IPoint facility in m_facilities)
            {
                IGeometry inner = null;
                foreach (double radius in m_radii)
                {
                    // For example, 15 minutes gives 15 / 60 * 30 = 7.5 miles, or 12070.08 meters.
                    double miles = m_calcMethod == esriBAServiceAreaCalcMethod.esriBASACM_TimeBased
                        ? radius / 60.0 * DRIVING_SPEED_MPH
                        : radius;
                    double distance = miles * METERS_PER_MILE;
                    if (facility.SpatialReference is IGeographicCoordinateSystem)
                    {
                        // 12070.08 m becomes about 0.1084 degrees, the same in every direction,
                        // whatever the latitude.
                        distance /= METERS_PER_DEGREE;
                    }
                    IGeometry area = dalraRa.GpFunctions.TradeAreaFunctionUtilities.Circle(facility, distance);
                    // Only the previous full circle is subtracted, since inner is set to the
                    // circle, not the donut. Each ring is the area between two neighbouring radii.
                    areas.Add(m_donut && inner != null ? ((ITopologicalOperator)area).Difference(inner) : area);
                    inner = area;
                }
            }
            // There are facilities × radii areas, all of one facility's areas before the next
            // facility's.
            m_resultServiceAreas = areas.ToArray();
        }
    }
}
