namespace BACommon
{
    /// <summary>
    /// Values of a dataset chooser's FileType (an int): the files its open-file dialog offers.
    /// </summary>
    public static class GetDialogSupportedFilesEnum
    {
        /// <summary>Any dataset file the choosers can open (layers, feature classes, tables).</summary>
        public const int dsfAny = 0;
    }
}
