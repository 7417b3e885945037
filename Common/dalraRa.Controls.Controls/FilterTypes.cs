namespace dalraRa.Controls.Controls
{
    /// <summary>Filter bits of the dataset choosers: layers having the fields of a geography level.</summary>
    public static class FilterTypes
    {
        /// <summary>Layers with a LOC_NAME field.</summary>
        public const int HasFieldLocName = 256;
        /// <summary>Layers with a GEOLEVEL field.</summary>
        public const int HasFieldGeoLevel = 512;
        /// <summary>Any dataset a file can hold.</summary>
        public const int AllFileNames = 0;
    }
}
