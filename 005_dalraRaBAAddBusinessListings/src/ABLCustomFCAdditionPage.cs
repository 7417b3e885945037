/*
 * A wizard page that picks the source feature class or table for custom business data through two
 * options, each paired with its own layers combobox. The first option feeds the standard data
 * updates folder and the second feeds custom business listings, as TargetFolder maps them. OnLoad
 * reads the dataset and name from earlier results, adds a layer for a dataset missing from the
 * map, and preselects it. WriteResults stores the active combobox's dataset and name back.
 * Throughout, toggling the options enables only the matching combobox, swaps the hint and
 * re-evaluates the Next button.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using dalraRa.CommonPages;
using dalraRa.Repository;
using dalraRa.Common;
using dalraRa.Controls.Controls;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BAAddBusinessListings
{
    [Guid("99BB926A-7185-4FA7-A07D-8B1E4C1BF30B")]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class ABLCustomFCAdditionPage : BaseStaticTextImagePage
    {
        #region Constants

        #endregion

        #region Fields

        /// <summary>
        /// Shows the selected layer name on hover; it is created in the constructor and is separate
        /// from the designer's toolTip1.
        /// </summary>
        private ToolTip m_tooltipOfLayerCombobox;
        /// <summary>
        /// Layer name and dataset are read from results in OnLoad and overwritten in WriteResults
        /// with the current selection.
        /// </summary>
        private string m_layerName;
        private IDataset m_dataset;
        #endregion

        #region Constructors

        public ABLCustomFCAdditionPage()
        {
            InitializeComponent();
            this.m_tooltipOfLayerCombobox = new ToolTip();

            // Both comboboxes share one handler, so a selection change in either re-evaluates
            // Next.
            layersComboboxCtrl1.OnSelectedDatasetChanged += new LayersComboboxCtrl.SelectedDatasetChanged(layersComboboxCtrl1_OnSelectedDatasetChanged);
            layersComboboxCtrl2.OnSelectedDatasetChanged += new LayersComboboxCtrl.SelectedDatasetChanged(layersComboboxCtrl1_OnSelectedDatasetChanged);

            // The hover handler uses sender as the tooltip window, so each of these controls shows
            // layersComboboxCtrl1's selected name under the mouse.
            foreach (Control control in WizardUtilities.GetSiblingControlsOfType<Control>(layersComboboxCtrl1))
            {
                control.MouseHover += new EventHandler(layersComboboxCtrl1_MouseHover);
                control.MouseLeave += new EventHandler(layersComboboxCtrl1_MouseLeave);

            }
        }

        #endregion

        #region Properties

        [WizardParamProperty(CustomName = "ABLCustomData_TargetFolder")]
        public string TargetFolder
        {
            get
            {
                // Example: option 1 checked gives 0 and the standard data updates folder name;
                // option 2 gives 1 and the custom business listings folder name. The shown getter
                // returns only 0 or 1, so the null branch is not reached through it.
                switch (SelectedCustomDataType)
                {
                    case 0://standard data updates
                        return BARepository.Default.ABLCustomDataFolder.StandardDataUpdatesFolder.Name;
                    case 1: //custom business listings
                        return BARepository.Default.ABLCustomDataFolder.CustomBusinessListings.Name;
                    default:
                        return null;
                }
            }
        }

        [WizardParamProperty(CustomName = ParamNames.SelectedCustomDataType, DefaultValue = 0)]
        [SharedResultProperty(LinkedTo = ParamNames.SelectedCustomDataType)]
        public int SelectedCustomDataType
        {
            get 
            {
                // Any state other than option 1 checked yields 1, including neither button
                // checked.
                if (radioButton1.Checked)
                    return 0;
                else
                    return 1;
            }
            set 
            {
                // Setting Checked raises radioButton_CheckedChanged, which updates combobox
                // enabling and the hint; values other than 0 and 1 change nothing.
                int customTypeIndx = value;
                switch (customTypeIndx)
                {
                    case 0:
                        radioButton1.Checked = true;
                        break;
                    case 1:
                        radioButton2.Checked = true;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The path round-trips each combobox's selection as a wizard parameter, so assigning it
        /// restores a selection.
        /// </summary>
        [WizardParamProperty]
        public string SelectedDataset1
        {
            get 
            {
                return layersComboboxCtrl1.SelectedPath;
            }
            set
            {
                this.layersComboboxCtrl1.SelectedPath = value;
            }
        }

        [WizardParamProperty]
        public string SelectedDataset2
        {
            get
            {
                return layersComboboxCtrl2.SelectedPath;
            }
            set
            {
                this.layersComboboxCtrl2.SelectedPath = value;
            }
        }
        #endregion

        #region Event Handlers
        private void layersComboboxCtrl1_OnSelectedDatasetChanged(object sender, EventArgs e)
        {
            // UpdateEnabledStateOfNextButton dereferences Wizard, so this guard prevents a failure
            // while the page is not attached to a wizard.
            if (this.Wizard != null)
            {
                // Next is enabled only while the combobox of the checked option has a selection.
                UpdateEnabledStateOfNextButton();
            }
        }

        private void UpdateEnabledStateOfOptions()
        {
            // Without available datasets, the second option is forced.
            if (!DatasetUtilities.IsDatasetAvailable)
            {
                radioButton1.Checked = false;
                radioButton2.Checked = true;
            }

            //The case when the business listings database path is available but the Business Data path is not available.            
            radioButton1.Enabled = layersComboboxCtrl1.Enabled = UtilitiesDesktop.BusinessDataIsAvailable();
        }

        /// <summary>
        /// Example: option 1 checked with an empty SelectedName disables Next; with neither option
        /// checked, Next stays enabled.
        /// </summary>
        private void UpdateEnabledStateOfNextButton()
        {
            bool enabled = true;
            
            if (radioButton1.Checked)
            {
                enabled = !string.IsNullOrEmpty(layersComboboxCtrl1.SelectedName);
            }
            else if (radioButton2.Checked)
            {
                enabled = !string.IsNullOrEmpty(layersComboboxCtrl2.SelectedName);
            }

            Wizard.EnableNext(enabled);
        }

        public override bool OnLoad()
        {
            // Availability is applied first, so the checked option reflects it before the
            // preselection below chooses a combobox.
            UpdateEnabledStateOfOptions();

            try
            {
                // A failed lookup leaves the dataset null; a non-string name throws on the cast
                // and becomes empty.
                this.m_dataset = base.GetResultProperty(ParamNames.FeatureClass) as IDataset;
            }
            catch { this.m_dataset = null; }

            try
            {
                this.m_layerName = (string)base.GetResultProperty(ParamNames.FeatureClassName);
            }
            catch { this.m_layerName = string.Empty; }

            ILayer layer = null;
            
            if (!string.IsNullOrEmpty(this.m_layerName))
            {
                // The name is searched in the focus map of the active view.
                layer = Utilities.FindLayerInMapByName(this.m_layerName, 
                    ((m_application.Document as IMxDocument).ActiveView).FocusMap);
            }

            // A dataset from earlier results that has no layer in the map is wrapped in a new
            // feature layer under the stored name so the comboboxes can list it; the first
            // combobox receives it only when datasets are available.
            if (m_dataset != null && layer == null && !string.IsNullOrEmpty(m_layerName))
            {
                IFeatureLayer mapLayer = new FeatureLayerClass();
                mapLayer.Name = this.m_layerName;
                mapLayer.FeatureClass = this.m_dataset as IFeatureClass;

                if (DatasetUtilities.IsDatasetAvailable)
                    layersComboboxCtrl1.AddLayer(mapLayer);

                layersComboboxCtrl2.AddLayer(mapLayer);
            }

            // The first combobox is widened to all datasets with feature layers and standard
            // tables only when datasets are available; the second always is.
            if (DatasetUtilities.IsDatasetAvailable)
            {
                layersComboboxCtrl1.DatasetType = DatasetTypes.All;
                layersComboboxCtrl1.Filter = (int)(Filters.DatasetFeatureLayers | Filters.StandardTables);
            }

            layersComboboxCtrl2.DatasetType = DatasetTypes.All;
            layersComboboxCtrl2.Filter = (int)(Filters.DatasetFeatureLayers | Filters.StandardTables);

            // The earlier name is preselected only in the combobox of the checked option.
            if (radioButton1.Checked)
            {
                if (!string.IsNullOrEmpty(this.m_layerName))
                    layersComboboxCtrl1.SelectedName = this.m_layerName;
            }
            else
            {
                if (!string.IsNullOrEmpty(this.m_layerName))
                    layersComboboxCtrl2.SelectedName = this.m_layerName;
            }
            
            // InitializeComponent checks option 1 before subscribing to CheckedChanged, so this
            // direct call syncs combobox enabling and the hint with the current state.
            radioButton_CheckedChanged(this, null);
            UpdateEnabledStateOfNextButton();
            return base.OnLoad();
        }

        public override bool OnActivate()
        {
            // Availability can change between visits, so options and Next are re-evaluated on
            // every activation.
            UpdateEnabledStateOfOptions();

            UpdateEnabledStateOfNextButton();

            return base.OnActivate();
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            base.WriteResults(propertySet);

            // The base results are still written when propertySet is null; only this page's values
            // are skipped.
            if (propertySet == null) return;
            
            // The active option decides which combobox supplies the dataset and name; the name is
            // stored under both FeatureClassName and "DefaultName".
            if (radioButton1.Checked)
            {
                this.m_dataset = layersComboboxCtrl1.SelectedDataset;
                propertySet.SetProperty(ParamNames.FeatureClass, m_dataset);
                this.m_layerName = layersComboboxCtrl1.SelectedName;
            }
            else
            {
                this.m_dataset = layersComboboxCtrl2.SelectedDataset;
                propertySet.SetProperty(ParamNames.FeatureClass, m_dataset);
                this.m_layerName = layersComboboxCtrl2.SelectedName;
            }

            propertySet.SetProperty(ParamNames.FeatureClassName, this.m_layerName);
            propertySet.SetProperty("DefaultName", this.m_layerName);
        }

        private void layersComboboxCtrl1_MouseHover(object sender, EventArgs e)
        {
            // The text always comes from layersComboboxCtrl1, whichever control raised the event;
            // a cast to IWin32Window is needed to anchor the tooltip.
            if (!string.IsNullOrEmpty(layersComboboxCtrl1.SelectedName) && 
                sender is IWin32Window)
            {
                m_tooltipOfLayerCombobox.Show(layersComboboxCtrl1.SelectedName, (IWin32Window)sender);
            }
        }

        private void layersComboboxCtrl1_MouseLeave(object sender, EventArgs e)
        {
            if (sender is IWin32Window)
                m_tooltipOfLayerCombobox.Hide((IWin32Window)sender);            
        }

        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Only the combobox of the checked option stays enabled; the hint text is looked up by
            // resource key.
            layersComboboxCtrl1.Enabled = radioButton1.Checked;
            layersComboboxCtrl2.Enabled = radioButton2.Checked;

            if (radioButton1.Checked)
            {
                Hint = RMW.GetStr("IDS_ADD_LISTINGS_TO_STANDARD_HINT", this);
            }
            else
            {
                Hint = RMW.GetStr("IDS_CREATE_NEW_BUSINESS_DATABASE_HINT", this);
            }

            if (this.Wizard != null)
                UpdateEnabledStateOfNextButton();
        }
        #endregion
    }
}
