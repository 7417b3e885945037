namespace dalraRa.BA9Segmentation
{
    partial class ProfilesSelectionPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfilesSelectionPage));
            this.lblBases = new System.Windows.Forms.Label();
            this.gpBasesCtrl = new dalraRa.Controls.GPControls.GPProfileBasesCtrl();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbTargetProfile = new System.Windows.Forms.ComboBox();
            this.cmbBaseProfile = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.warningEP = new System.Windows.Forms.ErrorProvider(this.components);
            this.EP = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.warningEP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EP)).BeginInit();
            this.SuspendLayout();
            // 
            // lblBases
            // 
            resources.ApplyResources(this.lblBases, "lblBases");
            this.lblBases.Name = "lblBases";
            // 
            // gpBasesCtrl
            // 
            resources.ApplyResources(this.gpBasesCtrl, "gpBasesCtrl");
            this.gpBasesCtrl.Name = "gpBasesCtrl";
            this.gpBasesCtrl.SelectedProfileBase = "Total Households";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cmbTargetProfile
            // 
            this.cmbTargetProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbTargetProfile, "cmbTargetProfile");
            this.cmbTargetProfile.Name = "cmbTargetProfile";
            this.cmbTargetProfile.SelectedIndexChanged += new System.EventHandler(this.cmbProfile_SelectedIndexChanged);
            // 
            // cmbBaseProfile
            // 
            this.cmbBaseProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbBaseProfile, "cmbBaseProfile");
            this.cmbBaseProfile.Name = "cmbBaseProfile";
            this.cmbBaseProfile.SelectedIndexChanged += new System.EventHandler(this.cmbProfile_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // warningEP
            // 
            this.warningEP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.warningEP.ContainerControl = this;
            resources.ApplyResources(this.warningEP, "warningEP");
            // 
            // EP
            // 
            this.EP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.EP.ContainerControl = this;
            resources.ApplyResources(this.EP, "EP");
            // 
            // ProfilesSelectionPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gpBasesCtrl);
            this.Controls.Add(this.lblBases);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbTargetProfile);
            this.Controls.Add(this.cmbBaseProfile);
            this.Controls.Add(this.label1);
            this.Name = "ProfilesSelectionPage";
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.cmbBaseProfile, 0);
            this.Controls.SetChildIndex(this.cmbTargetProfile, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.groupBox, 0);
            this.Controls.SetChildIndex(this.lblBases, 0);
            this.Controls.SetChildIndex(this.gpBasesCtrl, 0);
            this.groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.warningEP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EP)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblBases;
        private Controls.GPControls.GPProfileBasesCtrl gpBasesCtrl;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbTargetProfile;
        private System.Windows.Forms.ComboBox cmbBaseProfile;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ErrorProvider warningEP;
        private System.Windows.Forms.ErrorProvider EP;

        
    }
}
