namespace dalraRa.Common
{
    /// <summary>
    /// Values written into the metadata of the layers the product makes.
    /// </summary>
    public static class MetadataValues
    {
        /// <summary>
        /// What a layer holds: the kind of project item it comes from, or its geometry for plain
        /// layers.
        /// </summary>
        public enum LayerTypes
        {
            Undefined,
            Analysis,
            CustomData,
            Customer,
            Customers,
            CustomerPoints,
            baltCustomer,
            Displacement,
            Model,
            NetworkBarriers,
            Point,
            Polygon,
            SegmentationAnalysis,
            Store,
            StorePoints,
            StudyArea,
            Territories,
            TradeArea
        }
    }
}
