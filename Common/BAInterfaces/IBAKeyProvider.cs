namespace BAInterfaces
{
    /// <summary>
    /// Gives the key the extension's stored settings are protected with.
    /// </summary>
    public interface IBAKeyProvider
    {
        string Key { get; }
    }
}
