/*
 * Keeps a BA9Fields list and a ListView showing it in step. AddField and RemoveSelected change
 * m_fields, after which Fill redraws the list and ListChangedHandler is raised. The input row's
 * type combo supplies the field type, and the length box is enabled only for TEXT.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;

namespace dalraRa.Controls.GPControls
{
	/// <summary>
	/// Edits the fields a new layer will have: a list of fields (name, type, length) and a row to
	/// add one (name, type, length, Add) or remove the selected one.
	/// </summary>
	public class GPFieldsCollectionCtrl : UserControl
	{
		public delegate void ListChanged();

		public event ListChanged ListChangedHandler;

		private readonly ListView fieldsList;
		private readonly TextBox nameText;
		private readonly ComboBox typeCombo;
		private readonly NumericUpDown lengthUpDown;
		private readonly Button addButton;
		private readonly Button removeButton;
		private BA9Fields m_fields = new BA9Fields();

		public GPFieldsCollectionCtrl()
		{
			Size = new Size(300, 200);
			fieldsList = new ListView { View = View.Details, FullRowSelect = true, HideSelection = false, Left = 0, Top = 0, Width = 300, Height = 140, Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom };
			fieldsList.Columns.Add("Name", 140);
			fieldsList.Columns.Add("Type", 90);
			fieldsList.Columns.Add("Length", 60);
			nameText = new TextBox { Left = 0, Top = 146, Width = 110, Anchor = AnchorStyles.Left | AnchorStyles.Bottom };
			typeCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 114, Top = 146, Width = 70, Anchor = AnchorStyles.Left | AnchorStyles.Bottom };
			typeCombo.Items.AddRange(new object[] { "TEXT", "SHORT", "LONG", "FLOAT", "DOUBLE", "DATE" });
			typeCombo.SelectedIndex = 0;
			// Length ranges from 1 to 254, with 50 as the default.
			lengthUpDown = new NumericUpDown { Left = 188, Top = 146, Width = 50, Minimum = 1, Maximum = 254, Value = 50, Anchor = AnchorStyles.Left | AnchorStyles.Bottom };
			addButton = new Button { Text = "Add", Left = 242, Top = 145, Width = 58, Anchor = AnchorStyles.Left | AnchorStyles.Bottom };
			removeButton = new Button { Text = "Remove", Left = 242, Top = 172, Width = 58, Anchor = AnchorStyles.Left | AnchorStyles.Bottom };
			Controls.AddRange(new Control[] { fieldsList, nameText, typeCombo, lengthUpDown, addButton, removeButton });
			// The type is parsed from the combo's text, and the length is passed for every type.
			addButton.Click += (s, e) => AddField(nameText.Text, BA9Fields.ParseType((string)typeCombo.SelectedItem), (int)lengthUpDown.Value);
			removeButton.Click += (s, e) => RemoveSelected();
			// TEXT is selected before this handler is attached, so the length box starts enabled.
			typeCombo.SelectedIndexChanged += (s, e) => lengthUpDown.Enabled = (string)typeCombo.SelectedItem == "TEXT";
		}

		/// <summary>The fields being edited (never null once set; null is taken as no fields).</summary>
		public BA9Fields FieldsList
		{
			get { return m_fields; }
			set
			{
				m_fields = value ?? new BA9Fields();
				Fill();
			}
		}

		/// <summary>
		/// Adds a field when its name is a valid new name (letters, digits and '_', not starting
		/// with a digit); returns false, and shows why, when it isn't.
		/// </summary>
		public bool AddField(string name, esriFieldType type, int length)
		{
			// The checks run in order and the first problem wins. "" asks for a name, and "2pop"
			// and "pop-1" fail the pattern. "POP" is refused when "pop" is listed, since names
			// compare without case.
			name = (name ?? "").Trim();
			string problem = null;
			if (name.Length == 0)
				problem = "Enter the name of the field.";
			else if (char.IsDigit(name[0]) || !System.Text.RegularExpressions.Regex.IsMatch(name, "^[A-Za-z0-9_]+$"))
				problem = "A field name is made of letters, digits and '_' and can't start with a digit.";
			else if (m_fields.Fields.Exists(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)))
				problem = "A field named " + name + " is in the list already.";
			if (problem != null)
			{
				// Nothing is added when a check fails, and the name stays in the box for
				// correction.
				MsgUtilities.ShowErrorMessage(Handle, problem);
				return false;
			}
			m_fields.Add(name, type, length);
			// The box is cleared only after a successful add.
			nameText.Text = "";
			Fill();
			RaiseListChanged();
			return true;
		}

		private void RemoveSelected()
		{
			if (fieldsList.SelectedIndices.Count == 0)
				return;
			// The list's rows follow m_fields.Fields in order (see Fill), so the selected row's
			// index is the field's index. Only the first selected row is removed.
			m_fields.Fields.RemoveAt(fieldsList.SelectedIndices[0]);
			Fill();
			RaiseListChanged();
		}

		private void Fill()
		{
			fieldsList.Items.Clear();
			foreach (IField field in m_fields.Fields)
			{
				ListViewItem item = new ListViewItem(field.Name);
				item.SubItems.Add(BA9Fields.TypeName(field.Type));
				// The length is shown only for string fields.
				item.SubItems.Add(field.Type == esriFieldType.esriFieldTypeString ? field.Length.ToString() : "");
				fieldsList.Items.Add(item);
			}
		}

		private void RaiseListChanged()
		{
			if (ListChangedHandler != null)
				ListChangedHandler();
		}
	}
}
