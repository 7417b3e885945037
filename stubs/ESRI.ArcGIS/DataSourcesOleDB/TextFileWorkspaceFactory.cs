// Stand-in for the host GIS API: opens a folder of delimited text files (.csv, .txt, .tab) as read-only tables.
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesOleDB
{
    [Guid("5A3B2C1D-7E8F-4A6B-9C0D-1E2F3A4B5C69")]
    public class TextFileWorkspaceFactory : GdbWorkspaceFactory
    {
        protected override WorkspaceKind Kind { get { return WorkspaceKind.TextFile; } }
        protected override string Description { get { return "Text File Workspace"; } }
    }

    [Guid("5A3B2C1D-7E8F-4A6B-9C0D-1E2F3A4B5C6A")]
    public class TextFileWorkspaceFactoryClass : TextFileWorkspaceFactory
    {
    }
}
