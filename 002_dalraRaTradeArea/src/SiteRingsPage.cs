/*
 * Lets the user set ring radii, their distance units and the donut option for site prospecting.
 * Saved settings are read into the m_ fields and pushed into the controls by OnLoad.
 * KeepControlValues pulls them back before anything is written, so saved settings and results
 * match the controls at that moment. Radii are saved as one semicolon-separated string, and Next
 * is enabled only while the radius control reports valid radii.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;
using dalraRa.Controls.Controls;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Ring page of the site prospecting wizards: the radii of the rings around the site, their
	/// units and whether they are donuts. Results: RingsDefinition, MeasureUnits, DONUT.
	/// </summary>
	[ComVisible(true)]
	[Guid("1B3C5D7E-9F0A-4B3C-8D7E-8F0A2B4C6DA2")]
	[ClassInterface(ClassInterfaceType.None)]
	public class SiteRingsPage : BaseWizardPage
	{
		private RingRadiusesCtrl ringRadiusesCtrl;
		private ComboBox cmbUnits;
		private CheckBox chkDonut;

		/// <summary>
		/// Radii are held as strings: a saved "1;3;5" becomes three entries, and the empty pieces
		/// left by stray separators are dropped.
		/// </summary>
		private ArrayList m_radii = new ArrayList();
		private int m_style = (int)RingRadiusesCtrl.RingsInputStyles.esriUDRInputThreeRings;
		private esriUnits m_units = esriUnits.esriMiles;
		private bool m_donut;

		private void InitializeComponent()
		{
			this.ringRadiusesCtrl = new RingRadiusesCtrl();
			this.cmbUnits = new ComboBox();
			this.chkDonut = new CheckBox();
			this.SuspendLayout();

			this.ringRadiusesCtrl.Name = "ringRadiusesCtrl";
			this.ringRadiusesCtrl.Location = new System.Drawing.Point(8, 8);
			this.ringRadiusesCtrl.OnRadiusSetChanged += new RingRadiusesCtrl.RadiusSetChanged(this.values_Changed);

			this.cmbUnits.Name = "cmbUnits";
			this.cmbUnits.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbUnits.Location = new System.Drawing.Point(8, 148);
			this.cmbUnits.Size = new Size(170, 21);

			this.chkDonut.Name = "chkDonut";
			this.chkDonut.Text = "Donut rings";
			this.chkDonut.Location = new System.Drawing.Point(190, 148);
			this.chkDonut.Size = new Size(180, 20);

			this.Controls.Add(this.ringRadiusesCtrl);
			this.Controls.Add(this.cmbUnits);
			this.Controls.Add(this.chkDonut);
			this.Name = "SiteRingsPage";
			this.Size = new Size(400, 180);
			this.ResumeLayout(false);
		}

		public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
			InitializeComponent();
			base.Init(application, wizardParams, resultProperties);
			// The unit list is bound by integer Value, so OnLoad can select m_units through
			// SelectedValue.
			cmbUnits.DataSource = Utilities.DISTANCE_UNITS_WITH_NAMES;
			cmbUnits.DisplayMember = "Name";
			cmbUnits.ValueMember = "Value";
		}

		public override bool OnLoad()
		{
			bool retVal = base.OnLoad();
			cmbUnits.SelectedValue = (int)m_units;
			chkDonut.Checked = m_donut;
			ringRadiusesCtrl.RingsInputStyle = m_style;
			ringRadiusesCtrl.Radii = m_radii;
			values_Changed(null, null);
			return retVal;
		}

		protected override void ReadFromPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			object value = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".RingAmountStyle");
			if (value is int)
				m_style = (int)value;
			value = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".Donut");
			if (value is bool)
				m_donut = (bool)value;
			string radii = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".Radii") as string;
			if (radii != null)
				m_radii = new ArrayList(radii.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
			// Units come through WizardUtilities.GetDistanceUnits, which also receives the result
			// properties, unlike the settings above, which are read directly from this page's
			// keys.
			m_units = WizardUtilities.GetDistanceUnits(propertySet, m_resultProperties, PageName);
		}

		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			// Control values are captured first so the saved keys hold what the user last set.
			KeepControlValues();
			propertySet.SetProperty(PageName + ".RingAmountStyle", m_style);
			propertySet.SetProperty(PageName + ".Donut", m_donut);
			propertySet.SetProperty(PageName + ".Radii", string.Join(";", (string[])m_radii.ToArray(typeof(string))));
			WizardUtilities.SetDistanceUnits(propertySet, PageName, m_units);
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			KeepControlValues();
			propertySet.SetProperty("RingsDefinition", new RingsDefinition(m_units, new StaticRingsCollection(m_radii)));
			propertySet.SetProperty("MeasureUnits", m_units);
			propertySet.SetProperty("DONUT", m_donut);
		}

		private void KeepControlValues()
		{
			m_radii = ringRadiusesCtrl.Radii;
			m_style = ringRadiusesCtrl.RingsInputStyle;
			m_donut = chkDonut.Checked;
			// When the selection is not an int, for example when nothing is selected, the previous
			// units are kept.
			if (cmbUnits.SelectedValue is int)
				m_units = (esriUnits)(int)cmbUnits.SelectedValue;
		}

		private void values_Changed(object sender, EventArgs e)
		{
			// Validity comes only from the radius control; the units and donut choice never block
			// Next.
			bool valid = ringRadiusesCtrl.AreRadiusesValid();
			if (Wizard != null)
				Wizard.EnableNext(valid);
		}
	}
}
