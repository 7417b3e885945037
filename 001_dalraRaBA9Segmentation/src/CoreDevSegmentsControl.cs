/*
 * Provides a wizard page that picks a base and a target segmentation profile, then either numeric
 * penetration and index thresholds or a target group with a core and a developmental target.
 * OnLoad fills the profile and target-group lists and restores stored values through GetProperty.
 * It then calls the change handlers directly, so error icons, enabled boxes and dependent lists
 * match the restored state. The handlers record problems in one ErrorProvider, run three
 * segmentation-tag checkers and call FireSelectedTGOrProfileChanged. OnDeactivate writes every
 * value back through SetParameter and SetResult, and it reports failure when any error message is
 * set or any checker fails.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;
using dalraRa.Controls.Controls;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Repository;
using dalraRa.GpFunctions;

namespace dalraRa.BA9Segmentation
{
	/// <summary>
	/// Summary description for CoreDevSegmentsControl.
	/// </summary>
	[Guid("7066F5A7-AEF0-4f68-BA07-E778108197C2")]
	[ClassInterface(ClassInterfaceType.None)]
	public class CoreDevSegmentsControl : CustomizationControlBase
	{
		/// <summary>
		/// Shared by this control and all three checkers; a non-empty error string on a control is
		/// what OnDeactivate treats as blocking.
		/// </summary>
		private ErrorProvider EP;
		protected System.Windows.Forms.Panel panelThreshold;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox cmbTargetGroups;
		private System.Windows.Forms.TextBox tbIndexThreshold;
		private System.Windows.Forms.TextBox tbPenetrationThreshold;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		protected System.Windows.Forms.Panel panelProfiles;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		protected ComboBox cmbTargetProfile;
        protected ComboBox cmbBaseProfile;
        private RadioButton radioButton1;
        private RadioButton rbUseTG;
        private Label label7;
        private ComboBox cmbDEVELOPMENTALTarget;
        private Label label2;
        private ComboBox cmbCORETarget;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Checks the selected target group; the group handler passes it the loaded metadata, and
        /// rbUseTG_CheckedChanged either runs it or clears its error.
        /// </summary>
        protected TGSegmSystemTagChecker m_segmSystemTagCheckerOfTG = null;
        protected ProfileSegmSystemTagChecker m_segmSystemTagCheckerOfProfile = null;
        protected ProfileSegmSystemTagChecker m_segmSystemTagCheckerOfBaseProfile = null;

		public CoreDevSegmentsControl()
		{
			Utilities.InitUICulture();
			//
			// Required for Designer support
			//
			InitializeComponent();
            
            // Created only after InitializeComponent, because each checker needs the combo box and
            // the EP that it creates.
            m_segmSystemTagCheckerOfProfile = new ProfileSegmSystemTagChecker( cmbTargetProfile, this, EP );
            m_segmSystemTagCheckerOfBaseProfile = new ProfileSegmSystemTagChecker( cmbBaseProfile, this, EP );

            // Gives the target-group combo the same error icon alignment that the resources set
            // for the target profile combo.
            EP.SetIconAlignment(this.cmbTargetGroups, EP.GetIconAlignment(this.cmbTargetProfile));
            m_segmSystemTagCheckerOfTG = new TGSegmSystemTagChecker( cmbTargetGroups, this, EP);

            // A second handler on rbUseTG, besides radioButton2_CheckedChanged wired in
            // InitializeComponent, so that switching mode runs or clears the target-group check.
            this.rbUseTG.CheckedChanged += new EventHandler(rbUseTG_CheckedChanged);
        }

		#region ICustomizationControl

		public override bool OnLoad()
		{
            bool result = base.OnLoad();
			
			// Both profile lists receive the same string objects from one array, which
			// cmbProfile_SelectedIndexChanged relies on when it compares selections.
			string[] profiles = SSUtilitiesDesktop.GetSegmentationProfilesNames();
			cmbBaseProfile.Items.Clear();
			cmbBaseProfile.Items.AddRange(profiles);
			cmbTargetProfile.Items.Clear();
			cmbTargetProfile.Items.AddRange(profiles);

			string sBaseProfile = (string)GetProperty("SSBaseProfile", "BaseProfile");
			string sTargetProfile = (string)GetProperty("SSTargetProfile", "TargetProfile");
			string sPenetr = (string)GetProperty("SegmentationStudyPenetrationThreshold", "PenetrationThreshold");
			string sIndexes = (string)GetProperty("SegmentationStudyIndexThreshold", "IndexThresholds");
            string sSegMethod = (string)GetProperty("SegAnalysisSegMethod", "SegmentatiomMethod");
            string sTargetGroups = (string)GetProperty("SegAnalysisTargetGroup", "TargetGroup");
            string sCoreTarget = (string)GetProperty("SegAnalysisCoreTarget", "CoreTarget");
            string sDevelopmantalTarget = (string)GetProperty("SegAnalysisDevelopmantalTarget", "DevTarget");


			// When nothing is stored, the thresholds default to penetration 4 and index 110;
			// profiles have no stored default and are picked further down instead.
			if (sPenetr == null)
			{
				sPenetr = "4";
			}
			if (sIndexes == null)
			{
				sIndexes = "110";
			}

			// A stored name that is null or absent from the list leaves the combo with no
			// selection, which is the SelectedIndex == -1 case handled below.
			cmbBaseProfile.SelectedItem = sBaseProfile;
			cmbTargetProfile.SelectedItem = sTargetProfile;
			tbPenetrationThreshold.Text = sPenetr;
			tbIndexThreshold.Text = sIndexes;

            // Any stored method other than exactly "Use Target Group", null included, selects
            // threshold mode.
            if (sSegMethod == "Use Target Group")
            {
                rbUseTG.Checked = true;
            }
            else
            {
                radioButton1.Checked = true;
            }
            // Called directly because setting Checked to the value it already has raises no event;
            // this enables the threshold boxes only in threshold mode.
            radioButton1_CheckedChanged(this, new EventArgs());
            radioButton2_CheckedChanged(this, new EventArgs());

			if ((cmbTargetProfile.SelectedIndex == -1) && (cmbTargetProfile.Items.Count > 0)) 
				cmbTargetProfile.SelectedIndex = 0;
			// The base profile defaults to the second entry when there are two or more, so it
			// starts different from the target; with profiles A, B, C and nothing stored, the
			// target gets A and the base gets B.
			if ((cmbBaseProfile.SelectedIndex == -1) && (cmbBaseProfile.Items.Count > 0)) 
			{
                if (cmbBaseProfile.Items.Count > 1)
                    cmbBaseProfile.SelectedIndex = 1;
                else
                    cmbBaseProfile.SelectedIndex = 0;
			}

            // Replayed so the error icons and both profile tag checks reflect the restored
            // selections.
            cmbProfile_SelectedIndexChanged(this.cmbBaseProfile, new EventArgs());
            cmbProfile_SelectedIndexChanged(this.cmbTargetProfile, new EventArgs());
			// tb_TextChanged validates both boxes whatever the sender, marking any text that
			// double.Parse rejects.
			tb_TextChanged(tbIndexThreshold, new EventArgs());
			tb_TextChanged(tbPenetrationThreshold, new EventArgs());

            cmbTargetGroups.BeginUpdate();
            cmbTargetGroups.Items.Clear();
            BASegmentationTargetGroupsFolder tgFolder = (BASegmentationTargetGroupsFolder)Utilities.GetActiveProject(m_application).TargetGroupsFolder;
            IArray names = tgFolder.GetItemsNames(null);
            for (int i = 0; i < names.Count; i++)
            {
                cmbTargetGroups.Items.Add(names.get_Element(i));
            }
            cmbTargetGroups.EndUpdate();
            if (cmbTargetGroups.Items.Count > 0)
            {
                // Moving from no selection to index 0 raises SelectedIndexChanged, so the group
                // handler already loads this group's targets here.
                cmbTargetGroups.SelectedIndex = 0;
            }
            cmbTargetGroups.SelectedIndexChanged += new EventHandler(cmbTargetGroups_SelectedIndexChanged);

            // A stored group is reselected, or the first group if it is missing. The handler then
            // refills the target lists before the stored core and developmental names are
            // reapplied, because refilling would overwrite them.
            if (cmbTargetGroups.Items.Count > 0 && sTargetGroups != "" && sTargetGroups != null)
            {
                SelectComboBoxItem(cmbTargetGroups, sTargetGroups);
                cmbTargetGroups_SelectedIndexChanged(this, new System.EventArgs());

                if (sCoreTarget != "" && sCoreTarget != null)
                    SelectComboBoxItem(cmbCORETarget, sCoreTarget);
                if (sDevelopmantalTarget != "" && sDevelopmantalTarget != null)
                    SelectComboBoxItem(cmbDEVELOPMENTALTarget, sDevelopmantalTarget);
            }
            // When no group was saved, runs the group handler, which refills the target lists with
            // their default choices.
            else if (cmbTargetGroups.Items.Count > 0)
                cmbTargetGroups_SelectedIndexChanged(cmbTargetGroups, new EventArgs());
            // Replayed so the target-group checker runs, or its error is removed, according to the
            // restored mode.
            rbUseTG_CheckedChanged(this.rbUseTG, new EventArgs());

			return result;
		}

		/// <summary>
		/// Saves the values even when the page is invalid. The two save blocks are guarded
		/// separately, and a failure in either shows a message and makes the result false.
		/// </summary>
		public override bool OnDeactivate()
		{
            bool result = base.OnDeactivate();


            string sSegMethod;
            // These strings must match the text that OnLoad compares against, so that the mode
            // survives a round trip.
            if (this.radioButton1.Checked == true)
            {
                sSegMethod = "Use Threshold Values";
            }
            else
            {
                sSegMethod = "Use Target Group";
            }

            try
            {
                SetParameter("SSBaseProfile", "BaseProfile", cmbBaseProfile.SelectedItem);
                SetParameter("SSTargetProfile", "TargetProfile", cmbTargetProfile.SelectedItem);
                SetParameter("SegmentationStudyPenetrationThreshold", "PenetrationThreshold", tbPenetrationThreshold.Text);
                SetParameter("SegmentationStudyIndexThreshold", "IndexThresholds", tbIndexThreshold.Text);
                SetParameter("SegAnalysisSegMethod", "SegmentatiomMethod", sSegMethod);
                // For these drop-down lists, Text is the selected item's text, or empty when
                // nothing is selected.
                SetParameter("SegAnalysisTargetGroup", "TargetGroup", this.cmbTargetGroups.Text);
                SetParameter("SegAnalysisCoreTarget", "CoreTarget", this.cmbCORETarget.Text);
                SetParameter("SegAnalysisDevelopmantalTarget", "DevTarget", this.cmbDEVELOPMENTALTarget.Text);
            }
            catch (Exception ignored)
            {
                ignored = null;
                Utilities.ShowMessage(Handle, "Can't set parameters", MsgType.Error);
                result = false;
            }
            
			// Fails the page if any of the four inputs has an error message or any checker fails;
			// all three checkers are consulted here in either mode, unlike ValidateState.
			if (EP.GetError(cmbBaseProfile) != "" || 
				EP.GetError(cmbTargetProfile) != "" || 
				EP.GetError(tbPenetrationThreshold) != "" || 
                EP.GetError(tbIndexThreshold) != "" ||
                !m_segmSystemTagCheckerOfBaseProfile.IsOK() ||
                !m_segmSystemTagCheckerOfProfile.IsOK() ||
                !m_segmSystemTagCheckerOfTG.IsOK())
			{
				result = false;
			}

            try
            {
                SetResult("SSBaseProfile", cmbBaseProfile.SelectedItem);
                SetResult("SSTargetProfile", cmbTargetProfile.SelectedItem);
                SetResult("SegmentationStudyPenetrationThreshold", tbPenetrationThreshold.Text);
                SetResult("SegmentationStudyIndexThreshold", tbIndexThreshold.Text);
                SetResult("SegAnalysisSegMethod", sSegMethod);
                SetResult("SegAnalysisTargetGroup", this.cmbTargetGroups.Text);
                SetResult("SegAnalysisCoreTarget", this.cmbCORETarget.Text);
                SetResult("SegAnalysisDevelopmantalTarget", this.cmbDEVELOPMENTALTarget.Text);
            }
            catch (Exception ignored)
            {
                ignored = null;
                Utilities.ShowMessage(Handle, "Can't set parameters", MsgType.Error);
                result = false;
            }

            return result;
		}

		#endregion

        /// <summary>
        /// The getter returns the selected group name or an empty string; the setter selects the
        /// matching name, falling back to the first group.
        /// </summary>
        [WizardParamProperty(DefaultValue = "")]
        [ResultProperty(LinkedTo = "SegAnalysisTargetGroup")]
        public string SelectedTargetGroupName
        {
            get
            {
                return GetComboBoxItem(cmbTargetGroups);
            }
            set
            {
                SelectComboBoxItem(cmbTargetGroups, value);
            }
        }

        /// <summary>
        /// Builds the group's metadata path from the target-groups folder and the selected name,
        /// then loads the target data from the file that the metadata names. Every target name goes
        /// into both lists. Core takes the first target and developmental the second when there are
        /// two or more: targets T1, T2 give core T1 and developmental T2, while a single T1 fills
        /// both.
        /// </summary>
        private void cmbTargetGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
            cmbCORETarget.BeginUpdate();
            cmbCORETarget.Items.Clear();
            cmbDEVELOPMENTALTarget.BeginUpdate();
            cmbDEVELOPMENTALTarget.Items.Clear();

            BASegmentationTargetGroupsFolder tgFolder = (BASegmentationTargetGroupsFolder)Utilities.GetActiveProject(m_application).TargetGroupsFolder;
            TargetGroupMetadataClass tgClass = TargetGroupMetadataClass.Deserialize(System.IO.Path.Combine(tgFolder.FullPath, cmbTargetGroups.Text));
            TargetGroupDataClass tgDataClass = TargetGroupDataClass.DeserializeFromFile(tgClass.TargetGroupFile);

            m_segmSystemTagCheckerOfTG.Check(tgClass);

            foreach (string name in tgDataClass.GetTargetNames())
            {
                cmbCORETarget.Items.Add(name);
                cmbDEVELOPMENTALTarget.Items.Add(name);
            }

            cmbCORETarget.SelectedIndex = 0;
            cmbDEVELOPMENTALTarget.SelectedIndex = 0;
            if (cmbDEVELOPMENTALTarget.Items.Count > 1)
                cmbDEVELOPMENTALTarget.SelectedIndex = 1;

            cmbCORETarget.EndUpdate();
            cmbDEVELOPMENTALTarget.EndUpdate();

            // Notifies listeners only after both target lists are refilled and selected.
            FireSelectedTGOrProfileChanged();
        }

        /// <summary>
        /// Returns the selected item's text, or an empty string when the combo is null or has no
        /// selection.
        /// </summary>
        private string GetComboBoxItem(ComboBox pCombo)
        {
            if (pCombo != null && pCombo.SelectedItem != null)
            {
                return pCombo.SelectedItem.ToString();
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// An empty list is left untouched. A null, empty or unmatched name selects the first item;
        /// FindStringExact ignores case, so "north" matches "North".
        /// </summary>
        private void SelectComboBoxItem(ComboBox pCombo, string sItem)
        {
            if (pCombo != null && pCombo.Items.Count > 0)
            {
                int iFind = (sItem != null && sItem.Length > 0) ? pCombo.FindStringExact(sItem) : -1;
                pCombo.SelectedIndex = (iFind != -1) ? iFind : 0;
            }
        }

        /// <summary>
        /// Collects the positive cluster weights of the base and target profiles by cluster ID,
        /// with a later duplicate ID overwriting an earlier one. Over all clusters of all targets
        /// in the selected group that both profiles contain, it finds the smallest base/target
        /// weight ratio and the smallest base weight, and writes both to the text boxes.
        /// </summary>
        private void CreateThresholdProfileAndIndex(out double index, out double prcComp)
        {
            Hashtable baseClusters = new Hashtable();
            Hashtable otherClusters = new Hashtable();
            string sProfileBase = (string)cmbBaseProfile.SelectedItem;
            SegProfileMetadataClass profileClass = null;
            BAInterfaces.IBARepository reposit = Repository.BARepository.Default;
            BAInterfaces.IBAProject proj = reposit.GetProject(Utilities.GetProjectProperty(m_application));
            BAInterfaces.IBASegmentationProfilesFolder profiles = proj.SegmentationProfilesFolder;
            string sFolder = profiles.Path;
            string sProfilePath = System.IO.Path.Combine(sFolder, sProfileBase);
            profileClass = SegProfileMetadataClass.Deserialize(sProfilePath);
            foreach (ProfileDataClass.ClusterDataClass dataClass in profileClass.ProfileData.Clusters)
            {
                if (dataClass.Weight > 0)
                {
                    baseClusters[dataClass.ID] = dataClass.Weight;
                }
            }

            string sProfileOther = (string)cmbTargetProfile.SelectedItem;
            sProfilePath = System.IO.Path.Combine(sFolder, sProfileOther);
            profileClass = SegProfileMetadataClass.Deserialize(sProfilePath);
            foreach (ProfileDataClass.ClusterDataClass dataClass in profileClass.ProfileData.Clusters)
            {
                if (dataClass.Weight > 0)
                {
                    otherClusters[dataClass.ID] = dataClass.Weight;
                }
            }

            sFolder = Utilities.GetActiveProject(m_application).TargetGroupsFolder.Path;
            string sTargetGroup = SelectedTargetGroupName;
            string sGroupPath = System.IO.Path.Combine(sFolder, sTargetGroup);
            TargetGroupMetadataClass tgClass = TargetGroupMetadataClass.Deserialize(sGroupPath);
            TargetGroupDataClass tgData = tgClass.TargetGroupData;
            // Both minima start at 10000. If no group cluster is in both profiles, they stay
            // there, giving index 1000000 and penetration 10000.
            double ind = 10000;
            double gr = 10000;
            foreach (TargetGroupDataClass.TargetInfo info in tgClass.TargetGroupData.Targets)
            {
                foreach (TargetGroupDataClass.ClusterInfo cluster in info.Clusters)
                {
                    if (baseClusters.ContainsKey(cluster.ClusterCode)
                        && otherClusters.ContainsKey(cluster.ClusterCode)
                        )
                    {
                        // Keeps the smaller of the running minimum and this cluster's ratio; base
                        // 3 over target 2 gives 1.5, which the rounding step turns into an index
                        // of 150.
                        ind = ((((double)baseClusters[cluster.ClusterCode])/((double)otherClusters[cluster.ClusterCode]))>=ind) ? ind : ((((double)baseClusters[cluster.ClusterCode])/((double)otherClusters[cluster.ClusterCode])));
                        gr = ((double)baseClusters[cluster.ClusterCode]) >= gr ? gr : ((double)baseClusters[cluster.ClusterCode]);
                    }
                }
            }
            // The index is the minimum ratio as a percentage, rounded to two decimals; the
            // penetration is the minimum base weight, also rounded. Setting the text boxes raises
            // tb_TextChanged validation.
            index = Math.Round(ind * 100, 2);
            prcComp = Math.Round(gr, 2);
            tbIndexThreshold.Text = index.ToString();
            tbPenetrationThreshold.Text = prcComp.ToString();
        }

        /// <summary>
        /// Shared by both profile combos. With no selection, it marks the sender and stops before
        /// the tag checks or notification run.
        /// </summary>
        private void cmbProfile_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (((ComboBox)sender).SelectedIndex == -1)
            {
                EP.SetError((Control)sender, RMW.GetStr("IDS_ERR_SPECIFY_PROFILE", this));
                return;
            }
            EP.SetError((Control)sender, "");

            // Both lists hold the same string objects, so comparing the selected items by
            // reference matches when the same name is chosen; both combos are then marked.
            if (cmbBaseProfile.SelectedItem == cmbTargetProfile.SelectedItem)
            {
                EP.SetError(cmbBaseProfile, RMW.GetStr("IDS_ERR_DIFF_PROFILES", this));
                EP.SetError(cmbTargetProfile, RMW.GetStr("IDS_ERR_DIFF_PROFILES", this));
                return;
            }

            // Clears both icons once both combos hold different selections, so a leftover "same
            // profile" error on the other combo is removed as well.
            if (cmbBaseProfile.SelectedIndex != -1 && cmbTargetProfile.SelectedIndex != -1)
            {
                EP.SetError(cmbBaseProfile, "");
                EP.SetError(cmbTargetProfile, "");
            }

            m_segmSystemTagCheckerOfProfile.Check();
            m_segmSystemTagCheckerOfBaseProfile.Check();

			FireSelectedTGOrProfileChanged();
        }


		
		/// <summary>
		/// double.Parse uses the current culture, so the accepted decimal separator follows the UI
		/// culture; empty text fails.
		/// </summary>
		private void tb_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				double.Parse(tbPenetrationThreshold.Text);
				EP.SetError(tbPenetrationThreshold, "");
			}
			catch(Exception)
			{
				EP.SetError(tbPenetrationThreshold, RMW.GetStr("IDS_ERR_THREASHOLD_VAL", this));
			}

			try
			{
				double.Parse(tbIndexThreshold.Text);
				EP.SetError(tbIndexThreshold, "");
			}
			catch(Exception)
			{
				EP.SetError(tbIndexThreshold, RMW.GetStr("IDS_ERR_THREASHOLD_VAL", this));
			}
		}


        #region Wizard Pages code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CoreDevSegmentsControl));
            this.EP = new System.Windows.Forms.ErrorProvider(this.components);
            this.cmbTargetProfile = new System.Windows.Forms.ComboBox();
            this.cmbBaseProfile = new System.Windows.Forms.ComboBox();
            this.panelThreshold = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.cmbDEVELOPMENTALTarget = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbCORETarget = new System.Windows.Forms.ComboBox();
            this.rbUseTG = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbTargetGroups = new System.Windows.Forms.ComboBox();
            this.tbIndexThreshold = new System.Windows.Forms.TextBox();
            this.tbPenetrationThreshold = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.panelProfiles = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.EP)).BeginInit();
            this.panelThreshold.SuspendLayout();
            this.panelProfiles.SuspendLayout();
            this.SuspendLayout();
            // 
            // EP
            // 
            this.EP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.EP.ContainerControl = this;
            resources.ApplyResources(this.EP, "EP");
            // 
            // cmbTargetProfile
            // 
            this.cmbTargetProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.EP.SetIconAlignment(this.cmbTargetProfile, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmbTargetProfile.IconAlignment"))));
            resources.ApplyResources(this.cmbTargetProfile, "cmbTargetProfile");
            this.cmbTargetProfile.Name = "cmbTargetProfile";
            this.cmbTargetProfile.SelectedIndexChanged += new System.EventHandler(this.cmbProfile_SelectedIndexChanged);
            // 
            // cmbBaseProfile
            // 
            this.cmbBaseProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.EP.SetIconAlignment(this.cmbBaseProfile, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmbBaseProfile.IconAlignment"))));
            resources.ApplyResources(this.cmbBaseProfile, "cmbBaseProfile");
            this.cmbBaseProfile.Name = "cmbBaseProfile";
            this.cmbBaseProfile.SelectedIndexChanged += new System.EventHandler(this.cmbProfile_SelectedIndexChanged);
            // 
            // panelThreshold
            // 
            this.panelThreshold.Controls.Add(this.label7);
            this.panelThreshold.Controls.Add(this.cmbDEVELOPMENTALTarget);
            this.panelThreshold.Controls.Add(this.label2);
            this.panelThreshold.Controls.Add(this.cmbCORETarget);
            this.panelThreshold.Controls.Add(this.rbUseTG);
            this.panelThreshold.Controls.Add(this.radioButton1);
            this.panelThreshold.Controls.Add(this.label4);
            this.panelThreshold.Controls.Add(this.cmbTargetGroups);
            this.panelThreshold.Controls.Add(this.tbIndexThreshold);
            this.panelThreshold.Controls.Add(this.tbPenetrationThreshold);
            this.panelThreshold.Controls.Add(this.label6);
            this.panelThreshold.Controls.Add(this.label5);
            resources.ApplyResources(this.panelThreshold, "panelThreshold");
            this.panelThreshold.Name = "panelThreshold";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            this.label7.Click += new System.EventHandler(this.label7_Click);
            // 
            // cmbDEVELOPMENTALTarget
            // 
            this.cmbDEVELOPMENTALTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbDEVELOPMENTALTarget, "cmbDEVELOPMENTALTarget");
            this.cmbDEVELOPMENTALTarget.Name = "cmbDEVELOPMENTALTarget";
            this.cmbDEVELOPMENTALTarget.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cmbCORETarget
            // 
            this.cmbCORETarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbCORETarget, "cmbCORETarget");
            this.cmbCORETarget.Name = "cmbCORETarget";
            // 
            // rbUseTG
            // 
            resources.ApplyResources(this.rbUseTG, "radioButton2");
            this.rbUseTG.Name = "radioButton2";
            this.rbUseTG.TabStop = true;
            this.rbUseTG.UseVisualStyleBackColor = true;
            this.rbUseTG.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            // 
            // radioButton1
            // 
            resources.ApplyResources(this.radioButton1, "radioButton1");
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.TabStop = true;
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // cmbTargetGroups
            // 
            this.cmbTargetGroups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbTargetGroups, "cmbTargetGroups");
            this.cmbTargetGroups.Name = "cmbTargetGroups";
            this.cmbTargetGroups.SelectedIndexChanged += new System.EventHandler(this.cmbTargetGroups_SelectedIndexChanged);
            // 
            // tbIndexThreshold
            // 
            resources.ApplyResources(this.tbIndexThreshold, "tbIndexThreshold");
            this.tbIndexThreshold.Name = "tbIndexThreshold";
            this.tbIndexThreshold.TextChanged += new System.EventHandler(this.tb_TextChanged);
            // 
            // tbPenetrationThreshold
            // 
            resources.ApplyResources(this.tbPenetrationThreshold, "tbPenetrationThreshold");
            this.tbPenetrationThreshold.Name = "tbPenetrationThreshold";
            this.tbPenetrationThreshold.TextChanged += new System.EventHandler(this.tb_TextChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // panelProfiles
            // 
            this.panelProfiles.Controls.Add(this.label1);
            this.panelProfiles.Controls.Add(this.label3);
            this.panelProfiles.Controls.Add(this.cmbTargetProfile);
            this.panelProfiles.Controls.Add(this.cmbBaseProfile);
            resources.ApplyResources(this.panelProfiles, "panelProfiles");
            this.panelProfiles.Name = "panelProfiles";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // CoreDevSegmentsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelProfiles);
            this.Controls.Add(this.panelThreshold);
            this.Name = "CoreDevSegmentsControl";
            ((System.ComponentModel.ISupportInitialize)(this.EP)).EndInit();
            this.panelThreshold.ResumeLayout(false);
            this.panelThreshold.PerformLayout();
            this.panelProfiles.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void label7_Click(object sender, EventArgs e)
        {

        }

        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Threshold boxes are editable only in threshold mode; in target-group mode they keep
        /// their text but are disabled.
        /// </summary>
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
                tbPenetrationThreshold.Enabled = radioButton1.Checked;
                tbIndexThreshold.Enabled = radioButton1.Checked;
        }

        /// <summary>
        /// Both profile checks must pass, and the target-group check counts only in target-group
        /// mode.
        /// </summary>
        public override bool ValidateState()
        {
            return ((BaseSegmSystemTagChecker)this.m_segmSystemTagCheckerOfProfile).IsOK() &&
                   ((BaseSegmSystemTagChecker)this.m_segmSystemTagCheckerOfBaseProfile).IsOK() &&
                   (!this.rbUseTG.Checked || ((BaseSegmSystemTagChecker)this.m_segmSystemTagCheckerOfTG).IsOK());
        }

        /// <summary>
        /// Entering target-group mode rechecks the selected group, and leaving it clears that
        /// checker's error icon, so a group problem does not mark the page in threshold mode.
        /// </summary>
        private void rbUseTG_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rbUseTG.Checked)
            {
                this.m_segmSystemTagCheckerOfTG.Check();
            }
            else
            {
                ((BaseSegmSystemTagChecker)this.m_segmSystemTagCheckerOfTG).RemoveError();
            }
            FireSelectedTGOrProfileChanged();           
        }
    }
}
