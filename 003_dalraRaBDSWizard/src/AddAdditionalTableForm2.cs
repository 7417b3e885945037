/*
 * Dialog with two modes chosen by radio button: add a table with an integer ID field, or summarize
 * a point layer, optionally using only its selected features. UpdatePanelsEnabled sets
 * ShouldBeSummarized from the add-layer radio and enables the matching panel. SelectedDataset then
 * reads from whichever combo that mode points to. Both combos share one change handler, which
 * reloads the ID field list and rechecks the selections to set the OK button. Callers can turn the
 * summarize option off through SummarizeEnabled, and they read the results through the public
 * properties after the dialog closes.
 */
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Windows.Forms;

using dalraRa.Common;
using System.Resources;
using dalraRa.Controls.GPControls;

namespace dalraRa.BDSWizard
{
  public class AddAdditionalTableForm2 : Form
  {
    private Label label2;
    private Button cancelButton;
    private System.Windows.Forms.Button okButton;
    private Controls.Controls.LayersComboboxCtrl addLayerCombo;
    private Controls.GPControls.TVCombobox addIDFieldCombo;
    private ErrorProvider errorProvider1;
    // Variable to track if ok button was pressed
    bool m_okPressed;

    private System.ComponentModel.IContainer components;
    private RadioButton m_radioButtonSummarize;
    private RadioButton m_radioButtonAddLayer;
    private Panel m_panelAddLayer;
    private Panel m_panelToSummarize;
    private CheckBox m_checkBoxUseSelectedFeatures;
    private Controls.Controls.LayersComboboxCtrl pointLayerCombo;

    /// <summary>
    /// Only UpdatePanelsEnabled writes this flag, so it stays false until Init runs.
    /// </summary>
    private bool _shouldBeSummarized;
    public bool ShouldBeSummarized { get { return _shouldBeSummarized; } private set { _shouldBeSummarized = value; } }

    /// <summary>
    /// Starts true, so the summarize radio can be used unless a caller turns it off.
    /// </summary>
    private bool _summarizeEnabled = true;

    public AddAdditionalTableForm2()
    {
      Utilities.InitUICulture();
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      WizardUtilities.SetGroupBoxStyleForControl(this);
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

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddAdditionalTableForm2));
      this.cancelButton = new System.Windows.Forms.Button();
      this.okButton = new System.Windows.Forms.Button();
      this.label2 = new System.Windows.Forms.Label();
      this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
      this.m_radioButtonAddLayer = new System.Windows.Forms.RadioButton();
      this.m_radioButtonSummarize = new System.Windows.Forms.RadioButton();
      this.m_panelAddLayer = new System.Windows.Forms.Panel();
      this.addLayerCombo = new dalraRa.Controls.Controls.LayersComboboxCtrl();
      this.addIDFieldCombo = new dalraRa.Controls.GPControls.TVCombobox();
      this.m_panelToSummarize = new System.Windows.Forms.Panel();
      this.pointLayerCombo = new dalraRa.Controls.Controls.LayersComboboxCtrl();
      this.m_checkBoxUseSelectedFeatures = new System.Windows.Forms.CheckBox();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
      this.m_panelAddLayer.SuspendLayout();
      this.m_panelToSummarize.SuspendLayout();
      this.SuspendLayout();
      // 
      // cancelButton
      // 
      resources.ApplyResources(this.cancelButton, "cancelButton");
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
      // 
      // okButton
      // 
      resources.ApplyResources(this.okButton, "okButton");
      this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.okButton.Name = "okButton";
      this.okButton.Click += new System.EventHandler(this.okButton_Click);
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // errorProvider1
      // 
      this.errorProvider1.ContainerControl = this;
      resources.ApplyResources(this.errorProvider1, "errorProvider1");
      // 
      // m_radioButtonAddLayer
      // 
      resources.ApplyResources(this.m_radioButtonAddLayer, "m_radioButtonAddLayer");
      this.m_radioButtonAddLayer.Checked = true;
      this.m_radioButtonAddLayer.Name = "m_radioButtonAddLayer";
      this.m_radioButtonAddLayer.TabStop = true;
      this.m_radioButtonAddLayer.UseVisualStyleBackColor = true;
      this.m_radioButtonAddLayer.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
      // 
      // m_radioButtonSummarize
      // 
      resources.ApplyResources(this.m_radioButtonSummarize, "m_radioButtonSummarize");
      this.m_radioButtonSummarize.Name = "m_radioButtonSummarize";
      this.m_radioButtonSummarize.UseVisualStyleBackColor = true;
      // 
      // m_panelAddLayer
      // 
      resources.ApplyResources(this.m_panelAddLayer, "m_panelAddLayer");
      this.m_panelAddLayer.Controls.Add(this.label2);
      this.m_panelAddLayer.Controls.Add(this.addLayerCombo);
      this.m_panelAddLayer.Controls.Add(this.addIDFieldCombo);
      this.m_panelAddLayer.Name = "m_panelAddLayer";
      // 
      // addLayerCombo
      // 
      resources.ApplyResources(this.addLayerCombo, "addLayerCombo");
      this.addLayerCombo.BDSOnTop = false;
      this.addLayerCombo.CanOpenFromFile = true;
      this.addLayerCombo.DatasetType = dalraRa.Common.DatasetTypes.dtAll;
      this.addLayerCombo.ExclusionItems = null;
      this.addLayerCombo.ExpandGroupLayers = true;
      this.addLayerCombo.FileType = BACommon.GetDialogSupportedFilesEnum.dsfAny;
      this.addLayerCombo.Filter = dalraRa.Controls.Controls.FilterTypesDataset.ftDatasetShowAll;
      this.addLayerCombo.HelpID = 0;
      this.addLayerCombo.LayerComboName = null;
      this.addLayerCombo.Name = "addLayerCombo";
      this.addLayerCombo.NoneItemText = null;
      this.addLayerCombo.SelectedIndex = -1;
      this.addLayerCombo.SelectedPath = null;
      this.addLayerCombo.ShowNoneValue = false;
      this.addLayerCombo.OnSelectedDatasetChanged += new dalraRa.Controls.Controls.LayersComboboxCtrl.SelectedDatasetChanged(this.addLayerCombo_OnSelectedDatasetChanged);
      // 
      // addIDFieldCombo
      // 
      resources.ApplyResources(this.addIDFieldCombo, "addIDFieldCombo");
      this.addIDFieldCombo.CausesValidation = false;
      this.addIDFieldCombo.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.GPTableViewFieldsFilterIntegerField;
      this.addIDFieldCombo.Name = "addIDFieldCombo";
      this.addIDFieldCombo.NoneFieldPresent = false;
      this.addIDFieldCombo.ShowSummarizations = false;
      // 
      // m_panelToSummarize
      // 
      resources.ApplyResources(this.m_panelToSummarize, "m_panelToSummarize");
      this.m_panelToSummarize.Controls.Add(this.pointLayerCombo);
      this.m_panelToSummarize.Controls.Add(this.m_checkBoxUseSelectedFeatures);
      this.m_panelToSummarize.Name = "m_panelToSummarize";
      // 
      // pointLayerCombo
      // 
      resources.ApplyResources(this.pointLayerCombo, "pointLayerCombo");
      this.pointLayerCombo.BDSOnTop = false;
      this.pointLayerCombo.CanOpenFromFile = true;
      this.pointLayerCombo.DatasetType = dalraRa.Common.DatasetTypes.dtAll;
      this.pointLayerCombo.ExclusionItems = null;
      this.pointLayerCombo.ExpandGroupLayers = true;
      this.pointLayerCombo.FileType = BACommon.GetDialogSupportedFilesEnum.dsfAny;
      this.pointLayerCombo.Filter = dalraRa.Controls.Controls.FilterTypesDataset.ftDatasetShowAll;
      this.pointLayerCombo.HelpID = 0;
      this.pointLayerCombo.LayerComboName = null;
      this.pointLayerCombo.Name = "pointLayerCombo";
      this.pointLayerCombo.NoneItemText = null;
      this.pointLayerCombo.SelectedIndex = -1;
      this.pointLayerCombo.SelectedPath = null;
      this.pointLayerCombo.ShowNoneValue = false;
      this.pointLayerCombo.OnSelectedDatasetChanged += new dalraRa.Controls.Controls.LayersComboboxCtrl.SelectedDatasetChanged(this.addLayerCombo_OnSelectedDatasetChanged);
      // 
      // m_checkBoxUseSelectedFeatures
      // 
      resources.ApplyResources(this.m_checkBoxUseSelectedFeatures, "m_checkBoxUseSelectedFeatures");
      this.m_checkBoxUseSelectedFeatures.Name = "m_checkBoxUseSelectedFeatures";
      this.m_checkBoxUseSelectedFeatures.UseVisualStyleBackColor = true;
      // 
      // AddAdditionalTableForm2
      // 
      resources.ApplyResources(this, "$this");
      this.CancelButton = this.cancelButton;
      this.Controls.Add(this.m_panelAddLayer);
      this.Controls.Add(this.m_radioButtonSummarize);
      this.Controls.Add(this.m_radioButtonAddLayer);
      this.Controls.Add(this.okButton);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.m_panelToSummarize);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "AddAdditionalTableForm2";
      this.ShowInTaskbar = false;
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
      this.m_panelAddLayer.ResumeLayout(false);
      this.m_panelToSummarize.ResumeLayout(false);
      this.m_panelToSummarize.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    public void Init(IApplication app)
    {
      // Initialize local variables
      m_okPressed = false;

      // Initialize the layers combo control with a filter that will
      // allow group layers to show in the combo control
      addLayerCombo.Application = app;
      addLayerCombo.DatasetType = DatasetTypes.dtTable | DatasetTypes.dtRelQueryTable;
      addLayerCombo.Filter = dalraRa.Controls.Controls.FilterTypesDataset.ftAllTablesFilter;
      addLayerCombo.ExpandGroupLayers = true;

      pointLayerCombo.Application = app;
      // The dataset type admits all datasets. The point feature filter is what limits this list
      // to point layers.
      pointLayerCombo.DatasetType = DatasetTypes.dtAll;
      pointLayerCombo.Filter = dalraRa.Controls.Controls.FilterTypesDataset.ftPointFeatureDataset;
      pointLayerCombo.ExpandGroupLayers = true;

      // Called last, so the mode flag and both panels match the radio buttons' initial state, with
      // add layer checked, before the dialog is shown.
      UpdatePanelsEnabled();
    }

    public bool SummarizeEnabled
    {
      get { return _summarizeEnabled; }
      set
      {
        // Only the radio button is updated here. Setting this before Init lets Init's call to
        // UpdatePanelsEnabled disable the summarize panel as well.
        if (_summarizeEnabled != value)
        {
          _summarizeEnabled = value;
          this.m_radioButtonSummarize.Enabled = _summarizeEnabled;
        }
      }
    }

    private void okButton_Click(object sender, System.EventArgs e)
    {
      // Set flag to indicate that ok button was pressed
      m_okPressed = true;
    }

    private void cancelButton_Click(object sender, System.EventArgs e)
    {
      // Set flag to indicate that ok button was NOT pressed
      m_okPressed = false;
    }

    private void addLayerCombo_OnSelectedDatasetChanged(object sender, System.EventArgs e)
    {
      // Both combos raise this handler. UpdateControls always reads addLayerCombo, so a change of
      // point layer reloads the same field list.
      UpdateControls();
      UpdateEnabledStatus();
    }

    // Determine whether or not to enable the ok button
    private void UpdateEnabledStatus()
    {
      bool okEnabled = true;

      // Make sure the user selects a layer/table
      ITableFields filterTable = SelectedDataset as ITableFields;
      // The error icon goes beside the combo of the active mode, which is also the combo
      // SelectedDataset reads from.
      Control errorControl = m_radioButtonAddLayer.Checked ? (Control)addLayerCombo : (Control)pointLayerCombo;
      if (filterTable == null)
      {
        errorProvider1.SetError(errorControl, RMW.GetStr("IDS_ERR_SELECT_LYR_TBL", this));
        okEnabled = false;
      }
      else if (m_radioButtonAddLayer.Checked)
      {
        errorProvider1.SetError(addLayerCombo, "");

        // Make sure the user selects an ID field
        String fieldName = addIDFieldCombo.SelectedFieldName;
        if (fieldName == "")
        {
          // In add-layer mode errorControl is addLayerCombo, so the missing-ID error appears
          // beside the table combo and not beside the field combo.
          errorProvider1.SetError(errorControl, RMW.GetStr("IDS_ERR_SELECT_ID", this));
          okEnabled = false;
        }
        else
        {
          errorProvider1.SetError(errorControl, "");

        }
      }
      else //summarize
      {
        //enable select features checkbox
        errorProvider1.SetError(errorControl, "");
        // Every check made in summarize mode resets Query to empty.
        Query = String.Empty;
        IDataset dataset = pointLayerCombo.SelectedDataset;
        if (dataset == null)
        {
          m_checkBoxUseSelectedFeatures.Enabled = false;
          m_checkBoxUseSelectedFeatures.Checked = false;
        }
        else
        {
          // The layer is cast to IFeatureSelection, and the checkbox is usable only when at least
          // one feature is selected, for example a count of 3 enables it and 0 disables it.
          bool isAnySelected = (dataset as IFeatureSelection).SelectionSet.Count > 0;
          m_checkBoxUseSelectedFeatures.Enabled = isAnySelected;
        }
      }
      okButton.Enabled = okEnabled;
    }

    private void UpdateControls()
    {
      ITableFields filterTable = addLayerCombo.SelectedDataset as ITableFields;

      addIDFieldCombo.Fields = filterTable;
    }

    // Property to return the selected base layer/table's full pathname and layer name
    public IDataset SelectedDataset
    {
      get
      {
        if (!ShouldBeSummarized)
          return addLayerCombo.SelectedDataset;
        else
          return pointLayerCombo.SelectedDataset;
      }
    }

    // Property to return the selected base ID field
    public String IDFieldName
    {
      get
      {
        return addIDFieldCombo.SelectedFieldName;
      }
    }

    // Property to return whether or not the user OK'ed their selections
    public bool OKPressed
    {
      get
      {
        return m_okPressed;
      }
    }

    private void UpdatePanelsEnabled()
    {
      // Example: add layer checked gives false, so the summarize panel is disabled and the add
      // panel is enabled. If summarize is checked while SummarizeEnabled is false, both panels are
      // disabled.
      ShouldBeSummarized = !m_radioButtonAddLayer.Checked;
      if (SummarizeEnabled)
        this.m_panelToSummarize.Enabled = ShouldBeSummarized;
      else
        this.m_panelToSummarize.Enabled = false;
      this.m_panelAddLayer.Enabled = !ShouldBeSummarized;
    }

    /// <summary>
    /// Wired only to the add-layer radio. The two radios share a container, so checking either one
    /// toggles this one and raises the handler.
    /// </summary>
    private void radioButton1_CheckedChanged(object sender, EventArgs e)
    {
      UpdatePanelsEnabled();
      UpdateEnabledStatus();
    }

    public bool UseSelectedFeaturesOnly
    {
      get 
      {
        bool useSelected = false;
        // Enabled is checked as well, so a tick left in the box after the selection count drops to
        // zero gives false.
        if (m_checkBoxUseSelectedFeatures.Enabled && m_checkBoxUseSelectedFeatures.Checked)
          useSelected = true;

        return useSelected;
      }
    }

    /// <summary>
    /// Plain properties. The form never reads or writes Boundary, and it only clears Query in
    /// UpdateEnabledStatus.
    /// </summary>
    public IGeometry Boundary { get; set; }
    public string Query { get; set; }
  }
}
