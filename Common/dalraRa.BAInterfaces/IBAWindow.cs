namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// The extension's dockable window (its UserData).
    /// </summary>
    public interface IBAWindow
    {
        void UpdateProjectExplorerPage();
    }

    /// <summary>
    /// Adds the host's dockable window that shows the extension's window.
    /// </summary>
    public interface IBAWindow2 : IBAWindow
    {
        ESRI.ArcGIS.Framework.IDockableWindow DockableWindow { get; }
    }
}
