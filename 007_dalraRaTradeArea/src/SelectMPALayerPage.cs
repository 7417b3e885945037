using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Display;
using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.Controls;
using dalraRa.Controls.GPControls;
using dalraRa.CommonDesktop;
using dalraRa.Controls.Controls;


namespace dalraRa.TradeArea
{
	/// <summary>
	/// Summary description for Page.
	/// </summary>
	[Guid("821016A1-CB7D-4e34-8160-DDD08BEB1DF3")]
	[ClassInterface(ClassInterfaceType.None)]
	public class SelectMPALayerPage : BaseStaticTextImagePage
	{
		/// <summary>
		/// Mirrors the layer model's selected-only flag; OnLoad pushes it back into the model after
		/// base.OnLoad has run.
		/// </summary>
		private bool m_useSelectedAreas;

		/// <summary>
		/// Pending field names from the saved settings. They are applied in OnLoad, after the
		/// selected layer has filled the combos.
		/// </summary>
		private string m_mpaIDFieldNameToSelect = "";
		private string m_mpaAreaDescriptionFieldnameToSelect = "";
		private string m_mpaStoreIDFieldToSelect = "";
		/// <summary>
		/// True when the saved settings hold a description field entry, even an empty one. OnLoad
		/// then resets the description combo to its first entry.
		/// </summary>
		private bool m_isAreaDescFieldSet = false;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private dalraRa.Controls.GPControls.TVCombobox mpaIDFieldCombo;
		private System.Windows.Forms.Label label1;
		private dalraRa.Controls.GPControls.TVCombobox cmbAreaDescriptionField;
		private dalraRa.Controls.GPControls.TVCombobox cmbStoreIDField;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Integration.ElementHost elementHost1;
		private dalraRa.Controls.Controls.LayersDropDownTreeView m_layersDropDownTreeView;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Project Layer ViewModel
		/// </summary>
		LayersDropDownViewModel _demandLayerModel;

		public SelectMPALayerPage()
		{
		}

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager(typeof(SelectMPALayerPage));
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.mpaIDFieldCombo = new dalraRa.Controls.GPControls.TVCombobox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.cmbAreaDescriptionField = new dalraRa.Controls.GPControls.TVCombobox();
			this.cmbStoreIDField = new dalraRa.Controls.GPControls.TVCombobox();
			this.label2 = new System.Windows.Forms.Label();
			this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
			this.m_layersDropDownTreeView = new dalraRa.Controls.Controls.LayersDropDownTreeView();

			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			resources.ApplyResources(this.errorProvider, "errorProvider");
			// 
			// mpaIDFieldCombo
			// 
			this.mpaIDFieldCombo.CausesValidation = false;
			resources.ApplyResources(this.mpaIDFieldCombo, "mpaIDFieldCombo");
			this.mpaIDFieldCombo.Fields = null;
			this.mpaIDFieldCombo.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvcfNumericFieldsOnly;
			this.mpaIDFieldCombo.Name = "mpaIDFieldCombo";
			this.mpaIDFieldCombo.NoneFieldPresent = false;
			this.mpaIDFieldCombo.SelectedFieldName = "";
			this.mpaIDFieldCombo.SelectedIndex = -1;
			this.mpaIDFieldCombo.SelectedName = "";
			this.mpaIDFieldCombo.ShowBDSSummarizations = true;
			this.mpaIDFieldCombo.ShowSummarizations = true;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// cmbAreaDescriptionField
			// 
			this.cmbAreaDescriptionField.CausesValidation = false;
			resources.ApplyResources(this.cmbAreaDescriptionField, "cmbAreaDescriptionField");
			this.cmbAreaDescriptionField.Fields = null;
			this.cmbAreaDescriptionField.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvcfNumericFieldsOnly;
			this.cmbAreaDescriptionField.Name = "cmbAreaDescriptionField";
			this.cmbAreaDescriptionField.NoneFieldPresent = false;
			this.cmbAreaDescriptionField.SelectedFieldName = "";
			this.cmbAreaDescriptionField.SelectedIndex = -1;
			this.cmbAreaDescriptionField.SelectedName = "";
			this.cmbAreaDescriptionField.ShowBDSSummarizations = true;
			this.cmbAreaDescriptionField.ShowSummarizations = true;
			// 
			// cmbStoreIDField
			// 
			this.cmbStoreIDField.CausesValidation = false;
			resources.ApplyResources(this.cmbStoreIDField, "cmbStoreIDField");
			this.cmbStoreIDField.Fields = null;
			this.cmbStoreIDField.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvcfNumericFieldsOnly;
			this.cmbStoreIDField.Name = "cmbStoreIDField";
			this.cmbStoreIDField.NoneFieldPresent = true;
			this.cmbStoreIDField.SelectedFieldName = "";
			this.cmbStoreIDField.SelectedIndex = 0;
			this.cmbStoreIDField.SelectedName = "";
			this.cmbStoreIDField.ShowBDSSummarizations = true;
			this.cmbStoreIDField.ShowSummarizations = true;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// elementHost1
			// 
			resources.ApplyResources(this.elementHost1, "elementHost1");
			this.elementHost1.Name = "elementHost1";
			this.elementHost1.Child = this.m_layersDropDownTreeView;

			// 
			// SelectMPALayerPage
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.elementHost1);
			this.Controls.Add(this.cmbStoreIDField);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cmbAreaDescriptionField);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.mpaIDFieldCombo);
			this.Name = "SelectMPALayerPage";
			this.Controls.SetChildIndex(this.mpaIDFieldCombo, 0);
			this.Controls.SetChildIndex(this.label3, 0);
			this.Controls.SetChildIndex(this.label4, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.cmbAreaDescriptionField, 0);
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.cmbStoreIDField, 0);
			this.Controls.SetChildIndex(this.elementHost1, 0);

			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Page impelmentation

		public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
			Utilities.InitUICulture();
			// The controls do not exist until InitializeComponent runs, so it must come before
			// base.Init and any use of the combos or the layer model.
			InitializeComponent();
			base.Init(application, wizardParams, resultProperties);
			Hint = RMW.GetStr("IDS_SELECTMPALAYERPAGE_HINT",this);
			
			// Init Project Inputs layer combobox
			m_layersDropDownTreeView.LoadDefault(new[] { esriGeometryType.esriGeometryPolygon });
			m_layersDropDownTreeView.Caption = RMW.GetStr("IDS_SELECT_BASE_LAYER", this);
			// These filters override the designer values. The description combo lists text fields
			// and offers a none entry, so the description is optional.
			cmbAreaDescriptionField.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvcfTextFieldsOnly;
			cmbAreaDescriptionField.NoneFieldPresent = true;
			cmbStoreIDField.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvcfNumericFieldsOnly;
			mpaIDFieldCombo.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvcfNumericFieldsOnly;
			
			// Project layer
			_demandLayerModel = m_layersDropDownTreeView._model;
			// Refills the field combos and the Next button each time the selected layer changes.
			// Field lookups can take a while, hence the wait cursor.
			_demandLayerModel.RegisterHandler(() => _demandLayerModel.SelectedLayer, () => { using (new WaitCursor()) { UpdateEnabledStatus(); UpdateControls(); } } );
			
			// Set the Next button enabled status. 
			// This is redundant since page load sets this as well.
			UpdateEnabledStatus();
			UpdateControls();
			_demandLayerModel.AllowBackgroundLoading = true;

			string existingLayerName;
			// When saved settings already name a layer, background loading is turned off. The
			// saved layer name can then be selected by name when the wizard restores its values.
			if (wizardParams.TryGetProperty("Market Penetration.SelectMPALayerPage.MPALayerName", out existingLayerName) && !string.IsNullOrEmpty(existingLayerName))
			{
				_demandLayerModel.AllowBackgroundLoading = false;
			}
			}

		public override bool OnLoad()
		{
			bool loadOk = base.OnLoad();
			// base.OnLoad restores the wizard values first, so the saved flag is known by this
			// point.
			_demandLayerModel.UseSelected = this.m_useSelectedAreas;

			try
			{
				// Restore the mpaIDField selection if any
				if (m_mpaIDFieldNameToSelect != "")
				{ 
					// The saved field may not exist on the current layer. The catch below then
					// leaves the combo's own default in place.
					mpaIDFieldCombo.SelectedFieldName = m_mpaIDFieldNameToSelect;
				}
				else
				{
					// Select the first one (if none) selected
					if (mpaIDFieldCombo.SelectedIndex < 0)
						mpaIDFieldCombo.SelectedIndex = 0;
				}
			}
			catch
			{
				// If we can't set it, we just use whatever the box set as a  default
			}
			// When a description entry was saved, even as an empty name, the first entry is
			// forced. On this combo that entry is the none entry.
			try
			{
				// Restore the area of description field selection if any
				if (m_mpaAreaDescriptionFieldnameToSelect.Length > 0)
				{
					cmbAreaDescriptionField.SelectedFieldName = m_mpaAreaDescriptionFieldnameToSelect;
				}
				else
				{
					// Select the first one (if none) selected
					if ((cmbAreaDescriptionField.SelectedIndex < 0) || (m_isAreaDescFieldSet))
						cmbAreaDescriptionField.SelectedIndex = 0;
				}
			}
			catch
			{
				// If we can't set it, we just use whatever the box set as a default
			}
			try
			{
				// The store ID combo starts on its none entry, so without a saved name its default
				// stays as is.
				if (!string.IsNullOrEmpty(m_mpaStoreIDFieldToSelect))
				{
					cmbStoreIDField.SelectedFieldName = m_mpaStoreIDFieldToSelect;
				}
			}
			catch
			{
				// If we can't set it, we just use whatever the box set as a default
			}
			return loadOk;
		}

		protected override void ReadFromPropertySet(IPropertySet propertySet)
		{
			// Remember whether the property set holds a description field name
			try
			{
				// Set first so it stays true only when GetProperty succeeds. A missing property
				// throws and lands in the catch.
				m_isAreaDescFieldSet = true;
				string propName = this.PageName + ".MPADescriptionFieldName";
				string pname = (string)propertySet.GetProperty(propName);//this throws a coms error if doesn't exist
			}
			catch
			{
				m_isAreaDescFieldSet = false;
			}

			// Runs after the flag is set, because reading the base values calls the property
			// setters.
			base.ReadFromPropertySet(propertySet);
		}

		#endregion

	#region Wizard variables

		/// <summary>
		/// Name of the project layer (either a MapLayer or StandAlone name)
		/// </summary>
		[WizardParamProperty]
		public string LayerName
		{
			// Throws if no layer is selected. Next stays disabled until one is.
			get { return _demandLayerModel.SelectedLayer.Name; }
			set
			{
				// An empty or null name keeps the current selection instead of clearing it.
				if (!string.IsNullOrEmpty(value))
				{
					_demandLayerModel.SelectLayerByName(value);
				}
			}
		}

		/// <summary>
		/// MPARegionID field name
		/// </summary>
		[WizardParamProperty(DefaultValue = "")]
		[ResultProperty]
		public string MPAIDFieldName
		{
			get
			{
				// This will never be null since this control is non-editable
				return mpaIDFieldCombo.SelectedFieldName;
			}
			set
			{
				// Only stores the name. The combo is set in OnLoad, once the layer's fields are
				// loaded.
				m_mpaIDFieldNameToSelect = value;
			}
		}

		/// <summary>
		/// MPARegionDescription field name
		/// </summary>
		[WizardParamProperty(DefaultValue = "")]
		[ResultProperty]
		public string MPADescriptionFieldName
		{
			get
			{
				// This will never be null since this control is non-editable
				return cmbAreaDescriptionField.SelectedFieldName;
			}
			set
			{
				m_mpaAreaDescriptionFieldnameToSelect = value;
			}
		}

		/// <summary>
		/// Name of the project layer (either a MapLayer or StandAlone name)
		/// </summary>
		[WizardParamProperty]
		[ResultProperty]
		public string MPALayerName
		{
			get { return _demandLayerModel.SelectedLayer.Name; }
			set
			{
				if (!string.IsNullOrEmpty(value))
				{
					_demandLayerModel.SelectLayerByName(value);
				}
			}
		}

		/// <summary>
		/// Type of the project layer (either a MapLayer, StandAlone or OnLine)
		/// </summary>
		[WizardParamProperty]
		[ResultProperty]
		public LayerItemType MPALayerType
		{
			get { return _demandLayerModel.SelectedLayer.LayerType; }
		}

		/// <summary>
		/// Checkbox for using selected areas only
		/// </summary>
		[WizardParamProperty]
		[ResultProperty]
		public bool UseSelectedMPAOnly
		{
			get { return _demandLayerModel.UseSelected; }
			// Restored before Init creates the layer model; OnLoad hands the value on to it.
			set { m_useSelectedAreas = value; if (_demandLayerModel != null) _demandLayerModel.UseSelected = value; }
		}

		/// <summary>
		/// Also published as a result under the linked name given in the attribute.
		/// </summary>
		[WizardParamProperty(DefaultValue = "")]
		[ResultProperty(LinkedTo = "MarketPenetrationStoreIdAreas")]
		public string StoreIdField
		{
			get
			{
				return this.cmbStoreIDField.SelectedFieldName;
			}
			set
			{
				this.m_mpaStoreIDFieldToSelect = value;
			}
		}
		#endregion

	#region Private methods and functions

		/// <summary>
		/// Updates the Next button status based on the layer selection
		/// </summary>
		private void UpdateEnabledStatus()
		{
			Wizard.EnableNext(_demandLayerModel.SelectedLayer != null);
		}

		/// <summary>
		/// Update the Survey Layer MPARegionID and MPARegionDescription fields
		/// </summary>
		private void UpdateControls()
		{
			LayerItem item = _demandLayerModel.SelectedLayer;
			if (item != null)
			{
				Variable[] vars = item.Fields;
				// Only map layers get field lists. For other layer types the combos are emptied
				// and disabled below.
				if (item.LayerType != LayerItemType.MapLayer)
				{
					mpaIDFieldCombo.Variables = null;
					cmbAreaDescriptionField.Variables = null;
					cmbStoreIDField.Variables = null;
				}
				else
				{
					mpaIDFieldCombo.Variables = vars;
					// Selecting the layer replaces any earlier field choice with the layer's
					// defaults. Saved choices are reapplied afterwards in OnLoad.
					mpaIDFieldCombo.SelectedFieldName = item.DefaultIdField.Name;
					mpaIDFieldCombo.Enabled = !(item is LayerItemOnline);

					cmbAreaDescriptionField.Variables = vars;
					cmbAreaDescriptionField.SelectedFieldName = item.DefaultNameField.Name;

					cmbStoreIDField.Variables = vars;
					// Only a local layer has a feature layer whose metadata names the store ID field.
					IFeatureLayer fl = item is LayerItemLocal ? ((LayerItemLocal)item).Layer : null;
					if (fl != null)
					{
						MetadataValues TAVals = new MetadataValues(fl.FeatureClass);
						// The store ID default comes from the feature class metadata, not from the
						// layer item.
						cmbStoreIDField.SelectedFieldName = TAVals.StoreIDField;
					}
				}

				// The field comboboxes are only enabled for map layers.
				mpaIDFieldCombo.Enabled = item.LayerType == LayerItemType.MapLayer;

				cmbAreaDescriptionField.Enabled = item.LayerType == LayerItemType.MapLayer;
				cmbStoreIDField.Enabled = item.LayerType == LayerItemType.MapLayer;
			}
		}

	#endregion
	}
}
