/*
 * Takes a site as a typed longitude, latitude and name, checks the numbers on every edit, and
 * turns them into a point when the wizard collects results. Saved values go into the m_ fields,
 * OnLoad copies them into the boxes, and WriteToPropertySet saves the boxes' trimmed text.
 * values_Changed enables Next only while both numbers parse and lie in range.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

using dalraRa.Common;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Page of SiteCoordinatesComponent: the site's longitude and latitude in decimal degrees
	/// (WGS 84) and its name. Results: SitePoint (IPoint), SiteName.
	/// </summary>
	[ComVisible(true)]
	[Guid("C6D8E0F2-A4B6-4C8D-9E2F-3A5B7C9D1E57")]
	[ClassInterface(ClassInterfaceType.None)]
	public class SiteCoordinatesPage : BaseWizardPage
	{
		private Label lblLongitude;
		private TextBox txtLongitude;
		private Label lblLatitude;
		private TextBox txtLatitude;
		private Label lblName;
		private TextBox txtName;
		private Label lblMessage;

		/// <summary>
		/// These fields carry values from ReadFromPropertySet to OnLoad; a saved value that is
		/// missing keeps the default.
		/// </summary>
		private string m_longitude = "";
		private string m_latitude = "";
		private string m_siteName = "Site";

		private void InitializeComponent()
		{
			this.lblLongitude = new Label();
			this.txtLongitude = new TextBox();
			this.lblLatitude = new Label();
			this.txtLatitude = new TextBox();
			this.lblName = new Label();
			this.txtName = new TextBox();
			this.lblMessage = new Label();
			this.SuspendLayout();

			this.lblLongitude.Location = new System.Drawing.Point(8, 10);
			this.lblLongitude.Size = new Size(150, 16);
			this.lblLongitude.Text = "Longitude (X, degrees):";
			this.txtLongitude.Name = "txtLongitude";
			this.txtLongitude.Location = new System.Drawing.Point(160, 8);
			this.txtLongitude.Size = new Size(140, 20);
			this.txtLongitude.TextChanged += new EventHandler(this.values_Changed);

			this.lblLatitude.Location = new System.Drawing.Point(8, 38);
			this.lblLatitude.Size = new Size(150, 16);
			this.lblLatitude.Text = "Latitude (Y, degrees):";
			this.txtLatitude.Name = "txtLatitude";
			this.txtLatitude.Location = new System.Drawing.Point(160, 36);
			this.txtLatitude.Size = new Size(140, 20);
			this.txtLatitude.TextChanged += new EventHandler(this.values_Changed);

			this.lblName.Location = new System.Drawing.Point(8, 66);
			this.lblName.Size = new Size(150, 16);
			this.lblName.Text = "Name of the site:";
			this.txtName.Name = "txtName";
			this.txtName.Location = new System.Drawing.Point(160, 64);
			this.txtName.Size = new Size(220, 20);

			this.lblMessage.Name = "lblMessage";
			this.lblMessage.ForeColor = Color.Red;
			this.lblMessage.Location = new System.Drawing.Point(8, 94);
			this.lblMessage.Size = new Size(380, 32);

			this.Controls.Add(this.lblLongitude);
			this.Controls.Add(this.txtLongitude);
			this.Controls.Add(this.lblLatitude);
			this.Controls.Add(this.txtLatitude);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblMessage);
			this.Name = "SiteCoordinatesPage";
			this.Size = new Size(400, 130);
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
			txtLongitude.Text = m_longitude;
			txtLatitude.Text = m_latitude;
			txtName.Text = m_siteName;
			// Checks the loaded values even when setting Text raised no TextChanged, as for an
			// unchanged empty box, so Next starts in the right state.
			values_Changed(null, null);
			return retVal;
		}

		protected override void ReadFromPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			m_longitude = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".Longitude") as string ?? m_longitude;
			m_latitude = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".Latitude") as string ?? m_latitude;
			m_siteName = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".SiteName") as string ?? m_siteName;
		}

		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			propertySet.SetProperty(PageName + ".Longitude", txtLongitude.Text.Trim());
			propertySet.SetProperty(PageName + ".Latitude", txtLatitude.Text.Trim());
			propertySet.SetProperty(PageName + ".SiteName", txtName.Text.Trim());
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			double x, y;
			// Parsed again from the boxes rather than from the fields, so the result matches what
			// is shown.
			Parse(txtLongitude.Text, out x);
			Parse(txtLatitude.Text, out y);
			IPoint point = new PointClass();
			point.PutCoords(x, y);
			// Longitude and latitude are WGS 84 degrees.
			point.SpatialReference = new SpatialReferenceEnvironmentClass().CreateGeographicCoordinateSystem(4326);
			propertySet.SetProperty(BaseSiteProspectingComponent.SITE_POINT, point);
			propertySet.SetProperty(BaseSiteProspectingComponent.SITE_NAME, txtName.Text.Trim());
		}

		private static bool Parse(string text, out double value)
		{
			// The current culture is tried first, then the invariant one: in a comma-decimal
			// culture, "12,5" parses by the first and "12.5" by the second, and both give 12.5.
			return double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out value)
				|| double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}

		/// <summary>Longitude in [-180, 180] and latitude in [-90, 90]; what is wrong is shown under the boxes.</summary>
		private void values_Changed(object sender, EventArgs e)
		{
			string message = null;
			double x, y;
			// The checks stop at the first failure, so only one message shows; a longitude of 200
			// reports the longitude range even when the latitude is also bad.
			if (!Parse(txtLongitude.Text, out x))
				message = "Enter the longitude as a number of degrees.";
			else if (x < -180 || x > 180)
				message = "The longitude must lie between -180 and 180 degrees.";
			else if (!Parse(txtLatitude.Text, out y))
				message = "Enter the latitude as a number of degrees.";
			else if (y < -90 || y > 90)
				message = "The latitude must lie between -90 and 90 degrees.";
			lblMessage.Text = message ?? "";
			// Without a wizard attached, only the message is updated.
			if (Wizard != null)
				Wizard.EnableNext(message == null);
		}
	}
}
