using System;
using System.IO;
using System.Windows.Forms;
using dalraRa.Common;
using dalraRa.Controls.Controls;

namespace dalraRa.BA9Segmentation
{
    /// <summary>
    /// The settings of the company profile chapter: the text file holding the company's profile
    /// (result and parameter CompanyProfileFile). A file that doesn't exist keeps the chapter
    /// invalid.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CompanyProfileControl : CustomizationControlBase
    {
        private readonly TextBox txtFileName;
        private readonly Button btnOpenDialog;
        private readonly ErrorProvider EP = new ErrorProvider();

        public CompanyProfileControl()
        {
            Label label = new Label { Text = RMW.GetStr("IDS_COMPANY_PROFILE_FILE", this), Left = 8, Top = 8, AutoSize = true };
            txtFileName = new TextBox { Left = 8, Top = 28, Width = 280 };
            btnOpenDialog = new Button { Text = "...", Left = 296, Top = 27, Width = 30 };
            txtFileName.TextChanged += txtFileName_TextChanged;
            btnOpenDialog.Click += btnOpenDialog_Click;
            Controls.AddRange(new Control[] { label, txtFileName, btnOpenDialog });
            Name = "CompanyProfileControl";
        }

        public override bool OnLoad()
        {
            bool result = base.OnLoad();
            object file = GetProperty("CompanyProfileFile");
            if (file != null)
                txtFileName.Text = (string)file;
            txtFileName_TextChanged(txtFileName, EventArgs.Empty);
            return result;
        }

        public override bool OnDeactivate()
        {
            bool result = base.OnDeactivate();
            SetParameter("CompanyProfileFile", txtFileName.Text);
            SetResult("CompanyProfileFile", txtFileName.Text);
            return result && ValidateState();
        }

        public override bool ValidateState()
        {
            return File.Exists(txtFileName.Text);
        }

        private void txtFileName_TextChanged(object sender, EventArgs e)
        {
            EP.SetError(txtFileName, File.Exists(txtFileName.Text) ? "" : RMW.GetStr("IDS_ERR_INVALID_FILE_NAME", this));
        }

        private void btnOpenDialog_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    txtFileName.Text = dialog.FileName;
            }
        }
    }
}
