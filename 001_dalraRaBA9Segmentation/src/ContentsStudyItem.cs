/*
 * Builds the table of contents report for a segmentation study. Execute copies the "Table of
 * Contents" template into the study output folder and creates the report. Then, for each
 * sub-report in the study metadata other than itself and the title page, it loads that
 * sub-report's Crystal Reports file through reflection, reads its last page number and title, and
 * inserts a row into the Contents table. A shared counter numbers the rows in order. Failures for
 * a single sub-report are swallowed so the others still get rows, while errors elsewhere are
 * wrapped in a BAException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;

using dalraRa.Common;
using dalraRa.BA9Segmentation;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using BAInterfaces;
using dalraRa.Repository;
using dalraRa.ReportingRuntime;

namespace dalraRa.BA9Segmentation
{
    /// <summary>
    /// Container for the auto-populate table of contents
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("39229913-8714-4771-9253-D4CB407A3EB5")]
    public class ContentsStudyItem : StudyItemBase
    {
        /// <summary>
        /// This is the item's NAME and the template title; Execute compares each sub-report's
        /// SourceName with NAME to skip the contents entry itself.
        /// </summary>
        public const string SourceName = "TableofContents";
        /// <summary>
        /// Key of the result property that holds the SegStudyMetadata listing the study's
        /// sub-reports.
        /// </summary>
        public const string SSMetadataParameter = "SegStudyMetadata";

        public ContentsStudyItem()
        {
            INDEX = 0;
            NAME = SourceName;
            HINT = RMW.GetStr("IDS_SEG_TABLE_OF_CONTENTS_COMPONENT_HINT", this);
            CAPTION = RMW.GetStr("IDS_SEG_TABLE_OF_CONTENTS_COMPONENT_CAPTION", this);
            BITMAP_ID = "";
            m_control = new ReportControl();
            ((ReportControl)m_control).Caption = CAPTION;
            ((ReportControl)m_control).ReportName = "";
        }

        public override void Execute(ESRI.ArcGIS.esriSystem.IPropertySet resultProperties, ESRI.ArcGIS.esriSystem.IPropertySet wizardParams)
        {
            try
            {
                base.Execute(resultProperties, wizardParams);

                string segStudyFolder = (string)resultProperties.GetProperty("SegmentationStudyItemOutputFolder");

                IBARepository bar = BARepository.Default;
                IBAFolder parent = (IBAFolder)bar.SegRepTemplatesFolder;
                BASegRepTemplatesItem item = (BASegRepTemplatesItem)parent.GetItem("Table of Contents", "");
                ReportTemplateMetadata meta = item.Metadata;
                meta.TemplateInfo.Title = SourceName;

                List<object> outObjs;
                ReportMetadata finalMeta = ReportFrameworkUtilities.CreateReportFolder(meta, segStudyFolder, @"Report.rpt", RMW.GetStr("IDS_TABLE_OF_CONTENTS", this), out outObjs) as ReportMetadata;
                List<object> outObjs2;
                ReportFrameworkUtilities.CreateReport(finalMeta, meta, out outObjs2);
                ITable destTable = meta.GetDataTableByProgName("Contents").ITable;
                // Each sub-report's FolderName is resolved against the parent of the study output
                // folder, not against the output folder itself.
                string grandParentDir = System.IO.Directory.GetParent(segStudyFolder).FullName;

                // get ss metadata
                SegStudyMetadata ssMeta = (SegStudyMetadata)resultProperties.GetProperty(SSMetadataParameter);

                // does study have title page?
                bool hasTitle = false;
                // This first pass only detects a title page; the result sets the Type of every
                // row: 2 when a title page exists, 1 otherwise.
                foreach (SubReport sub in ssMeta.SubReports)
                    if (sub.SourceName == "TitlePage")
                    {
                        hasTitle = true;
                        break;
                    }

                // put the content into the table
                int id = 0;
                // Example: for sub-reports TitlePage, TableofContents, A and B, only A and B are
                // processed, receiving IDs 0 and 1 if both succeed.
                foreach (SubReport sub in ssMeta.SubReports)
                    if (sub.SourceName != this.NAME && sub.SourceName != "TitlePage")
                    {
                        // The empty catch skips a failing sub-report. The id still advances if the
                        // failure happens after the row buffer was filled.
                        try
                        {
                            AddContentToTable2(destTable, grandParentDir, sub, hasTitle, ref id);
                        }
                        catch
                        {
                        }
                    }
            }
            catch (Exception excep)
            {
                throw new BAException(RMW.GetStr("IDS_CANT_CREATE", this) + " " + CAPTION, excep);
            }
        }
        #region Overrides of StudyItemBase
        public override int LoadBitmap
        {
            get
            {
                string resPath = "dalraRa.BA9Segmentation.res.ContentsStudyItemWiz.bmp";
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream(resPath));
                return bitmap.GetHbitmap().ToInt32();
            }
        }
        public override string DefaultItemName
        {
            get { return null; }
        }
        #endregion

        #region Private Functions

        private void AddToTable2(ITable table, int pageNum, string ContentTxt, bool hasTitle, ref int id)
        {
            // A sub-report whose report title is "Title Page" gets no row and does not advance the
            // id.
            if (ContentTxt == "Title Page")
                return;

            int type = 1;
            if (hasTitle)
                type = 2;

            IRowBuffer rowBuff = table.CreateRowBuffer();
            SetValue(rowBuff, "Content", ContentTxt);
            SetValue(rowBuff, "Page", pageNum);
            // Post-increment writes the current id and advances the caller's counter through ref,
            // even if the insert below fails.
            SetValue(rowBuff, "ID", id++);
            SetValue(rowBuff, "Type", type);

            ICursor pCursor = null;
            try
            {
                // COM errors from creating the cursor or inserting are ignored, so the row is then
                // silently missing.
                pCursor = table.Insert(true);
                pCursor.InsertRow(rowBuff);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
            finally
            {
                Marshal.ReleaseComObject(pCursor);
            }

        }
        private void AddContentToTable2(ITable table, string studyDir, SubReport sub, bool hasTitle, ref int id)
        {
            // The Crystal Reports assemblies are loaded by simple name at runtime, and all their
            // members are reached through reflection. Because these calls sit outside the try, a
            // load failure propagates to the caller's catch.
            const string CRCVER = "CrystalDecisions.CrystalReports.Engine";
            const string CRFVER = "CrystalDecisions.Windows.Forms";
            AssemblyName crName = new AssemblyName();
            crName.Name = CRCVER;
            Assembly crEngAss = Assembly.Load(crName);
            object oReport = crEngAss.CreateInstance("CrystalDecisions.CrystalReports.Engine.ReportDocument");
            Type rTyp = oReport.GetType();

            try
            {
                ReportMetadata rm = ReportMetadata.Deserialize(System.IO.Path.Combine(studyDir, sub.FolderName));
                // The .rpt path is the deserialized folder path joined with the report file name
                // recorded in that metadata.
                string filePath = Path.Combine(rm.FolderPath, rm.Report.FileName);

                // The Load overload is selected by its single string parameter.
                MethodInfo miRDLoad = rTyp.GetMethod("Load", new Type[] { "".GetType() });
                miRDLoad.Invoke(oReport, new object[] { filePath });

                AssemblyName crFormsName = new AssemblyName();
                crFormsName.Name = CRFVER;
                Assembly crFormsAss = Assembly.Load(crFormsName);
                object oCrViewer = crFormsAss.CreateInstance("CrystalDecisions.Windows.Forms.CrystalReportViewer");
                Type vTyp = oCrViewer.GetType();

                // set CrystalReportDocument
                PropertyInfo pi = vTyp.GetProperty("Visible");
                pi.SetValue(oCrViewer, false, null);
                pi = vTyp.GetProperty("ReportSource");
                pi.SetValue(oCrViewer, oReport, null);
                // The viewer is kept invisible; jumping to the last page lets GetCurrentPageNumber
                // report the page count used for the contents entry.
                MethodInfo mi = vTyp.GetMethod("ShowLastPage");
                mi.Invoke(oCrViewer, new object[] { });

                // Get current page
                int currentPage = 0;
                mi = vTyp.GetMethod("GetCurrentPageNumber");
                currentPage = (int)mi.Invoke(oCrViewer, new object[] { });
                // Only negative values are replaced, so -1 becomes 1 while 0 stays 0.
                if (currentPage < 0)
                    currentPage = 1;

                pi = rTyp.GetProperty("SummaryInfo");
                object oPageInfo = pi.GetValue(oReport, null);
                Type pTyp = oPageInfo.GetType();
                pi = pTyp.GetProperty("ReportTitle");
                // The report title from SummaryInfo becomes the content text; a null title makes
                // ToString throw, which the bare catch below absorbs.
                string val = pi.GetValue(oPageInfo, null).ToString();

                string roName = val;
                AddToTable2(table, currentPage, roName, hasTitle, ref id);
            }
            catch (BAException e)
            {
                // Only BAException is rethrown with a message; any other exception is swallowed
                // and the sub-report gets no row.
                throw new BAException(RMW.GetStr("IDS_ERR_CANT_GET_REP_META", this), e);
            }
            catch
            {
            }
        }

        private void SetValue(IRowBuffer rowBuff, string fieldName, object value)
        {
            try
            {
                // A field missing from the table (index -1) is skipped, and COM errors are
                // ignored, so the row is still inserted with that field unset.
                int index = rowBuff.Fields.FindField(fieldName);
                if (index != -1)
                    rowBuff.set_Value(index, value);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
        }
        #endregion

        #region Part of BAStudyControls ... same function in every control
        /// <summary>
        /// The COM registration hooks are empty.
        /// </summary>
        [ComRegisterFunction(), ComVisible(false)]
        public static void RegisterFunction(Type t)
        {

        }

        [ComUnregisterFunction(), ComVisible(false)]
        public static void UnregisterFunction(Type t)
        {
        }
        #endregion
    }
}
