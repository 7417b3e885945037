/*
 * Study item that copies an existing report's folder from the current project into the
 * segmentation output folder. The constructor sets its index, name and hint and creates a
 * ReportControl. OnCreate then names the caption and the control after the report in m_metadata.
 * Execute resolves the project from the default repository, builds the source path under the
 * project's reports folder and copies files from the top level and from each immediate subfolder,
 * overwriting existing files. Any failure is rethrown as a BAException with a localized message.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using dalraRa.Common;
using System.IO;
using dalraRa.Repository;
using BAInterfaces;
using dalraRa.CommonPages;

namespace dalraRa.BA9Segmentation
{
    [Guid("82F3B53B-226A-4839-8145-4A94DD3E3468"), ClassInterface(ClassInterfaceType.None)]
    public class ReportStudyItem : StudyItemBase
    {
        public ReportStudyItem()
            : base()
        {
            INDEX = 0;
            NAME = "ExistingReport";
            HINT = RMW.GetStr("IDS_EXISTING_REPORT", this);
            BITMAP_ID = "";
            
            m_control = new ReportControl();
            ((ReportControl)m_control).Caption = RMW.GetStr("IDS_EXISTING_REPORT", this) + ":";
        }

        #region Public override interfaces methods

        public override int LoadBitmap
        {
            get
            {
                string resourceName = "dalraRa.BA9Segmentation.res.ReportStudyItemWiz.bmp";
                // Each get reads the embedded bitmap resource and creates a new GDI bitmap handle,
                // returned as an int.
                Bitmap bitmap = new Bitmap(this.GetType().Assembly.GetManifestResourceStream(resourceName));
                return bitmap.GetHbitmap().ToInt32();
            }
        }

        public override string DefaultItemName
        {
            get { return null; }
        }

        public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
        {
            try
            {
                // The output folder is read from the results under
                // SegmentationStudyItemOutputFolder; CreateDirectory does nothing if the folder
                // already exists.
                string outFolder = (string)resultProperties.GetProperty("SegmentationStudyItemOutputFolder");

                IBARepository repo = Repository.BARepository.Default;

                IBAProject currentProject = repo.GetProject(m_metadata.Project);
                string sourcePath = Path.Combine(currentProject.ReportsFolder.Path, m_metadata.SourceName);

                Directory.CreateDirectory(outFolder);

                // The copy goes one level deep: files in the source folder and in its immediate
                // subfolders are copied, each overwriting a file of the same name, and deeper
                // folders are not copied.
                foreach (string fileName in Directory.GetFiles(sourcePath))
                {
                    string outFileName = Path.Combine(outFolder, Path.GetFileName(fileName));
                    File.Copy(fileName, outFileName, true);
                }

                foreach (string directoryPath in Directory.GetDirectories(sourcePath))
                {
                    string outDirPath = Path.Combine(outFolder, Path.GetFileName(directoryPath));
                    Directory.CreateDirectory(outDirPath);

                    foreach (string fileName in Directory.GetFiles(directoryPath))
                    {
                        string outFileName = Path.Combine(outDirPath, Path.GetFileName(fileName));
                        File.Copy(fileName, outFileName, true);
                    }
                }
            }
            catch (BAException ex)
            {
                // Both catch blocks wrap the failure in the same localized message and pass the
                // caught exception along.
                throw new BAException(RMW.GetStr("IDS_ERR_CANT_COPY_EXIST_REP", this), ex);
            }

            catch (Exception ex)
            {
                throw new BAException(RMW.GetStr("IDS_ERR_CANT_COPY_EXIST_REP", this), ex);
            }
        }

        public override void OnCreate(IApplication app, SubReport metadata, IPropertySet results, IPropertySet commonInputParams)
        {
            base.OnCreate(app, metadata, results, commonInputParams);

            // Reads m_metadata after the base call has received the passed metadata; for example,
            // a report named Sales gives the caption "Rep: Sales".
            CAPTION = "Rep: " + m_metadata.SourceName;
            ((ReportControl)m_control).ReportName = m_metadata.SourceName;
        }

        #endregion

        #region Component Category Registration
        [ComVisible(false)]
        [ComRegisterFunction]
        public static void RegisterFunction(Type t)
        {
        }
        
        [ComUnregisterFunction]
        [ComVisible(false)]
        public static void UnregisterFunction(Type t)
        {
        }
        #endregion
    }
}
