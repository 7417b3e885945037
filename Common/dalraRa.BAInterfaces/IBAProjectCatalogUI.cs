namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// Project actions of the catalog: show a project, import one from an archive.
    /// </summary>
    public interface IBAProjectCatalogUI
    {
        void DisplayProject(IBAProject project);
        void ImportProject(IBAProject project, string nameZipFile);
    }

    /// <summary>
    /// Adds exchanging projects and report templates with the online service, and sharing.
    /// </summary>
    public interface IBAProjectCatalogUI2 : IBAProjectCatalogUI
    {
        void UploadProject(IBAProject project);
        void DownloadProject(IBAProject project);
        void UploadReportTemplates(IBAProject project);
        void ShareProject(IBAProject project);
    }
}
