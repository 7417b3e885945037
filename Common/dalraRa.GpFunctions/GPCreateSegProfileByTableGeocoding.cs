namespace dalraRa.GpFunctions
{
	/// <summary>
	/// The segmentation profile creator that the extension provides to the by-table setup
	/// functions (SegmentationProfileCreatorProvider).
	/// </summary>
	public class GPCreateSegProfileByTableGeocoding : ISegmentationProfileCreator
	{
	}
}
