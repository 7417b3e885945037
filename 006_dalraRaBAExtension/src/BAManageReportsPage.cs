/*
 * Two wizard pages manage the reports of the active project. The first page lists the names in the
 * project's reports folder, leaving out catalog items that report themselves invalid. The user
 * picks Open or Rename for a single report, or deletes any number of selected reports after
 * confirming. The chosen action is saved under a key prefixed with the page name and written to
 * the results as selAction, together with ExistingItemName. The rename page reads ExistingItemName
 * when it activates, fills its text box with it, and refuses an empty name or one already used by
 * another report before writing the trimmed NewItemName.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.esriSystem;

using dalraRa.BAInterfaces;
using dalraRa.Common;

namespace dalraRa.BAExtension
{
    /// <summary>
    /// First page of Manage Reports: the reports of the active project (broken items skipped, as
    /// the study book skips them), Open or Rename for one report, and Delete for the chosen ones.
    /// Results: selAction (int), ExistingItemName.
    /// </summary>
    [Guid("5E1D8C42-7A3B-4D96-8F05-2B9C6E4A1D38")]
    [ComVisible(true)]
    public class BAManageReportsPage : BaseWizardPage
    {
        /// <summary>
        /// Shown with Yes/No buttons and a warning icon before any report is deleted; any answer
        /// other than Yes leaves the reports untouched.
        /// </summary>
        public const string MSG_REPORTS_WILL_BE_DELETED = "The selected reports will be deleted. Do you want to continue?";

        /// <summary>
        /// Defaults to Open and is restored by ReadFromPropertySet; the radio handlers keep it in
        /// step with the checked button, and OnActivate checks the button that matches it.
        /// </summary>
        private ReportActions m_selAction = ReportActions.Open;
        private ListBox m_reportNames;
        private RadioButton m_rbOpen;
        private RadioButton m_rbRename;
        private Button deleteSelected;

        public BAManageReportsPage()
        {
            Utilities.InitUICulture();
            // MultiExtended lets several rows be selected for Delete, while Open and Rename are
            // enabled only when exactly one row is selected.
            m_reportNames = new ListBox { Name = "m_reportNames", SelectionMode = SelectionMode.MultiExtended, Location = new Point(8, 8), Size = new Size(300, 260) };
            m_rbOpen = new RadioButton { Name = "m_rbOpen", Text = "Open", Location = new Point(320, 8), Size = new Size(180, 20) };
            m_rbRename = new RadioButton { Name = "m_rbRename", Text = "Rename", Location = new Point(320, 32), Size = new Size(180, 20) };
            deleteSelected = new Button { Name = "deleteSelected", Text = RMW.GetStr("IDS_DELETE_SELECTED", this), Location = new Point(320, 244), Size = new Size(120, 24) };
            m_reportNames.SelectedIndexChanged += delegate { EnableNextFinish(); };
            // CheckedChanged also fires on the button that becomes unchecked, so the action is
            // only set from the button that is now checked; both cases still update the buttons.
            m_rbOpen.CheckedChanged += delegate { if (m_rbOpen.Checked) m_selAction = ReportActions.Open; EnableNextFinish(); };
            m_rbRename.CheckedChanged += delegate { if (m_rbRename.Checked) m_selAction = ReportActions.Rename; EnableNextFinish(); };
            deleteSelected.Click += deleteSelected_Click;
            Controls.AddRange(new Control[] { m_reportNames, m_rbOpen, m_rbRename, deleteSelected });
            Size = new Size(520, 280);
        }

        private IBAFolder ReportsFolder
        {
            // Resolved through m_application on every read, so the list and the rename check
            // always use whichever project is active at that moment.
            get { return Utilities.GetActiveProject(m_application).ReportsFolder; }
        }

        public override bool OnLoad()
        {
            bool ret = base.OnLoad();
            RefreshNameBox();
            return ret;
        }

        public override bool OnActivate()
        {
            bool ret = base.OnActivate();
            (m_selAction == ReportActions.Rename ? m_rbRename : m_rbOpen).Checked = true;
            EnableNextFinish();
            return ret;
        }

        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            // A null property set or a missing key falls back to Open; Convert.ToInt32 reads back
            // the boxed int stored by WriteToPropertySet.
            object action = propertySet == null ? null : WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".selAction");
            m_selAction = action == null ? ReportActions.Open : (ReportActions)Convert.ToInt32(action);
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            propertySet.SetProperty(PageName + ".selAction", (int)m_selAction);
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            propertySet.SetProperty("selAction", (int)m_selAction);
            // ExistingItemName is written only for a single selection; with none or several
            // selected, this call leaves any earlier value in place.
            if (m_reportNames.SelectedItems.Count == 1)
                propertySet.SetProperty("ExistingItemName", m_reportNames.SelectedItem.ToString());
        }

        /// <summary>Lists the reports again, keeping the selected row where it can.</summary>
        private void RefreshNameBox()
        {
            // With nothing selected, SelectedIndex is -1 and becomes 0, so the first row is chosen
            // after the refresh. For example, if row 4 was selected and only 3 names remain,
            // Min(4, 2) selects the last row.
            int activeItemIndex = Math.Max(m_reportNames.SelectedIndex, 0);
            m_reportNames.Items.Clear();
            try
            {
                IBAFolder folder = ReportsFolder;
                IArray names = folder.GetItemsNames("");
                for (int i = 0; i < names.Count; i++)
                {
                    string name = (string)names.get_Element(i);
                    ESRI.ArcGIS.Catalog.IGxObject gxObj = folder.GetItem(name, "") as ESRI.ArcGIS.Catalog.IGxObject;
                    // Items that are not IGxObject are kept; only catalog objects whose IsValid is
                    // false are left out.
                    if (gxObj == null || gxObj.IsValid)
                        m_reportNames.Items.Add(name);
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged, and names added before the exception stay in the
                // list.
                Logger.Trace("Manage reports: " + ex.Message);
            }
            if (m_reportNames.Items.Count > 0)
                m_reportNames.SelectedIndex = Math.Min(activeItemIndex, m_reportNames.Items.Count - 1);
            EnableNextFinish();
        }

        /// <summary>Open finishes and Rename goes on, each for exactly one report.</summary>
        private void EnableNextFinish()
        {
            int count = m_reportNames.SelectedItems.Count;
            deleteSelected.Enabled = count > 0;
            // Before the page is attached to a wizard, only the Delete button is updated.
            if (Wizard == null)
                return;
            // Finish requires Open and exactly one selected report, and Next requires Rename and
            // exactly one, so both are never enabled together.
            Wizard.EnableFinish(m_rbOpen.Checked && count == 1);
            Wizard.EnableNext(m_rbRename.Checked && count == 1);
        }

        public override bool OnNext()
        {
            // Stops Next unless exactly one report is selected, because the rename page needs a
            // single ExistingItemName.
            if (m_reportNames.SelectedItems.Count != 1)
                return false;
            return base.OnNext();
        }

        private void deleteSelected_Click(object sender, EventArgs e)
        {
            if (MsgUtilities.ShowMessage(this.Handle, MSG_REPORTS_WILL_BE_DELETED, RMW.GetStr("IDS_WARNING", this),
                (int)MessageBoxButtons.YesNo | (int)MessageBoxIcon.Warning) != (int)DialogResult.Yes)
                return;
            // The selected names are copied to a list first, then each report is deleted by name
            // through the report framework.
            List<string> names = new List<string>();
            foreach (object name in m_reportNames.SelectedItems)
                names.Add(name.ToString());
            foreach (string name in names)
                ReportingRuntime.ReportFrameworkUtilities.DeleteReport(name, m_application);
            // Clearing the selection makes SelectedIndex -1, so RefreshNameBox selects the first
            // remaining row.
            m_reportNames.SelectedItems.Clear();
            RefreshNameBox();
        }
    }

    /// <summary>
    /// Rename page of Manage Reports: the new name of the chosen report; an empty name or the name
    /// of another report is refused with a message. Result: NewItemName.
    /// </summary>
    [Guid("A4F2B6D8-1C3E-4B57-9A60-7D8E2F1C5B93")]
    [ComVisible(true)]
    public class BAReportNamePage : BaseWizardPage
    {
        public const string MSG_EMPTY_NAME = "The report name can't be empty.";
        public const string MSG_NAME_IN_USE = "A report with this name already exists. Choose another name.";

        /// <summary>
        /// Holds the report's current name, so OnNext accepts that name unchanged without reporting
        /// it as already in use.
        /// </summary>
        private string m_existingName = "";
        private TextBox nameTextBox;

        public BAReportNamePage()
        {
            Utilities.InitUICulture();
            nameTextBox = new TextBox { Name = "nameTextBox", Location = new Point(8, 32), Size = new Size(360, 20) };
            Controls.Add(new Label { Text = "New name of the report:", Location = new Point(8, 8), Size = new Size(360, 20) });
            Controls.Add(nameTextBox);
            Size = new Size(520, 280);
        }

        public override bool OnActivate()
        {
            bool ret = base.OnActivate();
            // A missing or non-string result is treated as an empty name.
            m_existingName = GetResultProperty("ExistingItemName") as string ?? "";
            nameTextBox.Text = m_existingName;
            // This is the last page: Next stays disabled and Finish is enabled.
            Wizard.EnableNext(false);
            Wizard.EnableFinish(true);
            return ret;
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet != null)
                propertySet.SetProperty("NewItemName", nameTextBox.Text.Trim());
        }

        public override bool OnNext()
        {
            string name = nameTextBox.Text.Trim();
            string message = null;
            // For example, with the existing name "Sales", typing " Sales " trims to "Sales",
            // which equals m_existingName, so the folder is not searched and the name passes.
            if (name == "")
                message = MSG_EMPTY_NAME;
            else if (name != m_existingName && Utilities.GetActiveProject(m_application).ReportsFolder.ItemExists(name, ""))
                message = MSG_NAME_IN_USE;
            if (message != null)
            {
                // Returning false after the error message keeps the user on this page to correct
                // the name.
                MsgUtilities.ShowMessage(this.Handle, message, WizardUtilities.BAMessageBoxTitle, (int)MessageBoxIcon.Error);
                return false;
            }
            return base.OnNext();
        }
    }
}
