namespace dalraRa.Common
{
    /// <summary>
    /// The source a customer or store layer is created from. The wizard pages, the components and
    /// the setup pages of older releases spell the same sources differently; every spelling of a
    /// source has the same value.
    /// </summary>
    public enum LayerCreationBaseDataSource
    {
        /// <summary>A table of addresses, geocoded.</summary>
        Table = 0,
        lbdsTabulatedData = Table,
        eCSS_BDT_FlatTable = Table,
        LayerCreationBaseDataSource_TabularData = Table,
        GEOCODE_TABLE = Table,
        BA_LAYER_CREATION_TABLE = Table,

        /// <summary>An existing point layer (map-ready data).</summary>
        Layer = 1,
        lbdsExistingLayer = Layer,
        eCSS_BDT_ExistingLayer = Layer,
        LayerCreationBaseDataSource_MapReadyData = Layer,
        ExistingData = Layer,

        /// <summary>No data: an empty layer with the chosen fields.</summary>
        EmptyLayer = 2,
        lbdsNone = EmptyLayer,
        eCSS_BDT_EmptyLayer = EmptyLayer,
        LayerCreationBaseDataSource_EmptyLayer = EmptyLayer,

        /// <summary>A list of addresses typed in the wizard.</summary>
        Address = 3,
        lbdsListOfAddresses = Address,
        eCSS_BDT_Addresses = Address,
        LayerCreationBaseDataSource_AddressList = Address,

        /// <summary>A table with latitude and longitude fields.</summary>
        XYData = 4,
        lbdsCoordinateData = XYData,
        eCSS_BDT_XYData = XYData,
        LayerCreationBaseDataSource_XYData = XYData,
        XYTable = XYData,
        Coordinates = XYData,

        /// <summary>The external Address Coder.</summary>
        RunACoder = 5,
        lbdsCCoder = RunACoder,
        eCSS_BDT_RunACoder = RunACoder,
        LayerCreationBaseDataSource_UseCCLocator = RunACoder,

        /// <summary>OLAP data, through the SOLAP setup component.</summary>
        SOLAP = 6,
        lbdsSOLAPOData = SOLAP,
        eCSS_BDT_SOLAP = SOLAP,
        LayerCreationBaseDataSource_OlapData = SOLAP,

        /// <summary>Coordinates in decimal degrees held in one text field.</summary>
        Coordinates_DD = 7,

        /// <summary>Coordinates in degrees, minutes and seconds held in one text field.</summary>
        Coordinates_DMS = 8
    }
}
