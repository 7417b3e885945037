namespace dalraRa.Common
{
    /// <summary>
    /// A report template the wizards fill: its name and whether its report reads tables of a
    /// personal geodatabase (such reports must be made in the foreground).
    /// </summary>
    public class ReportTemplateMetadata
    {
        public ReportTemplateMetadata(string name, bool usesMdbTables)
        {
            Name = name;
            UsesMdbTables = usesMdbTables;
        }

        public string Name { get; private set; }

        public bool UsesMdbTables { get; private set; }
    }
}
