/*
 * Lets the user pick a polygon layer, one or several of its numeric fields and, when asked, a
 * class count. ReadFromPropertySet restores saved choices into the m_ fields, and OnLoad pushes
 * them into the controls. KeepControlValues copies the controls back before either the prefixed
 * settings or the plain results are written. FillFields rebuilds the field list for each new layer
 * and reselects those saved names that the layer also has.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;
using dalraRa.Controls.Controls;

namespace dalraRa.CommonPages
{
    /// <summary>
    /// Page that chooses a polygon layer of the map, its numeric field (or fields, with
    /// MultipleFields) and, with AskClassCount, a number of classes. Results: FieldsLayer
    /// (IFeatureLayer), FieldNames (string[]) and ClassCount (int).
    /// </summary>
    [ComVisible(true)]
    [Guid("5E2D7A94-C1B8-4F36-9A0E-3B8C6D4F1E72")]
    [ClassInterface(ClassInterfaceType.None)]
    public class NumericFieldsPage : BaseWizardPage
    {
        public const string MSG_NO_LAYER = "Select a polygon layer.";
        public const string MSG_NO_FIELD = "Select a numeric field.";

        private Label lblLayer;
        private LayersComboboxCtrl cmbLayer;
        private Label lblFields;
        private ListBox lstFields;
        private Label lblClasses;
        private NumericUpDown numClasses;

        // Settings restored from the wizard parameters; applied to the controls in OnLoad.
        private string m_layerName = "";
        /// <summary>
        /// Kept non-null: the initializer and the null-coalescing read in ReadFromPropertySet let
        /// FillFields loop over it without a check.
        /// </summary>
        private string[] m_fields = new string[0];
        private int m_classCount = 5;

        /// <summary>Several fields may be chosen (else one).</summary>
        public bool MultipleFields { get; set; }

        /// <summary>The page asks for a number of classes too.</summary>
        public bool AskClassCount { get; set; }

        private void InitializeComponent()
        {
            this.lblLayer = new Label();
            this.cmbLayer = new LayersComboboxCtrl();
            this.lblFields = new Label();
            this.lstFields = new ListBox();
            this.lblClasses = new Label();
            this.numClasses = new NumericUpDown();
            this.SuspendLayout();

            this.lblLayer.Location = new Point(8, 8);
            this.lblLayer.Size = new Size(380, 16);
            this.lblLayer.Text = "Select the polygon layer:";

            this.cmbLayer.Name = "cmbLayer";
            this.cmbLayer.Location = new Point(8, 26);
            this.cmbLayer.Size = new Size(380, 21);
            this.cmbLayer.OnSelectedDatasetChanged += delegate { FillFields(); };

            this.lblFields.Location = new Point(8, 56);
            this.lblFields.Size = new Size(380, 16);

            this.lstFields.Name = "lstFields";
            this.lstFields.Location = new Point(8, 74);
            this.lstFields.Size = new Size(380, 110);

            this.lblClasses.Location = new Point(8, 196);
            this.lblClasses.Size = new Size(200, 16);
            this.lblClasses.Text = "Number of classes:";

            this.numClasses.Name = "numClasses";
            this.numClasses.Location = new Point(210, 194);
            this.numClasses.Size = new Size(60, 20);
            this.numClasses.Minimum = 2;
            this.numClasses.Maximum = 32;

            this.Controls.Add(this.lblLayer);
            this.Controls.Add(this.cmbLayer);
            this.Controls.Add(this.lblFields);
            this.Controls.Add(this.lstFields);
            this.Controls.Add(this.lblClasses);
            this.Controls.Add(this.numClasses);
            this.Name = "NumericFieldsPage";
            this.Size = new Size(400, 224);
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
            lblFields.Text = MultipleFields ? "Select the numeric fields:" : "Select the numeric field:";
            // The mode must be set before FillFields reselects the saved fields. In One mode each
            // SetSelected call replaces the previous selection, so only the last saved field found
            // stays selected.
            lstFields.SelectionMode = MultipleFields ? SelectionMode.MultiExtended : SelectionMode.One;
            lblClasses.Visible = numClasses.Visible = AskClassCount;
            // NumericUpDown throws when Value is set outside Minimum..Maximum, so the saved count
            // is clamped first: a saved 40 becomes 32 and a saved 0 becomes 2.
            numClasses.Value = Math.Max(numClasses.Minimum, Math.Min(numClasses.Maximum, m_classCount));

            cmbLayer.Filter = LayersComboboxCtrl.LayersComboboxFilter.FeaturePolygon;
            cmbLayer.Application = m_application;
            cmbLayer.SelectedName = m_layerName;
            // When the saved name matches no listed layer, or none was saved, the first listed
            // layer is chosen so the page opens with fields to pick from.
            if (cmbLayer.SelectedLayer == null && cmbLayer.ListCount > 0)
                cmbLayer.SelectedIndex = 0;
            // Called directly, whatever events the chooser raised; FillFields clears the list
            // first, so filling twice only rebuilds it.
            FillFields();
            return retVal;
        }

        /// <summary>Refuses a missing layer or field with its message.</summary>
        public override bool OnNext()
        {
            if (cmbLayer.SelectedLayer as IFeatureLayer == null)
            {
                MsgUtilities.ShowErrorMessage(m_application, MSG_NO_LAYER);
                return false;
            }
            if (lstFields.SelectedItems.Count == 0)
            {
                MsgUtilities.ShowErrorMessage(m_application, MSG_NO_FIELD);
                return false;
            }
            return base.OnNext();
        }

        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            // Keys are prefixed with the page name. A missing value, or one of another type,
            // leaves the current value, so a fresh page keeps "" and the empty array.
            m_layerName = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".FieldsLayer") as string ?? m_layerName;
            m_fields = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".FieldNames") as string[] ?? m_fields;
            object count = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".ClassCount");
            // Only a boxed int is taken: a count stored as a double 5.0 is ignored and the default
            // 5 stays.
            if (count is int)
                m_classCount = (int)count;
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            // The controls are read into the fields first, so the saved settings match what is on
            // screen rather than what was restored.
            KeepControlValues();
            propertySet.SetProperty(PageName + ".FieldsLayer", m_layerName);
            propertySet.SetProperty(PageName + ".FieldNames", m_fields);
            propertySet.SetProperty(PageName + ".ClassCount", m_classCount);
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            KeepControlValues();
            // Unlike the settings, which keep only the layer name, the result holds the layer
            // object itself and uses unprefixed keys.
            propertySet.SetProperty("FieldsLayer", cmbLayer.SelectedLayer);
            propertySet.SetProperty("FieldNames", m_fields);
            propertySet.SetProperty("ClassCount", m_classCount);
        }

        private void KeepControlValues()
        {
            m_layerName = cmbLayer.SelectedName;
            List<string> fields = new List<string>();
            foreach (object item in lstFields.SelectedItems)
                fields.Add((string)item);
            m_fields = fields.ToArray();
            m_classCount = (int)numClasses.Value;
        }

        /// <summary>Lists the numeric fields of the chosen layer and selects the saved ones.</summary>
        private void FillFields()
        {
            lstFields.Items.Clear();
            IFeatureLayer layer = cmbLayer.SelectedLayer as IFeatureLayer;
            // A layer without a feature class gives null fields, so the loop does not run and the
            // list stays empty.
            IFields fields = layer != null && layer.FeatureClass != null ? layer.FeatureClass.Fields : null;
            for (int i = 0; fields != null && i < fields.FieldCount; i++)
            {
                switch (fields.get_Field(i).Type)
                {
                    case esriFieldType.esriFieldTypeDouble:
                    case esriFieldType.esriFieldTypeSingle:
                    case esriFieldType.esriFieldTypeInteger:
                    case esriFieldType.esriFieldTypeSmallInteger:
                        lstFields.Items.Add(fields.get_Field(i).Name);
                        break;
                }
            }
            // Saved names are matched exactly, and those the current layer lacks are skipped. For
            // example, saved POP and INCOME on a layer with only INCOME selects INCOME.
            foreach (string field in m_fields)
            {
                int index = lstFields.Items.IndexOf(field);
                if (index >= 0)
                    lstFields.SetSelected(index, true);
            }
        }
    }
}
