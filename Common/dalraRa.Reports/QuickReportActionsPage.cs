/*
 * Offers a wizard page of three check boxes (view, export, print) plus the export file box, and
 * turns them into the report actions bit mask. Saved state lives in m_actions and m_exportPath.
 * ReadFromPropertySet fills these fields from PageName-keyed properties, OnLoad copies them into
 * the controls, and WriteToPropertySet copies the controls back. WriteResults publishes the
 * current mask and path together with fixed print settings, and OnNext refuses to continue while
 * Export is checked with no file.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;

namespace dalraRa.Reports
{
    /// <summary>
    /// Last report page: what to do with the reports once made (view, export to a file, print).
    /// Results: ReportCreationActions (Globals.ReportCreationActionFlags), ReportExportFormat,
    /// ReportExportPath, PrinterName, NumberOfCopies, CollateCopies.
    /// </summary>
    [ComVisible(true)]
    [Guid("7B9C1D3E-5F6A-4B9C-8D3E-4F6A8B0C2DA8")]
    [ClassInterface(ClassInterfaceType.None)]
    public class QuickReportActionsPage : BaseWizardPage
    {
        private CheckBox chkView;
        private CheckBox chkExport;
        private TextBox txtExportPath;
        private CheckBox chkPrint;
        private Label lblMessage;

        /// <summary>
        /// Defaults to view only, so a page with no saved state opens with just View checked.
        /// </summary>
        private int m_actions = (int)Globals.ReportCreationActionFlags.rcaViewReport;
        private string m_exportPath = "";

        /// <summary>Kept for the wizards that offer to add the report's data to the map or defer the job here.</summary>
        public bool AllowAddData { get; set; }
        public bool AllowTaskDeferring { get; set; }
        public bool ShowReportStyle { get; set; }

        /// <summary>
        /// The CheckedChanged handler keeps the path box enabled only while Export is checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkView = new CheckBox();
            this.chkExport = new CheckBox();
            this.txtExportPath = new TextBox();
            this.chkPrint = new CheckBox();
            this.lblMessage = new Label();
            this.SuspendLayout();
            this.chkView.Name = "chkView";
            this.chkView.Text = "View the reports";
            this.chkView.Location = new Point(8, 8);
            this.chkView.Size = new Size(380, 18);
            this.chkExport.Name = "chkExport";
            this.chkExport.Text = "Export the reports to:";
            this.chkExport.Location = new Point(8, 32);
            this.chkExport.Size = new Size(150, 18);
            this.chkExport.CheckedChanged += delegate { txtExportPath.Enabled = chkExport.Checked; };
            this.txtExportPath.Name = "txtExportPath";
            this.txtExportPath.Location = new Point(160, 30);
            this.txtExportPath.Size = new Size(228, 20);
            this.chkPrint.Name = "chkPrint";
            this.chkPrint.Text = "Print the reports on the default printer";
            this.chkPrint.Location = new Point(8, 56);
            this.chkPrint.Size = new Size(380, 18);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.ForeColor = Color.Red;
            this.lblMessage.Location = new Point(8, 80);
            this.lblMessage.Size = new Size(380, 18);
            this.Controls.Add(this.chkView);
            this.Controls.Add(this.chkExport);
            this.Controls.Add(this.txtExportPath);
            this.Controls.Add(this.chkPrint);
            this.Controls.Add(this.lblMessage);
            this.Name = "QuickReportActionsPage";
            this.Size = new Size(400, 104);
            this.ResumeLayout(false);
        }

        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            // The controls are built before the base page gets the parameters.
            InitializeComponent();
            base.Init(application, wizardParams, resultProperties);
        }

        public override bool OnLoad()
        {
            bool retVal = base.OnLoad();
            chkView.Checked = (m_actions & (int)Globals.ReportCreationActionFlags.rcaViewReport) != 0;
            chkExport.Checked = (m_actions & (int)Globals.ReportCreationActionFlags.rcaExportReport) != 0;
            chkPrint.Checked = (m_actions & (int)Globals.ReportCreationActionFlags.rcaPrintReport) != 0;
            txtExportPath.Text = m_exportPath;
            // Set explicitly because assigning Checked raises CheckedChanged only when the value
            // changes, so an unchecked box on first load would leave the path box enabled.
            txtExportPath.Enabled = chkExport.Checked;
            return retVal;
        }

        public override bool OnNext()
        {
            // Trimming makes a path of only spaces count as missing; the page then shows the
            // reason in red and returns false without calling base.OnNext.
            if (chkExport.Checked && txtExportPath.Text.Trim() == "")
            {
                lblMessage.Text = "Enter the file to export the reports to.";
                return false;
            }
            // Clears a message left from an earlier refused attempt.
            lblMessage.Text = "";
            return base.OnNext();
        }

        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            object value = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".Actions");
            // A missing or non-int property leaves the current mask, the view-only default on
            // first use.
            if (value is int)
                m_actions = (int)value;
            // A missing or non-string value keeps the current path.
            m_exportPath = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".ExportPath") as string ?? m_exportPath;
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            // Refreshing the fields from the controls makes a later OnLoad show what was just
            // saved.
            m_actions = Actions;
            m_exportPath = txtExportPath.Text.Trim();
            propertySet.SetProperty(PageName + ".Actions", m_actions);
            propertySet.SetProperty(PageName + ".ExportPath", m_exportPath);
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            propertySet.SetProperty("ReportCreationActions", Actions);
            // Export format 0, an empty printer name, one copy and collation are fixed here
            // because the page has no control for them; ReportUtilities.PrintReport keeps the
            // default printer when the name is empty.
            propertySet.SetProperty(Globals.PropNameReportExportFormat, 0);
            propertySet.SetProperty(Globals.PropNameReportExportPath, txtExportPath.Text.Trim());
            propertySet.SetProperty(Globals.PropNamePrinterName, "");
            propertySet.SetProperty(Globals.PropNameNumberOfCopies, 1);
            propertySet.SetProperty(Globals.PropNameCollateCopies, true);
        }

        /// <summary>
        /// ORs in one flag per checked box: View and Print checked give rcaViewReport |
        /// rcaPrintReport, and no box checked gives 0.
        /// </summary>
        private int Actions
        {
            get
            {
                int actions = 0;
                if (chkView.Checked)
                    actions |= (int)Globals.ReportCreationActionFlags.rcaViewReport;
                if (chkExport.Checked)
                    actions |= (int)Globals.ReportCreationActionFlags.rcaExportReport;
                if (chkPrint.Checked)
                    actions |= (int)Globals.ReportCreationActionFlags.rcaPrintReport;
                return actions;
            }
        }
    }
}
