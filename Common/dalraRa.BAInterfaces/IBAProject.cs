namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// A project of the repository: a directory holding one folder per kind of item.
    /// </summary>
    public interface IBAProject
    {
        string ProjectName { get; }
        string BaseName { get; }
        IBAFolder StoresFolder { get; }
        IBAFolder CustomersFolder { get; }
        IBAFolder TradeAreasFolder { get; }
        IBAFolder StudyAreasFolder { get; }
        IBAFolder AnalysesFolder { get; }
        IBAReportsFolder ReportsFolder { get; }
        IBASimpleFolder CustomDataFolder { get; }
        IBAFolder ModelsResultsFolder { get; }
        IBAFolder ModelsParametersFolder { get; }
        IBASegmentationAnalysesFolder SegmentationAnalysesFolder { get; }
        IBASegmentationProfilesFolder SegmentationProfilesFolder { get; }
        IBAFolder SegmentationStudiesFolder { get; }
        IBAFolder TargetGroupsFolder { get; }
    }

    /// <summary>
    /// Adds the folders for network barriers and territories.
    /// </summary>
    public interface IBAProject2 : IBAProject
    {
        IBABarriersFolder BarriersFolder { get; }
        IBAFolder TerritoriesFolder { get; }
    }

    public interface IBAProject7 : IBAProject2
    {
    }
}
