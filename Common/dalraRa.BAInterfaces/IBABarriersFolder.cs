namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// The project's network barriers folder; barriers are feature classes of its workspace.
    /// </summary>
    public interface IBABarriersFolder : IBASimpleFolder
    {
        ESRI.ArcGIS.Geodatabase.IWorkspace BarriersWorkspace { get; }
    }
}
