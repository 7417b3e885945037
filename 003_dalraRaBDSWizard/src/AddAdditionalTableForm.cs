/*
 * Modal dialog that lets the user pick a table or relate query table and an ID field from it,
 * using the field combo's integer field filter. Init must be called with the application before
 * the dialog is shown, because it limits the layer combo to tables. Each change of dataset reloads
 * the field combo from the new table and then rechecks the selections. OK is enabled only when
 * both a table and an ID field are chosen, and an error icon marks the control that is missing.
 * After the dialog closes, callers read OKPressed, SelectedDataset and IDFieldName.
 */
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using System;
using System.Windows.Forms;

using dalraRa.Common;
using System.Resources;
using dalraRa.Controls.GPControls;

namespace dalraRa.BDSWizard
{
	public class AddAdditionalTableForm : Form
	{
		private Label label1;
		private Label label2;
		private Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private Controls.Controls.LayersComboboxCtrl addLayerCombo;
		private Controls.GPControls.TVCombobox addIDFieldCombo;
		private ErrorProvider errorProvider1;
		// Variable to track if ok button was pressed
		bool m_okPressed;

		private System.ComponentModel.IContainer components;

		public AddAdditionalTableForm()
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

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddAdditionalTableForm));
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.addLayerCombo = new dalraRa.Controls.Controls.LayersComboboxCtrl();
			this.addIDFieldCombo = new dalraRa.Controls.GPControls.TVCombobox();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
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
			// addLayerCombo
			// 
			this.addLayerCombo.CanOpenFromFile = true;
			this.addLayerCombo.DatasetType = dalraRa.Common.DatasetTypes.dtAll;
			this.addLayerCombo.ExclusionItems = null;
			this.addLayerCombo.ExpandGroupLayers = true;
			this.addLayerCombo.FileType = BACommon.GetDialogSupportedFilesEnum.dsfAny;
			this.addLayerCombo.Filter = dalraRa.Controls.Controls.FilterTypesDataset.ftDatasetShowAll;
			this.addLayerCombo.HelpID = 0;
			this.addLayerCombo.LayerComboName = null;
			resources.ApplyResources(this.addLayerCombo, "addLayerCombo");
			this.addLayerCombo.Name = "addLayerCombo";
			this.addLayerCombo.NoneItemText = null;
			this.addLayerCombo.SelectedIndex = -1;
			this.addLayerCombo.SelectedName = "";
			this.addLayerCombo.SelectedPath = null;
			this.addLayerCombo.ShowNoneValue = false;
			this.addLayerCombo.OnSelectedDatasetChanged += new dalraRa.Controls.Controls.LayersComboboxCtrl.SelectedDatasetChanged(this.addLayerCombo_OnSelectedDatasetChanged);
			// 
			// addIDFieldCombo
			// 
			this.addIDFieldCombo.CausesValidation = false;
			resources.ApplyResources(this.addIDFieldCombo, "addIDFieldCombo");
			this.addIDFieldCombo.Fields = null;
			this.addIDFieldCombo.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.GPTableViewFieldsFilterIntegerField;
			this.addIDFieldCombo.Name = "addIDFieldCombo";
			this.addIDFieldCombo.NoneFieldPresent = false;
			this.addIDFieldCombo.SelectedFieldName = "";
			this.addIDFieldCombo.SelectedIndex = -1;
			this.addIDFieldCombo.SelectedName = "";
			this.addIDFieldCombo.ShowBDSSummarizations = false;
			this.addIDFieldCombo.ShowSummarizations = false;
			this.addIDFieldCombo.Variables = null;
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			resources.ApplyResources(this.errorProvider1, "errorProvider1");
			// 
			// AddAdditionalTableForm
			// 
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.cancelButton;
			this.Controls.Add(this.addIDFieldCombo);
			this.Controls.Add(this.addLayerCombo);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddAdditionalTableForm";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Clears the OK flag so a reused form starts out not confirmed, then narrows the combo to
		/// tables and relate query tables.
		/// </summary>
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
			// Fields are loaded first so that the check below reads the field combo's selection
			// for the newly chosen table.
			UpdateControls();
			UpdateEnabledStatus();
		}

		// Determine whether or not to enable the ok button
		private void UpdateEnabledStatus()
		{
			bool okEnabled = true;

			// Make sure the user selects a layer/table
			ITableFields filterTable = SelectedDataset as ITableFields;
			// A selection that does not implement ITableFields counts as no selection.
			if (filterTable == null)
			{
				errorProvider1.SetError(addLayerCombo, RMW.GetStr("IDS_ERR_SELECT_LYR_TBL", this));
				okEnabled = false;
			}
			else
			{
				errorProvider1.SetError(addLayerCombo, "");

				// Make sure the user selects an ID field
				String fieldName = addIDFieldCombo.SelectedFieldName;
				// An empty name means no ID field has been chosen.
				if (fieldName == "")
				{
					errorProvider1.SetError(addIDFieldCombo, RMW.GetStr("IDS_ERR_SELECT_ID", this));
					okEnabled = false;
				}
				else
				{
					errorProvider1.SetError(addIDFieldCombo, "");

				}
			}
			okButton.Enabled = okEnabled;
		}

		private void UpdateControls()
		{
			ITableFields filterTable = SelectedDataset as ITableFields;

			// The result of the cast goes straight to the field combo, including null when the
			// selection has no fields.
			addIDFieldCombo.Fields = filterTable;
		}

		// Property to return the selected base layer/table's full pathname and layer name
		public IDataset SelectedDataset
		{
			get
			{
				return addLayerCombo.SelectedDataset;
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
				// Set by the button click handlers, while each button's DialogResult closes the
				// dialog.
				return m_okPressed;
			}
		}
	}
}
