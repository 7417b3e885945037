// Stand-in for the host GIS API: workspaces that live in memory only, named by the name given to Create.
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesGDB
{
    [Guid("5A3B2C1D-7E8F-4A6B-9C0D-1E2F3A4B5C67")]
    public class InMemoryWorkspaceFactory : GdbWorkspaceFactory
    {
        protected override WorkspaceKind Kind { get { return WorkspaceKind.InMemory; } }
        protected override string Description { get { return "In Memory Workspace"; } }
    }

    [Guid("5A3B2C1D-7E8F-4A6B-9C0D-1E2F3A4B5C68")]
    public class InMemoryWorkspaceFactoryClass : InMemoryWorkspaceFactory
    {
    }
}
