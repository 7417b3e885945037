/*
 * Builds a dialog in code that picks a metadata table and, for each of fourteen properties, the
 * field that holds it. The constructor lays out one label and drop-down per entry of s_properties.
 * Choosing a table runs FillFields, which refills every drop-down with the table's non-system
 * fields behind a leading "none" entry and preselects a field named like the property. OK runs
 * Accept, which requires a table and a variable field, then copies each choice into Parameters,
 * with null meaning "none".
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;
using dalraRa.Controls.Controls;

namespace dalraRa.BDSWizard
{
    /// <summary>
    /// Chooses a metadata table (a table of the map, or one opened from a file) and which of its
    /// fields hold each property of the variables it describes (name, description, category, summary
    /// type, ...). OK needs the table and its variable field.
    /// </summary>
    public class MetadataTableParametersForm : Form
    {
        /// <summary>
        /// Each key is used three ways: as the drop-down's key in m_fields, as its label once
        /// "Field" is removed, and as the field name to preselect. Accept looks drop-downs up by
        /// these exact strings, so renaming one here without renaming it there throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly string[] s_properties =
        {
            "VariableField", "DescriptionField", "CategoryField", "SummaryTypeField", "BaseTypeField", "DecimalsField",
            "PercentBaseField", "FormatField", "FormulaField", "AlternativeDescriptionField", "LongDescriptionField",
            "IndexIndicatorField", "IndexBaseField", "WeightField"
        };

        private readonly LayersComboboxCtrl m_table = new LayersComboboxCtrl();
        private readonly Dictionary<string, ComboBox> m_fields = new Dictionary<string, ComboBox>();
        private readonly ErrorProvider m_errors = new ErrorProvider();

        public MetadataTableParametersForm(IApplication application)
        {
            Text = RMW.GetStr("IDS_IMPORT_METADATA_TABLE", this);
            m_table.Application = application;
            m_table.DatasetType = DatasetTypes.Table;
            m_table.CanOpenFromFile = true;
            m_table.SetBounds(150, 8, 260, 24);
            Controls.Add(new Label { Text = "Metadata table:", Left = 8, Top = 12, Width = 140 });
            Controls.Add(m_table);
            // Rows start at 40 and step 27 pixels. With fourteen properties the last row sits at
            // 391 and top ends at 418, so the buttons go at 424 and the client height is 458.
            int top = 40;
            foreach (string property in s_properties)
            {
                Controls.Add(new Label { Text = property.Replace("Field", "") + ":", Left = 8, Top = top + 4, Width = 140 });
                ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 150, Top = top, Width = 260 };
                m_fields[property] = combo;
                Controls.Add(combo);
                top += 27;
            }
            Button ok = new Button { Text = "OK", Left = 254, Top = top + 6, Width = 75 };
            Button cancel = new Button { Text = "Cancel", Left = 335, Top = top + 6, Width = 75, DialogResult = DialogResult.Cancel };
            // OK has no DialogResult, so the dialog stays open when Accept rejects the input.
            // Cancel closes the dialog through its own DialogResult.
            ok.Click += (s, e) => Accept();
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new System.Drawing.Size(420, top + 40);
            // Until a table is chosen every drop-down is empty, so SelectedIndex is -1 and Field
            // returns null.
            m_table.OnSelectedDatasetChanged += (s, e) => FillFields();
        }

        /// <summary>The table and its fields, as chosen.</summary>
        public MetadataTableParameters Parameters { get; private set; }

        private ITable Table
        {
            get { return m_table.SelectedDataset as ITable; }
        }

        private void FillFields()
        {
            ITable table = Table;
            foreach (KeyValuePair<string, ComboBox> pair in m_fields)
            {
                pair.Value.Items.Clear();
                pair.Value.Items.Add(WizardUtilities.NoneStringLowercased);
                // The null test sits in the loop condition, so with no table each list holds only
                // the "none" entry.
                for (int i = 0; table != null && i < table.Fields.FieldCount; i++)
                    if (DBUtilities.IsFieldNonSystem(table.Fields.get_Field(i)))
                        pair.Value.Items.Add(table.Fields.get_Field(i).Name);
                // A field named like the property (e.g. "Category") is chosen at once.
                string wanted = pair.Key.Replace("Field", "");
                // FindStringExact ignores case. For example, "SummaryTypeField" looks for
                // "SummaryType" and also matches a field named "summarytype". With no match, index
                // 0 ("none") is selected.
                int found = pair.Value.FindStringExact(wanted);
                pair.Value.SelectedIndex = found >= 0 ? found : 0;
            }
        }

        private string Field(string property)
        {
            ComboBox combo = m_fields[property];
            // Index 0 ("none") and -1 (nothing listed) both give null.
            return combo.SelectedIndex > 0 ? (string)combo.SelectedItem : null;
        }

        private void Accept()
        {
            // Clears any earlier error first, so a later valid OK does not leave the old marker
            // showing.
            m_errors.SetError(m_table, "");
            // The error is shown on the table control even when a table is chosen and only the
            // variable field is missing.
            if (Table == null || Field("VariableField") == null)
            {
                m_errors.SetError(m_table, RMW.GetStr("IDS_ERR_SELECT_METADATA_TABLE", this));
                return;
            }
            Parameters = new MetadataTableParameters
            {
                Table = Table,
                VariableField = Field("VariableField"),
                DescriptionField = Field("DescriptionField"),
                CategoryField = Field("CategoryField"),
                SummaryTypeField = Field("SummaryTypeField"),
                BaseTypeField = Field("BaseTypeField"),
                DecimalsField = Field("DecimalsField"),
                PercentBaseField = Field("PercentBaseField"),
                FormatField = Field("FormatField"),
                FormulaField = Field("FormulaField"),
                AlternativeDescriptionField = Field("AlternativeDescriptionField"),
                LongDescriptionField = Field("LongDescriptionField"),
                IndexIndicatorField = Field("IndexIndicatorField"),
                IndexBaseField = Field("IndexBaseField"),
                WeightField = Field("WeightField")
            };
            // Parameters is set before DialogResult, so a caller that sees OK returned finds it
            // filled.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
