using System;

namespace dalraRa.Common
{
    /// <summary>
    /// A way to build drive-time areas, as the drive-time page offers it: its name (the ID kept in
    /// the wizard's parameters and passed to GPDriveTime as Solver_Id), the text shown, and the
    /// solver that builds it.
    /// </summary>
    public class ServiceAreaAlgorithm
    {
        public ServiceAreaAlgorithm(string name, string alias, string solverID)
        {
            Name = name;
            Alias = alias;
            SolverID = solverID;
        }

        public string Name { get; private set; }

        public string Alias { get; private set; }

        public string SolverID { get; private set; }
    }
}
