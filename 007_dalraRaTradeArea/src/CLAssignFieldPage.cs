/*
 * Lets the user pick the customer point layer, whether only selected customers count, and how each
 * customer's store is found. OnLoad gathers the layers again and restores the saved choices.
 * KeepControlValues copies the controls into the fields. The page saves those fields under
 * PageName-prefixed keys, and WriteResults hands them to later pages. Between visits the layer is
 * kept by name, since the layer objects are gathered anew on each load.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using esriGeometryType = ESRI.ArcGIS.Geometry.esriGeometryType;

using dalraRa.AssignCS;
using dalraRa.Common;
using dalraRa.CommonPages;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Customer page of the customer-derived areas wizard: the customer layer, whether only its
	/// selected customers count, and how each customer's store is known: a field of the
	/// customers, the nearest store, or the store of the trade area the customer lies in (the
	/// wizard parameter "PageName.AssignType" chooses the next page). Results: CustomersLayer,
	/// UseSelectedCustomers, AssignPageSelected (AssignTypes), AssignField (FieldNameWithCreationFlagParameter XML).
	/// </summary>
	[ComVisible(true)]
	[Guid("2C4D6E8F-0A1B-4C4D-9E8F-9A1B3C5D7EB3")]
	[ClassInterface(ClassInterfaceType.None)]
	public class CLAssignFieldPage : BaseWizardPage
	{
		/// <summary>The field the customers get when the wizard assigns their stores (NewFieldPage may rename it).</summary>
		public const string DEFAULT_NEW_FIELD = "ASSIGN_ID";

		private Label lblLayer;
		private ComboBox cmbCustomers;
		private CheckBox chkSelected;
		private RadioButton rbExistingField;
		private ComboBox cmbField;
		private RadioButton rbClosestStore;
		private RadioButton rbTradeAreas;

		/// <summary>
		/// Same order as the items of cmbCustomers: SelectedLayer reads it by the combo's index.
		/// </summary>
		private readonly List<IFeatureLayer> m_layers = new List<IFeatureLayer>();
		private string m_layerName = "";
		private string m_field = "";
		private bool m_useSelected;
		private AssignTypes m_assignType = AssignTypes.ByExistingField;

		private void InitializeComponent()
		{
			this.lblLayer = new Label();
			this.cmbCustomers = new ComboBox();
			this.chkSelected = new CheckBox();
			this.rbExistingField = new RadioButton();
			this.cmbField = new ComboBox();
			this.rbClosestStore = new RadioButton();
			this.rbTradeAreas = new RadioButton();
			this.SuspendLayout();

			this.lblLayer.Location = new System.Drawing.Point(8, 8);
			this.lblLayer.Size = new Size(380, 16);
			this.lblLayer.Text = "Select the " + RMW.CustomerAlias.ToLower() + " layer:";

			this.cmbCustomers.Name = "cmbCustomers";
			this.cmbCustomers.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbCustomers.Location = new System.Drawing.Point(8, 26);
			this.cmbCustomers.Size = new Size(380, 21);
			this.cmbCustomers.SelectedIndexChanged += new EventHandler(this.cmbCustomers_SelectedIndexChanged);

			this.chkSelected.Name = "chkSelected";
			this.chkSelected.Location = new System.Drawing.Point(8, 52);
			this.chkSelected.Size = new Size(380, 18);
			this.chkSelected.Text = "Use selected " + RMW.PluralCustomerAlias.ToLower() + " only";

			this.rbExistingField.Name = "rbExistingField";
			this.rbExistingField.Location = new System.Drawing.Point(8, 80);
			this.rbExistingField.Size = new Size(200, 18);
			this.rbExistingField.Text = RMW.StoreAlias + " ID is in the field:";
			this.rbExistingField.CheckedChanged += new EventHandler(this.option_CheckedChanged);

			this.cmbField.Name = "cmbField";
			this.cmbField.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbField.Location = new System.Drawing.Point(210, 78);
			this.cmbField.Size = new Size(178, 21);

			this.rbClosestStore.Name = "rbClosestStore";
			this.rbClosestStore.Location = new System.Drawing.Point(8, 104);
			this.rbClosestStore.Size = new Size(380, 18);
			this.rbClosestStore.Text = "Assign each " + RMW.CustomerAlias.ToLower() + " to the closest " + RMW.StoreAlias.ToLower();
			this.rbClosestStore.CheckedChanged += new EventHandler(this.option_CheckedChanged);

			this.rbTradeAreas.Name = "rbTradeAreas";
			this.rbTradeAreas.Location = new System.Drawing.Point(8, 126);
			this.rbTradeAreas.Size = new Size(380, 18);
			this.rbTradeAreas.Text = "Assign each " + RMW.CustomerAlias.ToLower() + " to the " + RMW.StoreAlias.ToLower() + " of its trade area";
			this.rbTradeAreas.CheckedChanged += new EventHandler(this.option_CheckedChanged);

			this.Controls.Add(this.lblLayer);
			this.Controls.Add(this.cmbCustomers);
			this.Controls.Add(this.chkSelected);
			this.Controls.Add(this.rbExistingField);
			this.Controls.Add(this.cmbField);
			this.Controls.Add(this.rbClosestStore);
			this.Controls.Add(this.rbTradeAreas);
			this.Name = "CLAssignFieldPage";
			this.Size = new Size(400, 150);
			this.ResumeLayout(false);
		}

		public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
			InitializeComponent();
			base.Init(application, wizardParams, resultProperties);
		}

		public override bool OnLoad()
		{
			bool retVal = base.OnLoad();

			// The customer layers are the point layers other than the chosen store layer.
			IFeatureLayer storeLayer = GetResultProperty("StoresLayer") as IFeatureLayer;
			// OnLoad can run again when the user comes back to the page, so the list is cleared
			// first and doesn't grow with duplicates.
			m_layers.Clear();
			// Layers are compared by reference, so the store layer is left out even when a
			// customer layer has the same name. With no store layer chosen, every point layer
			// qualifies.
			m_layers.AddRange(PageLayerLists.GetFeatureLayers(m_application, layer => !ReferenceEquals(layer, storeLayer)
				&& layer.FeatureClass != null && layer.FeatureClass.ShapeType == esriGeometryType.esriGeometryPoint));
			int selected = PageLayerLists.FillLayerNames(cmbCustomers, m_layers, m_layerName);
			chkSelected.Checked = m_useSelected;
			rbExistingField.Checked = m_assignType == AssignTypes.ByExistingField;
			rbClosestStore.Checked = m_assignType == AssignTypes.ByClosestLocation;
			rbTradeAreas.Checked = m_assignType == AssignTypes.ByTradeAreas;
			// Setting Checked to a value it already has raises no CheckedChanged, so the field
			// list's enabled state is set here by hand.
			option_CheckedChanged(null, null);
			// Next stays disabled when FillLayerNames returns a negative index.
			if (Wizard != null)
				Wizard.EnableNext(selected >= 0);
			return retVal;
		}

		public override bool OnNext()
		{
			// Copies the controls first, so the checks below see what the user chose.
			KeepControlValues();
			if (SelectedLayer == null)
			{
				MsgUtilities.ShowErrorMessage(m_application, "Select the " + RMW.CustomerAlias.ToLower() + " layer.");
				return false;
			}
			// Only the existing-field choice needs a field here; the other choices get a new
			// field.
			if (m_assignType == AssignTypes.ByExistingField && string.IsNullOrEmpty(m_field))
			{
				MsgUtilities.ShowErrorMessage(m_application, "Select the field with the " + RMW.StoreAlias.ToLower() + " ID.");
				return false;
			}
			return base.OnNext();
		}

		protected override void ReadFromPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			// A missing or non-string value leaves the current one.
			m_layerName = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".CustomersLayer") as string ?? m_layerName;
			m_field = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".AssignField") as string ?? m_field;
			object value = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".UseSelectedCustomers");
			if (value is bool)
				m_useSelected = (bool)value;
			value = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".AssignType");
			// The value may come back as the enum or as a number, and both become the enum; for
			// example, 1 becomes (AssignTypes)1.
			if (value != null)
				m_assignType = value is AssignTypes ? (AssignTypes)value : (AssignTypes)Convert.ToInt32(value);
		}

		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			KeepControlValues();
			propertySet.SetProperty(PageName + ".CustomersLayer", m_layerName);
			propertySet.SetProperty(PageName + ".AssignField", m_field);
			propertySet.SetProperty(PageName + ".UseSelectedCustomers", m_useSelected);
			// The next page follows on this value.
			propertySet.SetProperty(PageName + ".AssignType", m_assignType);
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			KeepControlValues();
			// The results carry the layer object, while the page's own state keeps only its name.
			propertySet.SetProperty("CustomersLayer", SelectedLayer);
			propertySet.SetProperty("UseSelectedCustomers", m_useSelected);
			propertySet.SetProperty("AssignPageSelected", m_assignType);
			// An existing field is used as it is, with the creation flag false. Any other choice
			// asks for DEFAULT_NEW_FIELD to be created. NewFieldPage also writes an AssignField
			// result, with the name typed there.
			FieldNameWithCreationFlagParameter field = m_assignType == AssignTypes.ByExistingField
				? new FieldNameWithCreationFlagParameter(m_field, false)
				: new FieldNameWithCreationFlagParameter(DEFAULT_NEW_FIELD, true);
			propertySet.SetProperty("AssignField", field.ToXml());
		}

		private IFeatureLayer SelectedLayer
		{
			get
			{
				int index = cmbCustomers.SelectedIndex;
				// Index -1 (nothing selected), or one past the list, gives null.
				return index >= 0 && index < m_layers.Count ? m_layers[index] : null;
			}
		}

		private void KeepControlValues()
		{
			IFeatureLayer layer = SelectedLayer;
			m_layerName = layer != null ? layer.Name : "";
			// Empty when no field is selected or the list is empty.
			m_field = cmbField.SelectedItem as string ?? "";
			m_useSelected = chkSelected.Checked;
			// Closest store wins over trade areas; with neither checked, the choice falls back to
			// ByExistingField.
			m_assignType = rbClosestStore.Checked ? AssignTypes.ByClosestLocation
				: (rbTradeAreas.Checked ? AssignTypes.ByTradeAreas : AssignTypes.ByExistingField);
		}

		private void cmbCustomers_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Refills the field list for the newly chosen layer, passing the saved field and the
			// stores' ID field result as the ones to select.
			PageLayerLists.FillIDFields(cmbField, SelectedLayer, m_field, GetResultProperty("StoresIDField") as string);
		}

		private void option_CheckedChanged(object sender, EventArgs e)
		{
			// The field list matters only for the existing-field choice.
			cmbField.Enabled = rbExistingField.Checked;
		}
	}
}
