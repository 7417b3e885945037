namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// A study area: a multi-layer item whose main layer outlines the area of analysis.
    /// </summary>
    public interface IBAStudyAreaItem : IBAMultiLayerItem
    {
    }
}
