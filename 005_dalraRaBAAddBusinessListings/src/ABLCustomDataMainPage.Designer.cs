namespace dalraRa.BAAddBusinessListings
{
    partial class ABLCustomDataMainPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ABLCustomDataMainPage));
            this.rbManageCustomFCs = new System.Windows.Forms.RadioButton();
            this.rbAddCustomFCs = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            this.SuspendLayout();
            // 
            // rbManageCustomFCs
            // 
            resources.ApplyResources(this.rbManageCustomFCs, "rbManageCustomFCs");
            this.rbManageCustomFCs.Name = "rbManageCustomFCs";
            this.rbManageCustomFCs.TabStop = true;
            this.rbManageCustomFCs.UseVisualStyleBackColor = true;
            // 
            // rbAddCustomFCs
            // 
            resources.ApplyResources(this.rbAddCustomFCs, "rbAddCustomFCs");
            this.rbAddCustomFCs.Name = "rbAddCustomFCs";
            this.rbAddCustomFCs.TabStop = true;
            this.rbAddCustomFCs.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.MaximumSize = new System.Drawing.Size(325, 0);
            this.label2.Name = "label2";
            // 
            // ABLCustomDataMainPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.rbManageCustomFCs);
            this.Controls.Add(this.rbAddCustomFCs);
            this.MaximumSize = new System.Drawing.Size(534, 336);
            this.MinimumSize = new System.Drawing.Size(534, 336);
            this.Name = "ABLCustomDataMainPage";
            this.Controls.SetChildIndex(this.rbAddCustomFCs, 0);
            this.Controls.SetChildIndex(this.rbManageCustomFCs, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton rbManageCustomFCs;
        private System.Windows.Forms.RadioButton rbAddCustomFCs;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;

    }
}
