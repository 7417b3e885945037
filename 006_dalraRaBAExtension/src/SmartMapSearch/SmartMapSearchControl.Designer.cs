namespace dalraRa.BAExtension.SmartMapSearch {
    partial class SmartMapSearchControl {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmartMapSearchControl));
            this.label1 = new System.Windows.Forms.Label();
            this.m_buttonFields = new System.Windows.Forms.Button();
            this.m_buttonApply = new System.Windows.Forms.Button();
            this.m_labelFeaturesNumber = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.m_buttonHelp = new System.Windows.Forms.Button();
            this.tvLayersControl1 = new dalraRa.Controls.TVLayersControl();
            this.chbAutoUpdate = new System.Windows.Forms.CheckBox();
            this.m_elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.m_summarizationsList = new SummarizationsList();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_buttonFields
            // 
            resources.ApplyResources(this.m_buttonFields, "m_buttonFields");
            this.m_buttonFields.Name = "m_buttonFields";
            this.m_buttonFields.UseVisualStyleBackColor = true;
            this.m_buttonFields.Click += new System.EventHandler(this.m_buttonFields_Click);
            // 
            // m_buttonApply
            // 
            resources.ApplyResources(this.m_buttonApply, "m_buttonApply");
            this.m_buttonApply.Name = "m_buttonApply";
            this.m_buttonApply.UseVisualStyleBackColor = true;
            this.m_buttonApply.Click += new System.EventHandler(this.m_buttonApply_Click);
            // 
            // m_labelFeaturesNumber
            // 
            resources.ApplyResources(this.m_labelFeaturesNumber, "m_labelFeaturesNumber");
            this.m_labelFeaturesNumber.Name = "m_labelFeaturesNumber";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // m_buttonHelp
            // 
            resources.ApplyResources(this.m_buttonHelp, "m_buttonHelp");
            this.m_buttonHelp.Name = "m_buttonHelp";
            this.m_buttonHelp.UseVisualStyleBackColor = true;
            this.m_buttonHelp.Click += new System.EventHandler(this.m_buttonHelp_Click);
            // 
            // tvLayersControl1
            // 
            this.tvLayersControl1.AllowDrop = true;
            resources.ApplyResources(this.tvLayersControl1, "tvLayersControl1");
            this.tvLayersControl1.Name = "tvLayersControl1";
            this.tvLayersControl1.SelectedLayer = null;
            this.tvLayersControl1.OnSelectedLayerChanged += new dalraRa.Controls.SelectedTVLayerChanged(this.OnSelectedLayerChanged);
            // 
            // chbAutoUpdate
            // 
            resources.ApplyResources(this.chbAutoUpdate, "chbAutoUpdate");
            this.chbAutoUpdate.Name = "chbAutoUpdate";
            this.chbAutoUpdate.UseVisualStyleBackColor = true;
            this.chbAutoUpdate.CheckedChanged += new System.EventHandler(this.chbAutoUpdate_CheckedChanged);
            // 
            // m_elementHost
            // 
            resources.ApplyResources(this.m_elementHost, "m_elementHost");
            this.m_elementHost.BackColor = System.Drawing.SystemColors.Control;
            this.m_elementHost.Name = "m_elementHost";
            this.m_elementHost.Child = this.m_summarizationsList;
            // 
            // SmartMapSearchControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.chbAutoUpdate);
            this.Controls.Add(this.tvLayersControl1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.m_labelFeaturesNumber);
            this.Controls.Add(this.m_buttonHelp);
            this.Controls.Add(this.m_buttonApply);
            this.Controls.Add(this.m_buttonFields);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_elementHost);
            this.Name = "SmartMapSearchControl";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Integration.ElementHost m_elementHost;
        private SummarizationsList m_summarizationsList;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button m_buttonFields;
        private System.Windows.Forms.Button m_buttonApply;
        private System.Windows.Forms.Label m_labelFeaturesNumber;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button m_buttonHelp;
        private dalraRa.Controls.TVLayersControl tvLayersControl1;
        private System.Windows.Forms.CheckBox chbAutoUpdate;

    }
}
