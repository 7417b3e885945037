/*
 * Collects the path of a data pack file, typed or chosen in a file dialog, and enables Next only
 * when the trimmed path names an existing file. The path is read from and saved to the page's
 * property set under the page name plus ".Path", and handed on as the result under DATA_PACK_PATH.
 * Init builds the controls before the base Init, and OnLoad fills the text box from the restored
 * path and checks it at once.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using dalraRa.Common;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.LoadData
{
    /// <summary>
    /// Page of the data pack import: the pack's file (a zip file), typed or browsed for.
    /// Result: DataPackPath.
    /// </summary>
    public class ImportDataPackPage : BaseWizardPage
    {
        public const string DATA_PACK_PATH = "DataPackPath";

        private Label lblFile;
        private TextBox txtFile;
        private Button btnBrowse;
        private Label lblMessage;
        private string m_path = "";

        private void InitializeComponent()
        {
            this.lblFile = new Label();
            this.txtFile = new TextBox();
            this.btnBrowse = new Button();
            this.lblMessage = new Label();
            this.SuspendLayout();

            this.lblFile.Location = new Point(8, 8);
            this.lblFile.Size = new Size(380, 16);
            this.lblFile.Text = "Data pack to import (zip file):";

            this.txtFile.Name = "txtFile";
            this.txtFile.Location = new Point(8, 26);
            this.txtFile.Size = new Size(340, 20);
            this.txtFile.TextChanged += new EventHandler(this.values_Changed);

            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Location = new Point(354, 25);
            this.btnBrowse.Size = new Size(34, 22);
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);

            this.lblMessage.Name = "lblMessage";
            this.lblMessage.ForeColor = Color.Red;
            this.lblMessage.Location = new Point(8, 56);
            this.lblMessage.Size = new Size(380, 32);

            this.Controls.Add(this.lblFile);
            this.Controls.Add(this.txtFile);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.lblMessage);
            this.Name = "ImportDataPackPage";
            this.Size = new Size(400, 100);
            this.ResumeLayout(false);
        }

        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            // Builds the controls first, so txtFile and lblMessage exist before OnLoad or the
            // handlers use them.
            InitializeComponent();
            base.Init(application, wizardParams, resultProperties);
        }

        public override bool OnLoad()
        {
            bool retVal = base.OnLoad();
            txtFile.Text = m_path;
            // Runs the check directly, because setting Text to the value it already holds raises
            // no TextChanged, which would leave Next and the message out of step.
            values_Changed(null, null);
            return retVal;
        }

        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            // A missing or non-string stored value keeps the current m_path, which starts empty.
            if (propertySet != null)
                m_path = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".Path") as string ?? m_path;
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            if (propertySet != null)
                propertySet.SetProperty(PageName + ".Path", txtFile.Text.Trim());
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet != null)
                propertySet.SetProperty(DATA_PACK_PATH, txtFile.Text.Trim());
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Data packs (*.zip)|*.zip|All files (*.*)|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    txtFile.Text = dialog.FileName;
            }
        }

        /// <summary>Checks that a file is given and exists, and shows what is wrong.</summary>
        private void values_Changed(object sender, EventArgs e)
        {
            string path = txtFile.Text.Trim();
            string message = null;
            // A path of only spaces, such as "  ", trims to length 0 and gets the first message; a
            // null message means the path is valid.
            if (path.Length == 0)
                message = "Choose the data pack to import.";
            else if (!File.Exists(path))
                message = "The file is not found.";
            lblMessage.Text = message ?? "";
            // Without a wizard, only the message label is updated.
            if (Wizard != null)
                Wizard.EnableNext(message == null);
        }
    }
}
