/*
 * Edits the hierarchy name, alias, default flag and output directory in the shared model held in
 * the "GLvlsModel" result property. OnLoad can first import these values from a serialized
 * hierarchy passed through the WizardParamProperty setters, then fills the controls, and change
 * handlers copy edits back into the model. UpdateErrors rechecks the output directory after each
 * change and enables Next only when it is acceptable. OnNext creates that directory if it does not
 * exist yet.
 */
using System;
using System.ComponentModel;
using dalraRa.Common;
using ESRI.ArcGIS.esriSystem;
using dalraRa.CommonPages;
using dalraRa.Controls;
using System.IO;

namespace dalraRa.BDSWizard.BDSHierarchy
{
	/// <summary>
	/// Wizard page for the hierarchy name, alias, default flag and output directory.
	/// </summary>
	public class HierarchySettingsPage : BaseStaticTextImagePage
	{
        /// <summary>
        /// Shared wizard model read in OnLoad; every change handler below writes straight into it.
        /// </summary>
        private HierarchyInfoViewModel model;
        private string m_hierarchyPathFromWizardParams;
        /// <summary>
        /// Save folder from the wizard parameters; applied to the model only when a serialized
        /// hierarchy is imported.
        /// </summary>
        private string m_hierarchySaveFolderPathFromWizardParams;

		private string m_serializedModelString = "";

		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox m_textBoxName;
        private System.Windows.Forms.TextBox m_textBoxAlias;
        private System.Windows.Forms.CheckBox m_checkBoxIsDefault;
        private System.Windows.Forms.TextBox m_textBoxOutputDir;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button m_btnOpenHierarchy;
        private System.Windows.Forms.ErrorProvider errorProvider1;

        public HierarchySettingsPage()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            base.Init(application, wizardParams, resultProperties);
            this.Hint = RMW.GetStr("IDS_WIZARD_HIERARCHY_SETTINGS", this);
		}

		public override bool OnLoad()
		{
			bool result = base.OnLoad();
			this.model = GetResultProperty("GLvlsModel") as HierarchyInfoViewModel;

			HierarchyInfoViewModel loadedModel = null;
			// A null or false editing flag means a new hierarchy. The pending text is applied once
			// and then cleared, so returning to this page does not overwrite user edits.
			if (((GetResultProperty("EditingBDSHierarchyFlag") as bool?) == null || (GetResultProperty("EditingBDSHierarchyFlag") as bool?) == false) && !string.IsNullOrEmpty(m_serializedModelString))
			{
				loadedModel = new HierarchyInfoViewModel();
				loadedModel.BDSDirectory = m_hierarchyPathFromWizardParams;
				loadedModel.SetHierarchyAsText(m_serializedModelString);
				loadedModel.OnGeoLevelsChanged();
				m_serializedModelString = "";
			}

			if (loadedModel != null)
			{
                this.model.Name = loadedModel.Name;
                this.model.Alias = loadedModel.Alias;
                this.model.IsDefault = loadedModel.IsDefault;
                // The save directory comes from the wizard parameter, not from the parsed
                // hierarchy, so it stays null if that parameter was never set.
                this.model.SaveDirectory = m_hierarchySaveFolderPathFromWizardParams; 
			}

            // Assigning Text fires the TextChanged handlers, which write the same values back into
            // the model; the output directory handler also revalidates.
            this.m_textBoxName.Text = this.model.Name;
            this.m_textBoxAlias.Text = this.model.Alias;
            this.m_textBoxOutputDir.Text = this.model.SaveDirectory;
            this.m_checkBoxIsDefault.Checked = this.model.IsDefault;

            // This explicit call covers the case where the text did not change and so no
            // TextChanged event fired.
            UpdateErrors();
			
			return result;
		}

        private void textBox3_TextChanged(object sender, EventArgs e)
        {
            this.model.SaveDirectory = this.m_textBoxOutputDir.Text;
            UpdateErrors();
        }

        /// <summary>
        /// Only checks that the path is rooted, and any exception the check throws becomes the
        /// message. For example "C:\out" passes, while "out" fails with an empty message.
        /// </summary>
        private static bool IsDirPathValid(string path, out string message)
        {
            message = string.Empty;
            bool allOk = true;
            try
            {
                allOk &= Path.IsPathRooted(path);
            }
            catch (Exception e)
            {
                message = e.Message;
                allOk = false;
            }
            return (allOk);
        }

        /// <summary>
        /// Validates the output directory and gates the Next button. A missing directory is
        /// accepted if its path is rooted, since OnNext creates it, and a relative path gets the
        /// IDS_OUT_DIR_NOT_VALID text. An existing directory must contain no files; only top-level
        /// files are counted, so subfolders alone pass.
        /// </summary>
        private void UpdateErrors()
        {
            string outDir = this.model.SaveDirectory;
            string mes = string.Empty;
            if (!Directory.Exists(outDir))
            {
                bool res = IsDirPathValid(outDir, out mes);
                if (!res && string.IsNullOrEmpty(mes))
                {
                    mes = RMW.GetStr("IDS_OUT_DIR_NOT_VALID", this);
                }
            }
            else
            {
                if (Directory.GetFiles(outDir).Length > 0)
                {
                    mes = RMW.GetStr("IDS_OUT_DIR_NOT_EMPTY", this);
                }
            }

            // The error icon is attached to the browse button; an empty message clears it and
            // enables Next.
            errorProvider1.SetError(m_btnOpenHierarchy, mes);
            this.Wizard.EnableNext(string.IsNullOrEmpty(mes));
        }

        private void m_btnOpenHierarchy_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowser.SelectedPath = this.model.SaveDirectory;
            if (folderBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Setting the text routes through textBox3_TextChanged, so the model and
                // validation update without extra code here.
                this.m_textBoxOutputDir.Text = folderBrowser.SelectedPath;
            }
        }

        private void m_textBoxName_TextChanged(object sender, EventArgs e)
        {
            this.model.Name = m_textBoxName.Text;
        }

        private void m_textBoxAlias_TextChanged(object sender, EventArgs e)
        {
            this.model.Alias = this.m_textBoxAlias.Text;
        }

        private void m_checkBoxIsDefault_CheckedChanged(object sender, EventArgs e)
        {
            this.model.IsDefault = this.m_checkBoxIsDefault.Checked;
        }

        /// <summary>
        /// Creates the validated directory before leaving the page; if creation fails the error is
        /// shown and the wizard stays here.
        /// </summary>
        public override bool OnNext()
        {
            // create output directory
            if (!Directory.Exists(this.model.SaveDirectory))
            {
                try
                {
                    Directory.CreateDirectory(this.model.SaveDirectory);
                }
                catch (Exception e)
                {
                    MsgUtilities.ShowErrorMessage(Handle, e.Message);
                    return false;
                }
            }
            return base.OnNext();
        }


		[WizardParamProperty]
        public string SerializedHierarchy
		{
            get { return this.model.GetHierarchyAsText(); }
			set
			{
				if(!string.IsNullOrEmpty(value))
					m_serializedModelString = value;
			}
		}

		[WizardParamProperty]
        public string HierarchyFolderPath
		{
            get { return this.model.BDSDirectory; }
			set{ this.m_hierarchyPathFromWizardParams = value;}
		}

        /// <summary>
        /// The setter only stores the value for OnLoad, while the getter reads the model's current
        /// directory.
        /// </summary>
        [WizardParamProperty]
        public string SaveFolderPath
        {
            get { return this.model.SaveDirectory; }
            set { this.m_hierarchySaveFolderPathFromWizardParams = value; }
        }
		#region Windows Form Designer generated code

		/// <summary>
		/// components owns the error provider, so disposing it releases that too.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// get rid of managed resources
				if (components != null)
				{
					components.Dispose();
				}
			}
			// always do this
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HierarchySettingsPage));
            this.m_textBoxName = new System.Windows.Forms.TextBox();
            this.m_textBoxAlias = new System.Windows.Forms.TextBox();
            this.m_checkBoxIsDefault = new System.Windows.Forms.CheckBox();
            this.m_textBoxOutputDir = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_btnOpenHierarchy = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_textBoxName
            // 
            this.m_textBoxName.Location = new System.Drawing.Point(209, 33);
            this.m_textBoxName.Name = "m_textBoxName";
            this.m_textBoxName.Size = new System.Drawing.Size(299, 20);
            this.m_textBoxName.TabIndex = 18;
            this.m_textBoxName.TextChanged += new System.EventHandler(this.m_textBoxName_TextChanged);
            // 
            // m_textBoxAlias
            // 
            this.m_textBoxAlias.Location = new System.Drawing.Point(209, 76);
            this.m_textBoxAlias.Name = "m_textBoxAlias";
            this.m_textBoxAlias.Size = new System.Drawing.Size(299, 20);
            this.m_textBoxAlias.TabIndex = 19;
            this.m_textBoxAlias.TextChanged += new System.EventHandler(this.m_textBoxAlias_TextChanged);
            // 
            // m_checkBoxIsDefault
            // 
            this.m_checkBoxIsDefault.AutoSize = true;
            this.m_checkBoxIsDefault.Location = new System.Drawing.Point(209, 102);
            this.m_checkBoxIsDefault.Name = "m_checkBoxIsDefault";
            this.m_checkBoxIsDefault.Size = new System.Drawing.Size(69, 17);
            this.m_checkBoxIsDefault.TabIndex = 20;
            this.m_checkBoxIsDefault.Text = "Is default";
            this.m_checkBoxIsDefault.UseVisualStyleBackColor = true;
            this.m_checkBoxIsDefault.CheckedChanged += new System.EventHandler(this.m_checkBoxIsDefault_CheckedChanged);
            // 
            // m_textBoxOutputDir
            // 
            this.m_textBoxOutputDir.Location = new System.Drawing.Point(209, 151);
            this.m_textBoxOutputDir.Name = "m_textBoxOutputDir";
            this.m_textBoxOutputDir.Size = new System.Drawing.Size(267, 20);
            this.m_textBoxOutputDir.TabIndex = 21;
            this.m_textBoxOutputDir.TextChanged += new System.EventHandler(this.textBox3_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(206, 132);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(82, 13);
            this.label1.TabIndex = 22;
            this.label1.Text = "Output directory";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(206, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(81, 13);
            this.label2.TabIndex = 23;
            this.label2.Text = "Hierarchy name";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(206, 57);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(76, 13);
            this.label3.TabIndex = 24;
            this.label3.Text = "Hierarchy alias";
            // 
            // m_btnOpenHierarchy
            // 
            this.m_btnOpenHierarchy.Image = ((System.Drawing.Image)(resources.GetObject("m_btnOpenHierarchy.Image")));
            this.m_btnOpenHierarchy.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_btnOpenHierarchy.Location = new System.Drawing.Point(482, 151);
            this.m_btnOpenHierarchy.Name = "m_btnOpenHierarchy";
            this.m_btnOpenHierarchy.Size = new System.Drawing.Size(26, 24);
            this.m_btnOpenHierarchy.TabIndex = 53;
            this.m_btnOpenHierarchy.Click += new System.EventHandler(this.m_btnOpenHierarchy_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // HierarchySettingsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_btnOpenHierarchy);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_textBoxAlias);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_textBoxOutputDir);
            this.Controls.Add(this.m_textBoxName);
            this.Controls.Add(this.m_checkBoxIsDefault);
            this.Name = "HierarchySettingsPage";
            this.Controls.SetChildIndex(this.m_checkBoxIsDefault, 0);
            this.Controls.SetChildIndex(this.m_textBoxName, 0);
            this.Controls.SetChildIndex(this.m_textBoxOutputDir, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.m_textBoxAlias, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.m_btnOpenHierarchy, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
