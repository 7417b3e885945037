/*
 * Lists the worksheets of the workbooks in WorkspacePath as dataset helpers. Each workbook is read
 * whole here and shared by the helpers of its sheets.
 */
using System.IO;
using System.Runtime.InteropServices;
using BAInterfaces;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ExcelPDS
{
    /// <summary>
    /// The workspace of the Excel plug-in data source: a folder; every worksheet of every workbook in it is a table.
    /// </summary>
    [Guid("3E0A5C1B-6D2F-4B8E-9A71-5C4D2E8F1A07")]
    [ProgId("ExcelPDS.ExcelWorkspaceHelper")]
    [ComVisible(true)]
    public class ExcelWorkspaceHelper : IPlugInWorkspaceHelper, IExcelWorkspaceHelper
    {
        public string WorkspacePath { get; set; }

        public IArray get_DatasetNames(esriDatasetType datasetType)
        {
            IArray names = new ArrayClass();
            // Only table requests, or any, get names; other dataset types get an empty array.
            if (datasetType != esriDatasetType.esriDTTable && datasetType != esriDatasetType.esriDTAny)
                return names;
            // Only files directly in the folder are listed; subfolders are not searched.
            foreach (string file in Directory.GetFiles(WorkspacePath))
            {
                if (!ExcelWorkbook.IsWorkbook(file))
                    continue;
                ExcelWorkbook workbook = new ExcelWorkbook(file);
                foreach (ExcelWorkbook.Sheet sheet in workbook.Sheets)
                    names.Add(new ExcelDatasetHelper(workbook, sheet));
            }
            return names;
        }
    }
}
