namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Makes segmentation profiles from geocoded tables (the by-table setup functions get one
	/// through ISegmentationProfileCreatorProvider).
	/// </summary>
	public interface ISegmentationProfileCreator
	{
	}

	/// <summary>
	/// Hands out the profile creator, so that the setup functions don't depend on the assembly
	/// that makes profiles: the extension registers its provider at start-up.
	/// </summary>
	public interface ISegmentationProfileCreatorProvider
	{
		ISegmentationProfileCreator GetSegmentationProfileCreator();
	}
}
