// Stand-in for the host GIS API (ESRI.ArcGIS.Geodatabase enums).
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriFieldType
    {
        esriFieldTypeSmallInteger = 0,
        esriFieldTypeInteger = 1,
        esriFieldTypeSingle = 2,
        esriFieldTypeDouble = 3,
        esriFieldTypeString = 4,
        esriFieldTypeDate = 5,
        esriFieldTypeOID = 6,
        esriFieldTypeGeometry = 7,
        esriFieldTypeBlob = 8,
        esriFieldTypeRaster = 9,
        esriFieldTypeGUID = 10,
        esriFieldTypeGlobalID = 11,
        esriFieldTypeXML = 12
    }

    /// <summary>
    /// This stub lists only some of the library's dataset kinds; others, such as esriDTTopology,
    /// are missing.
    /// </summary>
    public enum esriDatasetType
    {
        esriDTAny = 1,
        esriDTContainer = 2,
        esriDTGeo = 3,
        esriDTFeatureDataset = 4,
        esriDTFeatureClass = 5,
        esriDTPlanarGraph = 6,
        esriDTGeometricNetwork = 7,
        esriDTText = 9,
        esriDTRelationshipClass = 10,
        esriDTTable = 11,
        esriDTRasterDataset = 12,
        esriDTRasterBand = 13,
        esriDTTin = 14,
        esriDTCadDrawing = 15,
        esriDTRasterCatalog = 16,
        esriDTToolbox = 17,
        esriDTTool = 18,
        esriDTNetworkDataset = 19,
        esriDTTerrain = 20,
        esriDTLayer = 24,
        esriDTLocator = 25,
        esriDTMap = 26,
        esriDTStyle = 28,
        esriDTMosaicDataset = 29
    }

    public enum esriWorkspaceType
    {
        esriFileSystemWorkspace = 0,
        esriLocalDatabaseWorkspace = 1,
        esriRemoteDatabaseWorkspace = 2
    }

    public enum esriFeatureType
    {
        esriFTSimple = 1,
        esriFTSimpleJunction = 7,
        esriFTSimpleEdge = 8,
        esriFTComplexJunction = 9,
        esriFTComplexEdge = 10,
        esriFTAnnotation = 11,
        esriFTCoverageAnnotation = 12,
        esriFTDimension = 13,
        esriFTRasterCatalogItem = 14
    }

    public enum esriSpatialRelEnum
    {
        esriSpatialRelUndefined = 0,
        esriSpatialRelIntersects = 1,
        esriSpatialRelEnvelopeIntersects = 2,
        esriSpatialRelIndexIntersects = 3,
        esriSpatialRelTouches = 4,
        esriSpatialRelOverlaps = 5,
        esriSpatialRelCrosses = 6,
        esriSpatialRelWithin = 7,
        esriSpatialRelContains = 8,
        esriSpatialRelRelation = 9
    }

    public enum esriSelectionType
    {
        esriSelectionTypeIDSet = 1,
        esriSelectionTypeSnapshot = 2,
        esriSelectionTypeHybrid = 3
    }

    public enum esriSelectionOption
    {
        esriSelectionOptionNormal = 1,
        esriSelectionOptionOnlyOne = 2,
        esriSelectionOptionEmpty = 3
    }

    public enum esriSetOperation
    {
        esriSetUnion = 1,
        esriSetIntersection = 2,
        esriSetDifference = 3,
        esriSetSymDifference = 4
    }

    public enum esriGPMessageType
    {
        esriGPMessageTypeEmpty = 0,
        esriGPMessageTypeInformative = 1,
        esriGPMessageTypeProcessDefinition = 2,
        esriGPMessageTypeProcessStart = 3,
        esriGPMessageTypeProcessStop = 4,
        esriGPMessageTypeWarning = 50,
        esriGPMessageTypeError = 100,
        esriGPMessageTypeAbort = 101
    }

    public enum esriGPMessageSeverity
    {
        esriGPMessageSeverityInformative = 0,
        esriGPMessageSeverityWarning = 1,
        esriGPMessageSeverityError = 2,
        esriGPMessageSeverityAbort = 3
    }

    /// <summary>Kind of a network dataset (a solver tells which kinds it can work on).</summary>
    public enum esriNetworkDatasetType
    {
        esriNDTGeodatabase = 1,
        esriNDTShapefile = 2,
        esriNDTSDC = 3
    }
}
