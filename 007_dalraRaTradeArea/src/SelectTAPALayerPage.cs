/*
 * Provides a wizard page for choosing a polygon layer of areas together with its numeric ID field
 * and text name field. Init fills the layer dropdown and registers a handler so that each change
 * of the selected layer updates the Next button and refills the two field comboboxes. The wizard
 * parameter setters for the field names only store them. OnLoad refills the comboboxes from the
 * current layer and then restores those stored names. The result getters read from the layer view
 * model and the comboboxes.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.Controls;
using dalraRa.CommonDesktop;
using dalraRa.Controls.Controls;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Summary description for Page.
	/// </summary>
	[Guid("BDEC3EE6-D56A-4b1d-866E-C1EC09439350")]
	[ClassInterface(ClassInterfaceType.None)]
	public class SelectTAPALayerPage : BaseStaticTextImagePage
	{
		private System.Windows.Forms.Label label2;
		private dalraRa.Controls.GPControls.TVCombobox cmbIdField;
		private System.Windows.Forms.Label label3;
		private dalraRa.Controls.GPControls.TVCombobox cmbNameField;
		private System.Windows.Forms.Integration.ElementHost elementHost1;
		private dalraRa.Controls.Controls.LayersDropDownTreeView m_layersDropDownTreeView;
		private System.ComponentModel.Container components;
		private LayersDropDownViewModel _TALayerVM;

		/// <summary>
		/// InitializeComponent runs here rather than in Init, so the layer tree view and comboboxes
		/// already exist when Init and the wizard property setters use them.
		/// </summary>
		public SelectTAPALayerPage()
		{
			//initialize the locale
			Utilities.InitUICulture();
			InitializeComponent();
		}

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
		    if (disposing)
		    {
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager(typeof(SelectTAPALayerPage));
			this.cmbNameField = new dalraRa.Controls.GPControls.TVCombobox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.cmbIdField = new dalraRa.Controls.GPControls.TVCombobox();
			this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
			this.m_layersDropDownTreeView = new dalraRa.Controls.Controls.LayersDropDownTreeView();

			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
			this.SuspendLayout();
			// 
			// cmbNameField
			// 
			this.cmbNameField.CausesValidation = false;
			resources.ApplyResources(this.cmbNameField, "cmbNameField");
			this.cmbNameField.Fields = null;
			this.cmbNameField.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvcfTextFieldsOnly;
			this.cmbNameField.Name = "cmbNameField";
			this.cmbNameField.NoneFieldPresent = false;
			this.cmbNameField.SelectedFieldName = "";
			this.cmbNameField.SelectedIndex = -1;
			this.cmbNameField.SelectedName = "";
			this.cmbNameField.ShowBDSSummarizations = true;
			this.cmbNameField.ShowSummarizations = true;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// cmbIdField
			// 
			this.cmbIdField.CausesValidation = false;
			resources.ApplyResources(this.cmbIdField, "cmbIdField");
			this.cmbIdField.Fields = null;
			this.cmbIdField.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvcfNumericFieldsOnly;
			this.cmbIdField.Name = "cmbIdField";
			this.cmbIdField.NoneFieldPresent = false;
			this.cmbIdField.SelectedFieldName = "";
			this.cmbIdField.SelectedIndex = -1;
			this.cmbIdField.SelectedName = "";
			this.cmbIdField.ShowBDSSummarizations = true;
			this.cmbIdField.ShowSummarizations = true;
			// 
			// elementHost1
			// 
			resources.ApplyResources(this.elementHost1, "elementHost1");
			this.elementHost1.Name = "elementHost1";
			this.elementHost1.Child = this.m_layersDropDownTreeView;

			// 
			// SelectTAPALayerPage
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.elementHost1);
			this.Controls.Add(this.cmbNameField);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cmbIdField);
			this.Name = "SelectTAPALayerPage";
			this.Controls.SetChildIndex(this.cmbIdField, 0);
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.label3, 0);
			this.Controls.SetChildIndex(this.cmbNameField, 0);
			this.Controls.SetChildIndex(this.elementHost1, 0);
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region Page implementation

		public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
			base.Init(application, wizardParams, resultProperties);

			// Init Project Inputs layer combobox
			m_layersDropDownTreeView.LoadDefault(new[] { esriGeometryType.esriGeometryPolygon });
			m_layersDropDownTreeView.Caption = RMW.GetStr("IDS_MKTP_TALAYER_CAPTION", this);

			// Project layer
			_TALayerVM = m_layersDropDownTreeView._model;
			// The handler fires on every change of SelectedLayer, showing a wait cursor while the
			// Next button and field lists are refreshed.
			_TALayerVM.RegisterHandler(() => _TALayerVM.SelectedLayer, () => { using (new WaitCursor()) { UpdateEnabledStatus(); UpdateFields(); } });

			// Set the Next button enabled status. 
			// This is redundant since page load sets this as well.
			UpdateEnabledStatus();
			UpdateFields();
			// Background loading is on by default. It is switched back off when the wizard
			// parameters already hold a non-empty layer name under the SelectMPALayerPage key.
			_TALayerVM.AllowBackgroundLoading = true;

			string existingLayerName;
			if (wizardParams.TryGetProperty("Market Penetration.SelectMPALayerPage.MPALayerName", out existingLayerName) && !string.IsNullOrEmpty(existingLayerName))
			{
				_TALayerVM.AllowBackgroundLoading = false;
			}
			Hint = RMW.GetStr("IDS_SELECTTAPALAYER_HINT",this);
		}

		public override bool OnLoad()
		{
			// UpdateFields runs again here so the comboboxes match whatever layer was selected
			// since Init, including one chosen by the MPALayerName setter.
			bool loadOk = base.OnLoad();

			// Set the Next button enabled status. This is redundant since page load sets this as well.
			UpdateEnabledStatus();
			// Fill fields based on the selected layer
			UpdateFields();

			// Only a non-empty stored name is restored. The current selection, which is the
			// layer's default field set by UpdateFields, is passed alongside it.
			if (this.m_tapaIdFieldNameToSelect != "")
			{
				CustomerMarketUtilities.RestoreField(cmbIdField, m_tapaIdFieldNameToSelect, cmbIdField.SelectedFieldName);
			}
			if (m_tapaAreaNameFieldnameToSelect != "")
			{
				CustomerMarketUtilities.RestoreField(cmbNameField, m_tapaAreaNameFieldnameToSelect, cmbNameField.SelectedFieldName);
			}

			return loadOk;
		}

		#endregion

		#region Wizard variables

		/// <summary>
		/// Name of the project layer (either a MapLayer or StandAlone name)
		/// </summary>
		[WizardParamProperty]
		[ResultProperty]
		public string MPALayerName
		{
			get { return _TALayerVM.SelectedLayer.Name; }
			set
			{
				if (!string.IsNullOrEmpty(value))
				{
					// An empty or null name leaves the current selection unchanged.
					_TALayerVM.SelectLayerByName(value);
				}
			}
		}

		/// <summary>
		/// Type of the project layer (either a MapLayer, StandAlone or OnLine)
		/// </summary>
		[WizardParamProperty, ResultProperty]
		public LayerItemType MPALayerType
		{
			get { return _TALayerVM.SelectedLayer.LayerType; }
		}

		/// <summary>
		/// Name of the trade area id field
		/// </summary>
		[WizardParamProperty(DefaultValue = ""), ResultProperty]
		public string MPAIDFieldName
		{
			// This will never be null since this control is non-editable
			get { return cmbIdField.SelectedFieldName; }
			// The value is only stored here because the combobox has no fields until a layer is
			// selected. OnLoad applies it after UpdateFields.
			set { m_tapaIdFieldNameToSelect = value; }
		}

		/// <summary>
		/// Name of the trade area description field
		/// </summary>
		[WizardParamProperty(DefaultValue = ""), ResultProperty]
		public string MPADescriptionFieldName
		{
			// This will never be null since this control is non-editable
			get { return cmbNameField.SelectedFieldName; }
			set { m_tapaAreaNameFieldnameToSelect = value; }
		}

		/// <summary>
		/// Whether only the selected areas of the layer are used
		/// </summary>
		[WizardParamProperty, ResultProperty]
		public bool UseSelectedMPAOnly
		{
			get { return _TALayerVM.UseSelected; }
			// Unlike the field names, this writes straight to the view model, so the model must
			// already exist from Init.
			set { _TALayerVM.UseSelected = value; }
		}
		#endregion Wizard variables

		#region Event handlers

		private void cmbTradeAreas_OnSelectedDatasetChanged(object sender, EventArgs e)
		{
			UpdateEnabledStatus();
			UpdateFields();
		}

		#endregion

		#region Private methods and functions

		/// <summary>
		/// Updates the Next button status based on the layer selection
		/// </summary>
		private void UpdateEnabledStatus()
		{
			Wizard.EnableNext(_TALayerVM.SelectedLayer != null);
		}

		/// <summary>
		/// Fills fields based on the selected layer
		/// </summary>
		private void UpdateFields()
		{
			LayerItem item = _TALayerVM.SelectedLayer;
			if (item != null)
			{
				// Any non-map layer gets empty, disabled comboboxes. A map layer fills both with
				// its fields and preselects its default ID and name fields, replacing any earlier
				// user choice.
				if (item.LayerType != LayerItemType.MapLayer)
				{
					cmbIdField.Variables = null;
					cmbNameField.Variables = null;
				}
				else
				{
					Variable[] vars = item.Fields;
					cmbIdField.Variables = vars;
					cmbNameField.Variables = vars;
					cmbIdField.SelectedFieldName = item.DefaultIdField.Name;
					cmbNameField.SelectedFieldName = item.DefaultNameField.Name;
				}
				cmbIdField.Enabled = item.LayerType == LayerItemType.MapLayer;
				cmbNameField.Enabled = item.LayerType == LayerItemType.MapLayer;
			}
		}

		#endregion Private methods and functions
		/// <summary>
		/// These hold field names received from the wizard parameters until OnLoad restores them
		/// into the comboboxes.
		/// </summary>
		private string m_tapaIdFieldNameToSelect;
		private string m_tapaAreaNameFieldnameToSelect;
	}
}
