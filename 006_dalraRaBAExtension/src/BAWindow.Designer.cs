namespace dalraRa.BAExtension
{
    partial class BAWindow
    {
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BAWindow));
            this.splitContainer1 = new BAWindowSplitContainer();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new dalraRa.BAExtension.ProjectExplorer.ProjectExplorerPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tabPage4 = new dalraRa.Batching.BABatchToolPage();
            this.baWindowExpandablesContainer1 = new BAWindowExpandablesContainer();
            this.baWindowExpandableControl1 = new BAWindowExpandableControl();
            this.baWindowTools1 = new BAWindowTools();
            this.baWindowExpandableControl2 = new BAWindowExpandableControl();
            this.shortcuts1 = new Shortcuts();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.baWindowExpandablesContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.baWindowExpandablesContainer1);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.MinimumSize = new System.Drawing.Size(246, 178);
            this.tabPage1.Name = "tabPage1";
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            // 
            // tabPage4
            // 
            resources.ApplyResources(this.tabPage4, "tabPage4");
            this.tabPage4.MinimumSize = new System.Drawing.Size(257, 314);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // baWindowExpandablesContainer1
            // 
            resources.ApplyResources(this.baWindowExpandablesContainer1, "baWindowExpandablesContainer1");
            this.baWindowExpandablesContainer1.Controls.Add(this.baWindowExpandableControl1);
            this.baWindowExpandablesContainer1.Controls.Add(this.baWindowExpandableControl2);
            this.baWindowExpandablesContainer1.ExpandableControls = new BAWindowExpandableControl[] {
        this.baWindowExpandableControl1,
        this.baWindowExpandableControl2};
            this.baWindowExpandablesContainer1.Name = "baWindowExpandablesContainer1";
            // 
            // baWindowExpandableControl1
            // 
            resources.ApplyResources(this.baWindowExpandableControl1, "baWindowExpandableControl1");
            this.baWindowExpandableControl1.CaptionBackgroundColor = System.Drawing.SystemColors.InactiveBorder;
            this.baWindowExpandableControl1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.baWindowExpandableControl1.CaptionForeColor = System.Drawing.SystemColors.ControlText;
            this.baWindowExpandableControl1.CaptionHeight = 20;
            this.baWindowExpandableControl1.CaptionText = "Tools";
            this.baWindowExpandableControl1.InnerControl = this.baWindowTools1;
            this.baWindowExpandableControl1.Name = "baWindowExpandableControl1";
            this.baWindowExpandableControl1.Tag = 0;
            // 
            // baWindowTools1
            // 
            resources.ApplyResources(this.baWindowTools1, "baWindowTools1");
            this.baWindowTools1.MinimumSize = new System.Drawing.Size(291, 143);
            this.baWindowTools1.Name = "baWindowTools1";
            // 
            // baWindowExpandableControl2
            // 
            resources.ApplyResources(this.baWindowExpandableControl2, "baWindowExpandableControl2");
            this.baWindowExpandableControl2.CaptionBackgroundColor = System.Drawing.SystemColors.InactiveBorder;
            this.baWindowExpandableControl2.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.baWindowExpandableControl2.CaptionForeColor = System.Drawing.SystemColors.ControlText;
            this.baWindowExpandableControl2.CaptionHeight = 20;
            this.baWindowExpandableControl2.CaptionText = "Favorites";
            this.baWindowExpandableControl2.InnerControl = this.shortcuts1;
            this.baWindowExpandableControl2.Name = "baWindowExpandableControl2";
            this.baWindowExpandableControl2.Tag = 1;
            // 
            // shortcuts1
            // 
            resources.ApplyResources(this.shortcuts1, "shortcuts1");
            this.shortcuts1.DraggedShortcutControlIndices = null;
            this.shortcuts1.IsEditingFavorites = false;
            this.shortcuts1.MinimumSize = new System.Drawing.Size(150, 0);
            this.shortcuts1.Name = "shortcuts1";
            // 
            // BAWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "BAWindow";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.baWindowExpandablesContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
