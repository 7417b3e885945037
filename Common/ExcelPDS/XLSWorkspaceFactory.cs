using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ExcelPDS
{
    /// <summary>
    /// The workspace factory of the Excel plug-in data source. Opening a folder reads every worksheet of its
    /// workbooks into a read-only snapshot: one table per sheet named "&lt;workbook file name&gt;_&lt;sheet&gt;",
    /// with the fields (and header row choice) that the parameters file beside the workbook holds.
    /// </summary>
    [Guid("7B1D4E2A-3C5F-4A90-8E6B-2D7C1F9A4E31")]
    [ProgId("esriGeoDatabase.XLSWorkspaceFactory")]
    [ComVisible(true)]
    public class XLSWorkspaceFactory : IWorkspaceFactory
    {
        public esriWorkspaceType WorkspaceType { get { return esriWorkspaceType.esriFileSystemWorkspace; } }

        public IWorkspaceName Create(string parentDirectory, string name, IPropertySet connectionProperties, int hWnd)
        {
            throw new NotSupportedException("Excel workspaces are read-only");
        }

        public IWorkspace OpenFromFile(string fileName, int hWnd)
        {
            ExcelWorkspaceHelper helper = new ExcelWorkspaceHelper { WorkspacePath = fileName };
            IArray datasets = helper.get_DatasetNames(esriDatasetType.esriDTTable);

            IWorkspaceFactory memoryFactory = new InMemoryWorkspaceFactoryClass();
            IWorkspaceName wsName = memoryFactory.Create("", "xls_" + Guid.NewGuid().ToString("N"), null, 0);
            IWorkspace workspace = memoryFactory.OpenFromFile(wsName.PathName, 0);
            for (int i = 0; i < datasets.Count; i++)
            {
                ExcelDatasetHelper dataset = (ExcelDatasetHelper)datasets.get_Element(i);
                IFields fields = dataset.get_Fields(0);
                ITable table = ((IFeatureWorkspace)workspace).CreateTable(dataset.Name.TrimEnd('$'), fields, null, null, "");
                ExcelWorkbook.Sheet sheet = dataset.Sheet;
                int first = dataset.Workbook.UseFirstRowAsFieldNames(sheet.Name) ? 1 : 0;
                for (int r = first; r < sheet.Rows.Count; r++)
                {
                    IRow row = table.CreateRow();
                    // Field 0 is the object ID; the columns follow in the sheet's order.
                    for (int c = 0; c < sheet.Rows[r].Length && c + 1 < fields.FieldCount; c++)
                    {
                        object value = sheet.Rows[r][c];
                        if (value == null)
                            continue;
                        try
                        {
                            row.set_Value(c + 1, value);
                        }
                        catch (Exception)
                        {
                            // A cell that doesn't fit the field's type stays empty.
                        }
                    }
                    row.Store();
                }
            }
            return workspace;
        }

        public IWorkspace Open(IPropertySet connectionProperties, int hWnd)
        {
            object values;
            connectionProperties.GetProperties(new object[] { "DATABASE" }, out values);
            return OpenFromFile(Convert.ToString(((object[])values)[0]), hWnd);
        }

        public bool IsWorkspace(string fileName)
        {
            return System.IO.Directory.Exists(fileName);
        }

        public UID GetClassID()
        {
            UID uid = new UIDClass();
            uid.Value = "{" + GetType().GUID.ToString().ToUpperInvariant() + "}";
            return uid;
        }

        public string get_WorkspaceDescription(bool plural)
        {
            return plural ? "Excel Workbooks" : "Excel Workbook";
        }
    }
}
