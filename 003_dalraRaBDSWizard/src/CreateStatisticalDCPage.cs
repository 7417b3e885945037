/*
 * Drives one wizard page on which the user picks the statistical source data, either a local
 * feature class or a hosted (feature service) one, each from its own layer combo, plus an
 * "advanced options" checkbox. OnLoad sorts the listed datasets into local and hosted by category,
 * sets each combo's exclusions, and restores earlier radio and index choices from fields that the
 * wizard property setters fill. Radio and checkbox events copy control state into the fields and
 * call UpdateView, which enables the matching combo, sets the hint and gates Next. WriteResults
 * stores the chosen dataset as "BDS.MainLayer".
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.CommonPages;
using dalraRa.Common;

namespace dalraRa.BDSWizard
{
    /// <summary>
    /// Wizard page whose public properties carry ResultProperty and WizardParamProperty attributes;
    /// their getters re-read the controls, so reading one also refreshes its backing field.
    /// </summary>
    public class CreateStatisticalDCPage : BaseStaticTextImagePage
    {
        private Label labelSelectSourceData;
        private RadioButton rbLocalFeatureLayer;
        private RadioButton rbHostedFeatureLayer;
        private Controls.Controls.LayersComboboxCtrl cmbLocalFeatureLayer;
        private Controls.Controls.LayersComboboxCtrl cmbHostedFeatureLayer;
        private CheckBox cbSelectAdvancedOptions;
        protected string m_hintLocalLayer;
        protected string m_hintHostedLayer;
        private IDataset mainLayer;

        private bool localFeatureLayerChecked = false;
        private bool hostedFeatureLayerChecked = false;
        private System.ComponentModel.IContainer components;
        private bool selectAdvancedOptions;
        private IDataset localFeatureLayer;
        private int localFLIndex;
        private IDataset hostedFeatureLayer;
        private int hostedFLIndex;
        private string publishedLayerUrl;

        public CreateStatisticalDCPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Designer-generated layout. Each SetChildIndex(…, 0) moves that control to the front, so
        /// the last one handled, cmbHostedFeatureLayer, ends up topmost.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(CreateStatisticalDCPage));
            this.labelSelectSourceData = new System.Windows.Forms.Label();
            this.rbLocalFeatureLayer = new System.Windows.Forms.RadioButton();
            this.cbSelectAdvancedOptions = new System.Windows.Forms.CheckBox();
            this.cmbLocalFeatureLayer = new dalraRa.Controls.Controls.LayersComboboxCtrl();
            this.rbHostedFeatureLayer = new System.Windows.Forms.RadioButton();
            this.cmbHostedFeatureLayer = new dalraRa.Controls.Controls.LayersComboboxCtrl();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            this.SuspendLayout();
            // 
            // labelSelectSourceData
            // 
            resources.ApplyResources(this.labelSelectSourceData, "labelSelectSourceData");
            this.labelSelectSourceData.Name = "labelSelectSourceData";
            // 
            // rbLocalFeatureLayer
            // 
            resources.ApplyResources(this.rbLocalFeatureLayer, "rbLocalFeatureLayer");
            this.rbLocalFeatureLayer.Name = "rbLocalFeatureLayer";
            this.rbLocalFeatureLayer.TabStop = true;
            this.rbLocalFeatureLayer.UseVisualStyleBackColor = true;
            this.rbLocalFeatureLayer.CheckedChanged += new System.EventHandler(this.layerOptions_CheckedChanged);
            // 
            // cbSelectAdvancedOptions
            // 
            resources.ApplyResources(this.cbSelectAdvancedOptions, "cbSelectAdvancedOptions");
            this.cbSelectAdvancedOptions.Name = "cbSelectAdvancedOptions";
            this.cbSelectAdvancedOptions.UseVisualStyleBackColor = true;
            this.cbSelectAdvancedOptions.CheckedChanged += new System.EventHandler(this.cbSelectAdvancedOptions_CheckedChanged);
            // 
            // cmbLocalFeatureLayer
            // 
            this.cmbLocalFeatureLayer.BDSOnTop = false;
            this.cmbLocalFeatureLayer.CanOpenFromFile = false;
            this.cmbLocalFeatureLayer.DatasetType = dalraRa.Common.DatasetTypes.dtFeatureLayer;
            this.cmbLocalFeatureLayer.ExclusionItems = null;
            this.cmbLocalFeatureLayer.ExpandGroupLayers = true;
            this.cmbLocalFeatureLayer.FileType = 0;
            this.cmbLocalFeatureLayer.Filter = 0;
            this.cmbLocalFeatureLayer.HelpID = 0;
            this.cmbLocalFeatureLayer.LayerComboName = null;
            resources.ApplyResources(this.cmbLocalFeatureLayer, "cmbLocalFeatureLayer");
            this.cmbLocalFeatureLayer.Name = "cmbLocalFeatureLayer";
            this.cmbLocalFeatureLayer.NoneItemText = null;
            this.cmbLocalFeatureLayer.SelectedIndex = -1;
            this.cmbLocalFeatureLayer.SelectedPath = null;
            this.cmbLocalFeatureLayer.ShowNoneValue = false;
            // 
            // rbHostedFeatureLayer
            // 
            resources.ApplyResources(this.rbHostedFeatureLayer, "rbHostedFeatureLayer");
            this.rbHostedFeatureLayer.Name = "rbHostedFeatureLayer";
            this.rbHostedFeatureLayer.TabStop = true;
            this.rbHostedFeatureLayer.UseVisualStyleBackColor = true;
            this.rbHostedFeatureLayer.CheckedChanged += new System.EventHandler(this.layerOptions_CheckedChanged);
            // 
            // cmbHostedFeatureLayer
            // 
            this.cmbHostedFeatureLayer.BDSOnTop = false;
            this.cmbHostedFeatureLayer.CanOpenFromFile = false;
            this.cmbHostedFeatureLayer.DatasetType = dalraRa.Common.DatasetTypes.dtFeatureLayer;
            this.cmbHostedFeatureLayer.ExclusionItems = null;
            this.cmbHostedFeatureLayer.ExpandGroupLayers = true;
            this.cmbHostedFeatureLayer.FileType = 0;
            this.cmbHostedFeatureLayer.Filter = 0;
            this.cmbHostedFeatureLayer.HelpID = 0;
            this.cmbHostedFeatureLayer.LayerComboName = null;
            resources.ApplyResources(this.cmbHostedFeatureLayer, "cmbHostedFeatureLayer");
            this.cmbHostedFeatureLayer.Name = "cmbHostedFeatureLayer";
            this.cmbHostedFeatureLayer.NoneItemText = null;
            this.cmbHostedFeatureLayer.SelectedIndex = -1;
            this.cmbHostedFeatureLayer.SelectedPath = null;
            this.cmbHostedFeatureLayer.ShowNoneValue = false;
            // 
            // CreateStatisticalDCPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cmbHostedFeatureLayer);
            this.Controls.Add(this.cmbLocalFeatureLayer);
            this.Controls.Add(this.cbSelectAdvancedOptions);
            this.Controls.Add(this.rbHostedFeatureLayer);
            this.Controls.Add(this.rbLocalFeatureLayer);
            this.Controls.Add(this.labelSelectSourceData);
            this.Name = "CreateStatisticalDCPage";
            this.Controls.SetChildIndex(this.labelSelectSourceData, 0);
            this.Controls.SetChildIndex(this.rbLocalFeatureLayer, 0);
            this.Controls.SetChildIndex(this.rbHostedFeatureLayer, 0);
            this.Controls.SetChildIndex(this.cbSelectAdvancedOptions, 0);
            this.Controls.SetChildIndex(this.cmbLocalFeatureLayer, 0);
            this.Controls.SetChildIndex(this.cmbHostedFeatureLayer, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            // The base class is initialised first, then both hint texts are looked up by key for
            // UpdateView to show.
            base.Init(application, wizardParams, resultProperties);
            m_hintLocalLayer = RMW.GetStr("IDS_SDC_LOCAL_FEATURE_LAYER_HINT", this);
            m_hintHostedLayer = RMW.GetStr("IDS_SDC_HOSTED_FEATURE_LAYER_HINT", this);
        }

        public override bool OnLoad()
        {
            bool onLoadResult = base.OnLoad();

            // all layers
            cmbLocalFeatureLayer.ExclusionItems = null;
            cmbHostedFeatureLayer.ExclusionItems = null;

            // Local feature layers only
            cmbLocalFeatureLayer.DatasetType = DatasetTypes.dtFeatureClass;
            // The designer sets dtFeatureLayer, but it is switched to dtFeatureClass here on every
            // load before DatasetsList is read.
            cmbHostedFeatureLayer.DatasetType = DatasetTypes.dtFeatureClass;

            // Nothing found, reset everything!
            if (cmbLocalFeatureLayer.DatasetsList.Count == 0)
            {
                // With no datasets, both radios are disabled and both flags cleared, so UpdateView
                // disables both combos.
                localFeatureLayerChecked = false;
                hostedFeatureLayerChecked = false;
                rbLocalFeatureLayer.Enabled = false;
                rbHostedFeatureLayer.Enabled = false;
                cmbLocalFeatureLayer.Clear();
                cmbHostedFeatureLayer.Clear();
            }
            else
            {
                // Only the local combo's list is inspected; the hosted combo's exclusions are then
                // built from these same names, so both combos are taken to list the same datasets.
                var allLayerNames = cmbLocalFeatureLayer.DatasetsList.Cast<IDataset>().Select(x => x.Name).ToList();
                // Hosted datasets are recognised only by this category string. The query is
                // deferred, so each Any(), Count() and Select() below enumerates the list again.
                var onlyHostedLayers = cmbLocalFeatureLayer.DatasetsList.Cast<IDataset>().Where(x => x.Category == "Feature Service Feature Class");
                if (onlyHostedLayers.Any())
                {
                    if (onlyHostedLayers.Count() == allLayerNames.Count) // all the layers are hosted layers.
                    {
                        rbLocalFeatureLayer.Enabled = false;
                        localFeatureLayerChecked = false;
                        hostedFeatureLayerChecked = true;
                        rbHostedFeatureLayer.Checked = true;
                        // Every name is excluded from the local combo, while the hosted combo
                        // keeps its null exclusions and lists everything.
                        cmbLocalFeatureLayer.ExclusionItems = allLayerNames;
                        cmbHostedFeatureLayer.SelectedIndex = hostedFLIndex;
                    }
                    else if (onlyHostedLayers.Count() != allLayerNames.Count) // only a few hosted layer, there are also local feature layers
                    {
                        cmbLocalFeatureLayer.ExclusionItems = onlyHostedLayers.Select(x => x.Name).ToList();// local: exclude the hosted layers
                        // Exclusion is by name. Example: five datasets, two hosted: the local
                        // combo hides those two names and the hosted combo hides the other three.
                        cmbHostedFeatureLayer.ExclusionItems = allLayerNames.Except(onlyHostedLayers.Select(x => x.Name)).ToList(); //hosted: exclude the non-hosted layers
                        rbLocalFeatureLayer.Enabled = true;
                        rbHostedFeatureLayer.Enabled = true;
                        // Radio states and combo indices come back from the fields, which the
                        // property setters may have filled from earlier wizard values.
                        rbLocalFeatureLayer.Checked = localFeatureLayerChecked;
                        rbHostedFeatureLayer.Checked = hostedFeatureLayerChecked;
                        cmbLocalFeatureLayer.SelectedIndex = localFLIndex;
                        cmbHostedFeatureLayer.SelectedIndex = hostedFLIndex;
                    }
                }

                else // no hosted layers
                {
                    rbHostedFeatureLayer.Enabled = false;
                    localFeatureLayerChecked = true;
                    hostedFeatureLayerChecked = false;
                    rbLocalFeatureLayer.Checked = true;
                    cmbLocalFeatureLayer.SelectedIndex = localFLIndex;
                    // No hosted datasets: the local option is forced on and the hosted combo hides
                    // every name.
                    cmbHostedFeatureLayer.ExclusionItems = allLayerNames;
                }

            }

            UpdateView();
            try
            {
                // The property is read after the view is refreshed; any exception from the lookup
                // leaves mainLayer null.
                mainLayer = GetResultProperty("BDS.MainLayer") as IDataset;
            }
            catch
            {
                mainLayer = null;
            }
            return onLoadResult;
        }

        /// <summary>
        /// Copies all three control states into the fields; used only by the checkbox handler.
        /// </summary>
        private void UpdateModel()
        {
            localFeatureLayerChecked = rbLocalFeatureLayer.Checked;
            hostedFeatureLayerChecked = rbHostedFeatureLayer.Checked;
            selectAdvancedOptions = cbSelectAdvancedOptions.Checked;
        }

        private void UpdateView()
        {
            cmbLocalFeatureLayer.Enabled = localFeatureLayerChecked;
            cmbHostedFeatureLayer.Enabled = hostedFeatureLayerChecked;
            // Writing back the value just read raises no further CheckedChanged, so the checkbox
            // handler does not loop.
            cbSelectAdvancedOptions.Checked = selectAdvancedOptions;
            // If neither radio is checked, Hint keeps its previous text.
            if (rbLocalFeatureLayer.Checked)
            {
                Hint = m_hintLocalLayer;
            }
            if (rbHostedFeatureLayer.Checked)
            {
                Hint = m_hintHostedLayer;
            }
            // Next is enabled only when the active combo has a selected dataset; if the local flag
            // is false, the hosted combo decides.
            Wizard.EnableNext(localFeatureLayerChecked ? cmbLocalFeatureLayer.SelectedDataset != null : cmbHostedFeatureLayer.SelectedDataset != null);
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null) return;
            // The branch follows the field, not the radio button, so the most recent event or
            // property read decides which layer is written.
            if (localFeatureLayerChecked)
            {
                propertySet.SetProperty("BDS.MainLayer", GetLocalFeatureLayer());
            }
            else
            {
                propertySet.SetProperty("BDS.MainLayer", GetHostedFeatureLayer());
            }
        }
        private IDataset GetHostedFeatureLayer()
        {
            // A dataset stored through the property setter or an earlier getter call wins over the
            // combo's current selection.
            return hostedFeatureLayer ?? cmbHostedFeatureLayer.SelectedDataset;
        }

        private IDataset GetLocalFeatureLayer()
        {
            return localFeatureLayer ?? cmbLocalFeatureLayer.SelectedDataset;
        }

        [ResultProperty]
        [WizardParamProperty]
        public IDataset LocalFeatureLayer
        {
            get
            {
                // The getter overwrites any value the setter stored with the combo's current
                // selection.
                localFeatureLayer = cmbLocalFeatureLayer.SelectedDataset;
                return localFeatureLayer;
            }
            set { localFeatureLayer = value; }
        }
        [ResultProperty]
        [WizardParamProperty]
        public int LocalFLIndex
        {
            get
            {
                // Reading the index records the current selection so that OnLoad can restore it on
                // a later visit.
                localFLIndex = cmbLocalFeatureLayer.SelectedIndex;
                return localFLIndex;
            }
            set { localFLIndex = value; }
        }


        [WizardParamProperty]
        [ResultProperty]
        public IDataset HostedFeatureLayer
        {
            get
            {
                hostedFeatureLayer = cmbHostedFeatureLayer.SelectedDataset;
                return hostedFeatureLayer;
            }
            set { hostedFeatureLayer = value; }
        }
        [ResultProperty]
        [WizardParamProperty]
        public int HostedFLIndex
        {
            get
            {
                hostedFLIndex = cmbHostedFeatureLayer.SelectedIndex;
                return hostedFLIndex;
            }
            set { hostedFLIndex = value; }
        }
        [SharedResultProperty(LinkedTo = "SDC.PublishedLayerUrl")]
        [WizardParamProperty]
        public string PublishedLayerUrl
        {
            get
            {
                // The HostedFeatureLayer getter runs twice here, each time reading the combo
                // selection.
                if (HostedFeatureLayer != null)
                {
                    IDatasetName name = HostedFeatureLayer.FullName as IDatasetName;
                    // The workspace path and the dataset name are joined with a slash: PathName
                    // "P" and Name "N" give "P/N".
                    publishedLayerUrl = string.Join("/", name.WorkspaceName.PathName, name.Name);
                    return publishedLayerUrl;
                }
                // Returns an empty string when no hosted dataset is selected; publishedLayerUrl is
                // not updated in that case.
                return string.Empty;
            }
            set { publishedLayerUrl = value; }
        }

        [SharedResultProperty(LinkedTo = "SDC.UseLocalLayer")]
        [WizardParamProperty(DefaultValue = true)]
        public bool LocalFeatureLayerChecked
        {
            get
            {
                localFeatureLayerChecked = rbLocalFeatureLayer.Checked;
                return localFeatureLayerChecked;
            }
            set { localFeatureLayerChecked = value; }
        }

        [ResultProperty]
        [WizardParamProperty(DefaultValue = false)]
        public bool HostedFeatureLayerChecked
        {
            get
            {
                hostedFeatureLayerChecked = rbHostedFeatureLayer.Checked;
                return hostedFeatureLayerChecked;
            }
            set { hostedFeatureLayerChecked = value; }
        }

        /// <summary>
        /// Select advanced options checkbox value.
        /// </summary>
        [ResultProperty]
        [WizardParamProperty(DefaultValue = false)]
        public bool SelectAdvancedOptionsChecked
        {
            get { selectAdvancedOptions = cbSelectAdvancedOptions.Checked; return selectAdvancedOptions; }
            set { selectAdvancedOptions = value; }
        }

        private void cbSelectAdvancedOptions_CheckedChanged(object sender, EventArgs e)
        {
            UpdateModel();
            UpdateView();
        }

        /// <summary>
        /// Both radio buttons share this handler, so one click can raise it twice, once for the
        /// button being unchecked and once for the button being checked. Unlike UpdateModel, it
        /// leaves selectAdvancedOptions unchanged.
        /// </summary>
        private void layerOptions_CheckedChanged(object sender, EventArgs e)
        {
            localFeatureLayerChecked = rbLocalFeatureLayer.Checked;
            hostedFeatureLayerChecked = rbHostedFeatureLayer.Checked;
            UpdateView();
        }
    }
}
