using dalraRa.CommonPages;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;

namespace dalraRa.BA9Segmentation
{
    public class ThresholdsPage : BaseStaticImagePage
    {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThresholdsPage));
            this.label2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.tbPenetrationThreshold = new System.Windows.Forms.TextBox();
            this.tbIndexThreshold = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.btShowChart = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbTargetGroups = new System.Windows.Forms.ComboBox();
            this.rbUseTG = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbCoreGroup = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbDevelopmentalGroup = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // tbPenetrationThreshold
            // 
            this.errorProvider1.SetIconAlignment(this.tbPenetrationThreshold, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbPenetrationThreshold.IconAlignment"))));
            resources.ApplyResources(this.tbPenetrationThreshold, "tbPenetrationThreshold");
            this.tbPenetrationThreshold.Name = "tbPenetrationThreshold";
            this.tbPenetrationThreshold.TextChanged += new System.EventHandler(this.tb_TextChanged);
            // 
            // tbIndexThreshold
            // 
            this.errorProvider1.SetIconAlignment(this.tbIndexThreshold, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbIndexThreshold.IconAlignment"))));
            resources.ApplyResources(this.tbIndexThreshold, "tbIndexThreshold");
            this.tbIndexThreshold.Name = "tbIndexThreshold";
            this.tbIndexThreshold.TextChanged += new System.EventHandler(this.tb_TextChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // btShowChart
            // 
            resources.ApplyResources(this.btShowChart, "btShowChart");
            this.btShowChart.Name = "btShowChart";
            this.btShowChart.Click += new System.EventHandler(this.btShowChart_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tbPenetrationThreshold);
            this.groupBox1.Controls.Add(this.btShowChart);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.tbIndexThreshold);
            this.groupBox1.Controls.Add(this.label6);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // radioButton1
            // 
            resources.ApplyResources(this.radioButton1, "radioButton1");
            this.radioButton1.Checked = true;
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.TabStop = true;
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            this.radioButton1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.radioButton1_MouseClick);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cmbTargetGroups
            // 
            this.cmbTargetGroups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbTargetGroups, "cmbTargetGroups");
            this.cmbTargetGroups.Name = "cmbTargetGroups";
            this.cmbTargetGroups.SelectedIndexChanged += new System.EventHandler(this.cmbTargetGroups_SelectedIndexChanged);
            // 
            // rbUseTG
            // 
            resources.ApplyResources(this.rbUseTG, "rbUseTG");
            this.rbUseTG.Name = "rbUseTG";
            this.rbUseTG.UseVisualStyleBackColor = true;
            this.rbUseTG.MouseClick += new System.Windows.Forms.MouseEventHandler(this.radioButton2_MouseClick);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cmbCoreGroup
            // 
            this.cmbCoreGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbCoreGroup, "cmbCoreGroup");
            this.cmbCoreGroup.Name = "cmbCoreGroup";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // cmbDevelopmentalGroup
            // 
            this.cmbDevelopmentalGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbDevelopmentalGroup, "cmbDevelopmentalGroup");
            this.cmbDevelopmentalGroup.Name = "cmbDevelopmentalGroup";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cmbDevelopmentalGroup);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.cmbCoreGroup);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.cmbTargetGroups);
            this.groupBox2.Controls.Add(this.label3);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider1.ContainerControl = this;
            // 
            // ThresholdsPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.radioButton1);
            this.Controls.Add(this.rbUseTG);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.groupBox2);
            this.MinimumSize = new System.Drawing.Size(300, 300);
            this.Name = "ThresholdsPage";
            this.Controls.SetChildIndex(this.groupBox, 0);
            this.Controls.SetChildIndex(this.groupBox2, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.rbUseTG, 0);
            this.Controls.SetChildIndex(this.radioButton1, 0);
            this.groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Drawing.Point m_chartInit = new System.Drawing.Point();
        private System.Drawing.Size m_chartSize = new System.Drawing.Size();

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbPenetrationThreshold;
        private System.Windows.Forms.TextBox tbIndexThreshold;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button btShowChart;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbTargetGroups;
        private System.Windows.Forms.RadioButton rbUseTG;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbCoreGroup;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cmbDevelopmentalGroup;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ErrorProvider errorProvider1;

        private GpFunctions.TGSegmSystemTagChecker m_segmSystemTagCheckerOfTG;

        #region properties

        [Common.ResultProperty(LinkedTo = "SegmentationStudyPenetrationThreshold")]
        [Common.WizardParamProperty(DefaultValue = "4")]
        public string TxtPenetrationThreshold
        {
            get { return tbPenetrationThreshold.Text; }
            set
            {
                try
                {
                    tbPenetrationThreshold.Text = decimal.Round(System.Convert.ToDecimal(value), 2).ToString();
                }
                catch
                {
                    tbPenetrationThreshold.Text = value.ToString();
                }
            }
        }

        [Common.ResultProperty(LinkedTo = "SegmentationStudyIndexThreshold")]
        public string TxtIndexThreshold
        {
            get { return tbIndexThreshold.Text; }
            set
            {
                try 
                {
                    tbIndexThreshold.Text = decimal.Round(System.Convert.ToDecimal(value), 0).ToString();
                }
                catch 
                {
                    tbIndexThreshold.Text = value.ToString();
                }
            }
        }

        [Common.WizardParamProperty(DefaultValue = -1)]
        public int ChartDialogInitPointX
        {
            get { return m_chartInit.X; }
            set { m_chartInit.X = value; }
        }

        [Common.WizardParamProperty(DefaultValue = -1)]
        public int ChartDialogInitPointY
        {
            get { return m_chartInit.Y; }
            set { m_chartInit.Y = value; }
        }

        [Common.WizardParamProperty(DefaultValue = -1)]
        public int ChartDialogSizeHeight
        {
            get { return m_chartSize.Height; }
            set { m_chartSize.Height = value; }
        }

        [Common.WizardParamProperty(DefaultValue = -1)]
        public int ChartDialogSizeWidth
        {
            get { return m_chartSize.Width; }
            set { m_chartSize.Width = value; }
        }

        [Common.ResultProperty(LinkedTo = "SegAnalysisTargetGroup")]
        [Common.WizardParamProperty(DefaultValue = "")]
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

        [Common.ResultProperty(LinkedTo = "SegAnalysisCoreTarget")]
        [Common.WizardParamProperty(DefaultValue = "")]
        public string CoreTargetName
        {
            get { return GetComboBoxItem(cmbCoreGroup); }
            set { SelectComboBoxItem(cmbCoreGroup, value); }
        }

        [Common.ResultProperty(LinkedTo = "SegAnalysisDevelopmantalTarget")]
        [Common.WizardParamProperty(DefaultValue = "")]
        public string DevelopmentalTargetName
        {
            get { return GetComboBoxItem(cmbDevelopmentalGroup); }
            set
            {
                SelectComboBoxItem(cmbDevelopmentalGroup, value);
                if (string.IsNullOrEmpty(value))
                {
                    cmbTargetGroups_SelectedIndexChanged(this, null);
                }
            }
        }

        private string m_segMethod;
        [Common.ResultProperty(LinkedTo = "SegAnalysisSegMethod")]
        [Common.WizardParamProperty(DefaultValue = "Use Threshold Values")]
        public string SegMethod
        {
            set
            {
                m_segMethod = value;
                if (m_segMethod == "Use Target Group")
                {
                    rbUseTG.Checked = true;
                }
                else
                {
                    radioButton1.Checked = true;
                }
            }
            get
            {
                if (rbUseTG.Checked)
                {
                    return "Use Target Group";
                }
                else
                {
                    return "Use Threshold Values";
                }
            }
        }
        #endregion

        #region public methods

        public override void Init(object application, ESRI.ArcGIS.esriSystem.IPropertySet wizardParams, ESRI.ArcGIS.esriSystem.IPropertySet resultProperties)
        {
            Common.Utilities.InitUICulture();
            InitializeComponent();

            // enlarge groupboxes to accomodate non-Western fonts (e.g. Chinese)
            groupBox1.Width += 10;
            groupBox2.Width += 10;
            
            m_segmSystemTagCheckerOfTG = new GpFunctions.TGSegmSystemTagChecker(cmbTargetGroups, this);
            rbUseTG.CheckedChanged += rbUseTG_CheckedChanged;
            
            base.Init(application, wizardParams, resultProperties);

            // fill target groups combo
            cmbTargetGroups.BeginUpdate();
            cmbTargetGroups.Items.Clear();
            var tgFolder = (Repository.BASegmentationTargetGroupsFolder)Common.Utilities.GetActiveProject(m_application).TargetGroupsFolder;
            ESRI.ArcGIS.esriSystem.IArray targetGroupNames = tgFolder.GetItemsNames();
            for (int i = 0; i < targetGroupNames.Count; i++)
                cmbTargetGroups.Items.Add(targetGroupNames.get_Element(i));
            cmbTargetGroups.EndUpdate();
            cmbTargetGroups.SelectedIndexChanged += cmbTargetGroups_SelectedIndexChanged;

            // fill Index of Thresholds  
            string iot = "110";
            try
            {
                BACommonInterfacesLib.IDSDataset pActiveDS = Common.DatasetUtilities.CurrentDataset;
                BACommonInterfacesLib.IDSTask pTask = pActiveDS.Tasks.FindTaskByType("Segmentation");
                BACommonInterfacesLib.IDSArrayProperty arrayProp = pTask.ArrayProperties.GetPropertyByName("Thresholds");
                BACommonInterfacesLib.IDSComplexProperty complexProps = arrayProp.GetPropertyByName("Thresholds properties");
                iot = complexProps.SimpleProperties.GetValueByName("Index_threshold_for_creating_groups");
            }
            catch
            {
            }
            tbIndexThreshold.Text = iot;
        }

        #region Target group segment. system tag checif

        private void rbUseTG_CheckedChanged(object sender, EventArgs e)
        {
            if (rbUseTG.Checked)
            {
                m_segmSystemTagCheckerOfTG.Check();
            }
            else
            {
                m_segmSystemTagCheckerOfTG.RemoveError();
            }
            UpdateEnabledStatus();
        }

        #endregion

        public override bool OnLoad()
        {
            bool res = base.OnLoad();
            if (m_segMethod == "Use Target Group")
            {
                rbUseTG.Checked = true;
            }
            else
            {
                radioButton1.Checked = true;
            }
            UpdateEnabledStatus();
            return res;
        }

        private void tb_TextChanged(object sender, EventArgs e)
        {
            radioButton1.Checked = true;

            UpdateEnabledStatus();
        }

        private void btShowChart_Click(object sender, EventArgs e)
        {
            try
            {
                double index = double.Parse(TxtIndexThreshold);
                double prcComp = double.Parse(TxtPenetrationThreshold);
                using (GamePlanChartDlg2 gpChartDialog = new GamePlanChartDlg2())
                {
                    WindowInteropHelper interop = new WindowInteropHelper(gpChartDialog);
                    interop.Owner = this.Handle;

                    Controls.Controls.ExtChartCtrl chartCtrl = gpChartDialog.ChartControl;

                    chartCtrl.ChartType = BA9ChartLib.ChartTypes.ChartBubbleCompositionVsIndexThreshold;
                    chartCtrl.ChartText = GetChartXML();
                    chartCtrl.Profile = 0;
                    chartCtrl.EnableSelection = true;
                    chartCtrl.RefreshChart();
                    chartCtrl.SetAxesPositions(0.5, index, prcComp);

                    if (m_chartInit.X != -1 && m_chartInit.Y != -1)
                    {
                        gpChartDialog.Left = m_chartInit.X; gpChartDialog.Top = m_chartInit.Y;
                    }
                    else
                    {
                        gpChartDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    }

                    bool? res = gpChartDialog.ShowDialog();

                    if (res == true && gpChartDialog.DialogResult == true)
                    {
                        double xPosition = 0;
                        chartCtrl.GetAxesPositions(ref xPosition, ref index, ref prcComp);

                        TxtIndexThreshold = index.ToString();
                        TxtPenetrationThreshold = prcComp.ToString();
                    }

                    m_chartInit.X = (int)gpChartDialog.Left;
                    m_chartInit.Y = (int)gpChartDialog.Top;
                }
            }
            catch (System.FormatException)
            {
                System.Windows.Forms.MessageBox.Show(this, Common.RMW.GetStr("IDS_SEGMEDIT_BAD_FORMAT_INDEX_TG_TEXT", this), Common.RMW.GetStr("IDS_BAD_FORMAT_INDEX_TG_TITLE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        protected void UpdateEnabledStatus()
        {
            bool validParams = true;
            try
            {
                //check penetration
                if (radioButton1.Checked)
                {
                    double prcComp = double.Parse(TxtPenetrationThreshold);
                    if (0.000000000001 < prcComp && prcComp <= 100)
                    {
                        errorProvider1.SetError(tbPenetrationThreshold, null);
                    }
                    else
                    {
                        throw new Exception();
                    }
                }
            }
            catch
            {
                validParams = false;
                errorProvider1.SetError(tbPenetrationThreshold, Common.RMW.GetStr("IDS_ERR_0_LT_VAL_LE_100", this));
            }

            bool bValueTooLarge = false; 
            try
            {
                if (radioButton1.Checked)
                {
                    double prcComp = double.Parse(TxtIndexThreshold);
                    if (0.000000000001 < prcComp && prcComp < 1000000000000000.0)
                    {
                        errorProvider1.SetError(tbIndexThreshold, null);
                    }
                    else
                    {
                        if (prcComp >= 1000000000000000.0) bValueTooLarge= true;
                        throw new Exception();
                    }
                }
            }
            catch
            {
                validParams = false;
                errorProvider1.SetError(tbIndexThreshold, Common.RMW.GetStr(bValueTooLarge ? "IDS_ERR_VAL_IS_TOO_LARGE" : "IDS_ERR_0_LT_VAL", this));
            }


            validParams = validParams && (!rbUseTG.Checked || m_segmSystemTagCheckerOfTG.IsOK());

            if (Wizard != null)
                Wizard.EnableNext(validParams);
        }

        public string GetChartXML()
        {
            string pBaseProfile = (string)GetResultProperty("SSBaseProfile");//SegmentaionSelectedBaseProfile 

            Common.SegProfileMetadataClass baseProfileMetadata = null;

            BAInterfaces.IBARepository repository = Repository.BARepository.Default;
            var pCurrentProject = repository.GetProject(Common.Utilities.GetProjectProperty(m_application));
            var pSegProfFolder = pCurrentProject.SegmentationProfilesFolder;
            string path = ((BAInterfaces.IBAFolder)pSegProfFolder).Path;
            string profilePath = System.IO.Path.Combine(path, pBaseProfile);
            baseProfileMetadata = dalraRa.Common.SegProfileMetadataClass.Deserialize(profilePath);
            Common.SegChartData xmlChartData = new Common.SegChartData(Common.SegmentationTask.SegmentationSystem);
            xmlChartData.SetProfile(0, baseProfileMetadata.ProfileData);

            string pTargetProfile = (string)GetResultProperty("SSTargetProfile");
            profilePath = System.IO.Path.Combine(path, pTargetProfile);
            baseProfileMetadata = dalraRa.Common.SegProfileMetadataClass.Deserialize(profilePath);
            xmlChartData.SetProfile(1, baseProfileMetadata.ProfileData);

            if (rbUseTG.Checked)
            {
                var tgFolder = Common.Utilities.GetActiveProject(m_application).TargetGroupsFolder;
                path = ((BAInterfaces.IBAFolder)tgFolder).Path;
                profilePath = System.IO.Path.Combine(path, SelectedTargetGroupName);
                Common.TargetGroupMetadataClass tgMetaData = Common.TargetGroupMetadataClass.Deserialize(profilePath);
                Common.TargetGroupDataClass tgData = tgMetaData.TargetGroupData;
                xmlChartData.SetTargetGroup(tgData);
            }

            string xml = Common.XMLUtilities.SerializeToXml(xmlChartData, xmlChartData.GetType());

            xml = xml.Replace("encoding=\"utf-16\"", " ");
            xml = dalraRa.ReportingRuntime.SSUtilities.NormalizeDataForChart(xml);
            return xml;
        }

        #region UI-Initialize

        private void FillComboBox(System.Windows.Forms.ComboBox combo, IEnumerable<string> newItems, string template, int defIndex)
        {
            combo.BeginUpdate();
            combo.Items.Clear();
            foreach (string name in newItems)
            {
                combo.Items.Add(name);
                if (combo.SelectedItem == null && name.ToUpper().Contains(template))
                    combo.SelectedItem = name;
            }

            if (combo.SelectedItem == null && combo.Items.Count > 0)
                combo.SelectedIndex = combo.Items.Count > defIndex ? defIndex : 0;

            combo.EndUpdate();
        }

        private void cmbTargetGroups_SelectedIndexChanged(object sender, EventArgs e)
        { 
            Repository.BASegmentationTargetGroupsFolder targetGroupsFolder = (Repository.BASegmentationTargetGroupsFolder)Common.Utilities.GetActiveProject(m_application).TargetGroupsFolder;
            Common.TargetGroupMetadataClass metaInfo = Common.TargetGroupMetadataClass.Deserialize(System.IO.Path.Combine(targetGroupsFolder.FullPath, cmbTargetGroups.Text));

            Common.TargetGroupDataClass xml = Common.TargetGroupDataClass.DeserializeFromFile(metaInfo.TargetGroupFile);
            m_segmSystemTagCheckerOfTG.Check(metaInfo);

            string[] names = xml.GetTargetNames();
            FillComboBox(cmbCoreGroup, names, "CORE", 0);

            FillComboBox(cmbDevelopmentalGroup, names, "DEVEL", 1);

            rbUseTG.Checked = true;
            radioButton1.Checked = false;
            UpdateEnabledStatus();
        }

        private string GetComboBoxItem(System.Windows.Forms.ComboBox pCombo)
        {
            if (pCombo != null && pCombo.SelectedItem != null)
                return pCombo.SelectedItem.ToString();
            return string.Empty;
        }

        private void SelectComboBoxItem(System.Windows.Forms.ComboBox pCombo, string sItem)
        {
            if (pCombo != null && pCombo.Items.Count > 0)
            {
                int index = (sItem != null && sItem.Length > 0) ? pCombo.FindStringExact(sItem) : -1;
                pCombo.SelectedIndex = index != -1 ? index : 0;
            }
        }
        #endregion

        private void CreateThresholdProfileAndIndex(out double index, out double prcComp)
        {
            if (rbUseTG.Checked)
            {
                Hashtable baseProfile = new Hashtable();
                Hashtable targetProfile = new Hashtable();

                string pBaseProfile = (string)GetResultProperty("SSBaseProfile");//SegmentaionSelectedBaseProfile 
                Common.SegProfileMetadataClass profileMetadata = null;

                BAInterfaces.IBARepository repository = Repository.BARepository.Default;
                var pCurrentProject = repository.GetProject(Common.Utilities.GetProjectProperty(m_application));
                var pSegProfFolder = pCurrentProject.SegmentationProfilesFolder;
                string path = ((BAInterfaces.IBAFolder)pSegProfFolder).Path;
                string profilePath = System.IO.Path.Combine(path, pBaseProfile);
                profileMetadata = dalraRa.Common.SegProfileMetadataClass.Deserialize(profilePath);

                foreach (Common.ProfileDataClass.ClusterDataClass cluster in profileMetadata.ProfileData.Clusters)
                {
                    if (cluster.Weight > 0)
                    {
                        baseProfile[cluster.ID] = cluster.Weight;
                    }
                }

                string pTargetProfile = (string)GetResultProperty("SSTargetProfile");
                profilePath = System.IO.Path.Combine(path, pTargetProfile);
                profileMetadata = dalraRa.Common.SegProfileMetadataClass.Deserialize(profilePath);

                foreach (Common.ProfileDataClass.ClusterDataClass cluster in profileMetadata.ProfileData.Clusters)
                {
                    if (cluster.Weight > 0)
                    {
                        targetProfile[cluster.ID] = cluster.Weight;
                    }
                }

                var tgFolder = Common.Utilities.GetActiveProject(m_application).TargetGroupsFolder;
                path = ((BAInterfaces.IBAFolder)tgFolder).Path;
                profilePath = System.IO.Path.Combine(path, SelectedTargetGroupName);
                Common.TargetGroupMetadataClass targetGroupMetadata = Common.TargetGroupMetadataClass.Deserialize(profilePath);
                Common.TargetGroupDataClass targetGroup = targetGroupMetadata.TargetGroupData;

                double minIndex = 10000;
                double minIndexCompare = 10000;
                foreach (Common.TargetGroupDataClass.TargetInfo targetInfo in targetGroupMetadata.TargetGroupData.Targets)
                {
                    foreach (Common.TargetGroupDataClass.ClusterInfo cluster in targetInfo.Clusters)
                    {
                        if (baseProfile.ContainsKey(cluster.ClusterCode) && targetProfile.ContainsKey(cluster.ClusterCode))
                        {
                            minIndex = (double)baseProfile[cluster.ClusterCode] / (double)targetProfile[cluster.ClusterCode] < minIndex ? (double)baseProfile[cluster.ClusterCode] / (double)targetProfile[cluster.ClusterCode] : minIndex;

                            minIndexCompare = (double)baseProfile[cluster.ClusterCode] < minIndexCompare ? (double)baseProfile[cluster.ClusterCode] : minIndexCompare;
                        }
                    }
                }
                index = Math.Round(minIndex * 100.0, 2);
                prcComp = Math.Round(minIndexCompare, 2);

                TxtIndexThreshold = index.ToString();
                TxtPenetrationThreshold = prcComp.ToString();
            }
            else
            {
                index = double.Parse(TxtIndexThreshold);
                prcComp = double.Parse(TxtPenetrationThreshold);
            }
        }

        private void radioButton1_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            radioButton1.Checked = true;
            rbUseTG.Checked = false;
        }

        private void radioButton2_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            rbUseTG.Checked = true;
            radioButton1.Checked = false;
        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            btShowChart.Enabled = radioButton1.Checked;
            UpdateEnabledStatus();
        }
        #endregion     
    }
}
