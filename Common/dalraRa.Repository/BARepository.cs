using System;
using System.Collections.Generic;
using System.IO;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Repository
{
    /// <summary>
    /// The repository: a root directory (HomePath; the global property "RepositoryFolder", which the field lists read too; else
    /// "BA\Repository" in the user's documents) holding
    ///   Projects\&lt;project&gt;\&lt;folder&gt;\&lt;item&gt;\ ... (see BAProject, BAFolder, BAFolderItem),
    /// the business listings folders and the template folders. Everything is read from disk
    /// when asked for, so Refresh has nothing to reread. The default project always exists.
    /// </summary>
    public class BARepository : BA9GxObject, IBARepository
    {
        public const string DefaultProjectName = "Default Project";
        public const string ProjectsDirectoryName = "Projects";

        private static BARepository s_default;

        public BARepository(string homePath) : base(homePath, null)
        {
        }

        public static string HomePath
        {
            get
            {
                string path = BARegistryUtilities.GetGlobalProperty("RepositoryFolder") as string;
                if (string.IsNullOrEmpty(path))
                {
                    path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "BA", "Repository");
                    BARegistryUtilities.SetGlobalProperty("RepositoryFolder", path);
                }
                return path;
            }
        }

        /// <summary>
        /// The repository at HomePath.
        /// </summary>
        public static BARepository Default
        {
            get
            {
                string home = HomePath;
                if (s_default == null || !string.Equals(s_default.FullPath, home, StringComparison.OrdinalIgnoreCase))
                    s_default = new BARepository(home);
                return s_default;
            }
        }

        public string ProjectsPath
        {
            get { return System.IO.Path.Combine(FullPath, ProjectsDirectoryName); }
        }

        private string ProjectPath(string name)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                throw new ArgumentException("Invalid project name: " + name);
            return System.IO.Path.Combine(ProjectsPath, name);
        }

        public bool ProjectExists(string name)
        {
            return !string.IsNullOrEmpty(name) && Directory.Exists(ProjectPath(name));
        }

        /// <summary>
        /// The project, or null when there is none of that name (the default project is created
        /// when missing).
        /// </summary>
        public IBAProject GetProject(string name)
        {
            if (string.Equals(name, DefaultProjectName, StringComparison.OrdinalIgnoreCase))
                return GetDefaultProject();
            if (!ProjectExists(name))
                return null;
            return new BAProject(ProjectPath(name), this);
        }

        public IBAProject GetDefaultProject()
        {
            if (!ProjectExists(DefaultProjectName))
                return CreateProject(DefaultProjectName);
            return new BAProject(ProjectPath(DefaultProjectName), this);
        }

        /// <summary>
        /// Creates the project's directory; an existing project is returned as it is.
        /// </summary>
        public IBAProject CreateProject(string name)
        {
            string path = ProjectPath(name);
            bool exists = Directory.Exists(path);
            EnsureDirectory(path);
            BAProject project = new BAProject(path, this);
            if (!exists)
                project.Save();
            return project;
        }

        /// <summary>
        /// Renames the project's directory. Fails when a project of the new name exists.
        /// </summary>
        public void RenameProject(string oldName, string newName)
        {
            if (ProjectExists(newName))
                throw new BAUserInfoException("A project named '" + newName + "' already exists.");
            Directory.Move(ProjectPath(oldName), ProjectPath(newName));
        }

        /// <summary>Deletes the project's directory with all its items.</summary>
        public void DeleteProject(string name)
        {
            if (ProjectExists(name))
                Directory.Delete(ProjectPath(name), true);
        }

        /// <summary>
        /// The names of the projects, the default project first (it is created when missing).
        /// </summary>
        public IArray GetProjectsNames()
        {
            GetDefaultProject();
            List<string> names = new List<string>();
            foreach (string directory in Directory.GetDirectories(ProjectsPath))
            {
                string name = System.IO.Path.GetFileName(directory);
                if (!string.Equals(name, DefaultProjectName, StringComparison.OrdinalIgnoreCase))
                    names.Add(name);
            }
            names.Sort(StringComparer.OrdinalIgnoreCase);
            IArray result = new ArrayClass();
            result.Add(DefaultProjectName);
            foreach (string name in names)
                result.Add(name);
            return result;
        }

        public void Refresh()
        {
        }

        public override IEnumerable<BA9GxObject> Children
        {
            get
            {
                List<BA9GxObject> projects = new List<BA9GxObject>();
                IArray names = GetProjectsNames();
                for (int i = 0; i < names.Count; i++)
                    projects.Add((BA9GxObject)GetProject((string)names.get_Element(i)));
                return projects;
            }
        }

        private BAFolder TemplatesFolder(string name)
        {
            return new BASegmentationFolder(System.IO.Path.Combine(FullPath, "Templates", name), this);
        }

        public IBAFolder SegRepTemplatesFolder
        {
            get { return new BAItemsFolder<BASegRepTemplatesItem>(System.IO.Path.Combine(FullPath, "Templates", "Segmentation Reports"), this, (path, parent) => new BASegRepTemplatesItem(path, parent)); }
        }

        /// <summary>
        /// The standard study templates; a new repository gets those that ship beside the assembly
        /// (Templates\Segmentation Studies).
        /// </summary>
        public IBAFolder SegStudiesTemplatesFolder
        {
            get
            {
                string path = System.IO.Path.Combine(FullPath, "Templates", "Segmentation Studies");
                string shipped = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new Uri(typeof(BARepository).Assembly.CodeBase).LocalPath), "Templates", "Segmentation Studies");
                if (!Directory.Exists(path) && Directory.Exists(shipped))
                    IOUtilities.CopyDirectory(shipped, path, null);
                return new BASegStudiesFolder(path, this);
            }
        }
        public IBASegStudiesTemplatesFolder SegStudiesCustomTemplatesFolder { get { return new BASegStudiesFolder(System.IO.Path.Combine(FullPath, "Templates", "Custom Segmentation Studies"), this); } }
        public IBAFolder ReportTemplatesFolder { get { return TemplatesFolder("Reports"); } }

        /// <summary>The user's business listings: custom listings, updates of the standard data, exclude lists.</summary>
        public ABLCustomDataFolder ABLCustomDataFolder
        {
            get { return new ABLCustomDataFolder(System.IO.Path.Combine(FullPath, "Business Listings"), this); }
        }

        /// <summary>The folders of BDS layers (the user's own under CustomBDSFolder).</summary>
        public BDSBaseFolder BDSBaseFolder
        {
            get { return new BDSBaseFolder(System.IO.Path.Combine(FullPath, "BDS"), this); }
        }

        /// <summary>
        /// The directory of the user's basemap layer files (.lyr), created when missing.
        /// </summary>
        public string GetUserAGOLMapsDirectory()
        {
            string path = System.IO.Path.Combine(FullPath, "Basemaps");
            EnsureDirectory(path);
            return path;
        }
    }
}
