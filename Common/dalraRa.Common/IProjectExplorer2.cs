namespace dalraRa.Common
{
    /// <summary>
    /// The project explorer's selection (as paths, or the item right-clicked), and removing a data
    /// source's layers from the map.
    /// </summary>
    public interface IProjectExplorer2
    {
        string[] GetSelectesItemsPaths();
        void RemoveLayerFromMapByDataSourcePath(string dsPath);
        dalraRa.BAInterfaces.IBAMultiLayerItem GetFirstItem();
    }
}
