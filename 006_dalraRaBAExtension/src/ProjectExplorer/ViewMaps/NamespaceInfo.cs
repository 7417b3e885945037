namespace dalraRa.BAExtension.ProjectExplorer.ViewMaps
{
	/// <summary>
	/// BAWindow names this namespace in a using directive and uses none of its types; this
	/// holder makes the namespace exist.
	/// </summary>
	internal static class NamespaceInfo
	{
	}
}
