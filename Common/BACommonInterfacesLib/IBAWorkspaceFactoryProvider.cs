using ESRI.ArcGIS.Geodatabase;

namespace BACommonInterfacesLib
{
    /// <summary>
    /// The product's own kinds of workspaces: esriBAFile, a folder of BDS layer files (each a
    /// "&lt;feature class&gt;.bds" beside its feature class); the Access-file kinds, the
    /// product's packaged data (compressed or not).
    /// </summary>
    public enum esriBAWorkspaceFactoryTypes
    {
        esriBAFile = 0,
        esriAccessFile_Compressed = 1,
        esriAccessFile_UnCompressed = 2,
        BACommonInterfacesLib_esriBAWorkspaceFactoryTypes_esriAccessFile_Compressed = esriAccessFile_Compressed,
        BACommonInterfacesLib_esriBAWorkspaceFactoryTypes_esriAccessFile_UnCompressed = esriAccessFile_UnCompressed
    }

    /// <summary>Gives the workspace factory of one of the product's kinds of workspaces.</summary>
    public interface IBAWorkspaceFactoryProvider
    {
        IWorkspaceFactory GetWorkspaceFactory(esriBAWorkspaceFactoryTypes type);
    }
}
