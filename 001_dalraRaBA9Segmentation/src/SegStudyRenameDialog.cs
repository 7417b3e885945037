/*
 * Holds two small dialogs. SegStudyRenameDialog edits a segmentation study's name and comments. On
 * OK it rejects a name already in the studies folder unless it equals the original, and it records
 * the outcome in m_result. Both of its buttons hide the form rather than close it, and callers
 * read Result, SSName and SSComments afterwards. SelectMRIGroupsDlg lists group names that the
 * caller supplies through GroupNames before showing it. It caps the multi-selection at
 * MaxAllowedGroups, and SelectedGroups returns the chosen names.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using BAInterfaces;
using dalraRa.Common;
using dalraRa.BA9Segmentation;

namespace dalraRa.BA9Segmentation
{
	/// <summary>
	/// Form for rename segmentation study
	/// </summary>
	[ComVisible(false)]
    public class SegStudyRenameDialog : System.Windows.Forms.Form
    {
        #region	Private data
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_name;
        private System.Windows.Forms.Button m_okBtn;
        private System.Windows.Forms.Button m_cancelBtn;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox m_comments;
        private IApplication m_application = null;
        /// <summary>
        /// The original name is kept so that saving without renaming passes the duplicate check.
        /// </summary>
        private string m_oldName = null;
        /// <summary>
        /// Tracked apart from the form's DialogResult and exposed through Result; it starts as OK.
        /// </summary>
        DialogResult m_result = DialogResult.OK;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion
        #region	Ctors
        public SegStudyRenameDialog() : this("", "")	{}
        public SegStudyRenameDialog(string name, string comments)
        {
            Utilities.InitUICulture();
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            this.m_name.Text = name;
            this.m_oldName = name;
            this.m_comments.Text = comments;
            m_application = ArcGIS.Application;
        }
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SegStudyRenameDialog));
            this.label1 = new System.Windows.Forms.Label();
            this.m_name = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_comments = new System.Windows.Forms.TextBox();
            this.m_okBtn = new System.Windows.Forms.Button();
            this.m_cancelBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_name
            // 
            resources.ApplyResources(this.m_name, "m_name");
            this.m_name.Name = "m_name";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_comments
            // 
            resources.ApplyResources(this.m_comments, "m_comments");
            this.m_comments.Name = "m_comments";
            // 
            // m_okBtn
            // 
            this.m_okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.m_okBtn, "m_okBtn");
            this.m_okBtn.Name = "m_okBtn";
            this.m_okBtn.Click += new System.EventHandler(this.m_okBtn_Click);
            // 
            // m_cancelBtn
            // 
            this.m_cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.m_cancelBtn, "m_cancelBtn");
            this.m_cancelBtn.Name = "m_cancelBtn";
            this.m_cancelBtn.Click += new System.EventHandler(this.m_cancelBtn_Click);
            // 
            // SegStudyRenameDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_cancelBtn;
            this.Controls.Add(this.m_cancelBtn);
            this.Controls.Add(this.m_okBtn);
            this.Controls.Add(this.m_comments);
            this.Controls.Add(this.m_name);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SegStudyRenameDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #region	Implementation
        #region		Event handlers
        private void m_okBtn_Click(object sender, System.EventArgs e)
        {
            IBAFolder segStudiesFolder = (IBAFolder)SSUtilitiesDesktop.GetSegStudiesFolderObject();
            // This blocks only a name that exists and differs from the original. Renaming "A" to
            // "A" passes; renaming "A" to "B" when "B" exists is refused. The Equals comparison is
            // case-sensitive.
            if (segStudiesFolder.ItemExists(m_name.Text, "") && !m_oldName.Equals(m_name.Text))
            {
                Win32.MessageBox(this.Handle, RMW.GetStr("IDS_SS_WITH_THIS_NAME_EXIST", this),
                    WizardUtilities.BAMessageBoxTitle, 16);
                m_result = DialogResult.Cancel;
                // The OK button already set DialogResult to OK before Click fired, so resetting it
                // to None keeps the dialog open for another attempt.
                this.DialogResult = DialogResult.None;
                return;
            }
            m_result = DialogResult.OK;
            this.Hide();
        }

        private void m_cancelBtn_Click(object sender, System.EventArgs e)
        {
            m_result = DialogResult.Cancel;
            this.Hide();
        }
        #endregion	//Event handlers
        public DialogResult Result	{get{return this.m_result;}}
        public string SSName		{get{return this.m_name.Text;}}
        public string SSComments	{get{return this.m_comments.Text;}}
        #endregion  //Implementation
    }

    public class SelectMRIGroupsDlg : System.Windows.Forms.Form
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Must be set through GroupNames before the form loads, because FillListBox reads its
        /// Count.
        /// </summary>
        private ESRI.ArcGIS.esriSystem.IArray m_groupNames;
        /// <summary>
        /// Upper bound on selected groups, enforced by m_lbMRIGroups_SelectedIndexChanged; defaults
        /// to 4.
        /// </summary>
        private int m_MaxAllowedGroups = 4;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectMRIGroupsDlg));
            this.m_lbMRIGroups = new System.Windows.Forms.ListBox();
            this.m_btnSelect = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_lbMRIGroups
            // 
            resources.ApplyResources(this.m_lbMRIGroups, "m_lbMRIGroups");
            this.m_lbMRIGroups.Name = "m_lbMRIGroups";
            this.m_lbMRIGroups.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.m_lbMRIGroups.Sorted = true;
            this.m_lbMRIGroups.SelectedIndexChanged += new System.EventHandler(this.m_lbMRIGroups_SelectedIndexChanged);
            // 
            // m_btnSelect
            // 
            this.m_btnSelect.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.m_btnSelect, "m_btnSelect");
            this.m_btnSelect.Name = "m_btnSelect";
            this.m_btnSelect.Click += new System.EventHandler(this.m_btnSelect_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // SelectMRIGroupsDlg
            // 
            this.AcceptButton = this.m_btnSelect;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnSelect);
            this.Controls.Add(this.m_lbMRIGroups);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectMRIGroupsDlg";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.SelectMRIGroupsDlg_Load);
            this.ResumeLayout(false);
        }
        #endregion
        
        #region Private data
        private System.Windows.Forms.ListBox m_lbMRIGroups;
        private System.Windows.Forms.Button m_btnSelect;
        private System.Windows.Forms.Button m_btnCancel;
        #endregion //Private data
        
        #region Ctors
        public SelectMRIGroupsDlg()
        {
            Utilities.InitUICulture();
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            WizardUtilities.SetGroupBoxStyleForControl(this);
            this.Text = string.Format(RMW.GetStr("IDS_SELECT_MRI_GROUPS", this), DatasetUtilities.ReadSegmentationUIValue("IDS_SEGMENTATION_PROVIDER_TITLE"));
        }
        #endregion //Ctors

        public string[] SelectedGroups
        {   
            get
            {
                // CopyTo into a string array requires every list item to be a string. The result
                // follows the sorted list order, not the order in GroupNames.
                string[] groups = new string[m_lbMRIGroups.SelectedItems.Count];
                m_lbMRIGroups.SelectedItems.CopyTo(groups, 0); 
                return groups;
            }
        }

        public ESRI.ArcGIS.esriSystem.IArray GroupNames
        {   
            set
            {   
               m_groupNames = value;
            }
        }

        public int MaxAllowedGroups
        {
            get { return m_MaxAllowedGroups; }
            set { m_MaxAllowedGroups = value; }
        }

        #region Overrrides
        private void SelectMRIGroupsDlg_Load(object sender, System.EventArgs e)
        {
           this.FillListBox();
        }
        #endregion //Overrrides

        #region Implementation

        private void FillListBox()
        {
            m_lbMRIGroups.Items.Clear();
 
            // Elements are added as they are; the list box's Sorted setting reorders them for
            // display.
            for(int i = 0; i < m_groupNames.Count; i++)
               { m_lbMRIGroups.Items.Add(m_groupNames.get_Element(i));}
        }
       
        private void m_btnSelect_Click(object sender, System.EventArgs e)
        {
           // The button's DialogResult of OK is already set, so Close ends the modal dialog with
           // that result.
           this.Close();
        }

        private void m_btnCancel_Click(object sender, System.EventArgs e)
        {
           this.Close();
        }

        private void m_lbMRIGroups_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // SelectedIndices is in ascending order, so the highest selected index is dropped, not
            // the most recent click. With a maximum of 4 and indices 1, 3, 5, 7 selected, clicking
            // 2 deselects 7. Each SetSelected fires this handler again, so a larger shift-range
            // selection is trimmed one item per event down to the maximum.
            if(m_lbMRIGroups.SelectedItems.Count > m_MaxAllowedGroups)
            {
                int i = m_lbMRIGroups.SelectedIndices[m_lbMRIGroups.SelectedItems.Count - 1];
                m_lbMRIGroups.SetSelected(i, false);
            }              
        }
    }
    #endregion //Implementation
}
