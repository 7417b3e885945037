namespace BAInterfaces
{
    /// <summary>
    /// What a dataset of an Excel workbook is: a whole worksheet (name ends with "$") or a named range.
    /// </summary>
    public enum ExcelType
    {
        worksheet = 0,
        namedRange = 1
    }
}
