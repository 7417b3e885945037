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
        /// <summary>The layers by index, as Layer[i].</summary>
        System.Collections.Generic.IList<IDSLayer> Layer { get; }
    }
}
