namespace dalraRa.BDSWizard.BDSHierarchy
{
	partial class GeographyLevelsPage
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
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
			this.label1 = new System.Windows.Forms.Label();
			 ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
			this.SuspendLayout();
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.Location = new System.Drawing.Point(220, 166);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.Size = new System.Drawing.Size(295, 159);
			this.propertyGrid1.TabIndex = 20;
			// 
			// elementHost2
			// 
			this.elementHost2.Location = new System.Drawing.Point(220, 20);
			this.elementHost2.Name = "elementHost2";
			this.elementHost2.Size = new System.Drawing.Size(295, 140);
			this.elementHost2.TabIndex = 21;
			this.elementHost2.Text = "elementHost2";
			this.elementHost2.Child = null;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(217, 3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(89, 13);
			this.label1.TabIndex = 22;
			this.label1.Text = "Geography levels";
			// 
			// GeographyLevelsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.elementHost2);
			this.Controls.Add(this.propertyGrid1);
			this.Name = "GeographyLevelsPage";
			this.Controls.SetChildIndex(this.propertyGrid1, 0);
			this.Controls.SetChildIndex(this.elementHost2, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			 ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.PropertyGrid propertyGrid1;

		private System.Windows.Forms.Integration.ElementHost elementHost2;
		private System.Windows.Forms.Label label1;

	}
}
