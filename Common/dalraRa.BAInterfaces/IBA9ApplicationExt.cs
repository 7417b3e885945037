namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// The extension as an extension of the host application (every
    /// IBAExtension is one); it also gives components the processor that runs their tools.
    /// </summary>
    public interface IBA9ApplicationExt : ESRI.ArcGIS.esriSystem.IExtension, IBAComponentManager
    {
    }
}
