namespace BACommonInterfacesLib
{
    /// <summary>
    /// A layer of a data set.
    /// </summary>
    public interface IDSLayer
    {
        string ID { get; }
        string Caption { get; }
        string LayerName { get; }
    }

    /// <summary>
    /// The layers of a data set.
    /// </summary>
    public interface IDSLayers
    {
        int Count { get; }
        IDSLayer get_Layer(int index);
    }
}
