namespace dalraRa.Common
{
    /// <summary>
    /// Where a command was started from.
    /// </summary>
    public enum CommandSource
    {
        /// <summary>A menu or toolbar of the application.</summary>
        Application,
        /// <summary>The context menu of a project item.</summary>
        ItemContextMenu
    }
}
