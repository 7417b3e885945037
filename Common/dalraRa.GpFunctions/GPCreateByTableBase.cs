namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Base of the setup functions that create a layer from a table.
	/// </summary>
	public abstract class GPCreateByTableBase : CSSSetupFunction
	{
		/// <summary>
		/// Set once by the extension at start-up; null until then.
		/// </summary>
		public static ISegmentationProfileCreatorProvider SegmentationProfileCreatorProvider { get; set; }
	}
}
