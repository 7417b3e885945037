/*
 * Wizard page for choosing the numeric field that holds total market counts, picked from the
 * output fields that the decay-areas page stored on the owner component. Init builds the combo
 * before running the base initialization, then disables the layer-field controls. OnLoad sets the
 * default summarization name, runs the base load, fills and filters the combo, and then selects
 * either the remembered field or the first one. The TMCFieldName setter only remembers a name
 * until the next OnLoad.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
using dalraRa.Common;

namespace dalraRa.TradeArea
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.Guid("BC041454-C71B-49c3-A84F-06863AC197F0")]
    public class DecayTMCFieldPage : SelectTotalMarketCountsBasePage
    {
        private dalraRa.Controls.Controls.FieldsCollectionCombobox fieldsCollectionCombo;

        public DecayTMCFieldPage()
        {

        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DecayTMCFieldPage));
            this.fieldsCollectionCombo = new dalraRa.Controls.Controls.FieldsCollectionCombobox();
            this.SuspendLayout();
            // 
            // fieldsCollectionCombo
            // 
            resources.ApplyResources(this.fieldsCollectionCombo, "fieldsCollectionCombo");
            this.fieldsCollectionCombo.Name = "fieldsCollectionCombo";
            this.fieldsCollectionCombo.SelectedFieldName = "";
            this.fieldsCollectionCombo.SelectedIndex = -1;
            // 
            // DecayTMCFieldPage
            // 
            this.Controls.Add(this.fieldsCollectionCombo);
            this.Name = "DecayTMCFieldPage";
            this.Controls.SetChildIndex(this.fieldsCollectionCombo, 0);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The controls are created here rather than in the constructor, and before base.Init, so
        /// the combo exists when the base page initializes.
        /// </summary>
        public override void Init(object application, ESRI.ArcGIS.esriSystem.IPropertySet wizardParams, ESRI.ArcGIS.esriSystem.IPropertySet resultProperties)
        {
            Utilities.InitUICulture();
            InitializeComponent();
            base.Init(application, wizardParams, resultProperties);
            base.DisableLayerFields();
        }

        public override bool OnLoad()
        {
            // Set before base.OnLoad so the base page can use the default name.
            this.DefaultTMCSummarizationName = CustomerMarketUtilities.DefaultTMCFieldName();
            bool retVal = base.OnLoad();

            IFields edFields = ((BaseComponent)(this.Owner)).GetProperty("DistanceDecayResultantFields") as IFields;
            if (edFields == null)
                throw new BAException("Output fields collection isn't found");
            this.fieldsCollectionCombo.Fields = edFields;

            this.fieldsCollectionCombo.FieldsFilter = dalraRa.Controls.Controls.FCFieldsFilters.bfpNumeric;
            this.fieldsCollectionCombo.NoneFieldPresent = false;
            // If selection fails (for example, the name is missing from the numeric-filtered list,
            // or the list is empty), the error is swallowed and the combo is left as is.
            try
            {
                // An empty remembered name means nothing was stored, so the first field is chosen.
                if (this.m_fieldNameToSelect != "")
                    fieldsCollectionCombo.SelectedFieldName = this.m_fieldNameToSelect;
                else
                    fieldsCollectionCombo.SelectedIndex = 0;
            }
            catch
            {
            }

            this.UpdateEnabledStatus();
            
            return retVal;
        }

        #region properties
        [ResultProperty(LinkedTo = "TMCFieldName")]
        [WizardParamProperty(DefaultValue = "")]
        public override string TMCFieldName
        {
            get
            {
                return fieldsCollectionCombo.SelectedFieldName;
            }
            set
            {
                //remember TMC
                this.m_fieldNameToSelect = value;
            }
        }

        protected override bool EnableFieldsControl
        {
            get
            {
                return fieldsCollectionCombo.Enabled;
            }
            set
            {
                fieldsCollectionCombo.Enabled = value;
            }
        }
        #endregion
    }
}
