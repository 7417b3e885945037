namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// Where business listings are searched. The same enum stands in SearchTextBox.xaml.cs,
    /// which stays out of the build (its XAML names the BASharedControls assembly); this file
    /// goes when that one comes in.
    /// </summary>
    public enum SearchType {
        StandardLocal,
        Bing,
        Custom,
        Online,
    }
}
