namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// Gives the repository in use.
    /// </summary>
    public interface IBARepositoryFactory
    {
        IBARepository Repository { get; }
    }
}
