namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Makes segmentation profiles from geocoded tables (the by-table setup functions get one
	/// through ISegmentationProfileCreatorProvider).
	/// </summary>
	public interface ISegmentationProfileCreator
	{
		/// <summary>
		/// Makes the profile of the customers in the table (each coded with its segment in
		/// segmentField; volumeField, when given, weighs them) and writes it into profileFolder.
		/// </summary>
		dalraRa.Common.ProfileDataClass CreateProfile(ESRI.ArcGIS.Geodatabase.ITable customers, string segmentField,
			string volumeField, string profileBase, string profileFolder);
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
