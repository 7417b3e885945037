namespace BACommonInterfacesLib
{
    /// <summary>
    /// What a service-area (drive-time) solver offers, as the drive-time page lists it.
    /// </summary>
    public interface IServiceAreaSolverInfo
    {
        string SolverID { get; }
        string Name { get; }
    }

    /// <summary>
    /// The options of a service-area solver that the drive-time page turns on or off.
    /// </summary>
    public interface IServiceAreaSolver : IServiceAreaSolverInfo
    {
        bool SupportNonOverlappedAreas { get; }
        bool SupportTraversedStreets { get; }
        bool SupportAdditionalTraversedAttributes { get; }
        bool SupportDetailedBorders { get; }
    }

    public interface IServiceAreaSolver2 : IServiceAreaSolver
    {
        bool SupportDonuts { get; }
    }
}
