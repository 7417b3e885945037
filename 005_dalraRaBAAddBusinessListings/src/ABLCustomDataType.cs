namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// What the custom business data wizard makes of the user's table: an update of the
    /// standard listings (its fields are assigned to the locator's inputs: name, address,
    /// city, ...) or a custom business-listings dataset of its own.
    /// The same enum stands in SearchTextBox.xaml.cs, which stays out of the build (its XAML
    /// names the BASharedControls assembly); this file goes when that one comes in.
    /// </summary>
    public enum ABLCustomDataType {
        DataUpdate,
        LoadLocatorInput = DataUpdate,
        CustomBusinessListings,
    }
}
