// Stand-in for the host GIS API: the common body of the workspace factories, and the lookup of a factory by ProgID.
using System;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public static class WorkspaceFactories
    {
        public static string ProgIDOf(WorkspaceKind kind)
        {
            switch (kind)
            {
                case WorkspaceKind.Shapefile: return "esriDataSourcesFile.ShapefileWorkspaceFactory";
                case WorkspaceKind.FileGdb: return "esriDataSourcesGDB.FileGDBWorkspaceFactory";
                case WorkspaceKind.PersonalGdb: return "esriDataSourcesGDB.AccessWorkspaceFactory";
                case WorkspaceKind.TextFile: return "esriDataSourcesOleDB.TextFileWorkspaceFactory";
                default: return "esriDataSourcesGDB.InMemoryWorkspaceFactory";
            }
        }

        public static IWorkspaceFactory ByProgID(string progId)
        {
            string p = (progId ?? "").ToLowerInvariant();
            if (p.Contains("shapefile")) return new DataSourcesFile.ShapefileWorkspaceFactoryClass();
            if (p.Contains("filegdb")) return new DataSourcesGDB.FileGDBWorkspaceFactoryClass();
            if (p.Contains("access")) return new DataSourcesGDB.AccessWorkspaceFactoryClass();
            if (p.Contains("inmemory")) return new DataSourcesGDB.InMemoryWorkspaceFactoryClass();
            if (p.Contains("textfile")) return new DataSourcesOleDB.TextFileWorkspaceFactoryClass();
            return null;
        }

        /// <summary>
        /// Splits a dataset path into its workspace factory, workspace path and dataset name: "...\x.gdb\name" (file geodatabase),
        /// "...\x.mdb\name" (personal geodatabase), "...\folder\name.shp" or ".dbf" (shapefile folder), "...\folder\name.csv"
        /// or ".txt" (text files). Returns false when the path has none of these forms.
        /// </summary>
        public static bool SplitDatasetPath(string path, out IWorkspaceFactory factory, out string workspacePath, out string name)
        {
            factory = null;
            workspacePath = null;
            name = null;
            if (string.IsNullOrEmpty(path))
                return false;
            string p = path.Replace('/', '\\').TrimEnd('\\');
            foreach (string ext in new[] { ".gdb", ".mdb", ".accdb" })
            {
                int i = p.LastIndexOf(ext + "\\", StringComparison.OrdinalIgnoreCase);
                if (i > 0)
                {
                    workspacePath = path.Substring(0, i + ext.Length);
                    name = p.Substring(i + ext.Length + 1);
                    int slash = name.LastIndexOf('\\');
                    if (slash >= 0)
                        name = name.Substring(slash + 1);
                    factory = ext == ".gdb" ? (IWorkspaceFactory)new DataSourcesGDB.FileGDBWorkspaceFactoryClass() : new DataSourcesGDB.AccessWorkspaceFactoryClass();
                    return true;
                }
            }
            if (p.StartsWith("in_memory\\", StringComparison.OrdinalIgnoreCase))
            {
                workspacePath = "in_memory";
                name = p.Substring("in_memory\\".Length);
                factory = new DataSourcesGDB.InMemoryWorkspaceFactoryClass();
                return true;
            }
            string fileExt = Path.GetExtension(p).ToLowerInvariant();
            string dir = Path.GetDirectoryName(path);
            if (string.IsNullOrEmpty(dir))
                return false;
            workspacePath = dir;
            if (fileExt == ".csv" || fileExt == ".txt" || fileExt == ".tab")
            {
                name = Path.GetFileName(path);
                factory = new DataSourcesOleDB.TextFileWorkspaceFactoryClass();
                return true;
            }
            name = fileExt == ".shp" || fileExt == ".dbf" ? Path.GetFileNameWithoutExtension(path) : Path.GetFileName(path);
            factory = new DataSourcesFile.ShapefileWorkspaceFactoryClass();
            return true;
        }
    }

    /// <summary>A workspace factory of the stand-in: opens and creates workspaces of one kind.</summary>
    public abstract class GdbWorkspaceFactory : IWorkspaceFactory
    {
        protected abstract WorkspaceKind Kind { get; }
        protected virtual string Extension { get { return ""; } }
        protected abstract string Description { get; }

        public virtual esriWorkspaceType WorkspaceType
        {
            get { return Kind == WorkspaceKind.Shapefile || Kind == WorkspaceKind.TextFile ? esriWorkspaceType.esriFileSystemWorkspace : esriWorkspaceType.esriLocalDatabaseWorkspace; }
        }

        private string WithExtension(string name)
        {
            if (Extension.Length > 0 && !name.EndsWith(Extension, StringComparison.OrdinalIgnoreCase))
                return name + Extension;
            return name;
        }

        /// <summary>
        /// The connectionProperties and hWnd arguments are not used in this stub; in ArcObjects,
        /// hWnd is the parent window for any dialog the factory shows.
        /// </summary>
        public IWorkspaceName Create(string parentDirectory, string name, IPropertySet connectionProperties, int hWnd)
        {
            string path = Kind == WorkspaceKind.InMemory ? name : Path.Combine(parentDirectory ?? "", WithExtension(name));
            if (Kind != WorkspaceKind.InMemory && Kind != WorkspaceKind.Shapefile && Directory.Exists(path))
                throw new System.Runtime.InteropServices.COMException("Workspace already exists: " + path);
            GdbWorkspace ws = GdbWorkspace.Open(Kind, path, this, true);
            return (IWorkspaceName)ws.FullName;
        }

        public IWorkspace OpenFromFile(string fileName, int hWnd)
        {
            return GdbWorkspace.Open(Kind, fileName, this, Kind == WorkspaceKind.InMemory);
        }

        public IWorkspace Open(IPropertySet connectionProperties, int hWnd)
        {
            object path = null;
            object names, values;
            connectionProperties.GetAllProperties(out names, out values);
            object[] n = (object[])names, v = (object[])values;
            for (int i = 0; i < n.Length && path == null; i++)
            {
                string key = Convert.ToString(n[i]);
                if (key.Equals("DATABASE", StringComparison.OrdinalIgnoreCase) || key.Equals("PATH", StringComparison.OrdinalIgnoreCase))
                    path = v[i];
            }
            return OpenFromFile(Convert.ToString(path), hWnd);
        }

        public virtual bool IsWorkspace(string fileName)
        {
            if (Kind == WorkspaceKind.InMemory)
                return GdbWorkspace.IsOpen(Kind, fileName);
            if (!Directory.Exists(fileName ?? ""))
                return false;
            return Extension.Length == 0 || fileName.TrimEnd('\\', '/').EndsWith(Extension, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The class ID the callers compare with: shapefile {A06ADB96-...} (003's dBASE; 005 reads it like its shapefile ID),
        /// file geodatabase {71FE75F0-...} (005), personal geodatabase {DD48C96A-...} (003);
        /// the others their class's GUID. The factory classes carry these GUIDs, so a stored ID creates its factory again.
        /// </summary>
        public UID GetClassID()
        {
            var uid = new UIDClass();
            switch (Kind)
            {
                case WorkspaceKind.Shapefile:
                    uid.Value = "{A06ADB96-D95C-11D1-AA81-00C04FA33A15}";
                    break;
                case WorkspaceKind.FileGdb:
                    uid.Value = "{71FE75F0-EA0C-4406-873E-B7D53748AE7E}";
                    break;
                case WorkspaceKind.PersonalGdb:
                    uid.Value = "{DD48C96A-D92A-11D1-AA81-00C04FA33A15}";
                    break;
                default:
                    uid.Value = GetType().GUID.ToString("B").ToUpperInvariant();
                    break;
            }
            return uid;
        }

        public string get_WorkspaceDescription(bool plural)
        {
            return plural ? Description + "s" : Description;
        }
    }
}
