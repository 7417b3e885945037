/*
 * Shows a fixed tool-window warning dialog with OK and help buttons and two check boxes, whose
 * text and layout come from the form's resources. The caller can seed the spatial-reference box
 * through the UpdateSpatialReference setter before showing the dialog. The Load handler copies
 * that value in and always clears the suppress box. After OK, SupressWarning and
 * UpdateSpatialReference report the live check-box state, not the seeded field.
 */
using System;
using System.Windows.Forms;

namespace dalraRa.BAExtension
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class AutoProjectionWarningDialog : System.Windows.Forms.Form
    {
        private readonly string MSG_HOW_TURN_ON_AUTOPROJ_WARNING;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkSupressWarning;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.CheckBox chkUpdateSR;
        /// <summary>
        /// Holds only what the UpdateSpatialReference setter received, and reaches the check box
        /// only at Load, so setting it after the form has loaded changes nothing visible.
        /// </summary>
        private bool m_updateSR;
        private System.ComponentModel.Container components = null;

        public bool SupressWarning
        {
            get
            {
                return chkSupressWarning.Checked;
            }
        }

        public bool UpdateSpatialReference
        {
            get
            {
                return chkUpdateSR.Checked;
            }
            set
            {
                m_updateSR = value;
            }
        }

        public AutoProjectionWarningDialog()
        {
            // Called ahead of InitializeComponent, which is where ApplyResources fills in every
            // control's text and layout.
            Common.Utilities.InitUICulture();
            InitializeComponent();
            MSG_HOW_TURN_ON_AUTOPROJ_WARNING = Common.RMW.GetStr("IDS_MSG_HOW_TURN_ON_AUTOPROJ_WARNING", typeof(AutoProjectionWarningDialog));
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoProjectionWarningDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.chkSupressWarning = new System.Windows.Forms.CheckBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.chkUpdateSR = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(btnOK_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // chkSupressWarning
            // 
            resources.ApplyResources(this.chkSupressWarning, "chkSupressWarning");
            this.chkSupressWarning.Name = "chkSupressWarning";
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // chkUpdateSR
            // 
            resources.ApplyResources(this.chkUpdateSR, "chkUpdateSR");
            this.chkUpdateSR.Name = "chkUpdateSR";
            // 
            // AutoProjectionWarningDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.chkSupressWarning);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chkUpdateSR);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoProjectionWarningDialog";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.AutoProjectionWarningDialog_Load);
            this.ResumeLayout(false);
        }
        #endregion

        #region Event handlers

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            if (chkSupressWarning.Checked)
            {
                // Only when suppression is ticked, the resource message loaded in the constructor
                // is shown first; the result is OK either way.
                Common.Utilities.ShowMessage(MSG_HOW_TURN_ON_AUTOPROJ_WARNING);
            }
            DialogResult = System.Windows.Forms.DialogResult.OK;
            // Hide leaves the form undisposed, so the caller can still read the check-box
            // properties afterwards.
            this.Hide();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Hide();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            Common.ContextHelpUtilities.ShowPageHelp(this, this);
        }

        private void AutoProjectionWarningDialog_Load(object sender, System.EventArgs e)
        {
            chkSupressWarning.Checked = false;
            chkUpdateSR.Checked = m_updateSR;
        }
        #endregion
    }
}
