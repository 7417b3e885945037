/*
 * Study item that reuses a segmentation report already saved in a project in place of generating
 * one. OnCreate names the item after the source report in m_metadata. Execute replaces the base
 * geoprocessing run: it copies that report's files from the project's segmentation analyses folder
 * into the requested output folder, renames ReportMetadata.xml to metadata.xml and cuts table file
 * paths down to bare file names. Any failure during this work surfaces as a BAException with a
 * localized message and the original exception inside.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;

using dalraRa.Common;
using ESRI.ArcGIS.Framework;
using dalraRa.BAInterfaces;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.GpFunctions;
using dalraRa.ReportingRuntime;
using dalraRa.Repository;
namespace dalraRa.BA9Segmentation
{
	[ComVisible(false)]
	public class SegReportStudyItem : SegStudyReportBase
	{
        /// <summary>
        /// CAPTION and ReportName are not set here; OnCreate sets them once the source report is
        /// known.
        /// </summary>
        public SegReportStudyItem()
        {
            INDEX = 0;
            NAME = "ExistingReport";
            HINT = RMW.GetStr("IDS_EXISTING_REPORT", this);
            BITMAP_ID = "";
            m_control = new ReportControl();
            ((ReportControl)m_control).Caption = RMW.GetStr("IDS_EXISTING_REPORT", this) + ":";
        }

        public override int LoadBitmap
        {
            get
            {
                string bitmapName = "dalraRa.BA9Segmentation.res.ReportStudyItemWiz.bmp";

                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream(bitmapName));
                return bmp.GetHbitmap().ToInt32();
            }
        }

        public override string DefaultItemName
        {
            get { return null; }
        }

        protected override IGPFunction CreateGPFunction()
        {
            return new GPCommunityReport();
        }

        /// <summary>
        /// After the base OnCreate has filled m_metadata, the caption becomes "Rep: " plus the
        /// source report name, so a source named Study1 gives "Rep: Study1".
        /// </summary>
        public override void OnCreate(ESRI.ArcGIS.Framework.IApplication app, SubReport metadata, IPropertySet results, IPropertySet commonInputParams)
        {
            base.OnCreate(app, metadata, results, commonInputParams);
            this.CAPTION = "Rep: " + m_metadata.SourceName;
            ((ReportControl)m_control).ReportName = m_metadata.SourceName;
        }

        override public void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
        {
            try
            {
                // The destination comes from the result properties. The source is the folder named
                // after the report inside the segmentation analyses folder of the project recorded
                // in m_metadata.
                string outputDir = (string)resultProperties.GetProperty("SegmentationStudyItemOutputFolder");
                
                // copy report
                IBARepository repos = BARepository.Default;
                IBAProject project = repos.GetProject(m_metadata.Project);
                string saDir = (project.SegmentationAnalysesFolder as  IBAFolder).Path;
                string srcDir = Path.Combine(saDir, m_metadata.SourceName);
                
                // CreateDirectory leaves an existing folder in place, and each copy overwrites a
                // file of the same name. Only files directly inside the source folder are copied,
                // not subfolders.
                Directory.CreateDirectory(outputDir);
                foreach (string item in Directory.GetFiles(srcDir))
                {
                    string destFile = Path.Combine(outputDir, Path.GetFileName(item));
                    File.Copy(item, destFile, true /*overwrite*/);
                }
                // rename report metadata
                string srcReportMetadataPath = Path.Combine(outputDir, "ReportMetadata.xml");
                string destReportMetadataPath = Path.Combine(outputDir, "metadata.xml");
                // The copied ReportMetadata.xml replaces metadata.xml whenever it exists;
                // otherwise metadata.xml stays as copied.
                if (File.Exists(srcReportMetadataPath))
                {
                    if (File.Exists(destReportMetadataPath))
                        File.Delete(destReportMetadataPath);
                    File.Copy(srcReportMetadataPath, destReportMetadataPath);
                    File.Delete(srcReportMetadataPath);
                }

                // fix metadata paths
                ReportMetadata repMetadata = ReportMetadata.Deserialize(outputDir);
                // Each table entry keeps only its file name, so the metadata no longer points into
                // the source folder: a stored path such as data\old\t1.dbf becomes t1.dbf. Entries
                // that are not ReportTableInfo are left as they are.
                for(int i = 0; i < repMetadata.Tables.Count; i++) {
                    ReportTemplateMetadata.ReportTableInfo table = repMetadata.Tables[i] as ReportTemplateMetadata.ReportTableInfo;
                    if(table != null) {
                        string name = Path.GetFileName(table.FileName);
                        table.FileName = name;
                    }
                }
                // Writes the edited metadata back into the output folder.
                repMetadata.Serialize(outputDir);
            }
            catch (System.Exception ex)
            {
                // Wraps every exception, including file-system and deserialization errors, so
                // callers see one localized error that carries the cause as its inner exception.
                throw new BAException(RMW.GetStr("IDS_ERR_CANT_COPY_EXIST_REP", this), ex);
            }
        }
    }
}
