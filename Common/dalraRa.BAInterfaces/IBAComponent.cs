namespace dalraRa.BAInterfaces
{
    /// <summary>A component created by ProgID from an optional product library (such as the OLAP setup).</summary>
    public interface IBAComponent
    {
    }
}
