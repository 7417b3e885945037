// Stand-in for the host GIS API: opens a folder of shapefiles and dBASE tables as a workspace.
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesFile
{
    [Guid("5A3B2C1D-7E8F-4A6B-9C0D-1E2F3A4B5C61")]
    public class ShapefileWorkspaceFactory : GdbWorkspaceFactory
    {
        protected override WorkspaceKind Kind { get { return WorkspaceKind.Shapefile; } }
        protected override string Description { get { return "Shapefile Data"; } }
    }

    [Guid("A06ADB96-D95C-11D1-AA81-00C04FA33A15")]
    public class ShapefileWorkspaceFactoryClass : ShapefileWorkspaceFactory
    {
    }
}
