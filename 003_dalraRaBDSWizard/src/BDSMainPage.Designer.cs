namespace dalraRa.BDSWizard
{
	partial class BDSMainPage
	{
		/// <summary>
		/// Deallocates all the resources used by this form.
		/// </summary>
		/// <param name="disposing">True => deallocate resources</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Initializes the form and its components.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BDSMainPage));
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.EP = new System.Windows.Forms.ErrorProvider(this.components);
            this.rbtStdData = new System.Windows.Forms.RadioButton();
            this.rbtOpenExisting = new System.Windows.Forms.RadioButton();
            this.txtOpenFileName = new System.Windows.Forms.TextBox();
            this.btnOpenBrowse = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.rbtYourOwnData = new System.Windows.Forms.RadioButton();
            this.rbtHierarchy = new System.Windows.Forms.RadioButton();
            this.rbtLoadHierarchy = new System.Windows.Forms.RadioButton();
            this.m_btnOpenHierarchy = new System.Windows.Forms.Button();
            this.m_textBoxHierarchy = new System.Windows.Forms.TextBox();
            this.rbtCreateNewStatisticalDC = new System.Windows.Forms.RadioButton();
            this.rbtManageExistingStatisticalDC = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EP)).BeginInit();
            this.SuspendLayout();
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "bds";
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            // 
            // EP
            // 
            this.EP.ContainerControl = this;
            // 
            // rbtStdData
            // 
            resources.ApplyResources(this.rbtStdData, "rbtStdData");
            this.rbtStdData.Checked = true;
            this.rbtStdData.Name = "rbtStdData";
            this.rbtStdData.TabStop = true;
            this.rbtStdData.Tag = "0";
            this.rbtStdData.CheckedChanged += new System.EventHandler(this.rbtStdData_CheckedChanged);
            // 
            // rbtOpenExisting
            // 
            resources.ApplyResources(this.rbtOpenExisting, "rbtOpenExisting");
            this.rbtOpenExisting.Name = "rbtOpenExisting";
            this.rbtOpenExisting.Tag = "1";
            this.rbtOpenExisting.CheckedChanged += new System.EventHandler(this.rbtOpenExisting_CheckedChanged);
            // 
            // txtOpenFileName
            // 
            resources.ApplyResources(this.txtOpenFileName, "txtOpenFileName");
            this.txtOpenFileName.Name = "txtOpenFileName";
            this.txtOpenFileName.TextChanged += new System.EventHandler(this.boxOpenFileName_TextChanged);
            // 
            // btnOpenBrowse
            // 
            resources.ApplyResources(this.btnOpenBrowse, "btnOpenBrowse");
            this.btnOpenBrowse.Name = "btnOpenBrowse";
            this.btnOpenBrowse.Click += new System.EventHandler(this.btnOpenBrowse_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "bds";
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            // 
            // rbtYourOwnData
            // 
            resources.ApplyResources(this.rbtYourOwnData, "rbtYourOwnData");
            this.rbtYourOwnData.Name = "rbtYourOwnData";
            this.rbtYourOwnData.Tag = "0";
            this.rbtYourOwnData.CheckedChanged += new System.EventHandler(this.rbtYourOwnData_CheckedChanged);
            // 
            // rbtHierarchy
            // 
            resources.ApplyResources(this.rbtHierarchy, "rbtHierarchy");
            this.rbtHierarchy.Name = "rbtHierarchy";
            this.rbtHierarchy.TabStop = true;
            this.rbtHierarchy.UseVisualStyleBackColor = true;
            this.rbtHierarchy.CheckedChanged += new System.EventHandler(this.rbtHierarchy_CheckedChanged);
            // 
            // rbtLoadHierarchy
            // 
            resources.ApplyResources(this.rbtLoadHierarchy, "rbtLoadHierarchy");
            this.rbtLoadHierarchy.Name = "rbtLoadHierarchy";
            this.rbtLoadHierarchy.TabStop = true;
            this.rbtLoadHierarchy.UseVisualStyleBackColor = true;
            this.rbtLoadHierarchy.CheckedChanged += new System.EventHandler(this.rbtLoadHierarchy_CheckedChanged);
            // 
            // m_btnOpenHierarchy
            // 
            resources.ApplyResources(this.m_btnOpenHierarchy, "m_btnOpenHierarchy");
            this.m_btnOpenHierarchy.Name = "m_btnOpenHierarchy";
            this.m_btnOpenHierarchy.Click += new System.EventHandler(this.m_btnOpenHierarchy_Click);
            // 
            // m_textBoxHierarchy
            // 
            resources.ApplyResources(this.m_textBoxHierarchy, "m_textBoxHierarchy");
            this.m_textBoxHierarchy.Name = "m_textBoxHierarchy";
            this.m_textBoxHierarchy.TextChanged += new System.EventHandler(this.m_textBoxHierarchy_TextChanged);
            // 
            // rbtCreateNewStatisticalDC
            // 
            resources.ApplyResources(this.rbtCreateNewStatisticalDC, "rbtCreateNewStatisticalDC");
            this.rbtCreateNewStatisticalDC.Name = "rbtCreateNewStatisticalDC";
            this.rbtCreateNewStatisticalDC.TabStop = true;
            this.rbtCreateNewStatisticalDC.UseVisualStyleBackColor = true;
            this.rbtCreateNewStatisticalDC.CheckedChanged += new System.EventHandler(this.rbtCreateNewStatisticalDC_CheckedChanged);
            // 
            // rbtManageExistingStatisticalDC
            // 
            resources.ApplyResources(this.rbtManageExistingStatisticalDC, "rbtManageExistingStatisticalDC");
            this.rbtManageExistingStatisticalDC.Name = "rbtManageExistingStatisticalDC";
            this.rbtManageExistingStatisticalDC.TabStop = true;
            this.rbtManageExistingStatisticalDC.UseVisualStyleBackColor = true;
            this.rbtManageExistingStatisticalDC.CheckedChanged += new System.EventHandler(this.rbtManageExistingStatisticalDC_CheckedChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // BDSMainPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.rbtManageExistingStatisticalDC);
            this.Controls.Add(this.rbtCreateNewStatisticalDC);
            this.Controls.Add(this.m_btnOpenHierarchy);
            this.Controls.Add(this.m_textBoxHierarchy);
            this.Controls.Add(this.rbtLoadHierarchy);
            this.Controls.Add(this.rbtHierarchy);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOpenBrowse);
            this.Controls.Add(this.txtOpenFileName);
            this.Controls.Add(this.rbtYourOwnData);
            this.Controls.Add(this.rbtStdData);
            this.Controls.Add(this.rbtOpenExisting);
            this.Name = "BDSMainPage";
            this.Controls.SetChildIndex(this.rbtOpenExisting, 0);
            this.Controls.SetChildIndex(this.rbtStdData, 0);
            this.Controls.SetChildIndex(this.rbtYourOwnData, 0);
            this.Controls.SetChildIndex(this.txtOpenFileName, 0);
            this.Controls.SetChildIndex(this.btnOpenBrowse, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.rbtHierarchy, 0);
            this.Controls.SetChildIndex(this.rbtLoadHierarchy, 0);
            this.Controls.SetChildIndex(this.m_textBoxHierarchy, 0);
            this.Controls.SetChildIndex(this.m_btnOpenHierarchy, 0);
            this.Controls.SetChildIndex(this.rbtCreateNewStatisticalDC, 0);
            this.Controls.SetChildIndex(this.rbtManageExistingStatisticalDC, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EP)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
	}
}
