/*
 * Wizard page where the user picks a base profile and a target segmentation profile from the same
 * list of profile names, with an optional profile-base selector. ReadFromPropertySet stores saved
 * names in m_bProfile and m_tProfile. OnLoad fills both combo boxes, applies those names, then
 * runs the selection handler for each box. The handler loads the chosen profile file and its
 * folder metadata, sets error icons on EP and warnings on warningEP, and runs the tag checkers.
 * UpdateEnableStatus then enables Next only when both boxes are error-free and both checkers pass.
 * Selections are written under page-prefixed keys as page state and under unprefixed keys as
 * results.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using dalraRa.Common;
using System.IO;
using dalraRa.Repository;
using dalraRa.CommonPages;
using dalraRa.GpFunctions;

namespace dalraRa.BA9Segmentation
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None),
    System.Runtime.InteropServices.Guid("7233D656-6EA6-4870-B245-FC9B63B69DA3")]
    public partial class ProfilesSelectionPage : BaseStaticImagePage
    {
        /// <summary>
        /// Profile names restored from the property set and applied in OnLoad; the empty default
        /// matches no item, so the selection falls back to the first profile.
        /// </summary>
        private string m_bProfile = "";
        private string m_tProfile = "";
        private bool m_bCheckVolumeInformation = false;

        /// <summary>
        /// Compared with each combo's selected item to decide whether that box's profile must be
        /// reloaded.
        /// </summary>
        string m_strBaseProfileFullName = "";
        string m_strTargetProfileFullName = "";
        /// <summary>
        /// Loaded profile data, compared for matching bases and, for the target, checked for
        /// volumetric data.
        /// </summary>
        ProfileDataClass m_profBase = null;
        ProfileDataClass m_profTarg = null;

        /// <summary>
        /// Each checker is tied to one combo box and reports to EP; both must report IsOK for Next
        /// to be enabled.
        /// </summary>
        private ProfileSegmSystemTagChecker m_segmSystemTagCheckerOfProfile;
        private ProfileSegmSystemTagChecker m_segmSystemTagCheckerOfBaseProfile;

        public ProfilesSelectionPage(bool showBases, bool checkVolumeInformation)
        {
            Utilities.InitUICulture();
            
            InitializeComponent();

            m_segmSystemTagCheckerOfProfile = new ProfileSegmSystemTagChecker(this.cmbTargetProfile, this, EP);
            m_segmSystemTagCheckerOfBaseProfile = new ProfileSegmSystemTagChecker(this.cmbBaseProfile, this, EP);
            
            // When showBases is false the bases control is hidden, and both write methods then
            // skip the SSProfilesBase key.
            this.lblBases.Visible = showBases;
            this.gpBasesCtrl.Visible = showBases;

            m_bCheckVolumeInformation = checkVolumeInformation;
        }

        public ProfilesSelectionPage()
            : this(false, false)
        { }

        public override bool OnLoad()
        {
            bool bOk = base.OnLoad();

            string[] profileNames = SSUtilitiesDesktop.GetSegmentationProfilesNames();
            this.cmbBaseProfile.Items.Clear();
            this.cmbBaseProfile.Items.AddRange(profileNames);

            cmbTargetProfile.Items.Clear();
            cmbTargetProfile.Items.AddRange(profileNames);

            cmbBaseProfile.SelectedItem = m_bProfile;
            cmbTargetProfile.SelectedItem = m_tProfile;

            // A restored name that is null, empty or no longer in the list leaves index -1, so the
            // first profile is chosen; with no profiles at all, both boxes stay at -1.
            if (cmbBaseProfile.SelectedIndex == -1 && cmbBaseProfile.Items.Count > 0)
            {
                cmbBaseProfile.SelectedIndex = 0;
            }

            if (cmbTargetProfile.SelectedIndex == -1 && cmbTargetProfile.Items.Count > 0)
            {
                cmbTargetProfile.SelectedIndex = 0;
            }
            // Runs the handler for both boxes so profiles load and errors are set even when
            // assigning the selection raised no change event, as with an empty list where both
            // boxes stay at -1.
            cmbProfile_SelectedIndexChanged(this.cmbBaseProfile, new EventArgs());
            cmbProfile_SelectedIndexChanged(this.cmbTargetProfile, new EventArgs());
            return bOk;
        }

        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null) return;

            // A missing or non-string value yields null through the as casts; an exception from
            // GetProperty is swallowed, so values not yet read keep their earlier contents.
            try
            {
                m_bProfile = propertySet.GetProperty(this.PageName + ".SSBaseProfile") as string;
                m_tProfile = propertySet.GetProperty(this.PageName + ".SSTargetProfile") as string;

                string strBase = propertySet.GetProperty(this.PageName + ".SSProfilesBase") as string;
                this.gpBasesCtrl.SelectedProfileBase = strBase == null ? "" : strBase;
            }
            catch (Exception) { }
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null) return;

            propertySet.SetProperty(this.PageName + ".SSBaseProfile", cmbBaseProfile.SelectedItem);
            propertySet.SetProperty(this.PageName + ".SSTargetProfile", cmbTargetProfile.SelectedItem);
            // The profile base is only written while the bases control is visible.
            if (gpBasesCtrl.Visible)
                propertySet.SetProperty(this.PageName + ".SSProfilesBase", this.gpBasesCtrl.SelectedProfileBase);
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null) return;

            // Results carry the same values as WriteToPropertySet but under keys without the
            // page-name prefix.
            propertySet.SetProperty("SSBaseProfile", cmbBaseProfile.SelectedItem);
            propertySet.SetProperty("SSTargetProfile", cmbTargetProfile.SelectedItem);
            
            if (gpBasesCtrl.Visible)
                propertySet.SetProperty("SSProfilesBase", this.gpBasesCtrl.SelectedProfileBase);
        }

        private void cmbProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            SegProfileMetadataClass sourceProf_Metadata = null;
            SegProfileMetadataClass targetProf_Metadata = null;

            ComboBox cmbCurrType = (ComboBox)sender;
            // With no selection this box gets an error and Next is updated without loading
            // anything.
            if (cmbCurrType.SelectedIndex == -1)
            {
                EP.SetError(cmbCurrType, RMW.GetStr("IDS_ERR_SPECIFY_PROFILE", this));
                UpdateEnableStatus();
                return;
            }
            else EP.SetError(cmbCurrType, "");

            // If the stored value equals the selected item, the sender's profile data and metadata
            // are left as they are and nothing is reloaded.
            bool baseProfChanged = m_strBaseProfileFullName != cmbBaseProfile.SelectedItem as string;
            bool targetProfChanged = m_strTargetProfileFullName != cmbTargetProfile.SelectedItem as string;

            
            if (sender.Equals(cmbBaseProfile) && baseProfChanged)
            {
                string profName = cmbBaseProfile.SelectedItem as string;
                m_strBaseProfileFullName = SSUtilitiesDesktop.GetProfileFullPath(profName);
                m_profBase = ProfileDataClass.DeserializeFromFile(m_strBaseProfileFullName);
                // Metadata is read from the folder that holds the profile file; it is only set
                // here, so it stays null when the other box raised the event.
                sourceProf_Metadata = SegProfileMetadataClass.Deserialize(Path.GetDirectoryName(m_strBaseProfileFullName));

                // Only while the page is visible does a newly loaded base profile's Base overwrite
                // the bases control.
                if (Visible)
                {
                    if (baseProfChanged && m_profBase.Base != null)
                        gpBasesCtrl.SelectedProfileBase = m_profBase.Base;
                }
            }

            if (sender.Equals(cmbTargetProfile) && targetProfChanged)
            {
                string profName = cmbTargetProfile.SelectedItem as string;
                m_strTargetProfileFullName = SSUtilitiesDesktop.GetProfileFullPath(profName);
                m_profTarg = ProfileDataClass.DeserializeFromFile(m_strTargetProfileFullName);
                targetProf_Metadata = SegProfileMetadataClass.Deserialize(Path.GetDirectoryName(m_strTargetProfileFullName));

                // Volumetric warnings go to warningEP, which UpdateEnableStatus never reads, so a
                // target without volumetric data shows a warning but doesn't block Next.
                if (m_bCheckVolumeInformation)
                {
                    if (!m_profTarg.HasVolumetricData)
                    {
                        DisplayVolumetricInfoWarning(sender as Control);
                    }
                    else
                    {
                        this.warningEP.SetError(sender as Control, "");
                    }
                }
            }

            // Choosing the same item in both boxes flags both boxes and returns before the base
            // comparison and tag checks.
            if (cmbBaseProfile.SelectedItem == cmbTargetProfile.SelectedItem)
            {
                EP.SetError(cmbBaseProfile, RMW.GetStr("IDS_ERR_DIFF_PROFILES", this));
                EP.SetError(cmbTargetProfile, RMW.GetStr("IDS_ERR_DIFF_PROFILES", this));
                UpdateEnableStatus();
                return;
            }

            // Clears both boxes' errors, including an earlier same-profile error, only when each
            // box has a selection.
            if (cmbBaseProfile.SelectedIndex != -1 && cmbTargetProfile.SelectedIndex != -1)
            {
                EP.SetError(cmbBaseProfile, "");
                EP.SetError(cmbTargetProfile, "");
            }

            if (Visible)
            {
                SSUtilitiesDesktop.CheckProfilesBasesAndShowWarningMsg(m_profBase, m_profTarg, this);
            }

            {
                // Each checker gets metadata only when its own box just loaded a profile;
                // otherwise it is passed null.
                m_segmSystemTagCheckerOfBaseProfile.Check(sourceProf_Metadata);
            }

            {
                m_segmSystemTagCheckerOfProfile.Check(targetProf_Metadata);
            }
         
            UpdateEnableStatus();
        }

        /// <summary>
        /// Next is enabled only when EP holds no error text for either box and both tag checkers
        /// report OK.
        /// </summary>
        private void UpdateEnableStatus()
        {
            Wizard.EnableNext(
                EP.GetError(     cmbBaseProfile) == "" &&
                EP.GetError(     cmbTargetProfile) == "" &&
                m_segmSystemTagCheckerOfProfile.IsOK() &&
                m_segmSystemTagCheckerOfBaseProfile.IsOK()
                );
        }

        private void DisplayVolumetricInfoWarning(Control o)
        {
            string strWarning = RMW.GetStr("IDS_NO_VOLUMETRIC_INFORMATION", this);
            this.warningEP.SetError(o, strWarning);
        }
    }
}
