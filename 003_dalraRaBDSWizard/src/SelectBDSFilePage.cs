/*
 * Collects the folder and base name of a .bds file, plus whether to build an index for it, as one
 * page of a wizard. OnLoad fills the boxes from the stored BDS file name when an existing BDS is
 * being edited, and otherwise from values the wizard-param property setters saved earlier; those
 * setters only store values, while the getters read the live controls. Every edit of either text
 * box runs UpdateControls, which shows errors and enables Next only for an existing folder and a
 * valid name. OnNext asks for confirmation before going on, and WriteResults stores the combined
 * path with ".bds" appended, together with the index flag.
 */
namespace dalraRa.BDSWizard
{
    using dalraRa.Common;
    using dalraRa.CommonPages;
    using dalraRa.Repository;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.esriSystem;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public class SelectBDSFilePage : BaseStaticTextImagePage
    {
        private IContainer components;
        private TextBox tbBDSFile;
        private TextBox tbFolder;
        private Button btnBrowseFolder;
        private CheckBox chkCreateBDSIndex;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private ErrorProvider errorProvider1;
        /// <summary>
        /// Hint text and image are loaded in Init and only shown on the page in OnLoad.
        /// </summary>
        private string m_hint;
        private Bitmap m_bitmap;
        /// <summary>
        /// Set through the BDSFileName property and applied to the text box only in OnLoad, and
        /// only when not editing an existing BDS.
        /// </summary>
        private string m_bdsFileNameFromWizardParams;
        private string m_bdsFileFolderFromWizardParams;
        /// <summary>
        /// Used in OnLoad only when the main layer allows an index; otherwise the checkbox is
        /// forced off.
        /// </summary>
        private bool m_buildIndexFromWizardParams;

        public SelectBDSFilePage()
        {
            this.InitializeComponent();
        }

        private void btnBrowseFolder_Click(object sender, EventArgs e)
        {
            // Starts the dialog at the nearest existing ancestor of the typed path, so
            // "C:\a\b\missing" opens at "C:\a\b" if that exists. The walk stops with no start
            // folder once GetDirectoryName returns null or empty at a root, or throws on a
            // malformed path.
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            string path = this.tbFolder.Text;
            while (true)
            {
                if (Directory.Exists(path))
                {
                    dialog.SelectedPath = path;
                    break;
                }
                try
                {
                    path = Path.GetDirectoryName(path);
                    if (string.IsNullOrEmpty(path))
                    {
                        break;
                    }
                }
                catch
                {
                    break;
                }
            }
            dialog.ShowNewFolderButton = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this.tbFolder.Text = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Checks a bare file name, not a path: empty or null fails, and so does any character the
        /// platform bans in file names, which includes the directory separators, so the name cannot
        /// reach into a subfolder.
        /// </summary>
        private static bool CheckFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            foreach (char ch in Path.GetInvalidFileNameChars())
            {
                if (fileName.IndexOf(ch) >= 0)
                {
                    return false;
                }
            }
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager manager = new ComponentResourceManager(typeof(SelectBDSFilePage));
            this.label1 = new Label();
            this.label2 = new Label();
            this.errorProvider1 = new ErrorProvider(this.components);
            this.tbBDSFile = new TextBox();
            this.tbFolder = new TextBox();
            this.btnBrowseFolder = new Button();
            this.chkCreateBDSIndex = new CheckBox();
            this.label3 = new Label();
            this.label4 = new Label();
            ((ISupportInitialize) this.bitmapPicBox).BeginInit();
            ((ISupportInitialize) this.errorProvider1).BeginInit();
            base.SuspendLayout();
            manager.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            manager.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.errorProvider1.ContainerControl = this;
            manager.ApplyResources(this.tbBDSFile, "tbBDSFile");
            this.tbBDSFile.Name = "tbBDSFile";
            this.tbBDSFile.TextChanged += new EventHandler(this.tbBDSFile_TextChanged);
            manager.ApplyResources(this.tbFolder, "tbFolder");
            this.tbFolder.Name = "tbFolder";
            this.tbFolder.TextChanged += new EventHandler(this.tbFolder_TextChanged);
            manager.ApplyResources(this.btnBrowseFolder, "btnBrowseFolder");
            this.btnBrowseFolder.Name = "btnBrowseFolder";
            this.btnBrowseFolder.UseVisualStyleBackColor = true;
            this.btnBrowseFolder.Click += new EventHandler(this.btnBrowseFolder_Click);
            this.chkCreateBDSIndex.Checked = true;
            this.chkCreateBDSIndex.CheckState = CheckState.Checked;
            manager.ApplyResources(this.chkCreateBDSIndex, "chkCreateBDSIndex");
            this.chkCreateBDSIndex.Name = "chkCreateBDSIndex";
            this.chkCreateBDSIndex.UseVisualStyleBackColor = true;
            manager.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            manager.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            manager.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.label4);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.chkCreateBDSIndex);
            base.Controls.Add(this.btnBrowseFolder);
            base.Controls.Add(this.tbBDSFile);
            base.Controls.Add(this.tbFolder);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.label2);
            base.Name = "SelectBDSFilePage";
            base.Controls.SetChildIndex(this.label2, 0);
            base.Controls.SetChildIndex(this.label1, 0);
            base.Controls.SetChildIndex(this.tbFolder, 0);
            base.Controls.SetChildIndex(this.tbBDSFile, 0);
            base.Controls.SetChildIndex(this.btnBrowseFolder, 0);
            base.Controls.SetChildIndex(this.chkCreateBDSIndex, 0);
            base.Controls.SetChildIndex(this.label3, 0);
            base.Controls.SetChildIndex(this.label4, 0);
            ((ISupportInitialize) this.bitmapPicBox).EndInit();
            ((ISupportInitialize) this.errorProvider1).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            this.m_hint = RMW.GetStr("IDS_FINALIZE_BDS_LAYER_HINT", this);
            this.m_bitmap = new Bitmap(base.GetType().Assembly.GetManifestResourceStream("dalraRa.BDSWizard.res.Analysis_Layer_Setup.bmp"));
            base.Init(application, wizardParams, resultProperties);
        }

        public override bool OnLoad()
        {
            IFeatureClass class2;
            bool flag = base.OnLoad();
            base.bitmapPicBox.Image = this.m_bitmap;
            base.hintLabel.Text = this.m_hint;
            string folderPath = ((BA9GxObject) BARepository.Default.BDSBaseFolder.CustomBDSFolder).FullPath;
            string str2 = "";
            bool? nullable = base.GetResultProperty("BDS.EditExistingBDSFlag") as bool?;
            bool? nullable2 = nullable;
            // True only when the flag is present and set; a missing flag or a value that is not a
            // bool counts as a new BDS.
            if (nullable2.GetValueOrDefault() && nullable2.HasValue)
            {
                string path = "";
                try
                {
                    // The cast is in a try so that a non-string value falls back to the default
                    // folder and an empty name.
                    path = (string) base.GetResultProperty("BDS.FileName");
                }
                catch
                {
                }
                if (!string.IsNullOrEmpty(path))
                {
                    folderPath = Path.GetDirectoryName(path);
                    str2 = Path.GetFileName(path);
                    // The extension is stripped case-insensitively because OnNext and WriteResults
                    // always append ".bds"; for example, "C:\data\Stores.BDS" gives folder
                    // "C:\data" and name "Stores".
                    if (Path.GetExtension(str2).ToLower() == ".bds")
                    {
                        str2 = Path.ChangeExtension(str2, null);
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(this.m_bdsFileFolderFromWizardParams))
                {
                    folderPath = this.m_bdsFileFolderFromWizardParams;
                }
                str2 = this.m_bdsFileNameFromWizardParams;
            }
            this.tbFolder.Text = folderPath;
            this.tbBDSFile.Text = str2;
            bool flag3 = false;
            // Indexing is offered only when an earlier page stored a main layer whose feature
            // class DemoCalcIndexManager accepts; with no layer, the box is disabled and
            // unchecked.
            IFeatureLayer property = base.GetResultProperty("BDS.MainLayer") as IFeatureLayer;
            if (property != null)
            {
                class2 = property.FeatureClass;
                flag3 = DemoCalcIndexManager.CanBuildIndex(class2);
            }
            this.chkCreateBDSIndex.Enabled = flag3;
            this.chkCreateBDSIndex.Checked = flag3;
            if (this.chkCreateBDSIndex.Enabled)
            {
                // When indexing is possible, the wizard parameter decides the initial check state,
                // which replaces the true set just above.
                this.chkCreateBDSIndex.Checked = this.m_buildIndexFromWizardParams;
            }
            return flag;
        }

        public override bool OnNext()
        {
            bool flag = base.OnNext();
            if (this.chkCreateBDSIndex.Checked)
            {
                ArrayList list = null;
                try
                {
                    list = (ArrayList) base.GetResultProperty("BDS.ResultFields");
                }
                catch
                {
                }
                // With more than 1000 result fields, the user is asked whether to go on; by the
                // Win32 MessageBox convention, 4 is a Yes/No box and 7 means No, so No keeps the
                // wizard on this page.
                if ((list != null) && (list.Count > 0x3e8))
                {
                    if (Win32.MessageBox(base.Handle, RMW.GetStr("IDS_MORE_1000_VAR", this), RMW.GetStr("IDS_BA", this), 4) == 7)
                    {
                        return false;
                    }
                }
            }
            // Builds the path the same way as WriteResults, so the existence check tests the file
            // that will actually be written.
            string path = Path.Combine(this.tbFolder.Text, this.tbBDSFile.Text);
            path = path + ".bds";
            if (File.Exists(path) && (Win32.MessageBox(base.Handle, RMW.GetStr("IDS_BDS_FILE_EXISTS", this), RMW.GetStr("IDS_BA", this), 4) == 7))
            {
                return false;
            }
            return flag;
        }

        private void tbBDSFile_TextChanged(object sender, EventArgs e)
        {
            this.UpdateControls();
        }

        private void tbFolder_TextChanged(object sender, EventArgs e)
        {
            this.UpdateControls();
        }

        private void UpdateControls()
        {
            // Both checks always run, so each control's error icon is set or cleared on every
            // edit, even when the other check already failed.
            bool enabled = true;
            if (!Directory.Exists(this.tbFolder.Text))
            {
                enabled = false;
                this.errorProvider1.SetError(this.btnBrowseFolder, RMW.GetStr("IDS_FOLDER_DOESNT_EXIST", this));
            }
            else
            {
                this.errorProvider1.SetError(this.btnBrowseFolder, string.Empty);
            }
            if (!CheckFileName(this.tbBDSFile.Text))
            {
                enabled = false;
                this.errorProvider1.SetError(this.tbBDSFile, RMW.GetStr("IDS_BAD_FILE_NAME", this));
            }
            else
            {
                this.errorProvider1.SetError(this.tbBDSFile, string.Empty);
            }
            this.Wizard.EnableNext(enabled);
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            base.WriteResults(propertySet);
            // Appended rather than set as an extension, so a name such as "a.b" becomes "a.b.bds".
            string path = Path.Combine(this.tbFolder.Text, this.tbBDSFile.Text);
            path = path + ".bds";
            propertySet.SetProperty("BDS.FileName", path);
            propertySet.SetProperty("BDS.CreateINdex", this.chkCreateBDSIndex.Checked);
        }

        [WizardParamProperty]
        public string BDSFileFolder
        {
            get
            {
                return this.tbFolder.Text;
            }
            set
            {
                this.m_bdsFileFolderFromWizardParams = value;
            }
        }

        [WizardParamProperty(DefaultValue=true)]
        public bool BuildIndex
        {
            get
            {
                return this.chkCreateBDSIndex.Checked;
            }
            set
            {
                this.m_buildIndexFromWizardParams = value;
            }
        }

        [WizardParamProperty]
        public string BDSFileName
        {
            get
            {
                return this.tbBDSFile.Text;
            }
            set
            {
                this.m_bdsFileNameFromWizardParams = value;
            }
        }
    }
}
