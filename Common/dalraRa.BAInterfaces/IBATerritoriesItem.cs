namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// A Territory Design solution (an item of the project's Territories folder).
    /// </summary>
    public interface IBATerritoriesItem : IBAMultiLayerItem
    {
    }
}
