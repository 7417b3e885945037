namespace dalraRa.BDSWizard.Properties
{
    /// <summary>
    /// The code names this namespace in a using directive and uses none of its types; this
    /// holder makes the namespace exist.
    /// </summary>
    internal static class NamespaceInfo
    {
    }
}
