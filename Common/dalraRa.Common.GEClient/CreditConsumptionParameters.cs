namespace dalraRa.Common.GEClient
{
	/// <summary>
	/// What an online operation is about to use: addresses to geocode, service areas to solve.
	/// </summary>
	public class CreditConsumptionParameters
	{
		public int AddressCount { get; set; }
		public int ServiceAreaCount { get; set; }
	}
}
