// Stand-in for the host GIS API: a file geodatabase is a folder named *.gdb holding one shapefile/dBASE file (+ .schema) per dataset.
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesGDB
{
    [Guid("5A3B2C1D-7E8F-4A6B-9C0D-1E2F3A4B5C63")]
    public class FileGDBWorkspaceFactory : GdbWorkspaceFactory
    {
        protected override WorkspaceKind Kind { get { return WorkspaceKind.FileGdb; } }
        protected override string Extension { get { return ".gdb"; } }
        protected override string Description { get { return "File Geodatabase"; } }
    }

    [Guid("71FE75F0-EA0C-4406-873E-B7D53748AE7E")]
    public class FileGDBWorkspaceFactoryClass : FileGDBWorkspaceFactory
    {
    }
}
