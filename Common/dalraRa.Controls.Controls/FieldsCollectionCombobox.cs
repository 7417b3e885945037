/*
 * Lists the names of the fields in an IFields collection that pass FieldsFilter, with NONE_ITEM
 * first when NoneFieldPresent is set. The Fields, FieldsFilter and NoneFieldPresent setters each
 * rebuild the list through Fill, and Fill keeps the previous choice by name when that name is
 * still listed. SelectedFieldName reads both NONE_ITEM and no selection as "".
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Controls.Controls
{
    /// <summary>
    /// Drop-down list of the fields of a field collection (not of a layer: e.g. the fields a GP
    /// function will write), filtered by kind, optionally with a "none" entry first.
    /// </summary>
    public class FieldsCollectionCombobox : UserControl
    {
        public const string NONE_ITEM = "<none>";

        private readonly ComboBox m_combo;
        private IFields m_fields;
        private FCFieldsFilters m_filter = FCFieldsFilters.bfpAll;
        /// <summary>
        /// When true, Fill puts NONE_ITEM at index 0, and an empty SelectedFieldName selects it.
        /// </summary>
        private bool m_nonePresent;

        public FieldsCollectionCombobox()
        {
            m_combo = new ComboBox();
            m_combo.DropDownStyle = ComboBoxStyle.DropDownList;
            m_combo.Dock = DockStyle.Fill;
            this.Controls.Add(m_combo);
            this.Height = m_combo.PreferredHeight;
        }

        public IFields Fields
        {
            get { return m_fields; }
            set { m_fields = value; Fill(); }
        }

        public FCFieldsFilters FieldsFilter
        {
            get { return m_filter; }
            set { m_filter = value; Fill(); }
        }

        public bool NoneFieldPresent
        {
            get { return m_nonePresent; }
            set { m_nonePresent = value; Fill(); }
        }

        public int SelectedIndex
        {
            get { return m_combo.SelectedIndex; }
            // An index at or past Items.Count selects nothing instead of being passed to the
            // ComboBox.
            set { m_combo.SelectedIndex = value < m_combo.Items.Count ? value : -1; }
        }

        /// <summary>The chosen field's name; "" for none. Setting a name the list lacks throws.</summary>
        public string SelectedFieldName
        {
            get
            {
                string name = m_combo.SelectedItem as string;
                return name == null || name == NONE_ITEM ? "" : name;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    // With the none entry present, null or "" selects index 0; without it, nothing
                    // is selected.
                    m_combo.SelectedIndex = m_nonePresent && m_combo.Items.Count > 0 ? 0 : -1;
                    return;
                }
                int index = m_combo.Items.IndexOf(value);
                if (index < 0)
                    throw new ArgumentException("No field " + value + " in the list");
                m_combo.SelectedIndex = index;
            }
        }

        private void Fill()
        {
            // Taken before Items.Clear, which drops the selection.
            string selected = m_combo.SelectedItem as string;
            m_combo.Items.Clear();
            if (m_nonePresent)
                m_combo.Items.Add(NONE_ITEM);
            // A null Fields leaves only the none entry, if any.
            for (int i = 0; m_fields != null && i < m_fields.FieldCount; i++)
            {
                IField field = m_fields.get_Field(i);
                if (Accepts(field.Type))
                    m_combo.Items.Add(field.Name);
            }
            int index = selected != null ? m_combo.Items.IndexOf(selected) : -1;
            // If the previous name is gone, nothing is selected, not even the none entry.
            m_combo.SelectedIndex = index >= 0 ? index : -1;
        }

        /// <summary>
        /// With no bits set, every type except geometry and blob passes. With bfpNumeric, only the
        /// four numeric types pass, and with bfpString only string fields pass. With both bits,
        /// numeric and string fields pass but a date field does not.
        /// </summary>
        private bool Accepts(esriFieldType type)
        {
            bool numeric = type == esriFieldType.esriFieldTypeDouble || type == esriFieldType.esriFieldTypeInteger
                || type == esriFieldType.esriFieldTypeSingle || type == esriFieldType.esriFieldTypeSmallInteger;
            if ((m_filter & FCFieldsFilters.bfpNumeric) != 0 && !numeric)
                return (m_filter & FCFieldsFilters.bfpString) != 0 && type == esriFieldType.esriFieldTypeString;
            if ((m_filter & FCFieldsFilters.bfpString) != 0 && type != esriFieldType.esriFieldTypeString)
                return (m_filter & FCFieldsFilters.bfpNumeric) != 0 && numeric;
            return type != esriFieldType.esriFieldTypeGeometry && type != esriFieldType.esriFieldTypeBlob;
        }
    }
}
