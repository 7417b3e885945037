/*
 * A settings page lets the user pick a base and a target segmentation profile, a group from the
 * survey data provider, and how segments are sorted. OnLoad fills the lists and restores saved
 * values through GetProperty, falling back to defaults when a value is missing. It then runs the
 * profile handler on both combos so that the error marks match the restored state. Errors are kept
 * in the shared ErrorProvider EP and in two tag checkers bound to the profile combos. OnDeactivate
 * and ValidateState read these to report success, and OnDeactivate writes every value as a
 * parameter and as a result under the keys OnLoad reads.
 */
using dalraRa.Common;
using dalraRa.GpFunctions;
using dalraRa.ReportingRuntime;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace dalraRa.BA9Segmentation
{
    [Guid("4690A7C7-9D95-4826-A9BD-A0ED099D22F8")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ProfilesMRIGroupControl : Controls.Controls.CustomizationControlBase
    {
        #region Fields

        private ComboBox cmbMRIGroup;
        private Label label1;
        private Label label2;
        private ComboBox cmbTargetProfile;
        private ErrorProvider EP;
        private IContainer components;
        private RadioButton rbDescending;
        private RadioButton rbAscending;
        private ComboBox cmbSort;
        private CheckBox chbSort;
        private ComboBox cmbBaseProfile;
        private Label label3;
        private ComboBox comboBox2;
        private ErrorProvider errorProvider1;
        private ComboBox comboBox1;

        private ProfileSegmSystemTagChecker m_segmSystemTagCheckerOfProfile;
        private ProfileSegmSystemTagChecker m_segmSystemTagCheckerOfBaseProfile;
        #endregion

        public ProfilesMRIGroupControl()
        {
            InitializeComponent();
            // The checkers need the combos and EP that InitializeComponent creates, so they are
            // built after it; both are given the same EP the handlers below write to.
            m_segmSystemTagCheckerOfProfile = new ProfileSegmSystemTagChecker(cmbTargetProfile, this, EP);
            m_segmSystemTagCheckerOfBaseProfile = new ProfileSegmSystemTagChecker(cmbBaseProfile, this, EP);
            // The label text is a resource format string filled in with the provider title read
            // from the segmentation UI values.
            label1.Text = String.Format(RMW.GetStr("IDS_SELECT_MRI_GROUP", this), DatasetUtilities.ReadSegmentationUIValue("IDS_SEGMENTATION_PROVIDER_TITLE"));
        }

        #region Designer genrated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfilesMRIGroupControl));
            this.cmbMRIGroup = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbTargetProfile = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbBaseProfile = new System.Windows.Forms.ComboBox();
            this.chbSort = new System.Windows.Forms.CheckBox();
            this.cmbSort = new System.Windows.Forms.ComboBox();
            this.rbAscending = new System.Windows.Forms.RadioButton();
            this.rbDescending = new System.Windows.Forms.RadioButton();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.EP = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.EP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // cmbMRIGroup
            // 
            this.cmbMRIGroup.FormattingEnabled = true;
            this.EP.SetIconAlignment(this.cmbMRIGroup, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmbMRIGroup.IconAlignment"))));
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
            // cmbTargetProfile
            // 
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
            // cmbBaseProfile
            // 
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
            this.cmbSort.FormattingEnabled = true;
            this.cmbSort.Items.AddRange(new object[] {
            resources.GetString("cmbSort.Items"),
            resources.GetString("cmbSort.Items1")});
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
            // comboBox2
            // 
            this.comboBox2.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox2, "comboBox2");
            this.comboBox2.Name = "comboBox2";
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.Name = "comboBox1";
            // 
            // EP
            // 
            this.EP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.EP.ContainerControl = this;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // ProfilesMRIGroupControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rbDescending);
            this.Controls.Add(this.cmbTargetProfile);
            this.Controls.Add(this.rbAscending);
            this.Controls.Add(this.cmbMRIGroup);
            this.Controls.Add(this.cmbSort);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chbSort);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbBaseProfile);
            this.Controls.Add(this.label3);
            this.Name = "ProfilesMRIGroupControl";
            ((System.ComponentModel.ISupportInitialize)(this.EP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public override bool OnLoad()
        {
            bool bParamsSuccessfullyLoaded = base.OnLoad();

            // Both combos get the same array of names, so the same string instance appears in
            // each; cmbProfile_SelectedIndexChanged relies on that when it compares selections.
            string[] profilesNames = SSUtilitiesDesktop.GetSegmentationProfilesNames();
            cmbBaseProfile.Items.Clear(); 
            cmbBaseProfile.Items.AddRange(profilesNames);
            cmbTargetProfile.Items.Clear(); 
            cmbTargetProfile.Items.AddRange(profilesNames);

            string baseProfile = (string)GetProperty("SSBaseProfile", "BaseProfile");
            string targetProfile = (string)GetProperty("SSTargetProfile", "TargetProfile");

            // A saved name that is null or not in the list leaves SelectedIndex at -1, which the
            // fallbacks below handle.
            cmbBaseProfile.SelectedItem = baseProfile;
            cmbTargetProfile.SelectedItem = targetProfile;

            // To support backward compatibility we need to select any profile
            if (cmbTargetProfile.SelectedIndex == -1 && cmbTargetProfile.Items.Count > 0)
            {
                cmbTargetProfile.SelectedIndex = 0;
            }
            // Default base profile - Provider (if there are no input params from prev command)
            if (cmbBaseProfile.SelectedIndex == -1 && cmbBaseProfile.Items.Count > 0) 
            {
                // Example with profiles A, B and C and nothing saved: target gets index 0 (A) and
                // base gets index 1 (B), so the two differ; with a single profile both land on
                // index 0 and the handler flags them as equal.
                if (cmbBaseProfile.Items.Count > 1)
                {
                    cmbBaseProfile.SelectedIndex = 1;
                }
                else
                {
                    cmbBaseProfile.SelectedIndex = 0;
                }
            }

            // These explicit calls run validation and the tag checks on the restored selections,
            // whether or not the assignments above raised the event.
            cmbProfile_SelectedIndexChanged(cmbBaseProfile, new EventArgs());
            cmbProfile_SelectedIndexChanged(cmbTargetProfile, new EventArgs());

            // Groups
            string sGroup = (string)GetProperty("SSAdditionalGroup", "SSAdditionalGroup");

            cmbMRIGroup.Items.Clear();

            try
            {
                IMRIDataProvider MRIData = new MRISurveyData();
                if (MRIData != null)
                {
                    cmbMRIGroup.Items.AddRange(MRIData.Groups);
                }

                cmbMRIGroup.SelectedItem = sGroup;
                if (cmbMRIGroup.SelectedIndex == -1 && cmbMRIGroup.Items.Count > 0)
                {
                    cmbMRIGroup.SelectedIndex = 0;
                }
            }
            catch (BAException ex)
            {
                // A BAException here shows the message with its cause appended and marks the load
                // as failed, but the sort settings below are still restored.
                String sMsg = RMW.GetStr("IDS_ERR_SURVEY_DB_NOT_FOUND", this) + "\r\n" +
                    RMW.GetStr("IDS_CAUSE", this) + ": ";
                Utilities.ShowErrorMessage(Handle, sMsg + ex.Message);
                bParamsSuccessfullyLoaded = false;
            }
            // Sort field name
            string sSortField = (string)GetProperty("SSSortField", "SSSortField");
            cmbSort.SelectedItem = sSortField;
            if (cmbSort.SelectedIndex == -1 && cmbSort.Items.Count > 0)
            {
                cmbSort.SelectedIndex = 0;
            }
            // Sort way
            string sSortWay = (string)GetProperty("SSSortWay", "SSSortWay");
            // Any saved value other than "0", including a missing one, selects descending.
            rbAscending.Checked = (sSortWay == "0");
            rbDescending.Checked = !rbAscending.Checked;
            // Sort Segments
            var sortSegmentsProp = GetProperty("SSSortSegments", "SSSortSegments");
            // A missing value turns sorting on by default.
            chbSort.Checked = sortSegmentsProp == null? true : (bool)sortSegmentsProp;
            
            return bParamsSuccessfullyLoaded;
        }
        public override bool OnDeactivate()
        {
            bool bParamsSuccessfullySet = base.OnDeactivate();
            try
            {
                base.SetParameter("SSBaseProfile", "BaseProfile", cmbBaseProfile.SelectedItem);
                base.SetParameter("SSTargetProfile", "TargetProfile", cmbTargetProfile.SelectedItem);
                base.SetParameter("SSAdditionalGroup", "SSAdditionalGroup", cmbMRIGroup.SelectedItem);
                base.SetParameter("SSSortField", "SSSortField", cmbSort.SelectedItem);
                // "0" means ascending and "1" means descending, the same encoding OnLoad reads
                // back.
                base.SetParameter("SSSortWay", "SSSortWay", rbAscending.Checked ? "0" : "1");
                base.SetParameter("SSSortSegments", "SSSortSegments", chbSort.Checked);
            }
            catch (Exception) 
            {
                Utilities.ShowMessage(this.Handle, "Can't set parameters", MessageBoxIcon.Error);
                bParamsSuccessfullySet = false;
            }
            // Non-empty error text on either profile or on the group, or a failed tag check, makes
            // deactivation report failure, but the values are still written as results below.
            if (EP.GetError(cmbBaseProfile) != "" || EP.GetError(cmbTargetProfile) != "" ||
                EP.GetError(cmbMRIGroup) != "" ||
                !m_segmSystemTagCheckerOfProfile.IsOK() || !m_segmSystemTagCheckerOfBaseProfile.IsOK())
            {
                bParamsSuccessfullySet = false;
            }

            try
            {
                base.SetResult("SSBaseProfile", cmbBaseProfile.SelectedItem);
                base.SetResult("SSTargetProfile", cmbTargetProfile.SelectedItem);
                base.SetResult("SSAdditionalGroup", cmbMRIGroup.SelectedItem);
                base.SetResult("SSSortField", cmbSort.SelectedItem);
                base.SetResult("SSSortWay", rbAscending.Checked ? "0" : "1");
                base.SetResult("SSSortSegments", chbSort.Checked);
            }
            catch (Exception) 
            {
                Utilities.ShowMessage(this.Handle, "Can't set parameters", MessageBoxIcon.Error);
                bParamsSuccessfullySet = false;
            }

            return bParamsSuccessfullySet;
        }

        #region UI manipulating

        /// <summary>
        /// Shared by both profile combos. The == on SelectedItem compares object references, which
        /// works only because both lists hold the same string instances.
        /// </summary>
        private void cmbProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (((ComboBox)sender).SelectedIndex == -1)
            {
                EP.SetError((ComboBox)sender, RMW.GetStr("IDS_ERR_SPECIFY_PROFILE", this));
            }
            else
            {
                EP.SetError((ComboBox)sender, "");

                if (cmbBaseProfile.SelectedItem == cmbTargetProfile.SelectedItem)
                {
                    EP.SetError(cmbBaseProfile, RMW.GetStr("IDS_ERR_DIFF_PROFILES", this));
                    EP.SetError(cmbTargetProfile, RMW.GetStr("IDS_ERR_DIFF_PROFILES", this));
                    // While both combos name the same profile, the tag checks are skipped and both
                    // error marks stay set.
                    return;
                }
                 
                // Clearing both marks removes the equality error left on the other combo. Example:
                // base B and target B are both flagged; changing target to C clears the sender,
                // finds them unequal, then clears both. A "specify profile" error on an unselected
                // combo is left alone.
                if ((cmbBaseProfile.SelectedIndex != -1) && (cmbTargetProfile.SelectedIndex != -1))
                {
                    EP.SetError(cmbBaseProfile, "");
                    EP.SetError(cmbTargetProfile, "");
                }
                m_segmSystemTagCheckerOfProfile.Check();
                m_segmSystemTagCheckerOfBaseProfile.Check();
            }
        }

        /// <summary>
        /// This sets an error when nothing is selected. The error is cleared on a later valid
        /// selection.
        /// </summary>
        private void cmbMRIGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbMRIGroup.SelectedIndex == -1)
            {
                EP.SetError(cmbMRIGroup, string.Format(RMW.GetStr("IDS_SEG_GP_MRI_GROUP", this), DatasetUtilities.ReadSegmentationUIValue("IDS_SEGMENTATION_PROVIDER_TITLE")));
            }
            else
            {
                EP.SetError(cmbMRIGroup, "");
            }
        }

        private void chbSort_CheckedChanged(object sender, EventArgs e)
        {
            // The sort field and direction are usable only while sorting is checked; their values
            // are still stored when they are disabled.
            this.cmbSort.Enabled = chbSort.Checked;
            this.rbAscending.Enabled = chbSort.Checked;
            this.rbDescending.Enabled = chbSort.Checked;
        }

        #endregion

        public override bool ValidateState()
        {
            // Only the tag checkers are consulted here; error text in EP does not affect this
            // result.
            return (m_segmSystemTagCheckerOfProfile.IsOK() && m_segmSystemTagCheckerOfBaseProfile.IsOK());
        }
    }
}
