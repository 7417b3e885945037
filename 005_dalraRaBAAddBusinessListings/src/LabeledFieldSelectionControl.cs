/*
 * User control that pairs a caption label with a field drop-down and tracks whether the
 * required-field rule is met. Each change of the selected field recomputes IsValid, shows or
 * clears an error icon, and raises ValidityChanged so a host can enable or disable its own
 * actions. The properties pass straight through to the inner drop-down, except that some setters
 * quietly ignore values they do not accept.
 */
using System;
using System.Windows.Forms;
using dalraRa.Controls.GPControls;
using BAInterfaces;
using dalraRa.Common;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// A windws forms control combining fieldSelectionControl with a label to display per-die
    /// </summary>
    public partial class LabeledFieldSelectionControl : UserControl
    {
        public LabeledFieldSelectionControl()
        {
            InitializeComponent();
            // A "none" entry is enabled, which lets a user clear a selection, and that is what
            // IsValid checks when a field is required.
            tvcField.NoneFieldPresent = true;
            tvcField.OnSelectedFieldChanged += new TVCombobox.SelectedFieldChanged(tvcField_OnSelectedFieldChanged);
        }

        public bool IsValid
        {
            get
            {
                // A field that is not required is always valid; a required one needs a non-empty
                // selected field name.
                return !IsFieldRequired || !String.IsNullOrEmpty(tvcField.SelectedFieldName);
            }
        }

        void tvcField_OnSelectedFieldChanged(object sender, EventArgs e)
        {
            // The error text is cleared whenever the selection is valid again.
            errorProvider1.SetError(tvcField, IsValid ? null : RMW.GetStr("IDS_FIELD_IS_REQUIRED", this)); 

            if (ValidityChanged != null) { ValidityChanged(this, IsValid); }
        }

        public event Action<Control, bool> ValidityChanged;

        #region User-facing properties

        public string FieldCaption
        {
            get
            {
                return this.lblFieldCaption.Text;
            }
            set
            {
                this.lblFieldCaption.Text = value;
            }
        }

        public ITableFields Fields
        {
            get
            {
                return this.tvcField.Fields;
            }
            set
            {
                // A null value is ignored, so the drop-down keeps its current field list.
                if (value != null)
                {
                    this.tvcField.Fields = value;
                }
            }
        }

        public string SelectedFieldName
        {
            get
            {
                return this.tvcField.SelectedFieldName;
            }
            set
            {
                // An empty value clears the selection; otherwise the name is applied only when
                // FindField returns a position above 0, and any other name is ignored without
                // error.
                if (String.IsNullOrEmpty(value) || (this.tvcField.Fields != null && this.tvcField.Fields.FindField(value) > 0))
                {
                    this.tvcField.SelectedFieldName = value;
                }
            }
        }

        public bool IsFieldRequired { get; set; }
        public tvComboBoxFieldsFilters FieldsFilter
        {
            set
            {
                this.tvcField.FieldsFilter = value;
            }
            get
            {
                return this.tvcField.FieldsFilter;
            }
        }

        public string NoneTitle
        {
            get
            {
                return Utilities.NONE_STRING_LOCALIZED;
            }
        }

        #endregion

        public void FilterFieldsByType(esriFieldType fieldtype)
        {
            FilterFieldsByType(tvcField, fieldtype);
        }

        /// <summary>
        /// Integer, floating-point and OID types limit the list to numeric fields, strings limit it
        /// to string fields, and every other type shows all fields.
        /// </summary>
        public static void FilterFieldsByType(TVCombobox fieldControl, esriFieldType fieldtype)
        {
            switch (fieldtype)
            {
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeOID:
                    fieldControl.FieldsFilter = tvComboBoxFieldsFilters.tvfNumeric;
                    break;
                case esriFieldType.esriFieldTypeString:
                    fieldControl.FieldsFilter = tvComboBoxFieldsFilters.tvfString;
                    break;
                default:
                    fieldControl.FieldsFilter = tvComboBoxFieldsFilters.tvfAll;
                    break;
            }
        }


    }
}
