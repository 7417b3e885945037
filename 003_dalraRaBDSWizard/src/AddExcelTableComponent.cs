/*
 * Saves the field definitions chosen in a two-page wizard for a worksheet dataset into an XML
 * parameters file beside the workbook, then opens that dataset as a standalone table in the focus
 * map and shows it in a table window. Init chains a dataset-selection page to a field-editing
 * page, and Execute reads their results from the result property set. Execute updates the existing
 * parameters file when it loads with the expected structure and otherwise rebuilds it from
 * scratch. The file is written before the table is opened, and any failure along the way surfaces
 * as a BAException.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;

using System.Windows.Forms;
using dalraRa.Common;
using dalraRa.Common.GP;

using BACommonLib;

using ESRI.ArcGIS.esriSystem;

using System.Drawing;
using System.Xml;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;

namespace dalraRa.BDSWizard
{
    [Guid("A59282F5-BD46-4b26-AEF3-C6ED93A5C4C5")]
    [ComVisible(true)]
    public class AddExcelTableComponent : Common.BaseComponent
    {
        public override void Execute(IPropertySet resultProperties,IPropertySet wizardParams)
        {
            try
            {
                // Get the results from the Wizard
                string workspacePath = GetProperty("WorkspacePath",resultProperties).ToString();
                string selectedDatasetName = GetProperty("SelectedDatasetName",resultProperties).ToString();
                string filePref = Path.GetFileName(workspacePath) + "_";
                // Strips the workbook file name and underscore from the front of the selected
                // name, e.g. workspace "C:\data\sales.xls" gives prefix "sales.xls_", so
                // "sales.xls_Sheet1$" becomes "Sheet1$"; a name shorter than the prefix makes
                // Substring throw into the outer handler.
                string dsName = selectedDatasetName.Substring(filePref.Length,selectedDatasetName.Length-filePref.Length);
                IFields editedFields = GetProperty("EditedFields", resultProperties) as IFields;
                GetProperty("SelectedDataset");
                bool UseFirstRowAsFieldNames = false;
                try
                {
                    // A missing or unconvertible value leaves the flag false instead of failing
                    // the whole run.
                    UseFirstRowAsFieldNames = Convert.ToBoolean(GetProperty("UseFirstRowAsFieldNames",resultProperties));
                }
                catch{};
                
                // Replaces the last four characters of the workspace path, e.g.
                // "C:\data\sales.xls" becomes "C:\data\sales.xlsparams".
                string paramFilePath = workspacePath.Substring(0,workspacePath.Length-4) + ".xlsparams";
                FileInfo fi = new FileInfo(paramFilePath);

                // Create or modify parameters file (which is an xml file)
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the loaded file are
                // not fetched.
                doc.XmlResolver = null;
                XmlElement root = null;
                XmlElement dss = null;
                XmlElement ds = null;
                // Stays true only while the existing file reads, parses and has the expected
                // XLSPARAMS/DATASETS shape; any step that fails clears it, which sends control to
                // the rebuild below.
                bool createNew = true;
                if ( fi.Exists )
                {
                    // Load the file
                    Stream stm = fi.OpenRead();
                    if (stm != null)
                    {
                        try 
                        { 
                            TextReader stmReader = new StreamReader(stm);
                            string xmlStr = stmReader.ReadToEnd();
                            stmReader.Close();
                            stmReader = null;
                            stm.Close();
                            stm = null;
                            doc.InnerXml = xmlStr;
                        }
                        catch
                        {
                            // Unreadable or malformed content is not reported; the file is rebuilt
                            // instead.
                            createNew = false;
                        }
                    }
                    if ( createNew )
                    {
                        root = doc.DocumentElement;
                        if ( root == null )
                        {
                            createNew = false;
                        }
                        else
                        {
                            // The root node should be "XLSPARAMS", and its child should be "DATASETS"
                            dss = root.SelectSingleNode("DATASETS") as XmlElement;
                            if (dss == null)
                            {
                                createNew = false;
                            }
                            else
                            {
                                // See if we already have an node for this dataset
                                ds = null;
                                // Matches on the stripped name, so rerunning for the same sheet
                                // reuses its node while nodes for other sheets are kept.
                                foreach (XmlElement candidate in dss.SelectNodes("DATASET"))
                                {
                                    if (candidate.GetAttribute("name") == dsName)
                                    {
                                        ds = candidate;
                                        break;
                                    }
                                }
                                if (ds == null)
                                {
                                    ds = doc.CreateElement("DATASET");
                                    ds.SetAttribute("name", dsName);
                                    dss.AppendChild(ds);
                                }
                            }
                        }
                    }
                }
                // Rebuilds a fresh skeleton when there is no file or it was unusable, discarding
                // whatever the old file held.
                if ( !(fi.Exists & createNew ) )
                {
                    doc = new XmlDocument();
                    root = doc.CreateElement("XLSPARAMS");
                    doc.AppendChild(root);
                    dss = doc.CreateElement("DATASETS");
                    root.AppendChild(dss);

                    ds = doc.CreateElement("DATASET");
                    ds.SetAttribute("name", dsName);
                    ds.SetAttribute("usefirstrowasfieldnames", UseFirstRowAsFieldNames.ToString() );
                    dss.AppendChild(ds);
                }
                // Also needed for a reused node, whose flag may be stale from an earlier run.
                ds.SetAttribute("usefirstrowasfieldnames", UseFirstRowAsFieldNames.ToString() );

                // The dataset already exists, so if it has a FIELDS child node, delete it first
                XmlElement fieldNode = ds.SelectSingleNode("FIELDS") as XmlElement;
                // The whole FIELDS list is replaced, so fields dropped in the wizard do not linger
                // from an earlier run.
                if (fieldNode != null)
                {
                    ds.RemoveChild(fieldNode);
                }
                fieldNode = doc.CreateElement("FIELDS");
                ds.AppendChild(fieldNode);

                // Populate the fields in the parameter file
                for( int i = 0 ; i < editedFields.FieldCount ; i++ )
                {
                    IField editedField = editedFields.get_Field(i);
                    // Object ID fields are left out; every other field is stored with its type as
                    // the integer value of esriFieldType.
                    if (editedField.Type != esriFieldType.esriFieldTypeOID)
                    {
                        XmlElement fieldElmnt = doc.CreateElement("FIELD");
                        fieldElmnt.SetAttribute("name", editedField.Name);
                        fieldElmnt.SetAttribute("alias", editedField.AliasName);
                        fieldElmnt.SetAttribute("type", ((int)editedField.Type).ToString() );
                        fieldElmnt.SetAttribute("precision", editedField.Precision.ToString());
                        fieldElmnt.SetAttribute("scale", editedField.Scale.ToString());
                        fieldElmnt.SetAttribute("length", editedField.Length.ToString());
                        fieldNode.AppendChild(fieldElmnt);
                    }
                }

                // Serialize the xmldoc back into the file
                string newXml = doc.InnerXml;
                fi = new FileInfo(paramFilePath);
                // Create truncates an existing file, so the document built above becomes the
                // file's entire content.
                Stream outputStream = fi.Create();
                if (outputStream != null)
                {
                    try
                    {
                        TextWriter stmWriter = new StreamWriter(outputStream);
                        stmWriter.WriteLine(newXml);
                        stmWriter.Close();
                        stmWriter = null;
                        outputStream.Close();
                    }
                    catch ( Exception ex)
                    {
                        // The file path is substituted into the localized message template.
                        string msg = RMW.GetStr("IDS_ERR_CANT_WRITE_FILE", this);
                        msg = msg.Replace("@FILE_NAME@",paramFilePath);
                        throw new BAException(msg,ex);
                    }
                }
                else
                {
                    string msg = RMW.GetStr("IDS_ERR_CANT_OVERWRITE_FILE", this);
                    msg = msg.Replace("@FILE_NAME@",paramFilePath);
                    throw new BAException(msg);
                }

                // The factory is created by ProgID and opened on the workbook's folder; the table
                // is then opened by the full, still-prefixed dataset name.
                Type t = Type.GetTypeFromProgID("esriGeoDatabase.XLSWorkspaceFactory");
                IWorkspaceFactory wsfc = Activator.CreateInstance(t) as IWorkspaceFactory;
                IWorkspace excelWS = wsfc.OpenFromFile(Path.GetDirectoryName(workspacePath),0);
                ITable excelTable = (excelWS as IFeatureWorkspace).OpenTable(selectedDatasetName);
                IMxDocument md = m_application.Document as IMxDocument;
                IStandaloneTableCollection tables = md.FocusMap as IStandaloneTableCollection;
                IStandaloneTable sta = new StandaloneTable();
                sta.Table = excelTable;
                // The table joins the focus map's standalone tables, is shown in its own window,
                // and UpdateContents refreshes the document's table of contents.
                tables.AddStandaloneTable(sta);
                ITableWindow tw = new TableWindow();
                tw.Application = m_application;
                tw.Table = sta as ITable;
                tw.Show(true);
                md.UpdateContents();
            }
            catch (Exception ex)
            { 
                // Every exception, including the BAExceptions raised above, is wrapped again under
                // this message, with the original kept as the inner exception.
                throw new BAException(RMW.GetStr("IDS_ERR_FAILED_WRITE_PARAMETERS_EXCEL", this), ex); 
            }
        }


        /// <summary>
        /// Builds the page chain: the selection page becomes the first page and the field-editing
        /// page is added after it with an empty condition and value; both share one localized
        /// caption.
        /// </summary>
        public override int Init(object Application, IPropertySet propertySet)
        {
            base.Init(Application, propertySet);

            // Create page
            String caption = RMW.GetStr("IDS_ADD_EXCEL_TABLE_WIZARD", this);
            ExcelSelectDatasetPage page = new ExcelSelectDatasetPage();
            page.Name = "AddExcelTable.SelectDatasetPage";
            page.Caption = caption;
            page.Owner = this;
            m_firstWizardPage = page;

            // Add edit attributes page
            ExcelEditFieldsPage page2 = new ExcelEditFieldsPage();
            page2.Name = "AddExcelTable.EditFieldsPage";
            page2.Caption = caption;
            page2.Owner = this;
            String cond = "";
            object dt = "";
            page.AddPage(page2, cond, dt);

            return 0;
        }

        public override int LoadBitmap
        {
            get {
                string bmpStr = "dalraRa.BDSWizard.res.ExcelTableWiz.bmp";
                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(GetType().Assembly.GetManifestResourceStream(bmpStr));
                // Returns the GDI handle of the embedded bitmap as a 32-bit integer; if the
                // resource name does not match an embedded resource, the stream is null and
                // constructing the Bitmap fails.
                return bmp.GetHbitmap().ToInt32();
            }
        }

        public override string DefaultItemName { get { return null; } }
    }
}
