using System.Windows.Media;
namespace dalraRa.BAExtension
{
    partial class BAWindowTools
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
            if (disposing )
            {
                if (components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BAWindowTools));
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.label3 = new System.Windows.Forms.Label();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.baToolbarBtn = new System.Windows.Forms.ToolStripButton();
            this.terDesignBtn = new System.Windows.Forms.ToolStripButton();
            this.colorCodedBtn = new System.Windows.Forms.ToolStripButton();
            this.addrCoderBtn = new System.Windows.Forms.ToolStripButton();
            this.layerLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.transparencyBar = new System.Windows.Forms.TrackBar();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.swipeToolBtn = new System.Windows.Forms.ToolStripButton();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.toolStrip3 = new System.Windows.Forms.ToolStrip();
            this.printBtn = new System.Windows.Forms.ToolStripButton();
            this.copyMapBtn = new System.Windows.Forms.ToolStripButton();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.labelTransp = new System.Windows.Forms.Label();
            this.layersComboboxCtrl1 = new dalraRa.Controls.Controls.LayersComboboxCtrl();
            this.flowLayoutPanel1.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.transparencyBar)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.toolStrip3.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.label3);
            this.flowLayoutPanel1.Controls.Add(this.toolStrip2);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // toolStrip2
            // 
            resources.ApplyResources(this.toolStrip2, "toolStrip2");
            this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip2.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.baToolbarBtn,
            this.terDesignBtn,
            this.colorCodedBtn,
            this.addrCoderBtn});
            this.toolStrip2.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // baToolbarBtn
            // 
            this.baToolbarBtn.Checked = true;
            this.baToolbarBtn.CheckOnClick = true;
            this.baToolbarBtn.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.baToolbarBtn, "baToolbarBtn");
            this.baToolbarBtn.Name = "baToolbarBtn";
            this.baToolbarBtn.Click += new System.EventHandler(this.baToolbarBtn_Click);
            // 
            // terDesignBtn
            // 
            this.terDesignBtn.Checked = true;
            this.terDesignBtn.CheckOnClick = true;
            this.terDesignBtn.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.terDesignBtn, "terDesignBtn");
            this.terDesignBtn.Name = "terDesignBtn";
            this.terDesignBtn.Click += new System.EventHandler(this.terDesignBtn_Click);
            // 
            // colorCodedBtn
            // 
            this.colorCodedBtn.Checked = true;
            this.colorCodedBtn.CheckOnClick = true;
            this.colorCodedBtn.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.colorCodedBtn, "colorCodedBtn");
            this.colorCodedBtn.Name = "colorCodedBtn";
            this.colorCodedBtn.Click += new System.EventHandler(this.colorCodedBtn_Click);
            // 
            // addrCoderBtn
            // 
            this.addrCoderBtn.CheckOnClick = true;
            resources.ApplyResources(this.addrCoderBtn, "addrCoderBtn");
            this.addrCoderBtn.Name = "addrCoderBtn";
            this.addrCoderBtn.Click += new System.EventHandler(this.addrCoderBtn_Click);
            // 
            // layerLabel
            // 
            resources.ApplyResources(this.layerLabel, "layerLabel");
            this.layerLabel.Name = "layerLabel";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // transparencyBar
            // 
            resources.ApplyResources(this.transparencyBar, "transparencyBar");
            this.transparencyBar.LargeChange = 100;
            this.transparencyBar.Maximum = 100;
            this.transparencyBar.Name = "transparencyBar";
            this.transparencyBar.TickFrequency = 10;
            this.transparencyBar.ValueChanged += new System.EventHandler(this.transparencyBar_ValueChanged);
            this.transparencyBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.transparencyBar_MouseDown);
            this.transparencyBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.transparencyBar_MouseUp);
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.swipeToolBtn});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // swipeToolBtn
            // 
            this.swipeToolBtn.Checked = true;
            this.swipeToolBtn.CheckState = System.Windows.Forms.CheckState.Checked;
            this.swipeToolBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.swipeToolBtn, "swipeToolBtn");
            this.swipeToolBtn.Name = "swipeToolBtn";
            this.swipeToolBtn.Click += new System.EventHandler(this.swipeToolBtn_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // flowLayoutPanel2
            // 
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.Controls.Add(this.toolStrip3);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // toolStrip3
            // 
            resources.ApplyResources(this.toolStrip3, "toolStrip3");
            this.toolStrip3.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.printBtn,
            this.copyMapBtn});
            this.toolStrip3.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStrip3.Name = "toolStrip3";
            this.toolStrip3.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // printBtn
            // 
            resources.ApplyResources(this.printBtn, "printBtn");
            this.printBtn.Name = "printBtn";
            this.printBtn.Click += new System.EventHandler(this.printBtn_Click);
            // 
            // copyMapBtn
            // 
            resources.ApplyResources(this.copyMapBtn, "copyMapBtn");
            this.copyMapBtn.Name = "copyMapBtn";
            this.copyMapBtn.Click += new System.EventHandler(this.copyMapBtn_Click);
            // 
            // flowLayoutPanel3
            // 
            resources.ApplyResources(this.flowLayoutPanel3, "flowLayoutPanel3");
            this.flowLayoutPanel3.Controls.Add(this.flowLayoutPanel2);
            this.flowLayoutPanel3.Controls.Add(this.flowLayoutPanel1);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            // 
            // labelTransp
            // 
            resources.ApplyResources(this.labelTransp, "labelTransp");
            this.labelTransp.Name = "labelTransp";
            // 
            // layersComboboxCtrl1
            // 
            resources.ApplyResources(this.layersComboboxCtrl1, "layersComboboxCtrl1");
            this.layersComboboxCtrl1.BDSOnTop = false;
            this.layersComboboxCtrl1.CanOpenFromFile = false;
            this.layersComboboxCtrl1.DatasetType = dalraRa.Common.DatasetTypes.bavectorLayer;
            this.layersComboboxCtrl1.ExclusionItems = null;
            this.layersComboboxCtrl1.ExpandGroupLayers = true;
            this.layersComboboxCtrl1.FileType = dalraRa.Controls.Controls.Filter.NONE;
            this.layersComboboxCtrl1.Filter = dalraRa.Controls.Controls.Filter.NONE;
            this.layersComboboxCtrl1.HelpID = 0;
            this.layersComboboxCtrl1.LayerComboName = null;
            this.layersComboboxCtrl1.Name = "layersComboboxCtrl1";
            this.layersComboboxCtrl1.NoneItemText = null;
            this.layersComboboxCtrl1.SelectedIndex = -1;
            this.layersComboboxCtrl1.SelectedPath = null;
            this.layersComboboxCtrl1.ShowNoneValue = false;
            this.layersComboboxCtrl1.OnSelectedDatasetChanged += new dalraRa.Controls.Controls.LayersComboboxCtrl.SelectedDatasetChanged(this.layersComboboxCtrl1_OnSelectedDatasetChanged);
            // 
            // BAWindowTools
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelTransp);
            this.Controls.Add(this.flowLayoutPanel3);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.layersComboboxCtrl1);
            this.Controls.Add(this.transparencyBar);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.layerLabel);
            this.Name = "BAWindowTools";
            this.Load += new System.EventHandler(this.BAWindowTools_Load);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.transparencyBar)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.toolStrip3.ResumeLayout(false);
            this.toolStrip3.PerformLayout();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private dalraRa.Controls.Controls.LayersComboboxCtrl layersComboboxCtrl1;
        private System.Windows.Forms.Label layerLabel;
        private System.Windows.Forms.TrackBar transparencyBar;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton swipeToolBtn;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.Label label3;

        private System.Windows.Forms.ToolStripButton terDesignBtn;
        private System.Windows.Forms.ToolStripButton colorCodedBtn;
        private System.Windows.Forms.ToolStripButton addrCoderBtn;
        private System.Windows.Forms.ToolStripButton baToolbarBtn;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
        private System.Windows.Forms.ToolStrip toolStrip3;
        private System.Windows.Forms.ToolStripButton printBtn;
        private System.Windows.Forms.ToolStripButton copyMapBtn;
        private System.Windows.Forms.Label labelTransp;

    }
}
