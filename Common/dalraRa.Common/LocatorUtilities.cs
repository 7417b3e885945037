using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Location;

namespace dalraRa.Common
{
	/// <summary>
	/// The address locators the product geocodes with.
	/// </summary>
	public static class LocatorUtilities
	{
		/// <summary>Global property naming the default locator (its path or name).</summary>
		public const string DEFAULT_LOCATOR_PROPERTY = "DefaultLocator";

		/// <summary>
		/// The locator named by the DefaultLocator global property, or else the host's own address
		/// locator; null when there is none.
		/// </summary>
		public static ILocator GetDefaultLocator()
		{
			ILocatorManager manager = new LocatorManager();
			string path = BARegistryUtilities.GetGlobalProperty(DEFAULT_LOCATOR_PROPERTY) as string;
			ILocator locator = string.IsNullOrEmpty(path) ? null : manager.GetLocator(path);
			return locator ?? manager.GetLocator(AddressLocator.DefaultName);
		}

		/// <summary>
		/// True when the locator can geocode (it takes address fields and matches addresses); else
		/// shows why, unless message is null.
		/// </summary>
		public static bool ValidateLocator(ILocator locator, int hWnd, string message)
		{
			if (locator is IAddressGeocoding && locator is IAddressInputs)
				return true;
			if (message != null)
				MsgUtilities.ShowErrorMessage(new IntPtr(hWnd), message.Length > 0 ? message : "The address locator can't be used for geocoding.");
			return false;
		}

		/// <summary>The product's locator manager.</summary>
		public static BACommonInterfacesLib.IBALocatorManager GetBALocatorManager()
		{
			return new BALocatorManager();
		}

		/// <summary>
		/// The locators to offer in the document, named (separated by semicolons) in the global
		/// property "Locators"; null when the user named none.
		/// </summary>
		public static string[] GetLocators()
		{
			string list = BARegistryUtilities.GetGlobalProperty("Locators") as string;
			if (string.IsNullOrEmpty(list))
				return null;
			return list.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>Two locators are the same when they have the same name.</summary>
		public static bool AreLocatorsEqual(ILocator first, ILocator second)
		{
			if (first == null || second == null)
				return first == second;
			return string.Equals(first.Name, second.Name, StringComparison.OrdinalIgnoreCase);
		}
	}
}
