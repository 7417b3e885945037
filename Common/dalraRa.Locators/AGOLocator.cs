using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Locators
{
	/// <summary>
	/// A geocoding service of the online portal as a locator, named by its service URL. It needs
	/// a signed-in organizational account (here nobody is signed in) and matches nothing.
	/// </summary>
	public class AGOLocator : ILocator
	{
		public AGOLocator(string url)
		{
			Url = url;
			Name = url;
		}

		public string Url { get; private set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public object UserInterface { get { return null; } }
	}
}
