namespace BACommonInterfacesLib
{
    /// <summary>
    /// A travel mode of a solver (driving time, walking distance, ...).
    /// </summary>
    public interface IBATravelMode
    {
        string ID { get; }
        string Name { get; }
        /// <summary>Unit code as the drive-time units list numbers them.</summary>
        int Units { get; }
    }

    /// <summary>
    /// A solver that offers travel modes.
    /// </summary>
    public interface ITravelModesManager
    {
        int TravelModeCount { get; }
        string DefaultTravelMode { get; }
        IBATravelMode GetTravelMode(int index);
        IBATravelMode GetTravelModeByName(string name);
    }
}
