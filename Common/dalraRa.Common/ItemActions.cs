namespace dalraRa.Common
{
    /// <summary>
    /// What the user chose on a wizard's main page (BaseMainPage). The parts name the choices in
    /// several ways, so each has its aliases.
    /// </summary>
    public enum ItemActions
    {
        /// <summary>Create a new item.</summary>
        CreateNewItem = 0,
        Create = CreateNewItem,
        Add = CreateNewItem,
        SelectCreateDataset = CreateNewItem,

        /// <summary>Open an existing item.</summary>
        ViewExistingItem = 1,
        Open = ViewExistingItem,

        /// <summary>Manage (open, rename, delete, rebuild ...) existing items.</summary>
        ManageExistingItems = 2,
        Manage = ManageExistingItems,
        SelectManageDatasets = ManageExistingItems,
        RemoveOrSynchronize = ManageExistingItems,

        /// <summary>Assign customers to stores.</summary>
        Assign = 3,

        Customers_AddToMap = 4,
        changeDataset = 5
    }
}
