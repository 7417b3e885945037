using dalraRa.Common;
namespace dalraRa.BAAddBusinessListings
{
    partial class ABLCustomFCAdditionPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ABLCustomFCAdditionPage));
            this.layersComboboxCtrl1 = new dalraRa.Controls.Controls.LayersComboboxCtrl();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.layersComboboxCtrl2 = new dalraRa.Controls.Controls.LayersComboboxCtrl();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            this.SuspendLayout();
            // 
            // layersComboboxCtrl1
            // 
            this.layersComboboxCtrl1.BDSOnTop = false;
            this.layersComboboxCtrl1.CanOpenFromFile = true;
            this.layersComboboxCtrl1.DatasetType = dalraRa.Common.DatasetTypes.Customize;
            this.layersComboboxCtrl1.ExclusionItems = null;
            this.layersComboboxCtrl1.ExpandGroupLayers = true;
            this.layersComboboxCtrl1.FileType = 0;
            this.layersComboboxCtrl1.Filter = 0;
            this.layersComboboxCtrl1.HelpID = 0;
            this.layersComboboxCtrl1.LayerComboName = null;
            resources.ApplyResources(this.layersComboboxCtrl1, "layersComboboxCtrl1");
            this.layersComboboxCtrl1.Name = "layersComboboxCtrl1";
            this.layersComboboxCtrl1.NoneItemText = null;
            this.layersComboboxCtrl1.SelectedIndex = -1;
            this.layersComboboxCtrl1.SelectedPath = null;
            this.layersComboboxCtrl1.ShowNoneValue = false;
            this.layersComboboxCtrl1.MouseLeave += new System.EventHandler(this.layersComboboxCtrl1_MouseLeave);
            this.layersComboboxCtrl1.MouseHover += new System.EventHandler(this.layersComboboxCtrl1_MouseHover);
            // 
            // radioButton1
            // 
            resources.ApplyResources(this.radioButton1, "radioButton1");
            this.radioButton1.Checked = true;
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.TabStop = true;
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButton2
            // 
            resources.ApplyResources(this.radioButton2, "radioButton2");
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // layersComboboxCtrl2
            // 
            this.layersComboboxCtrl2.BDSOnTop = false;
            this.layersComboboxCtrl2.CanOpenFromFile = true;
            this.layersComboboxCtrl2.DatasetType = dalraRa.Common.DatasetTypes.Customize;
            this.layersComboboxCtrl2.ExclusionItems = null;
            this.layersComboboxCtrl2.ExpandGroupLayers = true;
            this.layersComboboxCtrl2.FileType = 0;
            this.layersComboboxCtrl2.Filter = 0;
            this.layersComboboxCtrl2.HelpID = 0;
            this.layersComboboxCtrl2.LayerComboName = null;
            resources.ApplyResources(this.layersComboboxCtrl2, "layersComboboxCtrl2");
            this.layersComboboxCtrl2.Name = "layersComboboxCtrl2";
            this.layersComboboxCtrl2.NoneItemText = null;
            this.layersComboboxCtrl2.SelectedIndex = -1;
            this.layersComboboxCtrl2.SelectedPath = null;
            this.layersComboboxCtrl2.ShowNoneValue = false;
            // 
            // ABLCustomFCAdditionPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioButton2);
            this.Controls.Add(this.layersComboboxCtrl2);
            this.Controls.Add(this.radioButton1);
            this.Controls.Add(this.layersComboboxCtrl1);
            this.MaximumSize = new System.Drawing.Size(534, 336);
            this.MinimumSize = new System.Drawing.Size(534, 336);
            this.Name = "ABLCustomFCAdditionPage";
            this.Controls.SetChildIndex(this.layersComboboxCtrl1, 0);
            this.Controls.SetChildIndex(this.radioButton1, 0);
            this.Controls.SetChildIndex(this.layersComboboxCtrl2, 0);
            this.Controls.SetChildIndex(this.radioButton2, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Controls.Controls.LayersComboboxCtrl layersComboboxCtrl1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
        private Controls.Controls.LayersComboboxCtrl layersComboboxCtrl2;

    }
}
