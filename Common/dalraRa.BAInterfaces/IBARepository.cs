using ESRI.ArcGIS.esriSystem;

namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// The repository: the projects under the repository root directory.
    /// </summary>
    public interface IBARepository
    {
        IBAProject GetProject(string name);
        IBAProject GetDefaultProject();
        IBAProject CreateProject(string name);
        bool ProjectExists(string name);
        /// <summary>Deletes the project with all its items.</summary>
        void DeleteProject(string name);
        /// <summary>Names (strings) of the projects.</summary>
        IArray GetProjectsNames();
        /// <summary>Rereads the projects from disk.</summary>
        void Refresh();
        IBAFolder SegRepTemplatesFolder { get; }
        IBAFolder SegStudiesTemplatesFolder { get; }
    }
}
