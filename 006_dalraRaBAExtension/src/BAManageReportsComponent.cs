using System;
using System.IO;
using System.Runtime.InteropServices;

using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.ReportingRuntime;

namespace dalraRa.BAExtension
{
    /// <summary>
    /// What the manage-reports page does with the chosen report.
    /// </summary>
    public enum ReportActions
    {
        Open,
        Rename
    }

    /// <summary>
    /// Manage Reports: the reports of the active project (the folders of its Reports folder) are
    /// listed on the first page to be opened, renamed (on the name page that follows) or deleted
    /// (at once, on the first page).
    /// </summary>
    [Guid("3C7E5A91-8B2D-4F60-9E14-6A0B2C8D4E75")]
    [ComVisible(true)]
    public class BAManageReportsComponent : BaseComponent
    {
        public override int Init(object Application, ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
        {
            base.Init(Application, propertySet);

            m_firstWizardPage = new BAManageReportsPage();
            m_firstWizardPage.Caption = RMW.GetStr("IDS_MANAGE_REPORTS_CAPTION", this);
            m_firstWizardPage.PageName = "BAManageReportsPage.BAManageReportsPage";
            m_firstWizardPage.Owner = this;

            // The name page is shown only when the first page's action is Rename.
            BAInterfaces.IBA9WizardPage secondPage = new BAReportNamePage();
            secondPage.Caption = RMW.GetStr("IDS_MANAGE_REPORTS_CAPTION", this);
            secondPage.PageName = "BAManageReportsPage.BAReportNamePage";
            secondPage.Owner = this;
            m_firstWizardPage.AddPage(secondPage, m_firstWizardPage.PageName + ".selAction", (int)ReportActions.Rename);

            return 0;
        }

        public override void Execute(ESRI.ArcGIS.esriSystem.IPropertySet resultProperties,
            ESRI.ArcGIS.esriSystem.IPropertySet wizardParams)
        {
            try
            {
                IBAFolder reports = Utilities.GetActiveProject(m_application).ReportsFolder;
                string reportName = (string)GetProperty("ExistingItemName", resultProperties);

                switch ((ReportActions)GetProperty("selAction", resultProperties))
                {
                    case ReportActions.Open:
                        {
                            // The report file: Report.* (as the report-making components name it),
                            // else the first file of the report's folder.
                            string folder = Path.Combine(reports.Path, reportName);
                            string[] files = Directory.GetFiles(folder, "Report.*");
                            if (files.Length == 0)
                                files = Directory.GetFiles(folder);
                            if (files.Length == 0)
                                throw new BAUserInfoException("The report " + reportName + " has no file to open.");
                            ReportFrameworkUtilities.ShellExecute(ReportShellAction.OpenFile, files[0]);
                        }
                        break;
                    case ReportActions.Rename:
                        reports.GetItem(reportName, "").Name = (string)GetProperty("NewItemName", resultProperties);
                        break;
                }
            }
            catch (Exception ex)
            {
                MsgUtilities.ShowErrorMessage(m_application, ex.Message);
            }
        }

        public override int LoadBitmap
        {
            get { return 0; }
        }

        public override string DefaultItemName
        {
            get { return null; }
        }
    }
}
