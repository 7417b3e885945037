/*
 * Takes the name of the new customer field that receives the store ID. OnLoad puts the kept name
 * in the text box and validates it. Each edit is checked against the name rules and the customer
 * layer's fields, and Next is enabled only for a valid name.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;

using dalraRa.AssignCS;
using dalraRa.Common;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Page of the customer-derived areas wizard when customers are assigned to their closest
	/// store: the name of the new field of the customers that receives the store ID.
	/// Result: AssignField (FieldNameWithCreationFlagParameter XML, CreateField true).
	/// </summary>
	[ComVisible(true)]
	[Guid("3D5E7F9A-1B2C-4D5E-8F9A-0B2C4D6E8FC4")]
	[ClassInterface(ClassInterfaceType.None)]
	public class NewFieldPage : BaseWizardPage
	{
		private Label lblName;
		private TextBox txtFieldName;
		private Label lblMessage;
		/// <summary>
		/// Starts as the name CLAssignFieldPage would create.
		/// </summary>
		private string m_fieldName = CLAssignFieldPage.DEFAULT_NEW_FIELD;

		private void InitializeComponent()
		{
			this.lblName = new Label();
			this.txtFieldName = new TextBox();
			this.lblMessage = new Label();
			this.SuspendLayout();

			this.lblName.Location = new System.Drawing.Point(8, 8);
			this.lblName.Size = new Size(380, 16);
			this.lblName.Text = "Name of the new field that gets each " + RMW.CustomerAlias.ToLower() + "'s " + RMW.StoreAlias.ToLower() + " ID:";

			this.txtFieldName.Name = "txtFieldName";
			this.txtFieldName.Location = new System.Drawing.Point(8, 26);
			this.txtFieldName.Size = new Size(200, 20);
			this.txtFieldName.TextChanged += new EventHandler(this.txtFieldName_TextChanged);

			this.lblMessage.Name = "lblMessage";
			this.lblMessage.ForeColor = Color.Red;
			this.lblMessage.Location = new System.Drawing.Point(8, 52);
			this.lblMessage.Size = new Size(380, 32);

			this.Controls.Add(this.lblName);
			this.Controls.Add(this.txtFieldName);
			this.Controls.Add(this.lblMessage);
			this.Name = "NewFieldPage";
			this.Size = new Size(400, 90);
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
			txtFieldName.Text = m_fieldName;
			// Validates the restored name here, because setting Text to the text it already has
			// raises no TextChanged.
			txtFieldName_TextChanged(null, null);
			return retVal;
		}

		protected override void ReadFromPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			// A missing or non-string value keeps the current name.
			m_fieldName = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".FieldName") as string ?? m_fieldName;
		}

		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			m_fieldName = txtFieldName.Text.Trim();
			propertySet.SetProperty(PageName + ".FieldName", m_fieldName);
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			// Reads the text box directly and always asks for the field to be created.
			propertySet.SetProperty("AssignField", new FieldNameWithCreationFlagParameter(txtFieldName.Text.Trim(), true).ToXml());
		}

		/// <summary>
		/// A field name: a letter, then letters, digits or underscores, at most 10 characters (it
		/// must fit a shapefile), not the name of a field the customers have.
		/// </summary>
		private void txtFieldName_TextChanged(object sender, EventArgs e)
		{
			string name = txtFieldName.Text.Trim();
			string message = null;
			// The layer chosen on CLAssignFieldPage; without it, only the name rules are checked.
			IFeatureLayer customers = GetResultProperty("CustomersLayer") as IFeatureLayer;
			// The name must be 1 to 10 characters. "ASSIGN_ID" passes, "9ID" fails on its first
			// character, and "STORE_ID_01" (11 characters) is too long.
			if (!Regex.IsMatch(name, "^[A-Za-z][A-Za-z0-9_]{0,9}$"))
				message = "Enter a field name: a letter, then up to 9 letters, digits or underscores.";
			else if (customers != null && customers.FeatureClass.FindField(name) >= 0)
				message = "The " + RMW.CustomerAlias.ToLower() + " layer already has a field " + name + ".";
			lblMessage.Text = message ?? "";
			if (Wizard != null)
				Wizard.EnableNext(message == null);
		}
	}
}
