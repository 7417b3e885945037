namespace dalraRa.ReportingRuntime
{
    /// <summary>A format a report can be written in: its name (as the wizards list it) and the file extension.</summary>
    public class FormatDescription
    {
        public FormatDescription(string name, string fileExtension, string description)
        {
            Name = name;
            FileExtenstion = fileExtension;
            Description = description;
        }

        public string Name { get; private set; }

        /// <summary>The extension with its dot, e.g. ".html".</summary>
        public string FileExtenstion { get; private set; }

        public string Description { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
