using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;

namespace dalraRa.Controls.GPControls
{
	/// <summary>
	/// Chooses one field of a field list that isn't stored anywhere yet (the fields a new layer
	/// will have): "&lt;none&gt;" and the list's fields.
	/// </summary>
	public class GPStaticFieldsChooserCtrl : UserControl
	{
		public const string NONE = "<none>";

		private readonly ComboBox fieldsCombo;
		private BA9Fields m_fieldsList;

		public GPStaticFieldsChooserCtrl()
		{
			fieldsCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
			Height = fieldsCombo.Height;
			Controls.Add(fieldsCombo);
		}

		/// <summary>The fields to choose from; setting it keeps the choice when the field is still there.</summary>
		public BA9Fields FieldsList
		{
			get { return m_fieldsList; }
			set
			{
				string selected = SelectedFieldName;
				m_fieldsList = value;
				fieldsCombo.Items.Clear();
				fieldsCombo.Items.Add(NONE);
				if (value != null)
				{
					foreach (IField item in value.Fields)
						fieldsCombo.Items.Add(item.Name);
				}
				SelectedFieldName = selected;
			}
		}

		/// <summary>The chosen field's name; "" for none. An unknown name selects none.</summary>
		public string SelectedFieldName
		{
			get
			{
				string name = fieldsCombo.SelectedItem as string;
				return name == null || name == NONE ? "" : name;
			}
			set
			{
				int index = string.IsNullOrEmpty(value) ? -1 : fieldsCombo.Items.IndexOf(value);
				fieldsCombo.SelectedIndex = index >= 0 ? index : (fieldsCombo.Items.Count > 0 ? 0 : -1);
			}
		}
	}
}
