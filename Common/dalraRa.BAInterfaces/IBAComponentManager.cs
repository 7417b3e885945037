namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// Gives components the processor that runs their tools.
    /// </summary>
    public interface IBAComponentManager
    {
        IBAComponentProcessor ComponentProcessor { get; }
    }
}
