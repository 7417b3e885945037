namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// Collects the names of reports generated during a run.
    /// </summary>
    public interface IBAReportsAdds
    {
        void AddGeneratedReports(object repNames);
        object GetGeneratedReports();
        void ClearGeneratedReports();
    }
}
