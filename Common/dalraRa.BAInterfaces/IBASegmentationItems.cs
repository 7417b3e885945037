namespace dalraRa.BAInterfaces
{
    /// <summary>An item of the project's segmentation analyses folder.</summary>
    public interface IBASegmentationAnalysisItem : IBAFolderItem, IBAPersistentItem
    {
    }

    /// <summary>A segmentation profile (an item of the segmentation profiles folder).</summary>
    public interface IBASegmentationProfileItem : IBAFolderItem, IBAPersistentItem
    {
    }

    /// <summary>A segmentation study or study template.</summary>
    public interface IBASegStudyTemplateItem : IBAFolderItem, IBAPersistentItem
    {
    }

    /// <summary>A folder of segmentation studies or study templates.</summary>
    public interface IBASegStudiesTemplatesFolder : IBAFolder
    {
    }
}
