using BACommonInterfacesLib;

namespace dalraRa.Common.GEClient
{
    /// <summary>
    /// Drive times computed by the online service of an organizational account: it consumes
    /// credits (the drive-time page estimates them) and is offered only to a signed-in
    /// organizational account.
    /// </summary>
    public class AGOServiceAreaSolver : IServiceAreaSolver2
    {
        public const string SOLVER_ID = "AGOServiceAreaSolver";

        public string SolverID
        {
            get { return SOLVER_ID; }
        }

        public string Name
        {
            get { return "Online drive times"; }
        }

        public bool SupportNonOverlappedAreas
        {
            get { return true; }
        }

        public bool SupportTraversedStreets
        {
            get { return false; }
        }

        public bool SupportAdditionalTraversedAttributes
        {
            get { return false; }
        }

        public bool SupportDetailedBorders
        {
            get { return true; }
        }

        public bool SupportDonuts
        {
            get { return true; }
        }
    }
}
