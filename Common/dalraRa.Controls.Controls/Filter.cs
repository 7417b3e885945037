namespace dalraRa.Controls.Controls
{
    /// <summary>Values of the dataset choosers' Filter and FileType: no filter.</summary>
    public static class Filter
    {
        public const int NONE = 0;
    }
}
