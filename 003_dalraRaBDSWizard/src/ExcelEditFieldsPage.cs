/*
 * Lets the user rename and retype the columns of the dataset chosen on an earlier wizard page, and
 * publishes the edited field collection and the first-row-as-names flag as results. OnLoad copies
 * the dataset's fields into m_fields and lists every non-geometry field. Selecting a row loads
 * that field into the edit controls under the m_disableEvents guard. Each later edit is validated
 * and, only when every check passes, written straight into the selected field of m_fields. The
 * Next button is enabled only while the edits are valid.
 */
using System;
using System.Windows.Forms;

using ESRI.ArcGIS.Geodatabase;
using System.Runtime.InteropServices;
using BAInterfaces;
using dalraRa.Common;


namespace dalraRa.BDSWizard
{
	[Guid("95AE9836-02FD-445f-B24D-F9FFB57CAC79")]
	[ComVisible(true)]
	public partial class ExcelEditFieldsPage : dalraRa.CommonPages.BaseStaticImagePage
	{
		#region private fields
		/// <summary>
		/// Dataset helper read from the owner's "SelectedDataset" property; it is the source of the
		/// fields on load and when the checkbox changes.
		/// </summary>
		private IPlugInDatasetHelper m_datasetHelper;
		/// <summary>
		/// Field collection being edited; EditedFields returns it, and list item tags index into
		/// it.
		/// </summary>
		private IFields m_fields;
		/// <summary>
		/// Field currently shown in the edit controls, or null when no row is selected, in which
		/// case edits are ignored.
		/// </summary>
		private IField m_editedField = null;
		/// <summary>
		/// Set while code fills the controls, so their change events do not write half-loaded
		/// values back into the field.
		/// </summary>
		private bool m_disableEvents = false;
		#endregion private fields
		#region constructors & destructors
		public ExcelEditFieldsPage()
		{
			Utilities.InitUICulture();
 
			InitializeComponent();
		}

		#endregion constructors & destructors
		#region Overriden methods
		public override Boolean OnLoad()
		{
			bool returnValue = base.OnLoad();
			m_datasetHelper = ((dalraRa.Common.BaseComponent)this.Owner).GetProperty("SelectedDataset") as IPlugInDatasetHelper;
			// Works on a clone, so edits change the copy handed out by EditedFields and not the
			// helper's own field set.
			m_fields = ((m_datasetHelper.get_Fields(0) as ESRI.ArcGIS.esriSystem.IClone).Clone()) as IFields;
			FillFieldsCollection();
			IBAExtension extension = dalraRa.Common.Utilities.GetBAExtension(m_application) as IBAExtension;
			IBA9Properties properties = extension as IBA9Properties;
			IBA9PropertySet set = properties.GlobalProperties;
			// The global property is compared as text, so only a value whose string form is
			// exactly "True" checks the box.
			bool firstLineAsFieldNames = set.GetProperty("ExcelUseFirstLineAsFieldNames").ToString() == "True" ? true : false;
			useFirstRowchk.Checked = firstLineAsFieldNames;

			return returnValue;
		}

		#endregion Overriden methods
		#region public methods
		#region Result Properties
		[ResultProperty]
		public ESRI.ArcGIS.Geodatabase.IFields EditedFields
		{
			get
			{
				return m_fields;
			}
		}

		[ResultProperty]
		public bool UseFirstRowAsFieldNames
		{
			get
			{
				return this.useFirstRowchk.Checked;
			}
		}
		#endregion Result Properties
		#endregion


		#region event handlers
		private void fieldsLV_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (fieldsLV.SelectedItems.Count > 0)
			{
				// The tag is the field's index in m_fields, not the row's position in the list,
				// because geometry fields are left out of the list.
				SetEditedField((int)fieldsLV.SelectedItems[0].Tag);
			}
			else
			{
				SetEditedField(-1);
			} 
		}

		/// <summary>
		/// Shared TextChanged handler for the name, alias, length, precision and scale boxes.
		/// </summary>
		private void FieldParametersEdited(object sender, EventArgs e)
		{
			if (m_disableEvents)
				return;

			if (m_editedField == null)
				return;

			bool parametersValid = true;
			// Uses the non-short-circuit & so all four checks run and each box's error marker is
			// refreshed, even after an earlier failure.
			parametersValid = parametersValid & this.CheckTextBoxForPositiveInteger(precisionTextBox, "Precision");
			parametersValid = parametersValid & this.CheckTextBoxForPositiveInteger(scaleTextBox, "Scale");
			parametersValid = parametersValid & this.CheckTextBoxForPositiveInteger(lengthTextBox, "Length");
			parametersValid = parametersValid & this.CheckTextBoxForCorrectName(nameTextBox);

			this.Wizard.EnableNext(parametersValid);

			if (parametersValid)
			{
				// Reached only when all checks pass, so each int.Parse below gets text that either
				// parsed as a positive integer or belongs to a disabled box that
				// SetEditedFieldType set to "0".
				IFieldEdit fieldEdit = m_editedField as IFieldEdit;
				fieldEdit.Name = nameTextBox.Text;
				fieldEdit.AliasName = aliasTextBox.Text;

				fieldEdit.Type = DataTypeByDataTypeName(dataTypeCombo.Text);
				fieldEdit.Precision = int.Parse(precisionTextBox.Text);
				fieldEdit.Scale = int.Parse(scaleTextBox.Text);
				fieldEdit.Length = int.Parse(lengthTextBox.Text);
				// Copies the new name and alias back into the list row so the list matches the
				// edited field.
				if (fieldsLV.SelectedItems.Count > 0)
				{
					fieldsLV.SelectedItems[0].SubItems[1].Text = m_editedField.AliasName;
					fieldsLV.SelectedItems[0].Text = m_editedField.Name;
				}
			}
		}

	
		/// <summary>
		/// Updates which numeric boxes are enabled for the new type; the field itself is rewritten
		/// only by the next FieldParametersEdited call.
		/// </summary>
		private void dataTypeCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_disableEvents)
				return;
			SetEditedFieldType(DataTypeByDataTypeName(dataTypeCombo.Text));
		}
		#endregion event handlers
		#region private methods
		/// <summary>
		/// Rebuilds the list from m_fields, clears every error marker and re-enables Next, because
		/// no field is selected yet.
		/// </summary>
		private void FillFieldsCollection()
		{
			fieldsLV.Items.Clear();
			for (int i = 0; i < m_fields.FieldCount; i++)
			{
				IField field = m_fields.get_Field(i);
				// Geometry fields are skipped, so for fields [OID, Shape, NAME] the list holds two
				// rows, tagged 0 and 2.
				if(field.Type != esriFieldType.esriFieldTypeGeometry)
				{
					ListViewItem item = new ListViewItem();
					item.Text = field.Name;
					item.SubItems.Add(field.AliasName);
					item.Tag = i;
					fieldsLV.Items.Add(item);
				}
			}
			errorProvider1.SetError(nameTextBox, "");
			errorProvider1.SetError(precisionTextBox, "");
			errorProvider1.SetError(scaleTextBox, "");
			errorProvider1.SetError(lengthTextBox, "");
			errorProvider1.SetError(aliasTextBox, "");
			Wizard.EnableNext(true);
		}

		/// <summary>
		/// An index of -1 clears the selection so FieldParametersEdited stops writing; any other
		/// index loads that field into the controls.
		/// </summary>
		private void SetEditedField(int index)
		{
			if (index == -1)
			{
				m_editedField = null;
				return;
			}
			m_disableEvents = true;
			m_editedField = m_fields.get_Field(index);
			nameTextBox.Text = m_editedField.Name;
			aliasTextBox.Text = m_editedField.AliasName;
			// Runs before the switch below so that the boxes the type leaves unused are already
			// set to "0" and only the boxes it uses get the field's values.
			SetEditedFieldType(m_editedField.Type);
			switch (m_editedField.Type)
			{
				case esriFieldType.esriFieldTypeSmallInteger:
					precisionTextBox.Text = m_editedField.Precision.ToString();
					break;
				case esriFieldType.esriFieldTypeInteger:
					precisionTextBox.Text = m_editedField.Precision.ToString();
					break;
				case esriFieldType.esriFieldTypeSingle:
					precisionTextBox.Text = m_editedField.Precision.ToString();
					scaleTextBox.Text = m_editedField.Scale.ToString();
					break;
				case esriFieldType.esriFieldTypeDouble:
					precisionTextBox.Text = m_editedField.Precision.ToString();
					scaleTextBox.Text = m_editedField.Scale.ToString();
					break;
				case esriFieldType.esriFieldTypeString:
					lengthTextBox.Text = m_editedField.Length.ToString();
					break;
				case esriFieldType.esriFieldTypeDate:
					break;
			}
			m_disableEvents = false;
		}

		/// <summary>
		/// Shows the type's name in the combo, enables only the boxes that type uses and sets each
		/// unused box to "0", e.g. Text enables only Length and zeroes Precision and Scale.
		/// </summary>
		private void SetEditedFieldType(esriFieldType type)
		{
			dataTypeCombo.Text = DataTypeNameFromDataType(type);
			switch (type)
			{
				case esriFieldType.esriFieldTypeSmallInteger:
					precisionTextBox.Enabled = true;
					scaleTextBox.Enabled = false;
					lengthTextBox.Enabled = false;
					scaleTextBox.Text = "0";
					lengthTextBox.Text = "0";
					break;
				case esriFieldType.esriFieldTypeInteger:
					precisionTextBox.Enabled = true;
					scaleTextBox.Enabled = false;
					lengthTextBox.Enabled = false;
					scaleTextBox.Text = "0";
					lengthTextBox.Text = "0";
					break;
				case esriFieldType.esriFieldTypeSingle:
					precisionTextBox.Enabled = true;
					scaleTextBox.Enabled = true;
					lengthTextBox.Enabled = false;
					lengthTextBox.Text = "0";
					break;
				case esriFieldType.esriFieldTypeDouble:
					precisionTextBox.Enabled = true;
					scaleTextBox.Enabled = true;
					lengthTextBox.Enabled = false;
					lengthTextBox.Text = "0";
					break;
				case esriFieldType.esriFieldTypeString:
					precisionTextBox.Enabled = false;
					scaleTextBox.Enabled = false;
					lengthTextBox.Enabled = true;
					scaleTextBox.Text = "0";
					precisionTextBox.Text = "0";
					break;
				case esriFieldType.esriFieldTypeDate:
					precisionTextBox.Enabled = false;
					scaleTextBox.Enabled = false;
					lengthTextBox.Enabled = false;
					scaleTextBox.Text = "0";
					lengthTextBox.Text = "0";
					precisionTextBox.Text = "0";
					break;
			}
		}

		/// <summary>
		/// Any type other than the six listed gets an empty name.
		/// </summary>
		private string DataTypeNameFromDataType(esriFieldType type)
		{
			switch (type)
			{
				case esriFieldType.esriFieldTypeSmallInteger:
					return "Short Integer";
				case esriFieldType.esriFieldTypeInteger:
					return "Long Integer";
				case esriFieldType.esriFieldTypeSingle:
					return "Float";
				case esriFieldType.esriFieldTypeDouble:
					return "Double";
				case esriFieldType.esriFieldTypeString:
					return "Text";
				case esriFieldType.esriFieldTypeDate:
					return "Date";
				default:
					return "";
			}
		}

		/// <summary>
		/// Inverse of DataTypeNameFromDataType, so a type written as a name maps back to the same
		/// type.
		/// </summary>
		private esriFieldType DataTypeByDataTypeName(string name)
		{
			switch (name)
			{
				case "Short Integer":
					return esriFieldType.esriFieldTypeSmallInteger;
				case "Long Integer":
					return esriFieldType.esriFieldTypeInteger;
				case "Float":
					return esriFieldType.esriFieldTypeSingle;
				case "Double":
					return esriFieldType.esriFieldTypeDouble;
				case "Text":
					return esriFieldType.esriFieldTypeString;
				case "Date":
					return esriFieldType.esriFieldTypeDate;
				default:
					// Any other name throws, so the combo's items must match these six strings.
					throw new BAException(Common.RMW.GetStr("IDS_ERR_UNRECOGNIZED_DATA", this) + ": " + name);
			}
		}

		/// <summary>
		/// Fails when another field in m_fields already has the typed name; the edited field itself
		/// is skipped, so keeping its own name passes.
		/// </summary>
		private bool CheckTextBoxForCorrectName(TextBox tb)
		{
			for (int i = 0; i < m_fields.FieldCount; i++)
			{
				IField field = m_fields.get_Field(i);
				if (field != m_editedField)
				{
					if (field.Name == tb.Text)
					{
						errorProvider1.SetError(tb, Common.RMW.GetStr("IDS_ERR_UNIQUE_FIELD_NAME", this));
						return false;
					}
				}
			}
			errorProvider1.SetError(tb, "");
			return true;
		}

		private bool CheckTextBoxForPositiveInteger(TextBox tb, string valueName)
		{
			// Disabled boxes count as valid and have their error cleared, since their value is
			// fixed to "0" by SetEditedFieldType.
			if (!tb.Enabled)
			{
				errorProvider1.SetError(tb, "");
				return true;
			}

			int val = -1;
			bool result = true;
			try
			{
				// "5" passes, "0" or "-3" fails with the positive-value message, and text that
				// does not parse, such as "abc" or "", fails with the integer message.
				val = int.Parse(tb.Text);
				if (val > 0)
					errorProvider1.SetError(tb, "");
				else
				{
					result = false;
					errorProvider1.SetError(tb, valueName + " " + Common.RMW.GetStr("IDS_ERR_POS_INT_VALUE", this));
				}
			}
			catch (Exception)
			{
				result = false;
				errorProvider1.SetError(tb, valueName + " " + Common.RMW.GetStr("IDS_ERR_INT_VALUE", this));
			}
			return result;
		}

		#endregion private methods

		/// <summary>
		/// Reloads the fields from the dataset helper and rebuilds the list, which drops any edits
		/// made so far.
		/// </summary>
		private void useFirstRowchk_CheckedChanged(object sender, EventArgs e)
		{
			bool bUseFirstRow = useFirstRowchk.Checked;
			m_fields = m_datasetHelper.get_Fields(0);
			FillFieldsCollection();
		}
	}
}
