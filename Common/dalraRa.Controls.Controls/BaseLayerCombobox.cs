namespace dalraRa.Controls.Controls
{
    /// <summary>What the layer choosers share: the kinds of file they may open.</summary>
    public static class BaseLayerCombobox
    {
        /// <summary>Values of FileType.</summary>
        public static class FileTypes
        {
            public const int No = -1;
            public const int No_SelectFile = No;
        }
    }
}
