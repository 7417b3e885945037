namespace dalraRa.Common
{
    /// <summary>
    /// A unit of a ring or drive-time radius: its name, the esriUnits number (0 for minutes of
    /// driving), the ID the geoprocessing functions read and the singular lower-case name.
    /// </summary>
    public class MeasureUnit : ListItem
    {
        public MeasureUnit(string name, int value, string id, string nameSingleLowerCased) : base(name, value)
        {
            ID = id;
            NameSingleLowerCased = nameSingleLowerCased;
        }

        public string ID { get; private set; }

        public string NameSingleLowerCased { get; private set; }
    }
}
