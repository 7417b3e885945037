/*
 * A wizard page where the user picks a base and a target segmentation profile, an MRI survey group
 * and optional segment sorting. OnLoad fills the profile lists from the installed profile names
 * and the group list from the survey data. It then reselects the choices that ReadFromPropertySet
 * kept in fields and runs the profile handler for both profile combo boxes. The profile handler
 * loads the chosen profile file and its metadata, records problems on the ErrorProvider and passes
 * the metadata to two tag checkers. UpdateEnableStatus combines those errors, both checkers and
 * the group selection to enable Next. WriteToPropertySet stores the choices under page-prefixed
 * keys, and WriteResults stores them under bare keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;
using dalraRa.GpFunctions;
using BACommonInterfaces;
using dalraRa.ReportingRuntime;


namespace dalraRa.BA9Segmentation
{
    /// <summary>
    /// ClassInterfaceType.None means no class interface is generated, so COM clients reach the page
    /// only through the interfaces it implements.
    /// </summary>
    [Guid("757E2A7C-7254-41a0-AC5A-E267B312209A")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ProfilesMRIGroupPage : CommonPages.BaseStaticImagePage
    {
        /// <summary>
        /// Profiles deserialized the last time each combo box changed; both are handed to
        /// CheckProfilesBasesAndShowWarningMsg, even when one was loaded by an earlier event.
        /// </summary>
        private ProfileDataClass m_profBase;
        private ProfileDataClass m_profTarg;
        /// <summary>
        /// Profile and group names restored by ReadFromPropertySet; OnLoad uses them only to
        /// reselect items.
        /// </summary>
        private string m_bProfile;
        private string m_tProfile;
        private string m_mriGroup;

        private string m_sortField;
        /// <summary>
        /// Full paths of the last loaded profiles; the empty start value makes the first selection
        /// count as a change and load the file.
        /// </summary>
        private string m_strBaseProfileFullName = "";
        private string m_strTargetProfileFullName = "";
        /// <summary>
        /// "0" means ascending and any other value descending, matching the encoding written by
        /// WriteToPropertySet.
        /// </summary>
        private string m_sortWay = "0";
        private bool m_isSortEnabled = true;

        /// <summary>
        /// Each checker is bound to one profile combo box and the shared ErrorProvider; its IsOK
        /// result gates the Next button.
        /// </summary>
        private ProfileSegmSystemTagChecker m_segmSystemTagCheckerOfProfile;
        private ProfileSegmSystemTagChecker m_segmSystemTagCheckerOfBaseProfile;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.ComboBox cmbTargetProfile;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboBox2;
        private System.Windows.Forms.ComboBox cmbBaseProfile;
        private System.Windows.Forms.CheckBox chbSort;
        private System.Windows.Forms.ComboBox cmbSort;
        private System.Windows.Forms.RadioButton rbAscending;
        private System.Windows.Forms.RadioButton rbDescending;
        private System.Windows.Forms.ErrorProvider EP;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox cmbMRIGroup;

        public ProfilesMRIGroupPage()
            : base()
        {
            InitializeComponent();

            // Created after InitializeComponent because the combo boxes and EP must already exist
            // when they are passed in.
            m_segmSystemTagCheckerOfProfile = new ProfileSegmSystemTagChecker(cmbTargetProfile, this, EP);
            m_segmSystemTagCheckerOfBaseProfile = new ProfileSegmSystemTagChecker(cmbBaseProfile, this, EP);

            // Add sort fields
            this.cmbSort.Items.AddRange(new object[] { RMW.GetStr("IDS_SEG_GP_SORT_FIELD1", this), RMW.GetStr("IDS_SEG_GP_SORT_FIELD2", this) });

            // Defaults for a new page; OnLoad later overwrites them from m_isSortEnabled and
            // m_sortWay.
            this.chbSort.Checked = true;
            this.rbAscending.Checked = true;
            /// Set the MRI group label text
            string evalType = DatasetUtilities.ReadSegmentationUIValue("IDS_SEGMENTATION_PROVIDER_TITLE");

            // The resource string is a format string, and the provider title read from the
            // segmentation UI settings fills its placeholder.
            this.label1.Text = string.Format(RMW.GetStr("IDS_SELECT_MRI_GROUP", this), evalType);
        }



        /// <summary>
        /// Sets the layout for this page and constructs all needed contents.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfilesMRIGroupPage));
            this.cmbMRIGroup = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.cmbTargetProfile = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.cmbBaseProfile = new System.Windows.Forms.ComboBox();
            this.chbSort = new System.Windows.Forms.CheckBox();
            this.cmbSort = new System.Windows.Forms.ComboBox();
            this.rbAscending = new System.Windows.Forms.RadioButton();
            this.rbDescending = new System.Windows.Forms.RadioButton();
            this.EP = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EP)).BeginInit();
            this.SuspendLayout();
            // 
            // cmbMRIGroup
            // 
            this.cmbMRIGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMRIGroup.FormattingEnabled = true;
            resources.ApplyResources(this.cmbMRIGroup, "cmbMRIGroup");
            this.cmbMRIGroup.Name = "cmbMRIGroup";
            this.cmbMRIGroup.SelectedIndexChanged += new System.EventHandler(this.cmbMRIGroup_SelectedIndexChanged);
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
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.Name = "comboBox1";
            // 
            // cmbTargetProfile
            // 
            this.cmbTargetProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTargetProfile.FormattingEnabled = true;
            this.EP.SetIconAlignment(this.cmbTargetProfile, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmbTargetProfile.IconAlignment"))));
            resources.ApplyResources(this.cmbTargetProfile, "cmbTargetProfile");
            this.cmbTargetProfile.Name = "cmbTargetProfile";
            this.cmbTargetProfile.SelectedIndexChanged += new System.EventHandler(this.cmbProfile_SelectedIndexChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // comboBox2
            // 
            this.comboBox2.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox2, "comboBox2");
            this.comboBox2.Name = "comboBox2";
            // 
            // cmbBaseProfile
            // 
            this.cmbBaseProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBaseProfile.FormattingEnabled = true;
            this.EP.SetIconAlignment(this.cmbBaseProfile, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmbBaseProfile.IconAlignment"))));
            resources.ApplyResources(this.cmbBaseProfile, "cmbBaseProfile");
            this.cmbBaseProfile.Name = "cmbBaseProfile";
            this.cmbBaseProfile.SelectedIndexChanged += new System.EventHandler(this.cmbProfile_SelectedIndexChanged);
            // 
            // chbSort
            // 
            resources.ApplyResources(this.chbSort, "chbSort");
            this.chbSort.Name = "chbSort";
            this.chbSort.UseVisualStyleBackColor = true;
            this.chbSort.CheckedChanged += new System.EventHandler(this.chbSort_CheckedChanged);
            // 
            // cmbSort
            // 
            this.cmbSort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSort.FormattingEnabled = true;
            resources.ApplyResources(this.cmbSort, "cmbSort");
            this.cmbSort.Name = "cmbSort";
            // 
            // rbAscending
            // 
            resources.ApplyResources(this.rbAscending, "rbAscending");
            this.rbAscending.Name = "rbAscending";
            this.rbAscending.TabStop = true;
            this.rbAscending.UseVisualStyleBackColor = true;
            // 
            // rbDescending
            // 
            resources.ApplyResources(this.rbDescending, "rbDescending");
            this.rbDescending.Name = "rbDescending";
            this.rbDescending.TabStop = true;
            this.rbDescending.UseVisualStyleBackColor = true;
            // 
            // EP
            // 
            this.EP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.EP.ContainerControl = this;
            // 
            // ProfilesMRIGroupPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.rbDescending);
            this.Controls.Add(this.rbAscending);
            this.Controls.Add(this.cmbSort);
            this.Controls.Add(this.chbSort);
            this.Controls.Add(this.cmbBaseProfile);
            this.Controls.Add(this.comboBox2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbTargetProfile);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbMRIGroup);
            this.Name = "ProfilesMRIGroupPage";
            this.Controls.SetChildIndex(this.groupBox, 0);
            this.Controls.SetChildIndex(this.cmbMRIGroup, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.comboBox1, 0);
            this.Controls.SetChildIndex(this.cmbTargetProfile, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.comboBox2, 0);
            this.Controls.SetChildIndex(this.cmbBaseProfile, 0);
            this.Controls.SetChildIndex(this.chbSort, 0);
            this.Controls.SetChildIndex(this.cmbSort, 0);
            this.Controls.SetChildIndex(this.rbAscending, 0);
            this.Controls.SetChildIndex(this.rbDescending, 0);
            this.groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EP)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        /// <summary>
        /// Constructs the GUI elements at the beginning of the wizard.
        /// </summary>
        public override bool OnLoad()
        {
            // The base result is returned unchanged at the end; all population below runs whatever
            // it is.
            bool isColSuccess = base.OnLoad();

            var names = SSUtilitiesDesktop.GetSegmentationProfilesNames();

            // Clearing first keeps repeated loads, such as returning to the page, from duplicating
            // names.
            cmbBaseProfile.Items.Clear();
            cmbBaseProfile.Items.AddRange(names);

            cmbTargetProfile.Items.Clear();
            cmbTargetProfile.Items.AddRange(names);

            // A saved name that is null or no longer in the list leaves SelectedIndex at -1, which
            // the next check handles.
            cmbBaseProfile.SelectedItem = m_bProfile;
            cmbTargetProfile.SelectedItem = m_tProfile;

            // Falls back to the first profile; with an empty list the index stays -1 and the
            // handler marks the missing profile.
            if (cmbBaseProfile.SelectedIndex == -1 && cmbBaseProfile.Items.Count > 0)
                cmbBaseProfile.SelectedIndex = 0;
            if (cmbTargetProfile.SelectedIndex == -1 && cmbTargetProfile.Items.Count > 0)
                cmbTargetProfile.SelectedIndex = 0;

            // Called directly for both boxes because SelectedIndexChanged fires only when the
            // index actually changes, so an unchanged restored selection would otherwise skip
            // loading and validation.
            cmbProfile_SelectedIndexChanged(cmbBaseProfile, new EventArgs());
            cmbProfile_SelectedIndexChanged(cmbTargetProfile, new EventArgs());

            /// Get group names of MRI and populate combobox
            cmbMRIGroup.Items.Clear();
            // Only BAException from loading the survey data is caught; any other exception leaves
            // OnLoad.
            try
            {

                // The group names are sorted in place before being added, so the list appears in
                // sorted order.
                IMRIDataProvider mMRISurveyRemarks = new MRISurveyData(true);
                if (mMRISurveyRemarks != null)
                {
                    string[] surveyGroupArray = mMRISurveyRemarks.Groups;
                    Array.Sort(surveyGroupArray);
                    cmbMRIGroup.Items.AddRange(surveyGroupArray);
                }
                /// Restore property setting
                cmbMRIGroup.SelectedItem = m_mriGroup;
                /// select first if nothing else happened so far.
                if (cmbMRIGroup.SelectedIndex == -1 && cmbMRIGroup.Items.Count > 0)
                    cmbMRIGroup.SelectedIndex = 0;
            }
            catch (BAException ex)
            {
                // Next stays disabled afterwards too, because the group list is empty and
                // UpdateEnableStatus requires a selected group.
                Wizard.EnableNext(false);

                // The message is the database error text, a line break, the cause label, then the
                // exception text.
                string sMsg = RMW.GetStr("IDS_ERR_SURVEY_DB_NOT_FOUND", this) + "\r\n" +
                    RMW.GetStr("IDS_CAUSE", this) + ": ";
                Utilities.ShowErrorMessage(this.Handle, sMsg + ex.Message);
            }

            /// Read settings
            cmbSort.SelectedItem = m_sortField;

            // Falls back to the first sort field when the saved one is missing or unknown.
            if (cmbSort.SelectedIndex == -1 && cmbSort.Items.Count > 0)
                cmbSort.SelectedIndex = 0;

            chbSort.Checked = m_isSortEnabled;
            // Only the exact value "0" selects ascending; anything else, including null, selects
            // descending.
            rbAscending.Checked = m_sortWay == "0";
            rbDescending.Checked = !rbAscending.Checked;


            /// ... and finally enable/disable the "Next" and "Finish" buttons.
            UpdateEnableStatus();

            return isColSuccess;
        }

        /// <summary>
        /// Initializes the wizard page from the given property set.
        /// </summary>
        /// <param name="propertySet"></param>
        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            // A null property set leaves every field at its current value.
            if (propertySet == null)
                return;

            // The reads run in order, and if one throws, that field and all later ones keep their
            // earlier values, with no message; for example, a failing SSSortWay read also leaves
            // m_isSortEnabled unchanged.
            try
            {
                m_bProfile = (string)propertySet.GetProperty(PageName + ".SSBaseProfile");
                m_tProfile = (string)propertySet.GetProperty(PageName + ".SSTargetProfile");
                m_mriGroup = (string)propertySet.GetProperty(PageName + ".SSAdditionalGroup");
                m_sortField = (string)propertySet.GetProperty(PageName + ".SSSortField");
                m_sortWay = (string)propertySet.GetProperty(PageName + ".SSSortWay");
                m_isSortEnabled = (bool)propertySet.GetProperty(PageName + ".SSSortSegments");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Saves the wizard status to independent property set in case of user has clicked "back" button.
        /// </summary>
        /// <param name="propertySet"></param>
        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;

            // The page name prefix keeps these keys apart from other pages' keys in the same
            // property set; SelectedItem can be null when nothing is selected.
            propertySet.SetProperty(PageName + ".SSBaseProfile", cmbBaseProfile.SelectedItem);
            propertySet.SetProperty(PageName + ".SSTargetProfile", cmbTargetProfile.SelectedItem);
            propertySet.SetProperty(PageName + ".SSAdditionalGroup", cmbMRIGroup.SelectedItem);
            propertySet.SetProperty(PageName + ".SSSortSegments", chbSort.Checked);
            // Stored as "0" or "1" so that OnLoad can turn it back into the radio button state.
            propertySet.SetProperty(PageName + ".SSSortWay", rbAscending.Checked ? "0" : "1");
            propertySet.SetProperty(PageName + ".SSSortField", cmbSort.SelectedItem);

        }

        /// <summary>
        /// Saves the wizard status to independent property set when user has clicked "Ready" button.
        /// </summary>
        /// <param name="propertySet"></param>
        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;

            // Unlike WriteToPropertySet, the results use keys without the page name prefix.
            propertySet.SetProperty("SSBaseProfile", cmbBaseProfile.SelectedItem);
            propertySet.SetProperty("SSTargetProfile", cmbTargetProfile.SelectedItem);
            propertySet.SetProperty("SSAdditionalGroup", cmbMRIGroup.SelectedItem);
            propertySet.SetProperty("SSSortSegments", chbSort.Checked);
            propertySet.SetProperty("SSSortWay", rbAscending.Checked ? "0" : "1");
            propertySet.SetProperty("SSSortField", cmbSort.SelectedItem);
        }


        /// <summary>
        /// Loads the selected profile and validates the base and target profile selection.
        /// </summary>
        void cmbProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            /// This is where we deserialize selected Profile

            if (((ComboBox)sender).SelectedIndex == -1)
            {
                // A non-empty error on either profile box keeps Next disabled in
                // UpdateEnableStatus.
                EP.SetError((Control)sender, RMW.GetStr("IDS_ERR_SPECIFY_PROFILE", this));
                UpdateEnableStatus();
                return;
            }
            else
            {
                // An empty string removes the error icon, which UpdateEnableStatus reads as valid.
                EP.SetError((Control)sender, "");
            }

            // A change is detected by comparing the stored full path with the selected name.
            bool srAndBaseHasChanged = m_strBaseProfileFullName != (cmbBaseProfile.SelectedItem as string);
            bool srAndTargetHasChanged = m_strTargetProfileFullName != (cmbTargetProfile.SelectedItem as string);

            // Metadata stays null for the box that did not raise the event or did not change, and
            // that null is what the matching checker receives.
            SegProfileMetadataClass baseMetadata = null;
            SegProfileMetadataClass profileMetadata = null;
            if (sender.Equals(cmbBaseProfile))
            {
                if (srAndBaseHasChanged)
                {
                    var profileName1 = (cmbBaseProfile.SelectedItem as string);
                    m_strBaseProfileFullName = SSUtilitiesDesktop.GetProfileFullPath(profileName1);
                    m_profBase = ProfileDataClass.DeserializeFromFile(m_strBaseProfileFullName);
                    // Metadata is read from the folder that contains the profile file, not from
                    // the file itself.
                    baseMetadata = SegProfileMetadataClass.Deserialize(Path.GetDirectoryName(m_strBaseProfileFullName));
                }
            }
            if (sender.Equals(cmbTargetProfile))
            {
                if (srAndTargetHasChanged)
                {
                    var profileName1 = (cmbTargetProfile.SelectedItem as string);
                    m_strTargetProfileFullName = SSUtilitiesDesktop.GetProfileFullPath(profileName1);
                    m_profTarg = ProfileDataClass.DeserializeFromFile(m_strTargetProfileFullName);
                    profileMetadata = SegProfileMetadataClass.Deserialize(Path.GetDirectoryName(m_strTargetProfileFullName));
                }
            }

            // Check Base-environment and TargetEnvironent (the same or not)
            if (cmbBaseProfile.SelectedItem == cmbTargetProfile.SelectedItem)
            {
                // Both boxes receive their items from the same names array, so selecting the same
                // entry yields the same string reference; returning here skips the tag checkers,
                // which keep their previous state.
                EP.SetError(cmbBaseProfile, RMW.GetStr("IDS_ERR_DIFF_PROFILES", this));
                EP.SetError(cmbTargetProfile, RMW.GetStr("IDS_ERR_DIFF_PROFILES", this));
                UpdateEnableStatus();
                return;
            }
            else
            {
                // Errors are cleared only when both boxes have a selection, so a missing-profile
                // error on the other box survives.
                if (cmbBaseProfile.SelectedIndex != -1 && cmbTargetProfile.SelectedIndex != -1)
                {
                    EP.SetError(cmbBaseProfile, "");
                    EP.SetError(cmbTargetProfile, "");
                }
            }

            // Validate profiles SR3704 (show warning messages)
            if (Visible)
                SSUtilitiesDesktop.CheckProfilesBasesAndShowWarningMsg(m_profBase, m_profTarg, this);

            // The checkers run after the warning step, each with the metadata loaded in this call
            // or null.
            m_segmSystemTagCheckerOfBaseProfile.Check(baseMetadata);
            m_segmSystemTagCheckerOfProfile.Check(profileMetadata);
            UpdateEnableStatus();
        }


        private void chbSort_CheckedChanged(object sender, EventArgs e)
        {
            // The sort field and direction can be edited only while sorting is on, but
            // WriteToPropertySet and WriteResults still store their values.
            cmbSort.Enabled = chbSort.Checked;
            rbAscending.Enabled = chbSort.Checked;
            rbDescending.Enabled = chbSort.Checked;

        }

        /// <summary>
        /// A change of group selection only re-evaluates the Next button, since an empty selection
        /// blocks it.
        /// </summary>
        private void cmbMRIGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateEnableStatus();
        }

        /// <summary>
        /// Checks whether the wizard is ready to work permanently and
        /// sets Next and Finish buttons accordingly.
        /// </summary>
        private void UpdateEnableStatus()
        {
            /// enable Next and Finish buttons only if everything is OK
            this.Wizard.EnableNext(EP.GetError(cmbBaseProfile) == "" &&
                EP.GetError(cmbTargetProfile) == "" &&
                m_segmSystemTagCheckerOfProfile.IsOK() &&
                m_segmSystemTagCheckerOfBaseProfile.IsOK() &&
                (cmbMRIGroup.SelectedIndex!=-1));
        }


    }
}
