namespace dalraRa.Controls.Controls
{
    /// <summary>
    /// Filter bits of the dataset choosers: feature layers of one geometry type. The pages set
    /// them as numbers too: 1 for customer points, 4 (12 with LayerFilter.FeatureLayers) for
    /// geography polygons.
    /// </summary>
    public static class DatasetCBFilter
    {
        public const int FCTypePoint = 1;
        public const int FCTypePoly = 4;
        public const int FCTypeLine = 2;
    }
}
