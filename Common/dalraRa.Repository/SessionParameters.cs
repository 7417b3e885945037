namespace dalraRa.Repository
{
    /// <summary>
    /// The metadata of a project (a working session): what every item's metadata holds, the
    /// comments among them, which the manage-projects page edits.
    /// </summary>
    public class SessionParameters : BAItemMetadata
    {
    }
}
