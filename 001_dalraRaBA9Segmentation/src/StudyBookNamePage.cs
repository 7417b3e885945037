/*
 * Wizard page where the user names a segmentation study, enters comments and picks report formats.
 * OnLoad resolves the active project's studies folder and, when opening or creating a book,
 * prefills the fields from the owning SegStudyComponent. txtName_TextChanged then validates the
 * name on every edit and enables the wizard's Next button only for a usable name. WriteResults
 * copies the name, comments and print flag into the result property set, while the format list
 * travels through the ReportFormats property.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.esriSystem;


using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.Controls.Controls;

using BAInterfaces;

using ESRI.ArcGIS.Framework;

using BACommonInterfacesLib;

// ReSharper disable once CheckNamespace
namespace dalraRa.BA9Segmentation
{
    /// <summary>
    /// Exposed to COM with a fixed GUID and no generated class interface, so COM clients reach it
    /// only through the interfaces it implements.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("01A16B7D-4A2C-415e-BB77-1A9111D38117")]
    public class StudyBookNamePage : BaseStaticImagePage
    {
        #region class members

        /// <summary>
        /// Stays empty until OnLoad succeeds; name validation combines it with the typed name to
        /// detect an existing study folder.
        /// </summary>
        private string m_studiesFolder = "";
        /// <summary>
        /// While false, a name matching an existing study folder is rejected; it is set through
        /// AllowExistingNames.
        /// </summary>
        private bool m_allowExistingNames = false;

        #endregion
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.TextBox txtComments;
        private System.Windows.Forms.CheckBox chPrint;
        private System.Windows.Forms.ErrorProvider EP;
        private ReportFormatsControl reportFormats;

        // ReSharper disable once InconsistentNaming
        private readonly int COMMENTS_CR_TOP = 80;
        // ReSharper disable once InconsistentNaming
        private readonly int LABEL1_CR_TOP = 16;
        // ReSharper disable once InconsistentNaming
        private readonly int NAME_CR_TOP = 32;
        // ReSharper disable once InconsistentNaming
        private readonly int LABEL2_CR_TOP = 64;

        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;


        #region Construction, Initialization

        public StudyBookNamePage() : base()
        {
            // Runs before InitializeComponent, whose ApplyResources calls read the current UI
            // culture.
            Utilities.InitUICulture();
            InitializeComponent();
        }

       
        public override void Init(Object application, ESRI.ArcGIS.esriSystem.IPropertySet wizardParams,
                                  ESRI.ArcGIS.esriSystem.IPropertySet resultProperties)
        {
            base.Init(application, wizardParams, resultProperties);
            // The print checkbox is hidden on this page, leaving report formats as the visible
            // output choice; PrintStudy still reads and writes its checked state.
            chPrint.Visible = false;
            reportFormats.Visible = true;
        }
        #endregion
       
        #region Base Page overrides

        public override bool OnLoad()
        {
            bool res = base.OnLoad();
            try
            {
                // If the active project's studies folder cannot be read, the user sees an error
                // and the page refuses to load.
                m_studiesFolder = ((IBAExtension)Utilities.GetBAExtension()).ActiveProject.SegmentationStudiesFolder.Path;
            }
            catch (Exception)
            {
                
                Utilities.ShowMessage(Handle,RMW.GetStr("IDS_ERR_GET_SS_FOLDER",this));
                return false;
                
            }
            SSActions actionRequested = (SSActions)GetResultProperty("MainWay");
            // Only when opening or creating a book are the comments and the current study name
            // copied from the owner, which this cast requires to be a SegStudyComponent.
            if (actionRequested == SSActions.OpenSegmentationBook || actionRequested == SSActions.NewSegmentationBook)
            {
                SegStudyComponent parentComp = ((SegStudyComponent)(this.Owner));
                txtComments.Text = parentComp.Metadata.Comments;
                if (parentComp.CurrentStudy != null)
                {
                    txtName.Text = parentComp.CurrentStudy.Name;
                }
            }
            // Validation runs once more now that m_studiesFolder is known, so Next and the error
            // icon match the current name, including one that was left unchanged.
            txtName_TextChanged(txtName, new EventArgs());
            return res;
        }

        protected override void WriteResults(ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
        {
            if (propertySet != null)
            {
                propertySet.SetProperty("SegmentationStudyName", txtName.Text);
                propertySet.SetProperty("SegmentationStudyComments", txtComments.Text);
                // The flag is written even though Init hides the checkbox, so it carries whatever
                // PrintStudy or AllowPrint left in it.
                propertySet.SetProperty("SegmentationStudyPrintBook", chPrint.Checked);
            }
        }
        #endregion

        #region Page Properties

        /// <summary>
        /// Linked to the shared "ReportFormats" result property; the control starts with pdf and
        /// xlsx selected.
        /// </summary>
        [WizardParamProperty]
        [SharedResultProperty(LinkedTo = "ReportFormats")]
        public string[] ReportFormats
        {
            get
            {
                return reportFormats.Formats;
            }
            set
            {
                reportFormats.Formats = value;
            }
        }

        [WizardParamProperty]
        public string StudyName
        {
            get { return txtName.Text; }
            set { txtName.Text = value; }
        }
        [WizardParamProperty]
        public string StudyComments
        {
            get { return txtComments.Text; }
            set { txtComments.Text = value; }
        }
        [WizardParamProperty]
        public bool PrintStudy
        {
            get { return chPrint.Checked; }
            set { chPrint.Checked = value; }
        }

        public bool AllowPrint
        {
            get { return chPrint.Enabled; }
            set
            {
                // Disabling printing also clears the check, so a disabled box never reports a
                // print request.
                chPrint.Enabled = value;
                if (!chPrint.Enabled)
                    chPrint.Checked = false;
            }
        }
        public bool AllowExistingNames
        {
            get
            {
                return m_allowExistingNames;
            }
            set
            {
                m_allowExistingNames = value;
            }
        }
        #endregion

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            // TrimEnd with a null array trims trailing white space, so a name made only of spaces
            // counts as empty. The checks run in order and stop at the first failure, each one
            // setting the error icon and disabling Next.
            if (txtName.Text.TrimEnd((char[])null) == "")
            {
                EP.SetError(txtName, RMW.GetStr("IDS_ERR_SPECIFY_SS_NAME", this));
                this.Wizard.EnableNext(false);
                return;
            }
            string fullFolderPath = "";
            try
            {
                // An ArgumentException from Path.Combine, such as for invalid path characters, is
                // treated as an invalid name.
                fullFolderPath = Path.Combine(m_studiesFolder, txtName.Text);
            }
            catch (ArgumentException)
            {
                EP.SetError(txtName, RMW.GetStr("IDS_ERR_INVALID_SS_NAME", this));
                this.Wizard.EnableNext(false);
                return;
            }
            if (!IOUtilities.IsValidFileName(txtName.Text))
            {// safety check, as user may paste a name from clipboard and the name can be incorrecy
                EP.SetError(txtName, RMW.GetStr("IDS_ERR_INVALID_SS_NAME", this));
                this.Wizard.EnableNext(false);
                return;
            }
            // Example: with AllowExistingNames false and a folder "Study1" already under the
            // studies folder, typing "Study1" shows the exists error and keeps Next disabled; with
            // it true, the same name passes and Next is enabled.
            if (!m_allowExistingNames && Directory.Exists(fullFolderPath))
            {
                EP.SetError(txtName, RMW.GetStr("IDS_ERR_SS_WITH_NAME_EXIST", this));
                this.Wizard.EnableNext(false);
            }
            else
            {
                // An empty string clears the error icon.
                EP.SetError(txtName, "");
                this.Wizard.EnableNext(true);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StudyBookNamePage));
            this.txtName = new System.Windows.Forms.TextBox();
            this.txtComments = new System.Windows.Forms.TextBox();
            this.chPrint = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.EP = new System.Windows.Forms.ErrorProvider(this.components);
            this.reportFormats = new dalraRa.Controls.Controls.ReportFormatsControl();
            ((System.ComponentModel.ISupportInitialize)(this.EP)).BeginInit();
            this.SuspendLayout();
            // 
            // txtName
            // 
            this.EP.SetIconAlignment(this.txtName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtName.IconAlignment"))));
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // txtComments
            // 
            resources.ApplyResources(this.txtComments, "txtComments");
            this.txtComments.Name = "txtComments";
            // 
            // chPrint
            // 
            resources.ApplyResources(this.chPrint, "chPrint");
            this.chPrint.Name = "chPrint";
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
            // EP
            // 
            this.EP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.EP.ContainerControl = this;
            resources.ApplyResources(this.EP, "EP");
            // 
            // reportFormats
            // 
            resources.ApplyResources(this.reportFormats, "reportFormats");
            this.reportFormats.Formats = new string[] {
        "pdf",
        "xlsx"};
            this.reportFormats.Name = "reportFormats";
            this.reportFormats.StitchReport = true;
            // 
            // StudyBookNamePage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.reportFormats);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chPrint);
            this.Controls.Add(this.txtComments);
            this.Controls.Add(this.txtName);
            this.Name = "StudyBookNamePage";
            this.Controls.SetChildIndex(this.txtName, 0);
            this.Controls.SetChildIndex(this.txtComments, 0);
            this.Controls.SetChildIndex(this.chPrint, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.reportFormats, 0);
            ((System.ComponentModel.ISupportInitialize)(this.EP)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }



        #endregion
    }
}
