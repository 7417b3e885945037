/*
 * Lets the user pick a point layer of the focus map, the field that identifies a store, and which
 * stores to use. Choices flow through a cascade of change events: FillLayers sets the layer index,
 * whose handler runs FillFields and UpdateOptions, and FillFields sets the ID field index, whose
 * handler runs FillSiteIDs. After the items are cleared an index is -1, and assigning -1 again
 * raises no event, so each fill calls the next step itself in that case. Restored settings wait in
 * the m_ fields until OnLoad applies them. KeepControlValues copies the controls back before
 * settings or results are written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using esriGeometryType = ESRI.ArcGIS.Geometry.esriGeometryType;
using dalraRa.Common;

namespace dalraRa.CommonPages
{
    /// <summary>
    /// First page of the trade-area and analysis wizards: the store (point) layer of the map, the
    /// field that identifies a store, and which stores to use (all, the selected ones, or one).
    /// Results: StoresLayer (IFeatureLayer), StoresIDField, StoresWay ("All_Sites",
    /// "Selected_Sites" or "Single_Site") and StoresIDValue (the one store's ID, else "").
    /// </summary>
    [ComVisible(true)]
    [Guid("C3C50B1E-5E3B-4C1B-9A41-7A2C2E4B6F01")]
    [ClassInterface(ClassInterfaceType.None)]
    public class StoreLayerPage : BaseWizardPage
    {
        /// <summary>
        /// These are the values of StoresWay, both saved and in the results; KeepControlValues
        /// picks one from the radio buttons.
        /// </summary>
        public const string ALL_SITES = "All_Sites";
        public const string SELECTED_SITES = "Selected_Sites";
        public const string SINGLE_SITE = "Single_Site";

        private Label lblLayer;
        private ComboBox cmbLayer;
        private Label lblIDField;
        private ComboBox cmbIDField;
        private GroupBox grpSites;
        private RadioButton optAll;
        private RadioButton optSelected;
        private RadioButton optSingle;
        private ComboBox cmbSiteID;

        /// <summary>
        /// Parallel to cmbLayer's items: item i is m_layers[i], which is how SelectedLayer maps the
        /// combo index back to a layer.
        /// </summary>
        private readonly List<IFeatureLayer> m_layers = new List<IFeatureLayer>();

        // Settings restored from the wizard parameters; applied to the controls in OnLoad.
        private string m_layerName = "";
        private string m_idField = "";
        private string m_way = ALL_SITES;
        private string m_idValue = "";

        public StoreLayerPage()
        {
        }

        private void InitializeComponent()
        {
            this.lblLayer = new Label();
            this.cmbLayer = new ComboBox();
            this.lblIDField = new Label();
            this.cmbIDField = new ComboBox();
            this.grpSites = new GroupBox();
            this.optAll = new RadioButton();
            this.optSelected = new RadioButton();
            this.optSingle = new RadioButton();
            this.cmbSiteID = new ComboBox();
            this.grpSites.SuspendLayout();
            this.SuspendLayout();

            this.lblLayer.Location = new Point(8, 8);
            this.lblLayer.Size = new Size(380, 16);
            this.lblLayer.Text = "Select the " + RMW.StoreAlias.ToLower() + " layer:";

            this.cmbLayer.Name = "cmbLayer";
            this.cmbLayer.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbLayer.Location = new Point(8, 26);
            this.cmbLayer.Size = new Size(380, 21);
            this.cmbLayer.SelectedIndexChanged += new EventHandler(this.cmbLayer_SelectedIndexChanged);

            this.lblIDField.Location = new Point(8, 56);
            this.lblIDField.Size = new Size(380, 16);
            this.lblIDField.Text = "Select the " + RMW.StoreAlias.ToLower() + " ID field:";

            this.cmbIDField.Name = "cmbIDField";
            this.cmbIDField.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbIDField.Location = new Point(8, 74);
            this.cmbIDField.Size = new Size(380, 21);
            this.cmbIDField.SelectedIndexChanged += new EventHandler(this.cmbIDField_SelectedIndexChanged);

            this.grpSites.Location = new Point(8, 106);
            this.grpSites.Size = new Size(380, 110);
            this.grpSites.Text = "Create trade areas for";

            this.optAll.Name = "optAll";
            this.optAll.Location = new Point(12, 20);
            this.optAll.Size = new Size(350, 18);
            this.optAll.Text = "All " + RMW.PluralStoreAlias.ToLower();
            this.optAll.CheckedChanged += new EventHandler(this.option_CheckedChanged);

            this.optSelected.Name = "optSelected";
            this.optSelected.Location = new Point(12, 42);
            this.optSelected.Size = new Size(350, 18);
            this.optSelected.Text = "Selected " + RMW.PluralStoreAlias.ToLower();
            this.optSelected.CheckedChanged += new EventHandler(this.option_CheckedChanged);

            this.optSingle.Name = "optSingle";
            this.optSingle.Location = new Point(12, 64);
            this.optSingle.Size = new Size(160, 18);
            this.optSingle.Text = "One " + RMW.StoreAlias.ToLower() + ":";
            this.optSingle.CheckedChanged += new EventHandler(this.option_CheckedChanged);

            this.cmbSiteID.Name = "cmbSiteID";
            this.cmbSiteID.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbSiteID.Location = new Point(176, 62);
            this.cmbSiteID.Size = new Size(190, 21);

            this.grpSites.Controls.Add(this.optAll);
            this.grpSites.Controls.Add(this.optSelected);
            this.grpSites.Controls.Add(this.optSingle);
            this.grpSites.Controls.Add(this.cmbSiteID);

            this.Controls.Add(this.lblLayer);
            this.Controls.Add(this.cmbLayer);
            this.Controls.Add(this.lblIDField);
            this.Controls.Add(this.cmbIDField);
            this.Controls.Add(this.grpSites);
            this.Name = "StoreLayerPage";
            this.Size = new Size(400, 230);
            this.grpSites.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            // Controls first: base.Init reads the saved settings.
            InitializeComponent();
            base.Init(application, wizardParams, resultProperties);
        }

        public override bool OnLoad()
        {
            bool retVal = base.OnLoad();

            // When a layer is chosen, filling the layers runs FillFields and UpdateOptions through
            // the combo's change event.
            FillLayers();
            // Run again for the case with no point layer, where no change event fires, so that
            // Next still gets disabled.
            UpdateOptions();
            return retVal;
        }

        public override bool OnNext()
        {
            IFeatureLayer layer = SelectedLayer;
            if (layer == null)
            {
                MsgUtilities.ShowErrorMessage(m_application, "Select a " + RMW.StoreAlias.ToLower() + " layer.");
                return false;
            }
            if (string.IsNullOrEmpty(cmbIDField.SelectedItem as string))
            {
                MsgUtilities.ShowErrorMessage(m_application, "Select the field that identifies a " + RMW.StoreAlias.ToLower() + ".");
                return false;
            }
            if (optSelected.Checked && SelectionCount(layer) == 0)
            {
                MsgUtilities.ShowErrorMessage(m_application, "No " + RMW.PluralStoreAlias.ToLower() + " are selected in the layer.");
                return false;
            }
            if (optSingle.Checked && cmbSiteID.SelectedItem == null)
            {
                MsgUtilities.ShowErrorMessage(m_application, "Select the " + RMW.StoreAlias.ToLower() + ".");
                return false;
            }
            return base.OnNext();
        }

        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            // Missing or non-string values keep the current defaults. The layer is saved by name;
            // the layer object is given only with the results.
            m_layerName = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".StoresLayerName") as string ?? m_layerName;
            m_idField = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".StoresIDField") as string ?? m_idField;
            m_way = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".StoresWay") as string ?? m_way;
            m_idValue = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".StoresIDValue") as string ?? m_idValue;
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            KeepControlValues();
            propertySet.SetProperty(PageName + ".StoresLayerName", m_layerName);
            propertySet.SetProperty(PageName + ".StoresIDField", m_idField);
            propertySet.SetProperty(PageName + ".StoresWay", m_way);
            propertySet.SetProperty(PageName + ".StoresIDValue", m_idValue);
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            KeepControlValues();
            propertySet.SetProperty("StoresLayer", SelectedLayer);
            propertySet.SetProperty("StoresIDField", m_idField);
            propertySet.SetProperty("StoresWay", m_way);
            // The ID value is kept in the settings whatever the way, but the result gives it only
            // for a single store and "" otherwise.
            propertySet.SetProperty("StoresIDValue", m_way == SINGLE_SITE ? m_idValue : "");
        }

        private IFeatureLayer SelectedLayer
        {
            get
            {
                int index = cmbLayer.SelectedIndex;
                return (index >= 0 && index < m_layers.Count) ? m_layers[index] : null;
            }
        }

        private void KeepControlValues()
        {
            IFeatureLayer layer = SelectedLayer;
            m_layerName = layer != null ? layer.Name : "";
            m_idField = cmbIDField.SelectedItem as string ?? "";
            // A single store wins over selected stores, which win over all. If no radio button is
            // checked, as when the saved way was an unknown text, all stores are used.
            m_way = optSingle.Checked ? SINGLE_SITE : (optSelected.Checked ? SELECTED_SITES : ALL_SITES);
            m_idValue = cmbSiteID.SelectedItem != null ? cmbSiteID.SelectedItem.ToString() : "";
        }

        /// <summary>The point layers of the map; the saved one (or the first) is chosen.</summary>
        private void FillLayers()
        {
            m_layers.Clear();
            cmbLayer.Items.Clear();

            m_layers.AddRange(PageLayerLists.GetFeatureLayers(m_application, esriGeometryType.esriGeometryPoint));

            // The saved layer, else the first store layer of the project (store setup marks it), else the first point layer.
            int selected = m_layers.Count > 0 ? 0 : -1;
            int storeLayer = -1;
            // For example, with layers A, B (marked store) and C: a saved name C gives index 2, no
            // saved name gives 1, and with no store layer it would be 0. If two layers share the
            // saved name, the later one wins.
            for (int i = 0; i < m_layers.Count; i++)
            {
                cmbLayer.Items.Add(m_layers[i].Name);
                if (storeLayer < 0 && IsStoreLayer(m_layers[i]))
                    storeLayer = i;
            }
            if (storeLayer >= 0)
                selected = storeLayer;
            for (int i = 0; i < m_layers.Count; i++)
            {
                if (m_layers[i].Name == m_layerName)
                    selected = i;
            }
            // The items were just cleared, so the index is -1 and any real choice counts as a
            // change, firing cmbLayer_SelectedIndexChanged.
            cmbLayer.SelectedIndex = selected;
            if (selected < 0)
                FillFields();
        }

        private static bool IsStoreLayer(IFeatureLayer layer)
        {
            try
            {
                MetadataValues.LayerTypes type = new MetadataValues(layer.FeatureClass).LayerType;
                return type == MetadataValues.LayerTypes.Store || type == MetadataValues.LayerTypes.StorePoints;
            }
            catch (Exception ex)
            {
                // A layer whose metadata cannot be read is logged and treated as an ordinary point
                // layer, so it does not stop the list.
                Logger.Trace("StoreLayerPage: " + ex.Message);
                return false;
            }
        }

        /// <summary>Text and integer fields of the layer can identify a store.</summary>
        private void FillFields()
        {
            // Chooses the saved ID field, else a field named STORE_ID, else the first text or
            // integer field.
            PageLayerLists.FillIDFields(cmbIDField, SelectedLayer, m_idField, "STORE_ID");
            if (cmbIDField.SelectedIndex < 0)
                FillSiteIDs();
        }

        /// <summary>The store IDs for the single-store choice.</summary>
        private void FillSiteIDs()
        {
            cmbSiteID.Items.Clear();
            IFeatureLayer layer = SelectedLayer;
            string fieldName = cmbIDField.SelectedItem as string;
            if (layer != null && !string.IsNullOrEmpty(fieldName))
            {
                int fieldIndex = layer.FeatureClass.FindField(fieldName);
                // Scans every feature of the class, not only the selected ones, and keeps each
                // non-null ID once as text, in cursor order.
                IFeatureCursor cursor = layer.FeatureClass.Search(null, false);
                IFeature feature;
                while ((feature = cursor.NextFeature()) != null)
                {
                    object value = feature.get_Value(fieldIndex);
                    if (value != null && value != DBNull.Value && !cmbSiteID.Items.Contains(value.ToString()))
                        cmbSiteID.Items.Add(value.ToString());
                }
                Marshal.ReleaseComObject(cursor);
            }
            // Chooses the saved ID if the list holds it, else the first. When the layer has no IDs
            // the index is -1 and nothing is selected.
            int index = cmbSiteID.Items.IndexOf(m_idValue);
            if (index < 0 && cmbSiteID.Items.Count > 0)
                index = 0;
            cmbSiteID.SelectedIndex = index;
        }

        private static int SelectionCount(IFeatureLayer layer)
        {
            IFeatureSelection selection = layer as IFeatureSelection;
            // A layer that is not a feature selection, or has no selection set, counts as having
            // nothing selected.
            if (selection == null || selection.SelectionSet == null)
                return 0;
            return selection.SelectionSet.Count;
        }

        private void UpdateOptions()
        {
            IFeatureLayer layer = SelectedLayer;
            // Selected stores are offered only while the layer has a selection.
            optSelected.Enabled = layer != null && SelectionCount(layer) > 0;

            string way = m_way;
            // A saved choice of selected stores falls back to all stores when nothing is selected
            // now.
            if (way == SELECTED_SITES && !optSelected.Enabled)
                way = ALL_SITES;
            // The radio buttons are set from m_way, the restored or last kept value, so a change
            // of layer resets them to it.
            optAll.Checked = way == ALL_SITES;
            optSelected.Checked = way == SELECTED_SITES;
            optSingle.Checked = way == SINGLE_SITE;
            // Set here too, because the radio buttons' handler runs only when a Checked value
            // actually changes.
            cmbSiteID.Enabled = optSingle.Checked;

            // Next is enabled only while a layer is chosen; the call is skipped when no wizard is
            // set.
            if (Wizard != null)
                Wizard.EnableNext(layer != null);
        }

        private void cmbLayer_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillFields();
            UpdateOptions();
        }

        private void cmbIDField_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillSiteIDs();
        }

        private void option_CheckedChanged(object sender, EventArgs e)
        {
            cmbSiteID.Enabled = optSingle.Checked;
        }
    }
}
