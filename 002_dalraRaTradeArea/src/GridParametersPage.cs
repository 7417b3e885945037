/*
 * Wizard page that chooses the layer whose extent the grid covers and the size and units of a
 * cell. OnLoad fills the layer list, restores the stored layer name, cell size and units, and
 * checks the values. values_Changed runs on every control change: it shows what is wrong and
 * enables Next only when nothing is. KeepControlValues copies the controls into the fields.
 * WriteToPropertySet then stores those fields under page-prefixed keys, and WriteResults publishes
 * the layer, the cell size as a double, and the units for GrigComponent. ReadFromPropertySet
 * restores the fields from the stored keys.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.GpFunctions;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Page of the grid wizard: the layer whose extent the grid covers and the size of a cell.
	/// Results: GridExtentLayer (ILayer), GridCellSize (double), MeasureUnits (esriUnits).
	/// </summary>
	[ComVisible(true)]
	[Guid("E2F4A6B8-0C1D-4E3F-9A5B-7C9D1E3F5A70")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GridParametersPage : BaseWizardPage
	{
		/// <summary>More cells than this make a grid too large to work with.</summary>
		public const int MAX_CELLS = 100000;

		private Label lblLayer;
		private ComboBox cmbLayer;
		private Label lblSize;
		private TextBox txtSize;
		private ComboBox cmbUnits;
		private Label lblMessage;

		/// <summary>
		/// SelectedLayer uses the combo's selected index as an index into this list, so the combo's
		/// items must follow the list's order.
		/// </summary>
		private readonly List<IFeatureLayer> m_layers = new List<IFeatureLayer>();
		/// <summary>
		/// Defaults until ReadFromPropertySet finds stored values: no layer, a cell size of "1",
		/// and miles. The cell size is kept as the text typed, so it comes back exactly as entered.
		/// </summary>
		private string m_layerName = "";
		private string m_cellSize = "1";
		private esriUnits m_units = esriUnits.esriMiles;

		private void InitializeComponent()
		{
			this.lblLayer = new Label();
			this.cmbLayer = new ComboBox();
			this.lblSize = new Label();
			this.txtSize = new TextBox();
			this.cmbUnits = new ComboBox();
			this.lblMessage = new Label();
			this.SuspendLayout();

			this.lblLayer.Location = new System.Drawing.Point(8, 8);
			this.lblLayer.Size = new Size(380, 16);
			this.lblLayer.Text = "Cover the extent of the layer:";

			this.cmbLayer.Name = "cmbLayer";
			this.cmbLayer.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbLayer.Location = new System.Drawing.Point(8, 26);
			this.cmbLayer.Size = new Size(380, 21);
			this.cmbLayer.SelectedIndexChanged += new EventHandler(this.values_Changed);

			this.lblSize.Location = new System.Drawing.Point(8, 60);
			this.lblSize.Size = new Size(380, 16);
			this.lblSize.Text = "Size of a grid cell:";

			this.txtSize.Name = "txtSize";
			this.txtSize.Location = new System.Drawing.Point(8, 78);
			this.txtSize.Size = new Size(100, 20);
			this.txtSize.TextChanged += new EventHandler(this.values_Changed);

			this.cmbUnits.Name = "cmbUnits";
			this.cmbUnits.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbUnits.Location = new System.Drawing.Point(116, 78);
			this.cmbUnits.Size = new Size(160, 21);
			this.cmbUnits.SelectedIndexChanged += new EventHandler(this.values_Changed);

			this.lblMessage.Name = "lblMessage";
			this.lblMessage.ForeColor = Color.Red;
			this.lblMessage.Location = new System.Drawing.Point(8, 110);
			this.lblMessage.Size = new Size(380, 32);

			this.Controls.Add(this.lblLayer);
			this.Controls.Add(this.cmbLayer);
			this.Controls.Add(this.lblSize);
			this.Controls.Add(this.txtSize);
			this.Controls.Add(this.cmbUnits);
			this.Controls.Add(this.lblMessage);
			this.Name = "GridParametersPage";
			this.Size = new Size(400, 150);
			this.ResumeLayout(false);
		}

		public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
			// The controls are built here, before base.Init runs.
			InitializeComponent();
			base.Init(application, wizardParams, resultProperties);

			// The code expects the selected value to be an int unit code and leaves units alone
			// when it is not.
			cmbUnits.DataSource = Utilities.DISTANCE_UNITS_WITH_NAMES;
			cmbUnits.DisplayMember = "Name";
			cmbUnits.ValueMember = "Value";
		}

		public override bool OnLoad()
		{
			bool retVal = base.OnLoad();

			// The feature layers, those of group layers too.
			m_layers.Clear();
			// The predicate accepts every feature layer.
			m_layers.AddRange(PageLayerLists.GetFeatureLayers(m_application, layer => true));
			PageLayerLists.FillLayerNames(cmbLayer, m_layers, m_layerName);
			txtSize.Text = m_cellSize;
			cmbUnits.SelectedValue = (int)m_units;
			// Checks once after loading, so the message and the Next button match the restored
			// values even if no change event fired.
			values_Changed(null, null);
			return retVal;
		}

		protected override void ReadFromPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			// A missing key keeps the current field value.
			m_layerName = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".Layer") as string ?? m_layerName;
			m_cellSize = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".CellSize") as string ?? m_cellSize;
			m_units = WizardUtilities.GetDistanceUnits(propertySet, m_resultProperties, PageName);
		}

		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			// Updates the fields first so the stored values match what the controls show.
			KeepControlValues();
			propertySet.SetProperty(PageName + ".Layer", m_layerName);
			propertySet.SetProperty(PageName + ".CellSize", m_cellSize);
			WizardUtilities.SetDistanceUnits(propertySet, PageName, m_units);
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			KeepControlValues();
			propertySet.SetProperty("GridExtentLayer", SelectedLayer);
			// values_Changed parses the same text with the same culture, and Next stays disabled
			// until that succeeds.
			propertySet.SetProperty("GridCellSize", double.Parse(m_cellSize, CultureInfo.CurrentCulture));
			propertySet.SetProperty("MeasureUnits", m_units);
		}

		private ILayer SelectedLayer
		{
			get
			{
				int index = cmbLayer.SelectedIndex;
				// An index of -1 (nothing selected) or any index past the list gives null.
				return index >= 0 && index < m_layers.Count ? m_layers[index] : null;
			}
		}

		private void KeepControlValues()
		{
			ILayer layer = SelectedLayer;
			// The layer is stored by name, so it is selected again by name on the next load.
			m_layerName = layer != null ? layer.Name : "";
			m_cellSize = txtSize.Text.Trim();
			if (cmbUnits.SelectedValue is int)
				m_units = (esriUnits)(int)cmbUnits.SelectedValue;
		}

		/// <summary>
		/// Checks the values and shows what is wrong: a layer must be chosen, the cell size must be
		/// a positive number and the grid must not have more than MAX_CELLS cells.
		/// </summary>
		private void values_Changed(object sender, EventArgs e)
		{
			// Returns if the controls have not been built yet.
			if (lblMessage == null)
				return;
			string message = null;
			double size;
			ILayer layer = SelectedLayer;
			if (layer == null)
			{
				message = "The map has no layer whose extent the grid could cover.";
			}
			else if (!double.TryParse(txtSize.Text.Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out size))
			{
				message = "Enter the size of a cell as a number.";
			}
			else if (size <= 0)
			{
				message = "The size of a cell must be greater than zero.";
			}
			else if (cmbUnits.SelectedValue is int)
			{
				// The size limit is checked only when a unit is selected and the layer has a
				// non-empty extent. The count rounds up the same way CreateGrid does. For example,
				// an extent of 10,000 by 5,000 map units with a cell of 10 gives 1,000 × 500 =
				// 500,000 cells, which is over the limit. A cell of 100 gives 100 × 50 = 5,000
				// cells, which is fine.
				IEnvelope extent = layer.AreaOfInterest;
				if (extent != null && !extent.IsEmpty)
				{
					double cell = TradeAreaFunctionUtilities.ToMapUnits(size, (esriUnits)(int)cmbUnits.SelectedValue,
						extent.SpatialReference);
					double cells = Math.Ceiling(extent.Width / cell) * Math.Ceiling(extent.Height / cell);
					if (cells > MAX_CELLS)
						message = "The grid would have more than " + MAX_CELLS + " cells: enter a larger cell size.";
				}
			}
			lblMessage.Text = message ?? "";
			// Next is enabled only when there is no message.
			if (Wizard != null)
				Wizard.EnableNext(message == null);
		}
	}
}
