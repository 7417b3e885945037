namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// The project's folder of segmentation profiles.
    /// </summary>
    public interface IBASegmentationProfilesFolder : IBAFolder
    {
    }
}
