/*
 * Shows every name in TEMPLATES in a checked list and returns the checked names as the
 * ReportTemplates string array. m_checked holds the names to check on load. It is restored from a
 * semicolon-joined PageName.Templates property and rewritten from the list on save. OnNext refuses
 * to continue until at least one template is checked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;

namespace dalraRa.Reports
{
    /// <summary>
    /// Report page of the wizards that make reports: which report templates to fill. Result:
    /// ReportTemplates (string[] of the chosen template names).
    /// </summary>
    [ComVisible(true)]
    [Guid("6A8B0C2D-4E5F-4A8B-9C2D-3E5F7A9B1CF7")]
    [ClassInterface(ClassInterfaceType.None)]
    public class SelectTemplatesPage : BaseWizardPage
    {
        /// <summary>The templates the trade-area report component fills.</summary>
        public static readonly string[] TEMPLATES = { "Trade Area Summary" };

        private Label lblTemplates;
        private CheckedListBox lstTemplates;
        /// <summary>
        /// A copy, so later assignments never touch the shared static array; by default every
        /// template starts checked.
        /// </summary>
        private string[] m_checked = (string[])TEMPLATES.Clone();

        private void InitializeComponent()
        {
            this.lblTemplates = new Label();
            this.lstTemplates = new CheckedListBox();
            this.SuspendLayout();
            this.lblTemplates.Location = new Point(8, 8);
            this.lblTemplates.Size = new Size(380, 16);
            this.lblTemplates.Text = "Select the reports to create:";
            this.lstTemplates.Name = "lstTemplates";
            this.lstTemplates.Location = new Point(8, 28);
            this.lstTemplates.Size = new Size(380, 150);
            this.lstTemplates.CheckOnClick = true;
            this.Controls.Add(this.lblTemplates);
            this.Controls.Add(this.lstTemplates);
            this.Name = "SelectTemplatesPage";
            this.Size = new Size(400, 190);
            this.ResumeLayout(false);
        }

        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            InitializeComponent();
            base.Init(application, wizardParams, resultProperties);
        }

        public override bool OnLoad()
        {
            bool retVal = base.OnLoad();
            // Clearing first keeps repeated loads from duplicating items; saved names not found in
            // TEMPLATES are ignored, and the match is case-sensitive.
            lstTemplates.Items.Clear();
            foreach (string template in TEMPLATES)
                lstTemplates.Items.Add(template, Array.IndexOf(m_checked, template) >= 0);
            return retVal;
        }

        public override bool OnNext()
        {
            // The reason is shown as an error message and false is returned without calling
            // base.OnNext.
            if (lstTemplates.CheckedItems.Count == 0)
            {
                MsgUtilities.ShowErrorMessage(m_application, "Select at least one report.");
                return false;
            }
            return base.OnNext();
        }

        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            // RemoveEmptyEntries drops blank pieces, so "A;;B" gives A and B; an empty saved
            // string checks nothing.
            string templates = propertySet != null ? WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".Templates") as string : null;
            if (templates != null)
                m_checked = templates.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            m_checked = CheckedTemplates();
            propertySet.SetProperty(PageName + ".Templates", string.Join(";", m_checked));
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet != null)
                propertySet.SetProperty("ReportTemplates", CheckedTemplates());
        }

        /// <summary>
        /// Returns the names in list order, read from the list's current check marks.
        /// </summary>
        private string[] CheckedTemplates()
        {
            List<string> templates = new List<string>();
            foreach (object item in lstTemplates.CheckedItems)
                templates.Add((string)item);
            return templates.ToArray();
        }
    }
}
