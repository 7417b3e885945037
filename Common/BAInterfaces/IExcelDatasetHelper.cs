namespace BAInterfaces
{
    /// <summary>
    /// A table of the Excel plug-in data source. Name is "&lt;workbook file&gt;_&lt;sheet&gt;$" for a worksheet.
    /// </summary>
    public interface IExcelDatasetHelper
    {
        string Name { get; }
        ExcelType ExcelDatasetType { get; }
    }
}
