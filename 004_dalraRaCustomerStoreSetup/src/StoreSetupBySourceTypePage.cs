using dalraRa.Common;

namespace dalraRa.CustomerStoreSetup
{
	/// <summary>
	/// The source kinds of the store setup as its source type page saves them in the item's
	/// wizard parameters ("StoreSetupComponent.StoreSetupSourceTypePage.SourceType").
	/// </summary>
	public static class StoreSetupBySourceTypePage
	{
		public enum ComponentSourceType
		{
			/// <summary>OLAP data, through the SOLAP setup component.</summary>
			SOLAPTableSelection = (int)LayerCreationBaseDataSource.SOLAP
		}
	}
}
