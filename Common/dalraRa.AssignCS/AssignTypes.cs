namespace dalraRa.AssignCS
{
	/// <summary>
	/// How customers get the ID of their store.
	/// </summary>
	public enum AssignTypes
	{
		/// <summary>The customers already hold it in a field.</summary>
		ByExistingField = 0,

		/// <summary>Each customer gets the ID of the nearest store.</summary>
		ByClosestLocation = 1,

		/// <summary>Each customer gets the ID of the trade area it lies in.</summary>
		ByTradeAreas = 2
	}
}
