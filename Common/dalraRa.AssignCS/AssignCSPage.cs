/*
 * Fills its combos from the point layers of the focus map on each load, keeps the store ID list in
 * step with the chosen store layer, checks the choices on Next and writes them as result
 * properties. m_layers and the two layer combos are filled together, so a combo's selected index
 * is also that layer's index in m_layers. The results always ask for ByClosestLocation with all
 * customers, so AssignCSComponent takes its stores branch.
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
using ESRI.ArcGIS.Geometry;
using dalraRa.Common;
using dalraRa.CommonPages;

namespace dalraRa.AssignCS
{
	/// <summary>
	/// The assign wizard's page: the customer layer, the store layer and its ID field (point
	/// layers of the map), and the customers' field that gets each customer's nearest store ID (new
	/// or existing). Next needs all of them.
	/// </summary>
	[Guid("8F2A6D41-3C5B-4E97-A0D8-1B6E4C9F2A75")]
	[ClassInterface(ClassInterfaceType.None)]
	public class AssignCSPage : BaseStaticTextImagePage
	{
		private readonly ComboBox customersCombo;
		private readonly ComboBox storesCombo;
		private readonly ComboBox storeIdCombo;
		private readonly TextBox linkFieldText;
		/// <summary>
		/// Kept in the same order as the items of customersCombo and storesCombo; Chosen relies on
		/// this.
		/// </summary>
		private readonly List<IFeatureLayer> m_layers = new List<IFeatureLayer>();

		public AssignCSPage()
		{
			PageName = "AssignCSPage";
			Hint = "Each customer gets the ID of the nearest store in the field you name.";
			int y = 12;
			customersCombo = AddCombo("Customer layer:", ref y);
			storesCombo = AddCombo("Store layer:", ref y);
			storeIdCombo = AddCombo("Store ID field:", ref y);
			Controls.Add(new Label { Text = "Customers' store ID field (created when missing):", Left = 130, Top = y, Width = 380, Height = 18 });
			linkFieldText = new TextBox { Left = 130, Top = y + 20, Width = 380, Text = "STORE_ID" };
			Controls.Add(linkFieldText);
			storesCombo.SelectedIndexChanged += (s, e) => FillStoreIdFields();
		}

		private ComboBox AddCombo(string label, ref int y)
		{
			Controls.Add(new Label { Text = label, Left = 130, Top = y, Width = 380, Height = 18 });
			ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 130, Top = y + 20, Width = 380 };
			Controls.Add(combo);
			// Each row takes 52 pixels: a label, then the combo 20 pixels below it.
			y += 52;
			return combo;
		}

		private IFeatureLayer Chosen(ComboBox combo)
		{
			int i = combo.SelectedIndex;
			// No selection (-1), or an index past the end of the list, gives null.
			return i >= 0 && i < m_layers.Count ? m_layers[i] : null;
		}

		public override bool OnLoad()
		{
			bool result = base.OnLoad();
			m_layers.Clear();
			customersCombo.Items.Clear();
			storesCombo.Items.Clear();
			IMxDocument document = m_application == null ? null : m_application.Document as IMxDocument;
			IMap map = document == null ? null : document.FocusMap;
			// Lists only the map's top-level layers whose feature class is a point class; other
			// layers are skipped.
			for (int i = 0; map != null && i < map.LayerCount; i++)
			{
				IFeatureLayer layer = map.get_Layer(i) as IFeatureLayer;
				if (layer == null || layer.FeatureClass == null || layer.FeatureClass.ShapeType != esriGeometryType.esriGeometryPoint)
					continue;
				m_layers.Add(layer);
				customersCombo.Items.Add(((ILayer)layer).Name);
				storesCombo.Items.Add(((ILayer)layer).Name);
			}
			if (m_layers.Count > 0)
			{
				customersCombo.SelectedIndex = 0;
				// With two or more layers the two defaults differ. With only one, both combos show
				// the same layer and OnNext rejects it.
				storesCombo.SelectedIndex = m_layers.Count > 1 ? 1 : 0;
			}
			// Selecting a store index already refills the field list through SelectedIndexChanged;
			// this call also clears the list when no layer was found.
			FillStoreIdFields();
			return result;
		}

		private void FillStoreIdFields()
		{
			storeIdCombo.Items.Clear();
			IFeatureLayer stores = Chosen(storesCombo);
			if (stores == null)
				return;
			IFields fields = stores.FeatureClass.Fields;
			for (int i = 0; i < fields.FieldCount; i++)
			{
				IField field = fields.get_Field(i);
				// Geometry fields are left out of the ID choices.
				if (field.Type != esriFieldType.esriFieldTypeGeometry)
					storeIdCombo.Items.Add(field.Name);
			}
			// Items.IndexOf matches "STORE_ID" exactly, case included. Without it the first field
			// is chosen, or none when there are no fields.
			int id = storeIdCombo.Items.IndexOf("STORE_ID");
			storeIdCombo.SelectedIndex = id >= 0 ? id : (storeIdCombo.Items.Count > 0 ? 0 : -1);
		}

		public override bool OnNext()
		{
			bool result = base.OnNext();
			string problem = null;
			// Only the first failing check is reported, in this order.
			if (Chosen(customersCombo) == null || Chosen(storesCombo) == null)
				problem = "Choose the customer layer and the store layer.";
			else if (Chosen(customersCombo) == Chosen(storesCombo))
				problem = "The customer layer and the store layer must be different layers.";
			else if (storeIdCombo.SelectedItem == null)
				problem = "Choose the store ID field.";
			else if (linkFieldText.Text.Trim().Length == 0)
				problem = "Enter the customers' store ID field.";
			if (problem != null)
			{
				MsgUtilities.ShowErrorMessage(Handle, problem);
				return false;
			}
			return result;
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			IFeatureLayer customers = Chosen(customersCombo);
			string linkField = linkFieldText.Text.Trim();
			// The field is created when the customer layer lacks it; with no customer layer the
			// flag is also true.
			bool create = customers == null || customers.FeatureClass.FindField(linkField) < 0;
			// Stored as the enum value, which AssignCSComponent reads back with Convert.ToInt32.
			propertySet.SetProperty("AssignPageSelected", AssignTypes.ByClosestLocation);
			propertySet.SetProperty("CustomersLayer", customers);
			propertySet.SetProperty("StoresLayer", Chosen(storesCombo));
			propertySet.SetProperty("StoresIDField", storeIdCombo.SelectedItem as string);
			propertySet.SetProperty("AssignField", new FieldNameWithCreationFlagParameter(linkField, create).ToXml());
			propertySet.SetProperty("UseSelectedCustomers", false);
		}
	}
}
