namespace dalraRa.BDSWizard
{
	/// <summary>
	/// Part 006 names this namespace in using directives (maps.cs, AddBusinessListingsCommand.cs);
	/// this holder makes it exist while the part's own files are still out of the build.
	/// </summary>
	internal static class NamespaceInfo
	{
	}
}
