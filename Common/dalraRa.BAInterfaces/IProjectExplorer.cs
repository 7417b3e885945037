namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// The project explorer tab of the extension's window.
    /// </summary>
    public interface IProjectExplorer
    {
        void ReloadTree();
        void EnableWatcher(bool enable);
    }
}
