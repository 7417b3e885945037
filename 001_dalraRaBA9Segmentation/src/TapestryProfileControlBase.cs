/*
 * A Windows Forms settings control for choosing a base and a target segmentation profile, plus
 * optional sort settings and an optional volume type. OnLoad fills the lists and restores saved
 * choices from stored properties. Each profile selection change validates the pair through two
 * error providers: EP holds blocking errors and warningEP holds volumetric-data warnings.
 * OnDeactivate writes the choices back as parameters and results, and returns false if writing
 * throws or EP still flags either combo. m_useVolumeInfo must be set before OnLoad, because OnLoad
 * and the selection handler both read it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using dalraRa.GpFunctions;
using dalraRa.Controls.Controls;
using dalraRa.Common;

namespace dalraRa.BA9Segmentation
{
  [System.Runtime.InteropServices.ComVisible(false)]
  public class TapestryProfileControlBase : CustomizationControlBase
  {
    /// <summary>
    /// Assigned by the bool constructor only after this() has run, so it is still false during
    /// InitializeComponent and the checker setup.
    /// </summary>
    private bool m_useVolumeInfo = false;
    protected ProfileSegmSystemTagChecker m_segmSystemTagCheckerOfProfile;
    protected ProfileSegmSystemTagChecker m_segmSystemTagCheckerOfBaseProfile;

	private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.ErrorProvider EP;
    private System.Windows.Forms.ComboBox cmbBaseProfile;
    private System.Windows.Forms.ComboBox cmbTargetProfile;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ErrorProvider warningEP;
    private System.Windows.Forms.CheckBox chbSort;
    private System.Windows.Forms.Panel volumeTypePanel;
    private System.Windows.Forms.ComboBox volumeTypeCombo;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox m_txtBaseProfile;
    private System.Windows.Forms.Label m_lblBaseProfile;
    private System.Windows.Forms.TextBox m_txtTargetProfile;
    private System.Windows.Forms.Label m_lblTafgetProfile;
    private System.Windows.Forms.Panel sortControlsPanel;
    private System.Windows.Forms.RadioButton rbDesc;
    private System.Windows.Forms.RadioButton rbAsc;
    private System.Windows.Forms.ComboBox cmbSortedFields;

    public TapestryProfileControlBase()
    {
      Utilities.InitUICulture();

      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      // Created after InitializeComponent because each checker is bound to a combo that must
      // already exist.
      m_segmSystemTagCheckerOfProfile = new ProfileSegmSystemTagChecker(cmbTargetProfile, this, null);
      m_segmSystemTagCheckerOfBaseProfile = new ProfileSegmSystemTagChecker(cmbBaseProfile, this, null);
    }
      public TapestryProfileControlBase(bool checkVolumeInfo)
          : this()
      {
          m_useVolumeInfo = checkVolumeInfo;
      }

    public override bool OnLoad()
    {
        bool success = base.OnLoad();
        
        // The sort list is filled before RestoreSortOptions runs, so a restored sort field can
        // match an item already in the list.
        FillSortCombobox();

        string[] profiles = SSUtilitiesDesktop.GetSegmentationProfilesNames();
        this.cmbBaseProfile.Items.Clear();
        this.cmbBaseProfile.Items.AddRange(profiles);
        this.cmbTargetProfile.Items.Clear();
        this.cmbTargetProfile.Items.AddRange(profiles);
        string baseProfile = (string)GetProperty("SSBaseProfile", "BaseProfile");
        string targetProfile = (string)GetProperty("SSTargetProfile", "TargetProfile");
        // If a stored name is not in the list, the selection stays at -1 and the next block falls
        // back to the first profile.
        this.cmbBaseProfile.SelectedItem = baseProfile;
        this.cmbTargetProfile.SelectedItem = targetProfile;

        if (cmbBaseProfile.SelectedIndex == -1 && cmbBaseProfile.Items.Count > 0)
        {
          cmbBaseProfile.SelectedIndex = 0;
        }
        if (cmbTargetProfile.SelectedIndex == -1 && cmbTargetProfile.Items.Count > 0)
        {
          cmbTargetProfile.SelectedIndex = 0;
        }

        // Check for different Profiles
        cmbProfile_SelectedIndexChanged(cmbBaseProfile, new EventArgs());
        // Runs validation again against both final selections, whichever change events fired while
        // the selections were being set.
        cmbProfile_SelectedIndexChanged(cmbTargetProfile, new EventArgs());
        // Shows the profile names first; saved descriptions below replace them only when they are
        // non-empty.
        UpdateTextBoxes();

        string baseProfileDescr = (string)GetProperty("SSBaseProfileDescr");

        string targetProfileDescr = (string)GetProperty("SSTargetProfileDescr");
        if (targetProfileDescr != null && targetProfileDescr != string.Empty)
        {
          m_txtTargetProfile.Text = targetProfileDescr;
        }
        if (baseProfileDescr != null && baseProfileDescr != string.Empty)
        {
          m_txtBaseProfile.Text = baseProfileDescr;
        }

        if (!m_useVolumeInfo)
        {
          // Cuts the control off at the top of the volume panel, which hides that panel and
          // anything placed below it.
          Height = volumeTypePanel.Top;
        }
        else
        {
          Height = volumeTypePanel.Top + volumeTypePanel.Height;
        }

        RestoreSortOptions();
        volumeTypePanel.Visible = m_useVolumeInfo;
    if (m_useVolumeInfo)
    {

      volumeTypeCombo.BeginUpdate();
      try
      {
        volumeTypeCombo.Items.Clear();
        // These defaults replace the designer's items, and the first one becomes the initial text;
        // a saved SSVolumeType then overrides it.
        string[] types = GPTapestryReportBase.ReadDefaultVolumeTypes();
        if (types != null && types.Length > 0)
        {
          foreach (string type in types)
          {
            volumeTypeCombo.Items.Add(type);
          }
          volumeTypeCombo.Text = types[0];
        }

        string sel = (string)GetProperty("SSVolumeType");
        if (sel != null && sel != string.Empty)
        {
          volumeTypeCombo.Text = sel;
        }

      }
      finally
      {
        volumeTypeCombo.EndUpdate();
      }
    }
        return success;
    }

    public override bool OnDeactivate()
    {
        // commit starts from the base result and can only be turned off below, never back on.
        bool commit = base.OnDeactivate();

        try
        {
            SetParameter("SSBaseProfile", "BaseProfile", cmbBaseProfile.SelectedItem);
            SetParameter("SSTargetProfile", "TargetProfile", cmbTargetProfile.SelectedItem);
        }
        catch (Exception)
        {
            Utilities.ShowMessage(this.Handle, "Can't set parameters", 0);
            commit = false;
        }

        // Only EP errors block the commit; volumetric warnings on warningEP do not.
        if (EP.GetError(cmbBaseProfile) != "" || EP.GetError(cmbTargetProfile) != "")
        {
            commit = false;
        }

        // SetResults
        try
        {
            SetResult("SSBaseProfile", cmbBaseProfile.SelectedItem);
            SetResult("SSTargetProfile", cmbTargetProfile.SelectedItem);
        }
        catch (Exception)
        {
            Utilities.ShowMessage(this.Handle, "Can't set parameters", 0);
            commit = false;
        }
      // Descriptions, sort settings and volume type are written outside any try, so an exception
      // here is not caught by this method.
      SetResult("SSBaseProfileDescr", m_txtBaseProfile.Text);
        SetResult("SSTargetProfileDescr", m_txtTargetProfile.Text);
      SetParameter("SSBaseProfileDescr", m_txtBaseProfile.Text);
        SetParameter("SSTargetProfileDescr", m_txtTargetProfile.Text);

    bool sortSegments = chbSort.Checked;
    SetResult("SSSortSegments", sortSegments);
    SetParameter("SSSortSegments", sortSegments);
    // The sort field and order are written only while sorting is checked.
    if (sortSegments)
    {
        SetResult("SSSortField", cmbSortedFields.Text);
        SetParameter("SSSortField", cmbSortedFields.Text);

      // Encodes the order as "1" for ascending and "2" for descending, the same strings
      // RestoreSortOptions reads back.
      int sortOrder = 1;
      if (rbAsc.Checked)
      {
        sortOrder = 1;
      }
      else
      {
        sortOrder = 2;
      }

      SetResult("SSSortWay", sortOrder.ToString());
      SetParameter("SSSortWay", sortOrder.ToString());
    }

      if (m_useVolumeInfo)
      {
          SetResult("SSVolumeType", volumeTypeCombo.Text);
          SetParameter("SSVolumeType", volumeTypeCombo.Text);
      }

        return commit;
    }


    #region event handlers

    /// <summary>
    /// Shared by both profile combos. An empty selection gets an error and ends the check at once,
    /// so the difference and tag checks run only when a profile is chosen.
    /// </summary>
    private void cmbProfile_SelectedIndexChanged(object sender, EventArgs e)
    {
        if ((sender as ComboBox).SelectedIndex == -1)
        {
            EP.SetError((Control)sender, RMW.GetStr("IDS_ERR_SPECIFY_PROFILE", this));
            return;
        }
        else
        {
            EP.SetError((Control)sender, "");
            if (m_useVolumeInfo)
            {
                string shortName = (sender as ComboBox).SelectedItem as string;
                string path = SSUtilitiesDesktop.GetProfileFullPath(shortName);
                // Reads the profile file on every selection change, and only when volume info is
                // on, to find out whether it carries volumetric data.
                ProfileDataClass profile = ProfileDataClass.DeserializeFromFile(path);
                if (!profile.HasVolumetricData)
                {
                    DisplayVolumetricInfoWarning(sender as Control);
                }
                else
                {
                    warningEP.SetError(sender as Control, "");
                }
            }

        }
        // This compares object references. Both lists are filled from the same profiles array, so
        // picking the same name in both gives the same instance.
        if (cmbBaseProfile.SelectedItem == cmbTargetProfile.SelectedItem)
        {
            EP.SetError(cmbBaseProfile, RMW.GetStr("IDS_ERR_DIFF_PROFILES", this));
            EP.SetError(cmbTargetProfile, RMW.GetStr("IDS_ERR_DIFF_PROFILES", this));
            return;
        }
        else
        {
            // Errors are cleared only when both combos have a selection, so an empty combo keeps
            // its "specify profile" error.
            if (cmbBaseProfile.SelectedIndex != -1 && cmbTargetProfile.SelectedIndex != -1)
            {
            EP.SetError(cmbBaseProfile, "");
            EP.SetError(cmbTargetProfile, "");
            }
        }

        //Check For Segments System
        m_segmSystemTagCheckerOfProfile.Check();
        m_segmSystemTagCheckerOfBaseProfile.Check();
        // Rewrites both text boxes with the profile names, so any edited description is replaced
        // when a selection changes.
        UpdateTextBoxes();
    }

    private void DisplayVolumetricInfoWarning(Control o)
    {
        string error = RMW.GetStr("IDS_NO_VOLUMETRIC_INFORMATION", this);
        warningEP.SetError(o, error);
    }
    /// <summary>
    /// If a stored value is missing or of the wrong type, the catch blocks leave sorting off, or
    /// keep the designer defaults (ascending). A stored order other than "1" or "2" also leaves the
    /// radio buttons unchanged.
    /// </summary>
    private void RestoreSortOptions()
    {
      bool sortSegments = false;
      try
      {
        sortSegments = (bool)GetProperty("SSSortSegments");
      }
      catch
      {
        sortSegments = false;
      }
      chbSort.Checked = sortSegments;
      if (sortSegments)
      {
        try
        {
          cmbSortedFields.Text = (string)GetProperty("SSSortField");
          string old_way = (string)GetProperty("SSSortWay");
          switch (old_way)
          {
            case "1": rbAsc.Checked = true;
              rbDesc.Checked = false;
              break;

            case "2":
              rbAsc.Checked = false;
              rbDesc.Checked = true;
              break;
          }


        }
        catch
        { }
      }
      // Set here directly, because setting Checked to the value it already has raises no
      // CheckedChanged event.
      sortControlsPanel.Enabled = sortSegments;
    }

    private void FillSortCombobox()
    {
      cmbSortedFields.Items.Clear();

      // The general sort fields come first; the volume fields are appended only when volume info
      // is on.
      foreach (string str in GPTapestryReportBase.c_arrayOfSortFields)
      {
          cmbSortedFields.Items.Add(str);
      }


      if (m_useVolumeInfo)
      {
        foreach (string s in GPTapestryReportBase.c_arrayOfSortFieldsVolume)
        {
          cmbSortedFields.Items.Add(s);
        }
      }
      if (cmbSortedFields.Items.Count > 0)
      {
        cmbSortedFields.SelectedIndex = 0;
      }

    }

    /// <summary>
    /// A null selection leaves the matching text box as it was.
    /// </summary>
    private void UpdateTextBoxes()
    {
        if (cmbBaseProfile.SelectedItem != null)
            m_txtBaseProfile.Text = cmbBaseProfile.SelectedItem.ToString();

        if (cmbTargetProfile.SelectedItem != null)
            m_txtTargetProfile.Text = cmbTargetProfile.SelectedItem.ToString();
    }


    private void chbSort_CheckedChanged(object sender, EventArgs e)
    {
      sortControlsPanel.Enabled = chbSort.Checked;
    }
    #endregion

    
    #region Component Designer generated code
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Only a managed dispose releases the container, which owns both error providers.
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TapestryProfileStudyItemBase));
            this.EP = new System.Windows.Forms.ErrorProvider(this.components);
            this.cmbBaseProfile = new System.Windows.Forms.ComboBox();
            this.cmbTargetProfile = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.warningEP = new System.Windows.Forms.ErrorProvider(this.components);
            this.chbSort = new System.Windows.Forms.CheckBox();
            this.volumeTypePanel = new System.Windows.Forms.Panel();
            this.volumeTypeCombo = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_txtBaseProfile = new System.Windows.Forms.TextBox();
            this.m_lblBaseProfile = new System.Windows.Forms.Label();
            this.m_txtTargetProfile = new System.Windows.Forms.TextBox();
            this.m_lblTafgetProfile = new System.Windows.Forms.Label();
            this.sortControlsPanel = new System.Windows.Forms.Panel();
            this.rbDesc = new System.Windows.Forms.RadioButton();
            this.rbAsc = new System.Windows.Forms.RadioButton();
            this.cmbSortedFields = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.EP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.warningEP)).BeginInit();
            this.volumeTypePanel.SuspendLayout();
            this.sortControlsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // EP
            // 
            this.EP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.EP.ContainerControl = this;
            resources.ApplyResources(this.EP, "EP");
            // 
            // cmbBaseProfile
            // 
            this.cmbBaseProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.EP.SetIconAlignment(this.cmbBaseProfile, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmbBaseProfile.IconAlignment"))));
            resources.ApplyResources(this.cmbBaseProfile, "cmbBaseProfile");
            this.cmbBaseProfile.Name = "cmbBaseProfile";
            this.cmbBaseProfile.SelectedIndexChanged += new System.EventHandler(this.cmbProfile_SelectedIndexChanged);
            // 
            // cmbTargetProfile
            // 
            this.cmbTargetProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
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
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // warningEP
            // 
            this.warningEP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.warningEP.ContainerControl = this;
            resources.ApplyResources(this.warningEP, "warningEP");
            // 
            // chbSort
            // 
            resources.ApplyResources(this.chbSort, "chbSort");
            this.chbSort.Name = "chbSort";
            this.chbSort.UseVisualStyleBackColor = true;
            this.chbSort.CheckedChanged += new System.EventHandler(this.chbSort_CheckedChanged);
            // 
            // volumeTypePanel
            // 
            this.volumeTypePanel.Controls.Add(this.volumeTypeCombo);
            this.volumeTypePanel.Controls.Add(this.label2);
            resources.ApplyResources(this.volumeTypePanel, "volumeTypePanel");
            this.volumeTypePanel.Name = "volumeTypePanel";
            // 
            // volumeTypeCombo
            // 
            this.volumeTypeCombo.FormattingEnabled = true;
            this.volumeTypeCombo.Items.AddRange(new object[] {
            resources.GetString("volumeTypeCombo.Items"),
            resources.GetString("volumeTypeCombo.Items1"),
            resources.GetString("volumeTypeCombo.Items2")});
            resources.ApplyResources(this.volumeTypeCombo, "volumeTypeCombo");
            this.volumeTypeCombo.Name = "volumeTypeCombo";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_txtBaseProfile
            // 
            resources.ApplyResources(this.m_txtBaseProfile, "m_txtBaseProfile");
            this.m_txtBaseProfile.Name = "m_txtBaseProfile";
            // 
            // m_lblBaseProfile
            // 
            resources.ApplyResources(this.m_lblBaseProfile, "m_lblBaseProfile");
            this.m_lblBaseProfile.Name = "m_lblBaseProfile";
            // 
            // m_txtTargetProfile
            // 
            resources.ApplyResources(this.m_txtTargetProfile, "m_txtTargetProfile");
            this.m_txtTargetProfile.Name = "m_txtTargetProfile";
            // 
            // m_lblTafgetProfile
            // 
            resources.ApplyResources(this.m_lblTafgetProfile, "m_lblTafgetProfile");
            this.m_lblTafgetProfile.Name = "m_lblTafgetProfile";
            // 
            // sortControlsPanel
            // 
            this.sortControlsPanel.Controls.Add(this.rbDesc);
            this.sortControlsPanel.Controls.Add(this.rbAsc);
            this.sortControlsPanel.Controls.Add(this.cmbSortedFields);
            resources.ApplyResources(this.sortControlsPanel, "sortControlsPanel");
            this.sortControlsPanel.Name = "sortControlsPanel";
            // 
            // rbDesc
            // 
            resources.ApplyResources(this.rbDesc, "rbDesc");
            this.rbDesc.Name = "rbDesc";
            this.rbDesc.TabStop = true;
            this.rbDesc.UseVisualStyleBackColor = true;
            // 
            // rbAsc
            // 
            resources.ApplyResources(this.rbAsc, "rbAsc");
            this.rbAsc.Checked = true;
            this.rbAsc.Name = "rbAsc";
            this.rbAsc.TabStop = true;
            this.rbAsc.UseVisualStyleBackColor = true;
            // 
            // cmbSortedFields
            // 
            this.cmbSortedFields.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSortedFields.FormattingEnabled = true;
            resources.ApplyResources(this.cmbSortedFields, "cmbSortedFields");
            this.cmbSortedFields.Name = "cmbSortedFields";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sortControlsPanel);
            this.Controls.Add(this.m_txtBaseProfile);
            this.Controls.Add(this.m_lblBaseProfile);
            this.Controls.Add(this.m_txtTargetProfile);
            this.Controls.Add(this.m_lblTafgetProfile);
            this.Controls.Add(this.volumeTypePanel);
            this.Controls.Add(this.chbSort);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbTargetProfile);
            this.Controls.Add(this.cmbBaseProfile);
            this.Name = "TapestryProfileControlBase";
            ((System.ComponentModel.ISupportInitialize)(this.EP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.warningEP)).EndInit();
            this.volumeTypePanel.ResumeLayout(false);
            this.sortControlsPanel.ResumeLayout(false);
            this.sortControlsPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
    }

    
    #endregion
  }
}
