namespace dalraRa.BAInterfaces
{
    /// <summary>The reports folder of a project: one directory per report.</summary>
    public interface IBAReportsFolder : IBAFolder
    {
    }
}
