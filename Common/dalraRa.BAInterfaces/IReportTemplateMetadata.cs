namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// The metadata of a report template (its folder holds the template and this metadata).
    /// </summary>
    public interface IReportTemplateMetadata
    {
    }
}
