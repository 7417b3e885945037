using dalraRa.Common;

namespace dalraRa.CustomerStoreSetup
{
	/// <summary>
	/// The source kinds of the customer setup as its source type page saves them in the item's
	/// wizard parameters ("CustomerSetupComponent.CustomerSetupSourceTypePage.SourceType").
	/// </summary>
	public static class CustomerSetupBySourceTypePage
	{
		public enum ComponentSourceType
		{
			/// <summary>OLAP data, through the SOLAP setup component.</summary>
			SOLAPTableSelection = (int)LayerCreationBaseDataSource.SOLAP
		}
	}
}
