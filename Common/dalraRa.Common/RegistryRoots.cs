namespace dalraRa.Common
{
    /// <summary>
    /// Registry hives that BARegistryUtilities reads and writes.
    /// </summary>
    public enum RegistryRoots
    {
        CurrentUser,
        LocalMachine
    }
}
