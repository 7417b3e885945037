namespace dalraRa.BAAddBusinessListings
{
    partial class LabeledFieldSelectionControl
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
            this.lblFieldCaption = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.tvcField = new dalraRa.Controls.GPControls.TVCombobox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblFieldCaption
            // 
            this.lblFieldCaption.AutoSize = true;
            this.lblFieldCaption.Location = new System.Drawing.Point(3, 5);
            this.lblFieldCaption.Name = "lblFieldCaption";
            this.lblFieldCaption.Size = new System.Drawing.Size(64, 13);
            this.lblFieldCaption.TabIndex = 0;
            this.lblFieldCaption.Text = "<Category>:";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // tvcField
            // 
            this.tvcField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvcField.Enabled = false;
            this.tvcField.Fields = null;
            this.tvcField.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvfDate;
            this.tvcField.Location = new System.Drawing.Point(145, 0);
            this.tvcField.Name = "tvcField";
            this.tvcField.NoneFieldPresent = false;
            this.tvcField.SelectedFieldName = "";
            this.tvcField.SelectedIndex = -1;
            this.tvcField.SelectedName = "";
            this.tvcField.ShowBDSSummarizations = false;
            this.tvcField.ShowSummarizations = false;
            this.tvcField.Size = new System.Drawing.Size(140, 20);
            this.tvcField.TabIndex = 1;
            // 
            // LabeledFieldSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tvcField);
            this.Controls.Add(this.lblFieldCaption);
            this.Name = "LabeledFieldSelectionControl";
            this.Size = new System.Drawing.Size(304, 20);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblFieldCaption;
        private Controls.GPControls.TVCombobox tvcField;
        private System.Windows.Forms.ErrorProvider errorProvider1;

    }
}
