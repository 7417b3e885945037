using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using BACommonInterfacesLib;

namespace dalraRa.Common
{
    /// <summary>
    /// Finds the service-area (drive-time) solvers: every public class of the loaded assemblies that
    /// implements IBAServiceAreaSolver3 and can be created without arguments, the local solver
    /// first. Each solver offers one algorithm named by its solver ID.
    /// </summary>
    public static class BAServiceAreaSolversFactory
    {
        /// <summary>
        /// The local solver's algorithm.
        /// </summary>
        public static string DefaultAlgorithm
        {
            get { return BALocalServiceAreaSolver.SOLVER_ID; }
        }

        public static IEnumerable<IServiceAreaSolverInfo> Solvers
        {
            get { return CreateSolvers().Cast<IServiceAreaSolverInfo>(); }
        }

        /// <summary>
        /// The algorithms of all solvers. The street-hierarchy and online flags don't narrow the
        /// list: no solver here needs a hierarchy.
        /// </summary>
        public static IEnumerable<ServiceAreaAlgorithm> GetAllAlgorithms(bool canUseStreetsHierarchy, bool includeOnline)
        {
            foreach (IBAServiceAreaSolver3 solver in CreateSolvers())
            {
                yield return new ServiceAreaAlgorithm(solver.SolverID, solver.Name, solver.SolverID);
            }
        }

        public static bool CanBuildDriveTime()
        {
            return CreateSolvers().Count > 0;
        }

        /// <summary>
        /// The algorithm of the given name, or null.
        /// </summary>
        public static ServiceAreaAlgorithm FindAlgorithm(string name)
        {
            return GetAllAlgorithms(false, true).FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A new solver with the given ID, or null.
        /// </summary>
        public static IBAServiceAreaSolver3 CreateSolver(string solverID)
        {
            return CreateSolvers().FirstOrDefault(s => string.Equals(s.SolverID, solverID, StringComparison.OrdinalIgnoreCase));
        }

        private static List<IBAServiceAreaSolver3> CreateSolvers()
        {
            List<IBAServiceAreaSolver3> solvers = new List<IBAServiceAreaSolver3>();
            solvers.Add(new BALocalServiceAreaSolver());
            foreach (Type type in SolverTypes())
            {
                solvers.Add((IBAServiceAreaSolver3)Activator.CreateInstance(type));
            }
            return solvers;
        }

        private static readonly object s_lock = new object();
        private static List<Type> s_solverTypes;
        private static int s_scannedAssemblies = -1;

        /// <summary>
        /// The solver classes of the loaded assemblies; looked up again only when assemblies were
        /// loaded since the last time.
        /// </summary>
        private static List<Type> SolverTypes()
        {
            lock (s_lock)
            {
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                if (s_solverTypes != null && s_scannedAssemblies == assemblies.Length)
                    return s_solverTypes;

                List<Type> solverTypes = new List<Type>();
                foreach (Assembly assembly in assemblies)
                {
                    if (assembly.IsDynamic)
                        continue;
                    Type[] types;
                    try
                    {
                        types = assembly.GetExportedTypes();
                    }
                    catch
                    {
                        continue;
                    }
                    foreach (Type type in types)
                    {
                        if (type.IsAbstract || type.IsInterface || type == typeof(BALocalServiceAreaSolver) ||
                            !typeof(IBAServiceAreaSolver3).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                            continue;
                        solverTypes.Add(type);
                    }
                }
                s_solverTypes = solverTypes;
                s_scannedAssemblies = assemblies.Length;
                return s_solverTypes;
            }
        }
    }
}
