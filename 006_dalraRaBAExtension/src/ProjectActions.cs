namespace dalraRa.BAExtension
{
	/// <summary>
	/// What the manage-projects page does with the chosen project.
	/// </summary>
	public enum ProjectActions
	{
		Activate,
		Rename
	}
}
