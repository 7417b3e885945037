// Stand-in for the host GIS API: a workspace of stand-in tables. Shapefile folders and the geodatabase stand-ins (a folder
// named *.gdb or *.mdb) keep each dataset as a shapefile/dBASE file; text-file folders give read-only tables from .csv/.txt;
// in-memory workspaces keep nothing on disk. One workspace object per path for the whole process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using Path = System.IO.Path;

namespace ESRI.ArcGIS.Geodatabase
{
    public enum WorkspaceKind
    {
        Shapefile,
        FileGdb,
        PersonalGdb,
        InMemory,
        TextFile
    }

    public class GdbWorkspace : IWorkspace2, IFeatureWorkspace, IWorkspaceEdit, IDataset
    {
        private static readonly Dictionary<string, GdbWorkspace> s_cache = new Dictionary<string, GdbWorkspace>(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<GdbTable> s_dirty = new HashSet<GdbTable>();

        /// <summary>Tables with at most this many rows are written at every change; larger ones when flushed or at exit.</summary>
        private const int ImmediateWriteLimit = 500;

        private readonly Dictionary<string, GdbTable> m_datasets = new Dictionary<string, GdbTable>(StringComparer.OrdinalIgnoreCase);
        private readonly IWorkspaceFactory m_factory;
        private readonly Dictionary<string, DateTime> m_textTimes = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, DateTime> m_fileTimes = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
        private bool m_editing;

        static GdbWorkspace()
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) => FlushAll();
        }

        private GdbWorkspace(WorkspaceKind kind, string path, IWorkspaceFactory factory)
        {
            Kind = kind;
            PathName = path;
            m_factory = factory;
        }

        public WorkspaceKind Kind { get; private set; }

        internal static string Key(string path)
        {
            try
            {
                if (Path.DirectorySeparatorChar == '/')
                    path = path.Replace('\\', '/');
                return Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            }
            catch (Exception)
            {
                return path;
            }
        }

        /// <summary>The workspace at a path (created as an empty folder-backed workspace when <paramref name="create"/>).</summary>
        /// <summary>The cache key: the kind (a folder can be opened as shapefiles and as text files) and the full path.</summary>
        private static string CacheKey(WorkspaceKind kind, string path)
        {
            return kind + "|" + (kind == WorkspaceKind.InMemory ? path : Key(path));
        }

        internal static GdbWorkspace Open(WorkspaceKind kind, string path, IWorkspaceFactory factory, bool create)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentException("No workspace path");
            string fullPath = kind == WorkspaceKind.InMemory ? path : Key(path);
            string key = CacheKey(kind, path);
            lock (s_cache)
            {
                GdbWorkspace ws;
                if (s_cache.TryGetValue(key, out ws) && (kind == WorkspaceKind.InMemory || Directory.Exists(ws.PathName)))
                    return ws;
                if (kind != WorkspaceKind.InMemory)
                {
                    if (create)
                        Directory.CreateDirectory(fullPath);
                    else if (!Directory.Exists(fullPath))
                        throw new System.Runtime.InteropServices.COMException("Workspace not found: " + path);
                }
                ws = new GdbWorkspace(kind, fullPath, factory);
                s_cache[key] = ws;
                return ws;
            }
        }

        internal static bool IsOpen(WorkspaceKind kind, string path)
        {
            lock (s_cache)
                return s_cache.ContainsKey(CacheKey(kind, path));
        }

        private static void FlushAll()
        {
            List<GdbTable> dirty;
            lock (s_dirty)
            {
                dirty = s_dirty.ToList();
                s_dirty.Clear();
            }
            foreach (GdbTable t in dirty)
            {
                try
                {
                    if (t.WorkspaceImpl != null)
                        t.WorkspaceImpl.Write(t);
                }
                catch (Exception)
                {
                }
            }
        }

        internal string CategoryPrefix
        {
            get
            {
                switch (Kind)
                {
                    case WorkspaceKind.Shapefile: return "Shapefile";
                    case WorkspaceKind.FileGdb: return "File Geodatabase";
                    case WorkspaceKind.PersonalGdb: return "Personal Geodatabase";
                    case WorkspaceKind.TextFile: return "Text File";
                    default: return "In Memory";
                }
            }
        }

        private bool OnDisk { get { return Kind != WorkspaceKind.InMemory && Kind != WorkspaceKind.TextFile; } }

        #region storage

        internal void Persist(GdbTable table)
        {
            if (!OnDisk || !m_datasets.ContainsKey(table.Name))
                return;
            // Tables with more than ImmediateWriteLimit rows are only marked dirty and reach disk
            // at Flush, StopEditing or process exit, so their files can lag behind the rows;
            // ArcObjects commits a stored change made outside an edit session at once.
            if (table.Rows.Count <= ImmediateWriteLimit)
            {
                Write(table);
                lock (s_dirty)
                    s_dirty.Remove(table);
            }
            else
            {
                lock (s_dirty)
                    s_dirty.Add(table);
            }
        }

        /// <summary>Writes any change still held back for the workspace's tables.</summary>
        public void Flush()
        {
            List<GdbTable> mine;
            lock (s_dirty)
            {
                mine = s_dirty.Where(t => t.WorkspaceImpl == this).ToList();
                foreach (GdbTable t in mine)
                    s_dirty.Remove(t);
            }
            foreach (GdbTable t in mine)
                Write(t);
        }

        internal void Write(GdbTable table)
        {
            if (!OnDisk)
                return;
            ShapefileStore.Write(table, PathName, Kind != WorkspaceKind.Shapefile);
            m_fileTimes[table.Name] = FileTime(table.Name);
        }

        /// <summary>When the dataset's files were last written (MinValue when there are none).</summary>
        private DateTime FileTime(string name)
        {
            DateTime t = DateTime.MinValue;
            foreach (string ext in new[] { ".shp", ".dbf" })
            {
                string p = Path.Combine(PathName, name + ext);
                if (File.Exists(p))
                {
                    DateTime w = File.GetLastWriteTimeUtc(p);
                    if (w > t)
                        t = w;
                }
            }
            return t;
        }

        /// <summary>
        /// True when a loaded dataset no longer matches its files: they were deleted, moved or written by someone else.
        /// Changes held back for a large table keep the loaded one.
        /// </summary>
        private bool Stale(GdbTable table)
        {
            if (!OnDisk)
                return false;
            lock (s_dirty)
            {
                if (s_dirty.Contains(table))
                    return false;
            }
            DateTime known;
            return !m_fileTimes.TryGetValue(table.Name, out known) || FileTime(table.Name) != known;
        }

        private static string StripExtension(string name)
        {
            string ext = Path.GetExtension(name ?? "").ToLowerInvariant();
            return ext == ".shp" || ext == ".dbf" ? Path.GetFileNameWithoutExtension(name) : name;
        }

        /// <summary>Names of the datasets on disk (not yet loaded ones included).</summary>
        private IEnumerable<string> StoredNames()
        {
            if (Kind == WorkspaceKind.InMemory || !Directory.Exists(PathName))
                return Enumerable.Empty<string>();
            if (Kind == WorkspaceKind.TextFile)
                return Directory.GetFiles(PathName).Where(f => TextTable.IsTextFile(f)).Select(Path.GetFileName);
            return Directory.GetFiles(PathName, "*.shp").Concat(Directory.GetFiles(PathName, "*.dbf"))
                .Select(Path.GetFileNameWithoutExtension).Distinct(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>True when a text table's file was written after it was read (it is read again).</summary>
        private bool TextChanged(string name)
        {
            DateTime read;
            string path = Path.Combine(PathName, name);
            return m_textTimes.TryGetValue(name, out read) && File.Exists(path) && File.GetLastWriteTimeUtc(path) != read;
        }

        private GdbTable Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            string n = Kind == WorkspaceKind.TextFile ? name : StripExtension(name);
            int dot = n.LastIndexOf('.');
            GdbTable t;
            if (m_datasets.TryGetValue(n, out t))
            {
                if (!(Kind == WorkspaceKind.TextFile && TextChanged(n)) && !Stale(t))
                    return t;
                m_datasets.Remove(n);
            }
            if (Kind == WorkspaceKind.TextFile)
            {
                string path = Path.Combine(PathName, n);
                if (!File.Exists(path))
                {
                    string found = StoredNames().FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), n, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(f.Replace('.', '#'), n, StringComparison.OrdinalIgnoreCase));
                    if (found == null)
                        return null;
                    path = Path.Combine(PathName, found);
                    n = found;
                }
                t = TextTable.Read(this, path, n);
                m_datasets[n] = t;
                m_textTimes[n] = File.GetLastWriteTimeUtc(path);
                return t;
            }
            if (OnDisk && (File.Exists(Path.Combine(PathName, n + ".shp")) || File.Exists(Path.Combine(PathName, n + ".dbf"))))
            {
                t = ShapefileStore.Read(this, PathName, n);
                m_datasets[n] = t;
                m_fileTimes[n] = FileTime(n);
                return t;
            }
            if (dot > 0 && dot < n.Length - 1)
                return Find(n.Substring(dot + 1));
            return null;
        }

        internal GdbTable CopyIn(GdbTable source, string name)
        {
            GdbTable copy;
            GdbFeatureClass fc = source as GdbFeatureClass;
            if (fc != null)
                copy = (GdbTable)CreateFeatureClass(name, source.Fields, null, null, esriFeatureType.esriFTSimple, fc.ShapeFieldName, "");
            else
                copy = (GdbTable)CreateTable(name, source.Fields, null, null, "");
            foreach (KeyValuePair<int, object[]> r in source.Rows)
                copy.InsertValues(r.Value, false);
            Write(copy);
            return copy;
        }

        internal void DeleteDataset(GdbTable table)
        {
            m_datasets.Remove(table.Name);
            lock (s_dirty)
                s_dirty.Remove(table);
            if (OnDisk)
                ShapefileStore.Delete(PathName, table.Name);
        }

        internal void RenameDataset(GdbTable table, string name)
        {
            if (Find(name) != null)
                throw new ArgumentException("A dataset named " + name + " already exists");
            DeleteDataset(table);
            table.Name = name;
            m_datasets[name] = table;
            Write(table);
        }

        #endregion

        #region IWorkspace

        public string PathName { get; private set; }

        public esriWorkspaceType Type
        {
            get
            {
                return Kind == WorkspaceKind.Shapefile || Kind == WorkspaceKind.TextFile ? esriWorkspaceType.esriFileSystemWorkspace : esriWorkspaceType.esriLocalDatabaseWorkspace;
            }
        }

        public IWorkspaceFactory WorkspaceFactory { get { return m_factory; } }

        public IPropertySet ConnectionProperties
        {
            get
            {
                var ps = new PropertySetClass();
                ps.SetProperty("DATABASE", PathName);
                return ps;
            }
        }

        private IEnumerable<GdbTable> AllTables()
        {
            foreach (string n in StoredNames().Concat(m_datasets.Keys).Distinct(StringComparer.OrdinalIgnoreCase).ToList())
                Find(n);
            return m_datasets.Values.OrderBy(t => t.Name, StringComparer.OrdinalIgnoreCase).ToList();
        }

        private static bool OfType(GdbTable t, esriDatasetType type)
        {
            switch (type)
            {
                case esriDatasetType.esriDTAny: return true;
                case esriDatasetType.esriDTFeatureClass: return t is GdbFeatureClass;
                case esriDatasetType.esriDTTable: return !(t is GdbFeatureClass);
                default: return false;
            }
        }

        public IEnumDataset get_Datasets(esriDatasetType datasetType)
        {
            return new EnumDataset(AllTables().Where(t => OfType(t, datasetType)).Cast<IDataset>());
        }

        public IEnumDatasetName get_DatasetNames(esriDatasetType datasetType)
        {
            return new EnumDatasetName(AllTables().Where(t => OfType(t, datasetType)).Select(t => (IDatasetName)t.FullName));
        }

        public bool IsDirectory()
        {
            return Kind == WorkspaceKind.Shapefile || Kind == WorkspaceKind.TextFile;
        }

        public bool Exists()
        {
            return Kind == WorkspaceKind.InMemory || Directory.Exists(PathName);
        }

        public bool get_NameExists(esriDatasetType type, string name)
        {
            GdbTable t = Find(name);
            return t != null && OfType(t, type);
        }

        #endregion

        #region IFeatureWorkspace

        public ITable OpenTable(string name)
        {
            GdbTable t = Find(name);
            if (t == null)
                throw new System.Runtime.InteropServices.COMException("Table not found: " + name + " in " + PathName);
            return t;
        }

        public IFeatureClass OpenFeatureClass(string name)
        {
            GdbFeatureClass fc = Find(name) as GdbFeatureClass;
            if (fc == null)
                throw new System.Runtime.InteropServices.COMException("Feature class not found: " + name + " in " + PathName);
            return fc;
        }

        private void CheckNew(string name)
        {
            if (Kind == WorkspaceKind.TextFile)
                throw new NotSupportedException("Text file workspaces are read-only");
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("No dataset name");
            if (Find(name) != null)
                throw new System.Runtime.InteropServices.COMException("Dataset already exists: " + name);
        }

        public ITable CreateTable(string name, IFields fields, UID clsid, UID extclsid, string configKeyword)
        {
            name = StripExtension(name);
            CheckNew(name);
            var t = new GdbTable(this, name, fields);
            m_datasets[name] = t;
            Write(t);
            return t;
        }

        public IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extclsid, esriFeatureType featureType, string shapeFieldName, string configKeyword)
        {
            name = StripExtension(name);
            CheckNew(name);
            var fc = new GdbFeatureClass(this, name, fields, shapeFieldName);
            m_datasets[name] = fc;
            Write(fc);
            return fc;
        }

        #endregion

        #region IWorkspaceEdit

        /// <summary>
        /// withUndoRedo is ignored and nothing is recorded: edits go straight into the tables, so
        /// there is no undo or redo as in an ArcObjects edit session.
        /// </summary>
        public void StartEditing(bool withUndoRedo) { m_editing = true; }
        /// <summary>
        /// saveEdits is ignored: changes made during the session stay in the tables and are written
        /// either way, whereas ArcObjects discards them when saveEdits is false.
        /// </summary>
        public void StopEditing(bool saveEdits) { m_editing = false; Flush(); }
        public void StartEditOperation() { }
        public void StopEditOperation() { }
        /// <summary>
        /// Does nothing, so changes made since StartEditOperation stay; ArcObjects rolls the open
        /// operation back.
        /// </summary>
        public void AbortEditOperation() { }
        public bool IsBeingEdited() { return m_editing; }

        #endregion

        #region IDataset

        public string Name { get { return Kind == WorkspaceKind.InMemory ? PathName : Path.GetFileName(PathName); } }
        public string BrowseName { get { return Name; } set { } }
        public string Category { get { return m_factory == null ? "" : m_factory.get_WorkspaceDescription(false); } }
        esriDatasetType IDataset.Type { get { return esriDatasetType.esriDTContainer; } }
        public IWorkspace Workspace { get { return this; } }

        public IName FullName
        {
            get
            {
                var name = new WorkspaceNameClass();
                name.PathName = PathName;
                name.WorkspaceFactoryProgID = WorkspaceFactories.ProgIDOf(Kind);
                return name;
            }
        }

        public IPropertySet PropertySet { get { return ConnectionProperties; } }
        public IEnumDataset Subsets { get { return get_Datasets(esriDatasetType.esriDTAny); } }
        public bool CanDelete() { return true; }

        public IDataset Copy(string copyName, IWorkspace copyWorkspace)
        {
            throw new NotSupportedException("Workspaces can't be copied");
        }

        /// <summary>Deletes the workspace and (for folder-backed kinds other than shapefile folders) its folder.</summary>
        public void Delete()
        {
            lock (s_cache)
                s_cache.Remove(CacheKey(Kind, PathName));
            lock (s_dirty)
                s_dirty.RemoveWhere(t => t.WorkspaceImpl == this);
            m_datasets.Clear();
            if (Kind == WorkspaceKind.FileGdb || Kind == WorkspaceKind.PersonalGdb)
            {
                if (Directory.Exists(PathName))
                    Directory.Delete(PathName, true);
            }
        }

        public void Rename(string name)
        {
            throw new NotSupportedException("Workspaces can't be renamed");
        }

        #endregion
    }
}
