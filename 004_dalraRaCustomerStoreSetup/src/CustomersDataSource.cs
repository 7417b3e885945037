namespace dalraRa.CustomerStoreSetup
{
	/// <summary>
	/// Describes the type from which the customers' source data will be built
	/// </summary>
	public enum CustomersDataSource
	{
		POINT_LAYER = 1,
		GEOCODE_TABLE = 2,
		CLUSTER_CODED = 3,
		COMMUNITY_CODER = 4,
        ADDRESS_CODER = 5,
        NONE = 6
	}
}
