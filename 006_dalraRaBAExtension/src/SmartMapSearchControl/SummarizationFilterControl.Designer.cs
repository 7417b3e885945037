namespace SmartMapSearchControl
{
    partial class SummarizationFilterControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SummarizationFilterControl));
            this.m_labelFilteredFeatures = new System.Windows.Forms.Label();
            this.m_elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.numericFilterControl = new dalraRa.Controls.NumericFilterControl();
            this.m_labelFieldName = new System.Windows.Forms.Label();
            this.m_radioButtonValue = new System.Windows.Forms.RadioButton();
            this.m_radioButtonPercent = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // m_labelFilteredFeatures
            // 
            resources.ApplyResources(this.m_labelFilteredFeatures, "m_labelFilteredFeatures");
            this.m_labelFilteredFeatures.Name = "m_labelFilteredFeatures";
            // 
            // m_elementHost
            // 
            resources.ApplyResources(this.m_elementHost, "m_elementHost");
            this.m_elementHost.Name = "m_elementHost";
            this.m_elementHost.Child = this.numericFilterControl;
            // 
            // m_labelFieldName
            // 
            resources.ApplyResources(this.m_labelFieldName, "m_labelFieldName");
            this.m_labelFieldName.Name = "m_labelFieldName";
            // 
            // m_radioButtonValue
            // 
            resources.ApplyResources(this.m_radioButtonValue, "m_radioButtonValue");
            this.m_radioButtonValue.Checked = true;
            this.m_radioButtonValue.Name = "m_radioButtonValue";
            this.m_radioButtonValue.TabStop = true;
            this.m_radioButtonValue.UseVisualStyleBackColor = true;
            this.m_radioButtonValue.CheckedChanged += new System.EventHandler(this.m_radioButtonValue_CheckedChanged);
            // 
            // m_radioButtonPercent
            // 
            resources.ApplyResources(this.m_radioButtonPercent, "m_radioButtonPercent");
            this.m_radioButtonPercent.Name = "m_radioButtonPercent";
            this.m_radioButtonPercent.UseVisualStyleBackColor = true;
            // 
            // SummarizationFilterControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_radioButtonPercent);
            this.Controls.Add(this.m_radioButtonValue);
            this.Controls.Add(this.m_labelFieldName);
            this.Controls.Add(this.m_elementHost);
            this.Controls.Add(this.m_labelFilteredFeatures);
            this.Name = "SummarizationFilterControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label m_labelFilteredFeatures;
        private System.Windows.Forms.Integration.ElementHost m_elementHost;
        private System.Windows.Forms.Label m_labelFieldName;
        private System.Windows.Forms.RadioButton m_radioButtonValue;
        private System.Windows.Forms.RadioButton m_radioButtonPercent;
        private dalraRa.Controls.NumericFilterControl numericFilterControl;
    }
}
