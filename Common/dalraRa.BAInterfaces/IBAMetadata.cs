namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// What a persistent item stores about itself beside its data.
    /// </summary>
    public interface IBAMetadata
    {
        string Comments { get; set; }
    }
}
