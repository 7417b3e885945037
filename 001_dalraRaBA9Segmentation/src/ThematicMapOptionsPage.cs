/*
 * Wizard page with a checkbox to create a thematic map and a combo choosing the field to map. The
 * owner supplies parallel arrays of display keys and field values through SetThematicFields, and
 * UpdateThematicFields rebuilds the combo together with a key-to-value Hashtable.
 * ReadFromPropertySet restores the checkbox state and the field index, falling back to defaults,
 * and OnLoad pushes them into the controls. WriteToPropertySet and WriteResults save the flag, the
 * index and the field value looked up from the selected key. The field combo is enabled only while
 * the checkbox is checked.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using dalraRa.CommonPages;
using dalraRa.Common;

namespace dalraRa.BA9Segmentation
{
    [Guid("C07BB992-A41B-4ab5-8471-1F99333EFBE6")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ThematicMapOptionsPage : BaseStaticImagePage
    {
        private bool m_createThematicMap = false;
        /// <summary>
        /// Index into cbThematicField, restored by ReadFromPropertySet and applied in OnLoad.
        /// </summary>
        private int m_thematicField = 0;

        /// <summary>
        /// Maps each combo entry, a key string, to its field value; rebuilt together with the
        /// combo.
        /// </summary>
        Hashtable m_thematicFields = new Hashtable();

        private string[] m_fieldKeys;
        private string[] m_fieldValues;
        private Label label1;
        private Label label2;
        private ComboBox cbThematicField;
        private CheckBox cbCreateThematicMap;
        private System.ComponentModel.IContainer components;

        public ThematicMapOptionsPage() : base()
        {
            Utilities.InitUICulture();
            InitializeComponent();

            // No arrays have been supplied yet, so this leaves the combo and map empty until
            // SetThematicFields is called.
            UpdateThematicFields();
        }

        public override bool OnLoad()
        {
            bool retVal = base.OnLoad();

            this.cbCreateThematicMap.Checked = this.m_createThematicMap;
            this.cbThematicField.SelectedIndex = this.m_thematicField;

            return retVal;
        }

        #region Non-Interop methods

        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            if (null == propertySet)
            {
                return;
            }

            try
            {
                // Keys carry the page name as a prefix, so pages with different names keep
                // separate values. A missing property or a value of another type gives the
                // default, and each value has its own try so one failure does not reset the other.
                m_thematicField = (int)propertySet.GetProperty(this.PageName + ".ThematicFieldIndex");
            }
            catch
            {
                m_thematicField = 0;
            }
            try
            {
                m_createThematicMap = (bool)propertySet.GetProperty(this.PageName + ".CreateThematicMap");
            }
            catch
            {
                m_createThematicMap = false;
            }
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            if (null == propertySet)
            {
                return;
            }

            propertySet.SetProperty(this.PageName + ".CreateThematicMap", this.cbCreateThematicMap.Checked);
            propertySet.SetProperty(this.PageName + ".ThematicFieldIndex", this.cbThematicField.SelectedIndex);
            // Stores the field value mapped from the selected key, not the key shown in the combo.
            propertySet.SetProperty(this.PageName + ".ThematicMapField", this.m_thematicFields[this.cbThematicField.SelectedItem].ToString());
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (null == propertySet)
            {
                return;
            }

            propertySet.SetProperty("SSCreateThematicMap", this.cbCreateThematicMap.Checked);
            propertySet.SetProperty("SSThematicField", this.m_thematicFields[this.cbThematicField.SelectedItem].ToString());
            propertySet.SetProperty("SSThematicFieldIndex", this.cbThematicField.SelectedIndex);

        }

        public string TopText
        {
            set
            {
                this.label1.Text = value;
            }
        }

        public void SetThematicFields(string[] fieldKeys, string[] fieldValues)
        {
            this.m_fieldKeys = fieldKeys;
            this.m_fieldValues = fieldValues;
            UpdateThematicFields();
        }

        #endregion

        #region Properties

        public string CreateThematicMapCheckboxText
        {
            get { return this.cbCreateThematicMap.Text; }
            set
            {
                // Null or empty text is ignored and the current caption stays.
                if (value != null && value != "")
                {
                    this.cbCreateThematicMap.Text = value;
                }
            }
        }

        #endregion

        #region Private Methods

        private void UpdateThematicFields()
        {
            this.cbThematicField.BeginUpdate();
            this.cbThematicField.Items.Clear();
            m_thematicFields.Clear();

            int length = 0;
            // A missing array gives no entries; otherwise only the pairs both arrays hold are
            // used, e.g. 5 keys and 3 values give 3 entries.
            if (null == m_fieldValues || null == m_fieldKeys)
            {
                length = 0;
            }
            else if (m_fieldKeys.Length > m_fieldValues.Length)
            {
                length = m_fieldValues.Length;
            }
            else
            {
                length = m_fieldKeys.Length;
            }

            for (int i = 0; i < length; i++)
            {
                // Keys must be distinct, since Hashtable.Add throws on a repeated key.
                m_thematicFields.Add(m_fieldKeys[i], m_fieldValues[i]);
                this.cbThematicField.Items.Add(m_fieldKeys[i]);
            }

            this.cbThematicField.EndUpdate();
        }

        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThematicMapOptionsPage));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbThematicField = new System.Windows.Forms.ComboBox();
            this.cbCreateThematicMap = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cbThematicField
            // 
            this.cbThematicField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbThematicField.FormattingEnabled = true;
            resources.ApplyResources(this.cbThematicField, "cbThematicField");
            this.cbThematicField.Name = "cbThematicField";
            // 
            // cbCreateThematicMap
            // 
            resources.ApplyResources(this.cbCreateThematicMap, "cbCreateThematicMap");
            this.cbCreateThematicMap.Name = "cbCreateThematicMap";
            this.cbCreateThematicMap.UseVisualStyleBackColor = true;
            this.cbCreateThematicMap.CheckedChanged += new System.EventHandler(this.cbCreateThematicMap_CheckedChanged);
            // 
            // ThematicMapOptionsPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cbCreateThematicMap);
            this.Controls.Add(this.cbThematicField);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "ThematicMapOptionsPage";
            this.Load += new System.EventHandler(this.ThematicMapOptionsPage_Load);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.cbThematicField, 0);
            this.Controls.SetChildIndex(this.cbCreateThematicMap, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private void cbCreateThematicMap_CheckedChanged(object sender, EventArgs e)
        {
            this.cbThematicField.Enabled = this.cbCreateThematicMap.Checked;
            // Next is enabled on every toggle, whether the box ends up checked or not.
            this.Wizard.EnableNext(true);
        }

        private void ThematicMapOptionsPage_Load(object sender, EventArgs e)
        {
            // CheckedChanged fires only when the value changes, so this covers the case where
            // Checked was never toggled and the combo's Enabled state would otherwise not match
            // it.
            this.cbThematicField.Enabled = this.cbCreateThematicMap.Checked;
        }
    }
}
