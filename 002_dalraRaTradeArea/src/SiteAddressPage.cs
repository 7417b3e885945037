/*
 * Collects four address parts in text boxes built at run time and geocodes them when the user
 * presses Next. ReadFromPropertySet and WriteToPropertySet keep the raw text under keys prefixed
 * with PageName. OnNext fills m_point and m_matchedAddress, which WriteResults later publishes as
 * the site.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using dalraRa.Common;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Page of SiteAddressComponent: the site's address, found through the default locator when
	/// the user goes on (an address the locator can't match keeps the page, with a message).
	/// Results: SitePoint (IPoint), SiteName (the matched address).
	/// </summary>
	[ComVisible(true)]
	[Guid("E8F0A2B4-C6D8-4E0F-9A4B-5C7D9E1F3A79")]
	[ClassInterface(ClassInterfaceType.None)]
	public class SiteAddressPage : BaseWizardPage
	{
		/// <summary>
		/// FIELDS serves both as the locator's input property names and as suffixes of the saved
		/// keys; LABELS must stay index-aligned with it.
		/// </summary>
		private static readonly string[] FIELDS = { "Address", "City", "Region", "Postal" };
		private static readonly string[] LABELS = { "Street address:", "City:", "State or region:", "ZIP or postal code:" };

		private TextBox[] m_boxes;
		private Label lblMessage;
		private IPoint m_point;
		private string m_matchedAddress;

		private void InitializeComponent()
		{
			this.SuspendLayout();
			m_boxes = new TextBox[FIELDS.Length];
			for (int i = 0; i < FIELDS.Length; i++)
			{
				Label label = new Label();
				label.Location = new System.Drawing.Point(8, 10 + i * 28);
				label.Size = new Size(130, 16);
				label.Text = LABELS[i];
				TextBox box = new TextBox();
				box.Name = "txt" + FIELDS[i];
				box.Location = new System.Drawing.Point(140, 8 + i * 28);
				box.Size = new Size(250, 20);
				m_boxes[i] = box;
				this.Controls.Add(label);
				this.Controls.Add(box);
			}
			this.lblMessage = new Label();
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.ForeColor = Color.Red;
			this.lblMessage.Location = new System.Drawing.Point(8, 10 + FIELDS.Length * 28);
			this.lblMessage.Size = new Size(380, 32);
			this.Controls.Add(this.lblMessage);
			this.Name = "SiteAddressPage";
			this.Size = new Size(400, 160);
			this.ResumeLayout(false);
		}

		public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
			// InitializeComponent runs first so m_boxes exists before ReadFromPropertySet writes
			// into it.
			InitializeComponent();
			base.Init(application, wizardParams, resultProperties);
		}

		protected override void ReadFromPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			for (int i = 0; i < FIELDS.Length; i++)
				m_boxes[i].Text = WizardUtilities.GetPropertyOrNull(propertySet, PageName + "." + FIELDS[i]) as string ?? "";
		}

		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			for (int i = 0; i < FIELDS.Length; i++)
				propertySet.SetProperty(PageName + "." + FIELDS[i], m_boxes[i].Text.Trim());
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			propertySet.SetProperty(BaseSiteProspectingComponent.SITE_POINT, m_point);
			propertySet.SetProperty(BaseSiteProspectingComponent.SITE_NAME, m_matchedAddress);
		}

		/// <summary>Finds the address; the page stays (with the reason shown) when it can't be found.</summary>
		public override bool OnNext()
		{
			// Cleared first so a failed lookup never leaves an earlier point to be written as the
			// result.
			m_point = null;
			string message = null;
			// Only the street line is required; city, region and postal code may be blank.
			if (m_boxes[0].Text.Trim() == "")
			{
				message = "Enter the street address of the site.";
			}
			else
			{
				IAddressGeocoding geocoding = LocatorUtilities.GetDefaultLocator() as IAddressGeocoding;
				if (geocoding == null)
				{
					message = "No address locator is available.";
				}
				else
				{
					IPropertySet address = new PropertySetClass();
					for (int i = 0; i < FIELDS.Length; i++)
						address.SetProperty(FIELDS[i], m_boxes[i].Text.Trim());
					IPropertySet match = geocoding.MatchAddress(address);
					// Only a status of "M" counts as a match; any other status leaves m_point null
					// and shows the not-found message.
					m_point = match.GetProperty("Status") as string == "M" ? match.GetProperty("Shape") as IPoint : null;
					m_matchedAddress = match.GetProperty("Match_addr") as string;
					if (m_point == null)
						message = "The address was not found.";
					else if (m_point.SpatialReference == null)
						// The locator answers in WGS 84 degrees.
						m_point.SpatialReference = new SpatialReferenceEnvironmentClass().CreateGeographicCoordinateSystem(4326);
				}
			}
			lblMessage.Text = message ?? "";
			if (message != null)
				return false;
			// When the locator gives no matched address, the typed street line becomes the site
			// name.
			if (string.IsNullOrEmpty(m_matchedAddress))
				m_matchedAddress = m_boxes[0].Text.Trim();
			return base.OnNext();
		}
	}
}
