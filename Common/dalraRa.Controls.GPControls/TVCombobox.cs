using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.BAInterfaces;
using dalraRa.Common;

namespace dalraRa.Controls.GPControls
{
    /// <summary>
    /// A drop-down list of a table's or layer's fields (Fields) that pass FieldsFilter, shown by
    /// alias, optionally with a "none" entry first, and the variables given (Variables: the
    /// fields of a layer item or the data's summarizations) after the fields.
    /// </summary>
    public class TVCombobox : ComboBox
    {
        public delegate void SelectedFieldChanged(object sender, EventArgs e);

        /// <summary>Raised when another field is chosen.</summary>
        public event SelectedFieldChanged OnSelectedFieldChanged;

        /// <summary>One entry: a field (Name, alias) or a summarization variable.</summary>
        private class Entry
        {
            public string Name;
            public string Text;

            public override string ToString()
            {
                return Text;
            }
        }

        private ITableFields m_fields;
        private tvComboBoxFieldsFilters m_filter = tvComboBoxFieldsFilters.All;
        private bool m_noneFieldPresent;
        private bool m_showSummarizations;
        private bool m_showBDSSummarizations;
        private IEnumerable m_variables;
        private bool m_filling;

        public TVCombobox()
        {
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Size = new Size(200, 21);
        }

        /// <summary>The fields to choose from; setting them fills the list.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITableFields Fields
        {
            get { return m_fields; }
            set
            {
                m_fields = value;
                Fill();
            }
        }

        public tvComboBoxFieldsFilters FieldsFilter
        {
            get { return m_filter; }
            set
            {
                m_filter = value;
                Fill();
            }
        }

        /// <summary>Whether the list starts with the "none" entry (its field name: "").</summary>
        public bool NoneFieldPresent
        {
            get { return m_noneFieldPresent; }
            set
            {
                m_noneFieldPresent = value;
                Fill();
            }
        }

        /// <summary>Whether the summarization variables are listed after the fields.</summary>
        public bool ShowSummarizations
        {
            get { return m_showSummarizations; }
            set
            {
                m_showSummarizations = value;
                Fill();
            }
        }

        /// <summary>Whether the data collection's summarizations are listed after the fields.</summary>
        public bool ShowBDSSummarizations
        {
            get { return m_showBDSSummarizations; }
            set
            {
                m_showBDSSummarizations = value;
                Fill();
            }
        }

        /// <summary>Variables listed after the fields (Variable: by Name, shown by alias).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable Variables
        {
            get { return m_variables; }
            set
            {
                m_variables = value;
                Fill();
            }
        }

        /// <summary>Number of listed fields (without the none entry and the variables).</summary>
        [Browsable(false)]
        public int FieldsCount
        {
            get
            {
                int count = 0;
                if (m_fields != null)
                    for (int i = 0; i < m_fields.FieldCount; i++)
                        if (Passes(m_fields.get_Field(i)))
                            count++;
                return count;
            }
        }

        /// <summary>Name of the chosen field ("" for none); setting an unknown name chooses nothing.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedFieldName
        {
            get
            {
                Entry entry = SelectedItem as Entry;
                return entry == null ? "" : entry.Name;
            }
            set
            {
                int index = -1;
                for (int i = 0; i < Items.Count; i++)
                {
                    Entry entry = Items[i] as Entry;
                    if (entry != null && string.Equals(entry.Name, value ?? "", StringComparison.OrdinalIgnoreCase))
                    {
                        index = i;
                        break;
                    }
                }
                SelectedIndex = index;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedName
        {
            get { return SelectedFieldName; }
            set { SelectedFieldName = value; }
        }

        /// <summary>
        /// Chooses the first listed field whose name (or alias) holds the text, or equals it when
        /// wholeName; true when one was found.
        /// </summary>
        public bool SelectSimilarFieldName(string text, bool ignoreCase, bool wholeName)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            for (int i = 0; i < Items.Count; i++)
            {
                Entry entry = Items[i] as Entry;
                if (entry == null || entry.Name.Length == 0)
                    continue;
                foreach (string candidate in new string[] { entry.Name, entry.Text })
                {
                    bool matches = wholeName ? string.Equals(candidate, text, comparison) : candidate.IndexOf(text, comparison) >= 0;
                    if (matches)
                    {
                        SelectedIndex = i;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>The chosen entry; an index past the list (e.g. 0 of an empty list) chooses none.</summary>
        public new int SelectedIndex
        {
            get { return base.SelectedIndex; }
            set { base.SelectedIndex = value >= 0 && value < Items.Count ? value : -1; }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (m_filling)
                return;
            SelectedFieldChanged handler = OnSelectedFieldChanged;
            if (handler != null)
                handler(this, e);
        }

        private bool Has(tvComboBoxFieldsFilters kind)
        {
            return (m_filter & kind) == kind;
        }

        private bool Passes(IField field)
        {
            if (field == null)
                return false;
            esriFieldType type = field.Type;
            if (type == esriFieldType.esriFieldTypeGeometry || type == esriFieldType.esriFieldTypeBlob || type == esriFieldType.esriFieldTypeRaster)
                return false;
            bool integer = type == esriFieldType.esriFieldTypeInteger || type == esriFieldType.esriFieldTypeSmallInteger;
            bool real = type == esriFieldType.esriFieldTypeDouble || type == esriFieldType.esriFieldTypeSingle;
            if (m_filter == tvComboBoxFieldsFilters.All)
                return true;
            // The filter's kinds combine: a field passes when it is of any of them.
            return (Has(tvComboBoxFieldsFilters.Numeric) && (integer || real))
                || (Has(tvComboBoxFieldsFilters.Text) && type == esriFieldType.esriFieldTypeString)
                || (Has(tvComboBoxFieldsFilters.Integer) && integer)
                || (Has(tvComboBoxFieldsFilters.Double) && real)
                || (Has(tvComboBoxFieldsFilters.ObjectID) && type == esriFieldType.esriFieldTypeOID)
                || (Has(tvComboBoxFieldsFilters.Date) && type == esriFieldType.esriFieldTypeDate);
        }

        /// <summary>Lists the entries again, keeping the chosen field when it is still listed.</summary>
        private void Fill()
        {
            string selected = SelectedFieldName;
            m_filling = true;
            try
            {
                BeginUpdate();
                Items.Clear();
                if (m_noneFieldPresent)
                    Items.Add(new Entry { Name = "", Text = WizardUtilities.NoneStringLowercased });
                if (m_fields != null)
                {
                    for (int i = 0; i < m_fields.FieldCount; i++)
                    {
                        IField field = m_fields.get_Field(i);
                        if (!Passes(field))
                            continue;
                        string alias = null;
                        try
                        {
                            IFieldInfo info = m_fields.get_FieldInfo(i);
                            alias = info == null ? null : info.Alias;
                        }
                        catch (Exception ex)
                        {
                            Logger.Trace("TVCombobox: " + ex.Message);
                        }
                        Items.Add(new Entry { Name = field.Name, Text = string.IsNullOrEmpty(alias) ? (field.AliasName ?? field.Name) : alias });
                    }
                }
                if (m_variables != null)
                {
                    foreach (object variable in m_variables)
                    {
                        Variable v = variable as Variable;
                        if (v != null)
                            Items.Add(new Entry { Name = v.Name, Text = v.ToString() });
                        else if (variable != null)
                            Items.Add(new Entry { Name = variable.ToString(), Text = variable.ToString() });
                    }
                }
            }
            finally
            {
                EndUpdate();
                m_filling = false;
            }
            if (!string.IsNullOrEmpty(selected))
                SelectedFieldName = selected;
            else if (Items.Count > 0 && SelectedIndex < 0)
                SelectedIndex = 0;
        }
    }
}
