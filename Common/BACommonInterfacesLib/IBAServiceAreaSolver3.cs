using ESRI.ArcGIS.Geodatabase;

namespace BACommonInterfacesLib
{
    /// <summary>
    /// How a service-area solver measures its radii.
    /// </summary>
    public enum esriBAServiceAreaCalcMethod
    {
        esriBASACM_DistanceBased = 0,
        esriBASACM_TimeBased = 1
    }

    /// <summary>
    /// A service-area solver: given the facilities (points), the radii and the options, Solve
    /// builds the areas, one per facility and radius, facility by facility, innermost first.
    /// Solvers are found by BAServiceAreaSolversFactory.
    /// </summary>
    public interface IBAServiceAreaSolver3 : IServiceAreaSolver2
    {
        bool BuildNonOverlappedAreas { set; }
        bool BuildTraversedStreets { set; }
        /// <summary>An esriBAServiceAreaCalcMethod value.</summary>
        int CalcMethod { set; }
        string CostFieldName { get; }
        bool CreateDetailedBorder { set; }
        bool Donut { set; }
        /// <summary>object[] of IPoint.</summary>
        object Facilities { set; }
        object FacilitiesIDs { set; }
        bool IsSupportedDatasetType(esriNetworkDatasetType eDsType);
        bool JoinTraversedStreetsAttributes { set; }
        /// <summary>double[] of the radii, in miles or minutes (CalcMethod).</summary>
        object Radii { set; }
        /// <summary>IGeometry[] of the areas.</summary>
        object ResultServiceAreas { get; }
        IFields TraversedStreetsFields { get; }
        object ResultTraversedStreets { get; }
        void Solve();
    }
}
