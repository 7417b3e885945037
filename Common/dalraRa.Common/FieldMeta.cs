namespace dalraRa.Common
{
    /// <summary>
    /// A variable of a statistical data collection: the field it maps to in the published layer, and
    /// how it is summarized (SUM, AVE, ...) and apportioned (base type: POP, GEOM, ...).
    /// </summary>
    public class FieldMeta
    {
        public string Name { get; set; }
        public string Alias { get; set; }
        public string BaseType { get; set; }
        public string SummaryType { get; set; }
        public string MapTo { get; set; }
    }
}
