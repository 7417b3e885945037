namespace dalraRa.Controls.Controls
{
    /// <summary>Filter bits of the dataset choosers: feature layers of one geometry type.</summary>
    public static class DatasetCBFilter
    {
        public const int FCTypePoint = 1;
        public const int FCTypePoly = 2;
        public const int FCTypeLine = 4;
    }
}
