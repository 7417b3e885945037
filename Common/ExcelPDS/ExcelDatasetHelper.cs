using System.Runtime.InteropServices;
using BAInterfaces;
using ESRI.ArcGIS.Geodatabase;

namespace ExcelPDS
{
    /// <summary>
    /// A worksheet of a workbook as a table of the Excel plug-in data source. Its full name is
    /// "&lt;workbook file name&gt;_&lt;sheet&gt;$"; the connection is the workbook's path.
    /// </summary>
    [ComVisible(true)]
    public class ExcelDatasetHelper : IPlugInDatasetHelper, IExcelDatasetHelper, IPlugInHelperContext
    {
        private readonly ExcelWorkbook m_workbook;
        private readonly ExcelWorkbook.Sheet m_sheet;

        internal ExcelDatasetHelper(ExcelWorkbook workbook, ExcelWorkbook.Sheet sheet)
        {
            m_workbook = workbook;
            m_sheet = sheet;
        }

        internal ExcelWorkbook Workbook { get { return m_workbook; } }
        internal ExcelWorkbook.Sheet Sheet { get { return m_sheet; } }

        public string Name
        {
            get { return System.IO.Path.GetFileName(m_workbook.Path) + "_" + m_sheet.Name + "$"; }
        }

        public ExcelType ExcelDatasetType { get { return ExcelType.worksheet; } }

        public IPlugInHelperContext HelperContext { get { return this; } }

        object IPlugInHelperContext.Connection { get { return m_workbook.Path; } }

        public string get_DatasetName(object connection, bool fullName)
        {
            return fullName ? Name : m_sheet.Name + "$";
        }

        /// <summary>The sheet's fields, read again each time (the parameters file may have changed).</summary>
        public IFields get_Fields(int classIndex)
        {
            return m_workbook.GetFields(m_sheet);
        }
    }
}
