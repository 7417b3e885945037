/*
 * Collects a company name and a title in two text boxes for a wizard. Either box shows an error
 * icon while it is empty. The wizard's Next button is enabled only when both boxes hold text.
 * WriteResults copies both strings into the result property set under CompanyName and Title.
 */
using System;
using dalraRa.CommonPages;
using System.Windows.Forms;
using dalraRa.Common;
using dalraRa.ReportingRuntime;
using BAInterfaces;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.BABDS;
using ESRI.ArcGIS.Carto;
using System.Runtime.InteropServices;

namespace dalraRa.BA9Segmentation
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("31F5F01F-A6A2-4bee-B2CA-C429BCFE2F6F")]
    public partial class TitleSegItemPage : BaseStaticImagePage
    {
        public TitleSegItemPage()
        {
			Utilities.InitUICulture();
			InitializeComponent();
        }
		public override bool OnLoad()
		{
			bool retVal = base.OnLoad();
			// Both handlers ignore their sender and event arguments, so passing null is harmless.
			// Running them here makes the error icons and the Next button match values set through
			// CompName or Title before the page loaded.
			txtName_TextChanged(null, null);
			txtTitle_TextChanged(null, null);

			return retVal;
		}

		protected override void WriteResults(
			ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
		{
			if (propertySet == null)
				return;

			propertySet.SetProperty("CompanyName", txtName.Text);
			propertySet.SetProperty("Title", txtTitle.Text);
		}

		[WizardParamProperty]
		public System.String CompName
		{
			get { return txtName.Text; }
			set { txtName.Text = value; }
		}
		[WizardParamProperty]
		public System.String Title
		{
			get { return txtTitle.Text; }
			set { txtTitle.Text = value; }
		}

		private void txtName_TextChanged(object sender, EventArgs e)
		{

			// Only an exact empty string counts as missing, so a name made of spaces clears the
			// error.
			if (txtName.Text == "")
			{
				this.EP.SetError(this.txtName, RMW.GetStr("IDS_ERR_SPECIFY_COMPANY_NAME", this));
			}
			else
				this.EP.SetError(this.txtName, "");

			UpdateEnable();
		}

		private void txtTitle_TextChanged(object sender, EventArgs e)
		{
			if (txtTitle.Text == "")
			{
				this.EP.SetError(this.txtTitle, RMW.GetStr("IDS_ERR_SPECIFY_TITLE", this));
			}
			else
				this.EP.SetError(this.txtTitle, "");

			UpdateEnable();
		}

		private void UpdateEnable()
		{
			// With name "Acme" and an empty title, the condition is false and Next stays disabled.
			Wizard.EnableNext((txtName.Text != "")&&(txtTitle.Text!="")?true:false);
		}
    }
}
