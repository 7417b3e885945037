/*
 * Builds a wizard page on which the user either picks a calibrated Huff model or types the model's
 * predictor variables by hand. The selector control raises OnStateChanged, and the handler passes
 * the selector's model, the "StoresLayer" result property and the Huff model folder to the
 * embedded variables editor, then updates the page hint. Wizard parameters save and restore the
 * selector choice and the variables as text, and result properties expose the selector model and
 * the variables to later steps. Next is blocked until at least one attraction variable exists.
 * Child pages for naming and reporting are built only when the subtree is loaded.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using BAInterfaces;

using ESRI.ArcGIS.Geodatabase;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

using dalraRa.UI;

using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.GpFunctions;
using dalraRa.Modeling;

using System.Runtime.InteropServices;

namespace dalraRa.TradeArea
{
	[Guid("BF024C34-1483-4dd0-A667-82E70157176A")]
	[ClassInterface(ClassInterfaceType.None)]
    public class PredictorVariablesPage : BaseStaticTextImagePage
	{
		#region Windows Form Designer generated code
        private System.Windows.Forms.Label label1;
        private GPHMParametersSelectorCtrl gphmParametersSelectorCtrl1;
		private GPPredictorVariablesWOPotenSiteColumn gpPredictorVariables1;
        private System.Windows.Forms.Label label2;
        private System.ComponentModel.Container components = null;

        public PredictorVariablesPage()
        {
            Utilities.InitUICulture();
            InitializeComponent();
            // The handler is attached after InitializeComponent, so the designer's own initial
            // property settings do not raise it.
            gphmParametersSelectorCtrl1.OnStateChanged += 
                new GPHMParametersSelectorCtrl.StateChanged(
                gphmParametersSelectorCtrl1_OnStateChanged);
        }

		#endregion


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        [WizardParamProperty(DefaultValue = false)]
        public bool UseFromCalibratedHM
        {
            get { return gphmParametersSelectorCtrl1.UseParametersFromCalibratedHM; }
            set { gphmParametersSelectorCtrl1.UseParametersFromCalibratedHM = value; }
        }

        [WizardParamProperty]
        public string HuffModelItemName
        {
            get { return gphmParametersSelectorCtrl1.SelectedHuffModel; }
            set { gphmParametersSelectorCtrl1.SelectedHuffModel = value; }
        }

        [ResultProperty(LinkedTo = "IN_HUFF_PARAMETERS_SELECTOR") ]
        public HMParamsSelectorModel ParamsSelectorModel
        {
            get { return gphmParametersSelectorCtrl1.Model; }
        }

        /// <summary>
        /// The dependency on UseFromCalibratedHM points to that value being restored before this
        /// text is applied.
        /// </summary>
        [WizardParamProperty(Dependencies = new string[] { "UseFromCalibratedHM" })]
        public string HMVariablesAsText
        {
            get { return gpPredictorVariables1.HMVariables.GetAsText(); }
            set
            {
                // A null or empty string leaves the current variables unchanged, so the designer
                // defaults (a Distance variable with exponent -1.5 and RMS errors of -1) stay in
                // place.
                if (value != null && value != "")
                {
                    // The editor receives the stores layer before the parsed variables, so the
                    // variables are applied against that layer.
                    ESRI.ArcGIS.Carto.IFeatureLayer pLayer = GetResultProperty("StoresLayer") as ESRI.ArcGIS.Carto.IFeatureLayer;
                    gpPredictorVariables1.CompetitiveStoreLayer = pLayer;
 
                    HuffModelVariables HMVariables = new HuffModelVariables();
                    HMVariables.SetAsText(value);

                    gpPredictorVariables1.HMVariables = HMVariables;
                }
            }
        }

        [ResultProperty(LinkedTo = "PredictorVariables")]
        public HuffModelVariables HMVariables
        {
            get { return gpPredictorVariables1.HMVariables; }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PredictorVariablesPage));
            dalraRa.Common.HuffModelVariables huffModelVariables1 = new dalraRa.Common.HuffModelVariables();
            dalraRa.Common.HuffModelVariables.DistanceVariable distanceVariable1 = new dalraRa.Common.HuffModelVariables.DistanceVariable();
            this.label1 = new System.Windows.Forms.Label();
            this.gphmParametersSelectorCtrl1 = new dalraRa.Modeling.GPHMParametersSelectorCtrl();
            this.gpPredictorVariables1 = new dalraRa.TradeArea.GPPredictorVariablesWOPotenSiteColumn();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // gphmParametersSelectorCtrl1
            // 
            this.gphmParametersSelectorCtrl1.CanBrowse = true;
            resources.ApplyResources(this.gphmParametersSelectorCtrl1, "gphmParametersSelectorCtrl1");
            this.gphmParametersSelectorCtrl1.Name = "gphmParametersSelectorCtrl1";
            this.gphmParametersSelectorCtrl1.SelectedHuffModel = "";
            this.gphmParametersSelectorCtrl1.UseParametersFromCalibratedHM = false;
            // 
            // gpPredictorVariables1
            // 
            resources.ApplyResources(this.gpPredictorVariables1, "gpPredictorVariables1");
            this.gpPredictorVariables1.BackColor = System.Drawing.Color.Transparent;
            this.gpPredictorVariables1.CompetitiveStoreLayer = null;
            distanceVariable1.Exponent = -1.5;
            distanceVariable1.Name = "Distance";
            huffModelVariables1.Distance = distanceVariable1;
            huffModelVariables1.RMSError = -1D;
            huffModelVariables1.RMSErrorLinear = -1D;
            this.gpPredictorVariables1.HMVariables = huffModelVariables1;
            this.gpPredictorVariables1.Name = "gpPredictorVariables1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // PredictorVariablesPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.gpPredictorVariables1);
            this.Controls.Add(this.gphmParametersSelectorCtrl1);
            this.Controls.Add(this.label1);
            this.Name = "PredictorVariablesPage";
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.gphmParametersSelectorCtrl1, 0);
            this.Controls.SetChildIndex(this.gpPredictorVariables1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            this.ResumeLayout(false);

        }

        public override bool OnLoad()
        {
            return base.OnLoad();
        }

        public override void Init(
            object application, 
            IPropertySet wizardParams, 
            IPropertySet resultProperties)
        {
            base.Init(application, wizardParams, resultProperties);

            // Browsing is switched off here, overriding the designer's CanBrowse = true, and the
            // list is filled only from the item names the helper returns.
            gphmParametersSelectorCtrl1.CanBrowse = false;
            gphmParametersSelectorCtrl1.HuffModels = 
                HuffModelUtilities.GetHuffModelItemNames(); 
            // Calling the handler directly syncs the editor and the hint with the selector's
            // starting state, since no state change has fired yet.
            gphmParametersSelectorCtrl1_OnStateChanged();
        }

        /// <summary>
        /// The name page is added as this page's child, and its "CreateReport" branch leads to
        /// template selection and then to report actions.
        /// </summary>
        protected override void DefferedSubTreeLoading()
        {
            TANamePage namePage = new TANamePage();
            namePage.AllowTaskDeferring = true;
            namePage.AllowCreatingReport = true;
            AddPageInternally(namePage, "", "");

            dalraRa.Reports.SelectTemplatesPage templates = new dalraRa.Reports.SelectTemplatesPage();
            namePage.AddPageInternally(templates, "", namePage.PageName + ".CreateReport", true);

            dalraRa.Reports.QuickReportActionsPage actionsPage = new dalraRa.Reports.QuickReportActionsPage();
            templates.AddPageInternally(actionsPage, "", "");
            actionsPage.AllowAddData = true;
            actionsPage.AllowTaskDeferring = true;
            actionsPage.ShowReportStyle = true;
        }

        public override bool OnNext()
        {
            // Without at least one attraction variable, the user sees the error and stays on this
            // page.
            if (HMVariables.Attractions.Count == 0)
            {
                MsgUtilities.ShowErrorMessage(
                    m_application,
                    RMW.GetStr("IDS_ERR_ATTRACTION_MUST_SPECIFIED", this));
                return false;
            }
            return base.OnNext();
        }
        
        public override bool HasChildPages()
        {
            return true;
        }

        private void gphmParametersSelectorCtrl1_OnStateChanged()
        {
            HMParamsSelectorModel model = gphmParametersSelectorCtrl1.Model;

            IFeatureLayer pLayer = GetResultProperty("StoresLayer") as IFeatureLayer;
            // The stores layer is read again on every state change, so the editor always gets the
            // current result property.
            gpPredictorVariables1.UpdateCtrl(pLayer, model, null, HuffModelUtilities.GetHuffModelFolder());

            // The hint follows the selector mode: calibrated parameters get one message and manual
            // entry gets the other.
            Hint = (gphmParametersSelectorCtrl1.UseParametersFromCalibratedHM)? 
                RMW.GetStr("IDS_USESTATICALLYCALIBRATEDPARAMS_HINT",this):
                RMW.GetStr("IDS_ENTERPARAMSMANUALLY_HINT",this);
        }
	}
}
