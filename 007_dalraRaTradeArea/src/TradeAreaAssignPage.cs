/*
 * Picks a polygon layer of the map and the field holding each area's store ID. OnLoad gathers the
 * polygon layers again and selects the one saved by name, and a layer change refills the field
 * list. OnNext refuses to go on without both choices. KeepControlValues copies the controls into
 * the fields saved under PageName-prefixed keys, while the results carry the layer object itself
 * and the field name.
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

using dalraRa.Common;
using dalraRa.CommonPages;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Page that chooses a trade-area (polygon) layer of the map and its field holding the store
	/// ID of each area: customers are assigned to the store whose area they lie in, and the
	/// overlap remover cuts these areas. Results: TradeAreaLayer (IFeatureLayer) and
	/// TradeAreaLayerIDField.
	/// </summary>
	[ComVisible(true)]
	[Guid("F1A3C5E7-9B2D-4F6A-8C0E-1D3F5A7B9C24")]
	[ClassInterface(ClassInterfaceType.None)]
	public class TradeAreaAssignPage : BaseWizardPage
	{
		private Label lblLayer;
		private ComboBox cmbLayer;
		private Label lblField;
		private ComboBox cmbField;

		/// <summary>
		/// Same order as cmbLayer's items, which SelectedLayer indexes.
		/// </summary>
		private readonly List<IFeatureLayer> m_layers = new List<IFeatureLayer>();
		private string m_layerName = "";
		private string m_idField = "";

		private void InitializeComponent()
		{
			this.lblLayer = new Label();
			this.cmbLayer = new ComboBox();
			this.lblField = new Label();
			this.cmbField = new ComboBox();
			this.SuspendLayout();

			this.lblLayer.Location = new System.Drawing.Point(8, 8);
			this.lblLayer.Size = new Size(380, 16);
			this.lblLayer.Text = "Select the trade area layer:";

			this.cmbLayer.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbLayer.Location = new System.Drawing.Point(8, 26);
			this.cmbLayer.Size = new Size(380, 21);
			this.cmbLayer.SelectedIndexChanged += new EventHandler(this.cmbLayer_SelectedIndexChanged);

			this.lblField.Location = new System.Drawing.Point(8, 58);
			this.lblField.Size = new Size(380, 16);
			this.lblField.Text = "Select the field with the " + RMW.StoreAlias.ToLower() + " ID of each area:";

			this.cmbField.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbField.Location = new System.Drawing.Point(8, 76);
			this.cmbField.Size = new Size(380, 21);

			this.Controls.Add(this.lblLayer);
			this.Controls.Add(this.cmbLayer);
			this.Controls.Add(this.lblField);
			this.Controls.Add(this.cmbField);
			this.Name = "TradeAreaAssignPage";
			this.Size = new Size(400, 110);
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

			// The polygon layers, those of group layers (the project's trade areas) too.
			m_layers.Clear();
			// The list is cleared first, since OnLoad can run again when the user returns to the
			// page.
			m_layers.AddRange(PageLayerLists.GetFeatureLayers(m_application, esriGeometryType.esriGeometryPolygon));
			int selected = PageLayerLists.FillLayerNames(cmbLayer, m_layers, m_layerName);
			// Next is enabled only when FillLayerNames returns an index of 0 or more.
			if (Wizard != null)
				Wizard.EnableNext(selected >= 0);
			return retVal;
		}

		public override bool OnNext()
		{
			// Checks the controls themselves, so no KeepControlValues call is needed first.
			if (SelectedLayer == null)
			{
				MsgUtilities.ShowErrorMessage(m_application, "Select a trade area layer.");
				return false;
			}
			if (cmbField.SelectedItem == null)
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
			// A missing or non-string value keeps the current one.
			m_layerName = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".TradeAreaLayer") as string ?? m_layerName;
			m_idField = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".TradeAreaLayerIDField") as string ?? m_idField;
		}

		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			KeepControlValues();
			propertySet.SetProperty(PageName + ".TradeAreaLayer", m_layerName);
			propertySet.SetProperty(PageName + ".TradeAreaLayerIDField", m_idField);
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			KeepControlValues();
			// The layer object, not its name as in the page's saved state.
			propertySet.SetProperty("TradeAreaLayer", SelectedLayer);
			propertySet.SetProperty("TradeAreaLayerIDField", m_idField);
		}

		private IFeatureLayer SelectedLayer
		{
			get
			{
				int index = cmbLayer.SelectedIndex;
				// Index -1 (nothing selected), or an index past the list, gives null.
				return index >= 0 && index < m_layers.Count ? m_layers[index] : null;
			}
		}

		private void KeepControlValues()
		{
			IFeatureLayer layer = SelectedLayer;
			m_layerName = layer != null ? layer.Name : "";
			// Empty when no field is selected.
			m_idField = cmbField.SelectedItem as string ?? "";
		}

		/// <summary>
		/// Runs on each change of the selected layer, so the field list follows it.
		/// </summary>
		private void cmbLayer_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The saved field, else the stores' ID field, else the first.
			PageLayerLists.FillIDFields(cmbField, SelectedLayer, m_idField, GetResultProperty("StoresIDField") as string);
		}
	}
}
