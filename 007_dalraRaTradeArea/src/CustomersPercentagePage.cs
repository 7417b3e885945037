/*
 * Takes the percentages held by each store's areas and an optional cut-off distance. The ring
 * control works in percentage mode. Its values and input style are kept in fields between visits,
 * along with the cut-off flag, the distance text and the unit; these are saved under
 * PageName-prefixed keys, and WriteResults turns them into a RingsDefinition and a CutoffDistance.
 * values_Changed checks the input after each change and enables Next only when it is valid.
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
	/// Page of the customer-derived areas wizard: the shares of each store's customers (or of
	/// their weight) that its areas hold, e.g. 60 and 80 percent, and optionally a distance
	/// beyond which customers are left out. Results: RingsDefinition (the percentages),
	/// CutoffDistance.
	/// </summary>
	[ComVisible(true)]
	[Guid("4E6F8A0B-2C3D-4E6F-9A0B-1C3D5E7F9AD5")]
	[ClassInterface(ClassInterfaceType.None)]
	public class CustomersPercentagePage : BaseWizardPage
	{
		private RingRadiusesCtrl percentagesCtrl;
		private CheckBox chkCutoff;
		private TextBox txtCutoff;
		private ComboBox cmbUnits;
		private Label lblMessage;

		/// <summary>
		/// Holds the percentages as strings. WriteToPropertySet converts them with
		/// ToArray(typeof(string)), so every entry must be a string.
		/// </summary>
		private ArrayList m_percentages = new ArrayList();
		private int m_style = (int)RingRadiusesCtrl.RingsInputStyles.esriUDRInputTwoRings;
		private bool m_cutoff;
		private string m_cutoffDistance = "10";
		private esriUnits m_units = esriUnits.esriMiles;

		private void InitializeComponent()
		{
			this.percentagesCtrl = new RingRadiusesCtrl();
			this.chkCutoff = new CheckBox();
			this.txtCutoff = new TextBox();
			this.cmbUnits = new ComboBox();
			this.lblMessage = new Label();
			this.SuspendLayout();

			this.percentagesCtrl.Name = "percentagesCtrl";
			this.percentagesCtrl.Location = new System.Drawing.Point(8, 8);
			this.percentagesCtrl.UsePercentageUnits = true;
			this.percentagesCtrl.FirstDefValue = "60";
			this.percentagesCtrl.SecondDefValue = "80";
			this.percentagesCtrl.ThirdDefValue = "90";
			this.percentagesCtrl.OnRadiusSetChanged += new RingRadiusesCtrl.RadiusSetChanged(this.values_Changed);

			this.chkCutoff.Name = "chkCutoff";
			this.chkCutoff.Location = new System.Drawing.Point(8, 148);
			this.chkCutoff.Size = new Size(200, 18);
			this.chkCutoff.Text = "Leave out " + RMW.PluralCustomerAlias.ToLower() + " farther than:";
			this.chkCutoff.CheckedChanged += new EventHandler(this.values_Changed);

			this.txtCutoff.Name = "txtCutoff";
			this.txtCutoff.Location = new System.Drawing.Point(210, 146);
			this.txtCutoff.Size = new Size(60, 20);
			this.txtCutoff.TextChanged += new EventHandler(this.values_Changed);

			this.cmbUnits.Name = "cmbUnits";
			this.cmbUnits.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbUnits.Location = new System.Drawing.Point(276, 146);
			this.cmbUnits.Size = new Size(110, 21);

			this.lblMessage.Name = "lblMessage";
			this.lblMessage.ForeColor = Color.Red;
			this.lblMessage.Location = new System.Drawing.Point(8, 172);
			this.lblMessage.Size = new Size(380, 18);

			this.Controls.Add(this.percentagesCtrl);
			this.Controls.Add(this.chkCutoff);
			this.Controls.Add(this.txtCutoff);
			this.Controls.Add(this.cmbUnits);
			this.Controls.Add(this.lblMessage);
			this.Name = "CustomersPercentagePage";
			this.Size = new Size(400, 196);
			this.ResumeLayout(false);
		}

		public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
			InitializeComponent();
			base.Init(application, wizardParams, resultProperties);
			// The combo binds to each item's Name for display and its Value for SelectedValue;
			// KeepControlValues reads that value as an int.
			cmbUnits.DataSource = Utilities.DISTANCE_UNITS_WITH_NAMES;
			cmbUnits.DisplayMember = "Name";
			cmbUnits.ValueMember = "Value";
		}

		public override bool OnLoad()
		{
			bool retVal = base.OnLoad();
			percentagesCtrl.RingsInputStyle = m_style;
			percentagesCtrl.Radii = m_percentages;
			chkCutoff.Checked = m_cutoff;
			txtCutoff.Text = m_cutoffDistance;
			cmbUnits.SelectedValue = (int)m_units;
			// Checks the restored values and sets the message and Next.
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
			// "60;80" gives two entries. RemoveEmptyEntries drops empty parts, so "60;;80" also
			// gives two and "" gives none.
			string percentages = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".Percentages") as string;
			if (percentages != null)
				m_percentages = new ArrayList(percentages.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
			value = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".Cutoff");
			if (value is bool)
				m_cutoff = (bool)value;
			m_cutoffDistance = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".CutoffDistance") as string ?? m_cutoffDistance;
			m_units = WizardUtilities.GetDistanceUnits(propertySet, m_resultProperties, PageName);
		}

		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			KeepControlValues();
			propertySet.SetProperty(PageName + ".RingAmountStyle", m_style);
			// The reverse of the split in ReadFromPropertySet: two entries become "60;80".
			propertySet.SetProperty(PageName + ".Percentages", string.Join(";", (string[])m_percentages.ToArray(typeof(string))));
			propertySet.SetProperty(PageName + ".Cutoff", m_cutoff);
			propertySet.SetProperty(PageName + ".CutoffDistance", m_cutoffDistance);
			WizardUtilities.SetDistanceUnits(propertySet, PageName, m_units);
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			KeepControlValues();
			// No distance unit, since the values are percentages.
			propertySet.SetProperty("RingsDefinition", new RingsDefinition(esriUnits.esriUnknownUnits, new StaticRingsCollection(m_percentages)));
			double distance;
			// The parse result is not checked; when the text doesn't parse, TryParse leaves
			// distance at 0.
			ParseDistance(out distance);
			propertySet.SetProperty("CutoffDistance", new CutoffDistance(m_cutoff, distance, m_units));
		}

		private void KeepControlValues()
		{
			m_percentages = percentagesCtrl.Radii;
			m_style = percentagesCtrl.RingsInputStyle;
			m_cutoff = chkCutoff.Checked;
			m_cutoffDistance = txtCutoff.Text.Trim();
			// When no unit value is chosen, the previous unit stays.
			if (cmbUnits.SelectedValue is int)
				m_units = (esriUnits)(int)cmbUnits.SelectedValue;
		}

		private bool ParseDistance(out double distance)
		{
			// Tries the user's culture, then the invariant one. With a comma-decimal culture such
			// as German, "2,5" parses as 2.5 at once, while "2.5" fails there and parses as 2.5 on
			// the second try.
			return double.TryParse(txtCutoff.Text.Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out distance)
				|| double.TryParse(txtCutoff.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out distance);
		}

		private void values_Changed(object sender, EventArgs e)
		{
			// Returns while the controls don't exist yet.
			if (lblMessage == null)
				return;
			bool valid = percentagesCtrl.AreRadiusesValid();
			string message = null;
			double distance;
			txtCutoff.Enabled = cmbUnits.Enabled = chkCutoff.Checked;
			// The distance is checked only when the cut-off is on; "0", "-5" or "ten" give the
			// message.
			if (chkCutoff.Checked && (!ParseDistance(out distance) || distance <= 0))
				message = "The cut-off distance must be a number greater than zero.";
			lblMessage.Text = message ?? "";
			if (Wizard != null)
				Wizard.EnableNext(valid && message == null);
		}
	}
}
