/*
 * Lists the names of the fields of an ITableFields that pass FieldsFilter. Setting Fields or
 * FieldsFilter rebuilds the items through Fill, which then selects the previous name again. While
 * Fill runs, m_filling stops OnSelectedFieldChanged from firing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Controls.Controls
{
    /// <summary>
    /// A drop-down list of a layer's or table's fields (Fields) that pass FieldsFilter.
    /// </summary>
    public class FieldsComboboxCtrl : ComboBox
    {
        public delegate void SelectedFieldChanged(object sender, EventArgs e);

        /// <summary>
        /// Raised from OnSelectedIndexChanged, except while Fill is rebuilding the items.
        /// </summary>
        public event SelectedFieldChanged OnSelectedFieldChanged;

        private ITableFields m_fields;
        private FCFieldsFilters m_filter = FCFieldsFilters.bfpAll;
        private bool m_filling;

        public FieldsComboboxCtrl()
        {
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Size = new Size(200, 21);
        }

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

        public FCFieldsFilters FieldsFilter
        {
            get { return m_filter; }
            set
            {
                m_filter = value;
                Fill();
            }
        }

        /// <summary>Name of the chosen field ("" for none); setting an unknown name chooses nothing.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedFieldName
        {
            get { return SelectedItem == null ? "" : SelectedItem.ToString(); }
            // IndexOf gives -1 for a name not in the list, so an unknown name clears the selection
            // instead of throwing.
            set { SelectedIndex = string.IsNullOrEmpty(value) ? -1 : Items.IndexOf(value); }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // Copies the handler to a local before the null check.
            SelectedFieldChanged handler = OnSelectedFieldChanged;
            if (!m_filling && handler != null)
                handler(this, e);
        }

        private bool Passes(IField field)
        {
            esriFieldType type = field.Type;
            // Matches exact values only, so bfpNumeric|bfpString (3) falls to default, and every
            // field except geometry, blob and raster passes.
            switch (m_filter)
            {
                case FCFieldsFilters.bfpNumeric:
                    return type == esriFieldType.esriFieldTypeDouble || type == esriFieldType.esriFieldTypeSingle
                        || type == esriFieldType.esriFieldTypeInteger || type == esriFieldType.esriFieldTypeSmallInteger;
                case FCFieldsFilters.bfpString:
                    return type == esriFieldType.esriFieldTypeString;
                default:
                    return type != esriFieldType.esriFieldTypeGeometry && type != esriFieldType.esriFieldTypeBlob && type != esriFieldType.esriFieldTypeRaster;
            }
        }

        private void Fill()
        {
            string selected = SelectedFieldName;
            // Set before Items.Clear, because clearing the items can change SelectedIndex and
            // would otherwise raise the event.
            m_filling = true;
            try
            {
                BeginUpdate();
                Items.Clear();
                if (m_fields != null)
                {
                    for (int i = 0; i < m_fields.FieldCount; i++)
                    {
                        IField field = m_fields.get_Field(i);
                        if (field != null && Passes(field))
                            Items.Add(field.Name);
                    }
                }
            }
            finally
            {
                // The finally block resets the flag and ends the update even if reading a field
                // throws.
                EndUpdate();
                m_filling = false;
            }
            // This runs after the flag is reset, so selecting a still-listed name again raises
            // OnSelectedFieldChanged once.
            if (!string.IsNullOrEmpty(selected))
                SelectedFieldName = selected;
        }
    }
}
