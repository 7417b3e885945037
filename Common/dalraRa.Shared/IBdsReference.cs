namespace dalraRa.Shared
{
    /// <summary>A BDS layer that variables can be read from: the path of its BDS file.</summary>
    public interface IBdsReference
    {
        string Path { get; }
    }
}
