// Stand-in for the host GIS API: a personal geodatabase (*.mdb) is kept as a folder of that name, like the file geodatabase stand-in.
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesGDB
{
    [Guid("5A3B2C1D-7E8F-4A6B-9C0D-1E2F3A4B5C65")]
    public class AccessWorkspaceFactory : GdbWorkspaceFactory
    {
        protected override WorkspaceKind Kind { get { return WorkspaceKind.PersonalGdb; } }
        protected override string Extension { get { return ".mdb"; } }
        protected override string Description { get { return "Personal Geodatabase"; } }
    }

    [Guid("DD48C96A-D92A-11D1-AA81-00C04FA33A15")]
    public class AccessWorkspaceFactoryClass : AccessWorkspaceFactory
    {
    }
}
