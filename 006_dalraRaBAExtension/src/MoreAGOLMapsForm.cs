/*
 * A fixed-size information dialog. The caller sets WarningText, shows the form, and afterwards
 * reads DialogResult and DontShowAgain. The text box is borderless and read-only, so it reads like
 * a label. OK is the accept button, so pressing Enter closes the form with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace dalraRa.BAExtension
{
  internal class MoreAGOLMapsForm : Form
  {
    private System.ComponentModel.IContainer components = null;

    private Button okButton;
    private TextBox textBox;
    private CheckBox dontShowAgainCheckBox;
    private PictureBox pictureBox1;

    public MoreAGOLMapsForm()
    {
      InitializeComponent();

      // The stock information icon is drawn at 50 by 50 pixels and copied into the picture box as
      // a bitmap.
      var icon = new Icon(SystemIcons.Information, 50, 50);
      pictureBox1.Image = icon.ToBitmap();
    }

    public bool DontShowAgain => dontShowAgainCheckBox.Checked;

    public string WarningText
    {
      get { return textBox.Text; }
      set { textBox.Text = value; }
    }

    private void okButton_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.OK;
      Close();
    }

    private void cancelButton_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MoreAGOLMapsForm));
            this.okButton = new System.Windows.Forms.Button();
            this.textBox = new System.Windows.Forms.TextBox();
            this.dontShowAgainCheckBox = new System.Windows.Forms.CheckBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // textBox
            // 
            resources.ApplyResources(this.textBox, "textBox");
            this.textBox.BackColor = System.Drawing.SystemColors.Control;
            this.textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox.Name = "textBox";
            this.textBox.ReadOnly = true;
            // 
            // dontShowAgainCheckBox
            // 
            resources.ApplyResources(this.dontShowAgainCheckBox, "dontShowAgainCheckBox");
            this.dontShowAgainCheckBox.Name = "dontShowAgainCheckBox";
            this.dontShowAgainCheckBox.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // MoreAGOLMapsForm
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.dontShowAgainCheckBox);
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MoreAGOLMapsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

    }

    #endregion
  }
}
