namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// The project's folder of segmentation analyses.
    /// </summary>
    public interface IBASegmentationAnalysesFolder : IBAFolder
    {
    }
}
