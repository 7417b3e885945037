using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Locators
{
	/// <summary>
	/// The product's online geocoding service as a locator. It geocodes only for a signed-in
	/// organizational account (and here nobody is signed in), so it matches nothing; it limits
	/// how many rows a table may have for one run.
	/// </summary>
	public class BAOnlineLocator : ILocator
	{
		/// <summary>Most rows one table geocoding run may send to the service.</summary>
		public const int MaxInputRowCount = 1000;

		public BAOnlineLocator()
		{
			Name = "BA Online";
			Description = "Online geocoding service of the extension";
		}

		public string Name { get; set; }
		public string Description { get; set; }
		public object UserInterface { get { return null; } }
	}
}
