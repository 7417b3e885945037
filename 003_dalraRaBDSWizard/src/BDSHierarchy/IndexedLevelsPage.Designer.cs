namespace dalraRa.BDSWizard.BDSHierarchy
{
	partial class IndexedLevelsPage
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
			this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.m_textBoxIndexedFileName = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.m_numericUpDownTimeToBuild = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.m_numericUpDownDiskSpaceRequired = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numericUpDownTimeToBuild)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numericUpDownDiskSpaceRequired)).BeginInit();
			this.SuspendLayout();
			// 
			// elementHost1
			// 
			this.elementHost1.Location = new System.Drawing.Point(206, 170);
			this.elementHost1.Name = "elementHost1";
			this.elementHost1.Size = new System.Drawing.Size(316, 157);
			this.elementHost1.TabIndex = 18;
			this.elementHost1.Text = "elementHost1";
			this.elementHost1.Child = null;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(213, 150);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(128, 13);
			this.label1.TabIndex = 19;
			this.label1.Text = "Indexed geography levels";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(207, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(78, 13);
			this.label2.TabIndex = 20;
			this.label2.Text = "Index file name";
			// 
			// m_textBoxIndexedFileName
			// 
			this.m_textBoxIndexedFileName.Location = new System.Drawing.Point(206, 36);
			this.m_textBoxIndexedFileName.Name = "m_textBoxIndexedFileName";
			this.m_textBoxIndexedFileName.Size = new System.Drawing.Size(316, 20);
			this.m_textBoxIndexedFileName.TabIndex = 21;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(205, 59);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(112, 13);
			this.label3.TabIndex = 22;
			this.label3.Text = "Time to build (minutes)";
			// 
			// m_numericUpDownTimeToBuild
			// 
			this.m_numericUpDownTimeToBuild.Location = new System.Drawing.Point(206, 79);
			this.m_numericUpDownTimeToBuild.Name = "m_numericUpDownTimeToBuild";
			this.m_numericUpDownTimeToBuild.Size = new System.Drawing.Size(316, 20);
			this.m_numericUpDownTimeToBuild.TabIndex = 23;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(204, 104);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(203, 13);
			this.label4.TabIndex = 24;
			this.label4.Text = "Minimum disk space required (megabytes)";
			// 
			// m_numericUpDownDiskSpaceRequired
			// 
			this.m_numericUpDownDiskSpaceRequired.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.m_numericUpDownDiskSpaceRequired.Location = new System.Drawing.Point(206, 123);
			this.m_numericUpDownDiskSpaceRequired.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.m_numericUpDownDiskSpaceRequired.Name = "m_numericUpDownDiskSpaceRequired";
			this.m_numericUpDownDiskSpaceRequired.Size = new System.Drawing.Size(316, 20);
			this.m_numericUpDownDiskSpaceRequired.TabIndex = 25;
			// 
			// IndexedLevelsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_numericUpDownDiskSpaceRequired);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.m_numericUpDownTimeToBuild);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.m_textBoxIndexedFileName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.elementHost1);
			this.Name = "IndexedLevelsPage";
			this.Controls.SetChildIndex(this.elementHost1, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.m_textBoxIndexedFileName, 0);
			this.Controls.SetChildIndex(this.label3, 0);
			this.Controls.SetChildIndex(this.m_numericUpDownTimeToBuild, 0);
			this.Controls.SetChildIndex(this.label4, 0);
			this.Controls.SetChildIndex(this.m_numericUpDownDiskSpaceRequired, 0);
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numericUpDownTimeToBuild)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numericUpDownDiskSpaceRequired)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

        private System.Windows.Forms.Integration.ElementHost elementHost1;
		private System.Windows.Forms.Label label1;
        private IndexedLevelsView view = new IndexedLevelsView();
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox m_textBoxIndexedFileName;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown m_numericUpDownTimeToBuild;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.NumericUpDown m_numericUpDownDiskSpaceRequired;
	}
}
