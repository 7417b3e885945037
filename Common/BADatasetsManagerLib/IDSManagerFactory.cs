using BACommonInterfacesLib;

namespace BADatasetsManagerLib
{
    /// <summary>
    /// Gives the data set manager.
    /// </summary>
    public interface IDSManagerFactory
    {
        IDSManager DSManager { get; }
    }
}
