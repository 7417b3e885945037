namespace dalraRa.Common
{
    /// <summary>
    /// What to do with the items chosen on a manage page (BaseManagePage). The parts name the
    /// actions in several ways, so each has its aliases.
    /// </summary>
    public enum DatasetActions
    {
        /// <summary>Open (add to the map, show).</summary>
        View = 0,
        Open = View,
        ItemOpen = View,
        ciOpen = View,
        ACTION_OPEN = View,

        Delete = 1,
        ACTION_DELETE = Delete,

        /// <summary>Rename and edit the comments.</summary>
        Rename = 2,
        ciRename = Rename,
        ItemEditComments = Rename,

        /// <summary>Build the item again (from a new or the same source).</summary>
        CreateNew = 3,
        Create = CreateNew,
        ciModify = CreateNew,
        DatasetModify = CreateNew,
        Prepare = CreateNew,
        ACTION_RECOMPUTE = CreateNew,

        /// <summary>Edit the item's settings (assignment, study contents and name).</summary>
        Edit = 4,
        ItemAssign = Edit,
        ACTION_RENAME = Edit,

        /// <summary>Review the item's geocoding.</summary>
        RecreateGeocoding = 5,
        Review = RecreateGeocoding,
        ciReview = RecreateGeocoding,
        DatasetGeocodingReview = RecreateGeocoding,

        AssignLogo = 6,
        ciAssignLogo = AssignLogo,

        ACTION_EXPORT = 7,

        Print = 8,
        ACTION_PRINT = Print,

        Customers_UpdateInMap = 9,
        replaceDataset = 10,
        EditV2 = 11
    }
}
