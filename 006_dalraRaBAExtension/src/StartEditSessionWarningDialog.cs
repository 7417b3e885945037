/*
 * A fixed-size tool-window warning form with a message label, a "don't show again" check box, an
 * OK button and a help button. Layout and texts come from the form's resources, and the caller
 * reads the check box state through DontShowDialogAgain.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using dalraRa.Common;

namespace dalraRa.BAExtension
{
    public class StartEditSessionWarningDialog : Form
    {
        public StartEditSessionWarningDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Read after the form closes to learn whether the user ticked the check box.
        /// </summary>
        public bool DontShowDialogAgain
        {
            get { return dontShowWarningAgainChk.Checked;}
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
            ContextHelpUtilities.ShowPageHelp(this, this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The OK button returns DialogResult.Cancel and serves as both AcceptButton and
        /// CancelButton, so Enter, Escape and a click on OK all close the form with Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(StartEditSessionWarningDialog));
            this.label1 = new Label();
            this.dontShowWarningAgainChk = new CheckBox();
            this.okButton = new Button();
            this.helpButton = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // dontShowWarningAgainChk
            // 
            resources.ApplyResources(this.dontShowWarningAgainChk, "dontShowWarningAgainChk");
            this.dontShowWarningAgainChk.Name = "dontShowWarningAgainChk";
            this.dontShowWarningAgainChk.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.DialogResult = DialogResult.Cancel;
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // helpButton
            // 
            resources.ApplyResources(this.helpButton, "helpButton");
            this.helpButton.Name = "helpButton";
            this.helpButton.UseVisualStyleBackColor = true;
            this.helpButton.Click += new EventHandler(this.helpButton_Click);
            // 
            // StartEditSessionWarningDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.okButton;
            this.Controls.Add(this.helpButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.dontShowWarningAgainChk);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StartEditSessionWarningDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private IContainer components;
        private Label label1;
        private CheckBox dontShowWarningAgainChk;
        private Button okButton;
        private Button helpButton;
    }
}
