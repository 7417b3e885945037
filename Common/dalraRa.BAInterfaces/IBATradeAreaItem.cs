namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// A trade area item (an item of the project's Trade Areas folder).
    /// </summary>
    public interface IBATradeAreaItem : IBAMultiLayerItem
    {
    }
}
