namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// Named values of the extension: global (user-wide), persistent (saved with the document),
    /// run-time and per-dataset properties.
    /// </summary>
    public interface IBA9PropertySet
    {
        object GetProperty(string name);
        void SetProperty(string name, object value);
    }
}
