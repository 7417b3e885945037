using dalraRa.Common;
namespace dalraRa.BDSWizard
{
	partial class ExcelEditFieldsPage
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
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(ExcelEditFieldsPage));
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.fieldsLV = new System.Windows.Forms.ListView();
            this.fieldNameHeader = new System.Windows.Forms.ColumnHeader();
            this.aliasHeader = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.aliasTextBox = new System.Windows.Forms.TextBox();
            this.dataTypeCombo = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.lengthTextBox = new System.Windows.Forms.TextBox();
            this.precisionTextBox = new System.Windows.Forms.TextBox();
            this.scaleTextBox = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.useFirstRowchk = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            resources.ApplyResources(this.errorProvider1, "errorProvider1");
            // 
            // fieldsLV
            // 
            this.fieldsLV.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.fieldNameHeader,
            this.aliasHeader});
            resources.ApplyResources(this.fieldsLV, "fieldsLV");
            this.fieldsLV.MultiSelect = false;
            this.fieldsLV.Name = "fieldsLV";
            this.fieldsLV.UseCompatibleStateImageBehavior = false;
            this.fieldsLV.View = System.Windows.Forms.View.Details;
            this.fieldsLV.SelectedIndexChanged += new System.EventHandler(this.fieldsLV_SelectedIndexChanged);
            // 
            // fieldNameHeader
            // 
            resources.ApplyResources(this.fieldNameHeader, "fieldNameHeader");
            // 
            // aliasHeader
            // 
            resources.ApplyResources(this.aliasHeader, "aliasHeader");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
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
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // nameTextBox
            // 
            resources.ApplyResources(this.nameTextBox, "nameTextBox");
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.TextChanged += new System.EventHandler(this.FieldParametersEdited);
            // 
            // aliasTextBox
            // 
            resources.ApplyResources(this.aliasTextBox, "aliasTextBox");
            this.aliasTextBox.Name = "aliasTextBox";
            this.aliasTextBox.TextChanged += new System.EventHandler(this.FieldParametersEdited);
            // 
            // dataTypeCombo
            // 
            this.dataTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.dataTypeCombo, "dataTypeCombo");
            this.dataTypeCombo.Items.AddRange(new object[] {
            resources.GetString("dataTypeCombo.Items"),
            resources.GetString("dataTypeCombo.Items1"),
            resources.GetString("dataTypeCombo.Items2"),
            resources.GetString("dataTypeCombo.Items3"),
            resources.GetString("dataTypeCombo.Items4"),
            resources.GetString("dataTypeCombo.Items5")});
            this.dataTypeCombo.Name = "dataTypeCombo";
            this.dataTypeCombo.SelectedIndexChanged += new System.EventHandler(this.dataTypeCombo_SelectedIndexChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // lengthTextBox
            // 
            resources.ApplyResources(this.lengthTextBox, "lengthTextBox");
            this.lengthTextBox.Name = "lengthTextBox";
            this.lengthTextBox.TextChanged += new System.EventHandler(this.FieldParametersEdited);
            // 
            // precisionTextBox
            // 
            resources.ApplyResources(this.precisionTextBox, "precisionTextBox");
            this.precisionTextBox.Name = "precisionTextBox";
            this.precisionTextBox.TextChanged += new System.EventHandler(this.FieldParametersEdited);
            // 
            // scaleTextBox
            // 
            resources.ApplyResources(this.scaleTextBox, "scaleTextBox");
            this.scaleTextBox.Name = "scaleTextBox";
            this.scaleTextBox.TextChanged += new System.EventHandler(this.FieldParametersEdited);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // useFirstRowchk
            // 
            resources.ApplyResources(this.useFirstRowchk, "useFirstRowchk");
            this.useFirstRowchk.Name = "useFirstRowchk";
            this.useFirstRowchk.CheckedChanged += new System.EventHandler(this.useFirstRowchk_CheckedChanged);
            // 
            // ExcelEditFieldsPage
            // 
            this.Controls.Add(this.useFirstRowchk);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.scaleTextBox);
            this.Controls.Add(this.precisionTextBox);
            this.Controls.Add(this.lengthTextBox);
            this.Controls.Add(this.aliasTextBox);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.dataTypeCombo);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.fieldsLV);
            this.Name = "ExcelEditFieldsPage";
            this.Controls.SetChildIndex(this.fieldsLV, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.dataTypeCombo, 0);
            this.Controls.SetChildIndex(this.label6, 0);
            this.Controls.SetChildIndex(this.nameTextBox, 0);
            this.Controls.SetChildIndex(this.aliasTextBox, 0);
            this.Controls.SetChildIndex(this.lengthTextBox, 0);
            this.Controls.SetChildIndex(this.precisionTextBox, 0);
            this.Controls.SetChildIndex(this.scaleTextBox, 0);
            this.Controls.SetChildIndex(this.label7, 0);
            this.Controls.SetChildIndex(this.useFirstRowchk, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.ColumnHeader fieldNameHeader;
		private System.Windows.Forms.ColumnHeader aliasHeader;
		private System.Windows.Forms.ListView fieldsLV;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox nameTextBox;
		private System.Windows.Forms.TextBox aliasTextBox;
		private System.Windows.Forms.ComboBox dataTypeCombo;
        private System.Windows.Forms.TextBox lengthTextBox;
        private System.Windows.Forms.TextBox precisionTextBox;
        private System.Windows.Forms.TextBox scaleTextBox;
		private System.Windows.Forms.CheckBox useFirstRowchk;
	}
}
