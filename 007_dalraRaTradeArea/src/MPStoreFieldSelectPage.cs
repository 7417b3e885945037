/*
 * A wizard page where the user picks the long-integer field that holds a store ID in a customer
 * layer and, if shown, in a market-area layer. The property setters run when the wizard pushes
 * stored values. Each setter loads its combo box from earlier wizard results, then restores the
 * previous choice, with "STORE_ID" as the fallback. The getters read the current selection back.
 * OnNext keeps the wizard on this page while a required combo has no fields.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;
using dalraRa.Algorithms;
using dalraRa.TradeArea;
using BAInterfaces;
using dalraRa.Controls.Controls;
using dalraRa.Controls.GPControls;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// No class interface plus a fixed Guid means COM sees the page only through its implemented
	/// interfaces.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("EE5EB2F4-C425-41b6-A240-8E3A998E28AD")]
    public class MPStoreFieldSelectPage
        : CommonPages.BaseStaticTextImagePage
    {
        #region designer variables

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private TVCombobox cmbStoreIDFieldsCustomer;
        private System.Windows.Forms.Label label3;
        private TVCombobox cmbStoreIDFieldsArea;
        private System.ComponentModel.Container components = null;
        #endregion

        public bool ShowMPAField
        {
            get { return cmbStoreIDFieldsArea.Visible; }
            // The label is hidden along with the combo, and OnNext skips the area check while the
            // combo is hidden.
            set { cmbStoreIDFieldsArea.Visible = value; label3.Visible = value; }
        }
        public string InvitationText
        {
            get { return this.label1.Text; }
            set { this.label1.Text = value; }
        }
        [WizardParamProperty(DefaultValue = ""),
        ResultProperty(LinkedTo = "MarketPenetrationStoreIdCustomers")]
        public string CustomersStoreIDField
        {
            get { return cmbStoreIDFieldsCustomer.SelectedFieldName; }
            set
            {
                // The filter is set before Fields so that only long-integer fields are listed when
                // the layer is loaded.
                cmbStoreIDFieldsCustomer.FieldsFilter = tvComboBoxFieldsFilters.tvcbLongFields;
                // This needs an earlier page to have stored the customer layer's fields under
                // "CustomerLayer".
                cmbStoreIDFieldsCustomer.Fields = (ESRI.ArcGIS.Geodatabase.ITableFields)GetResultProperty("CustomerLayer");
                CustomerMarketUtilities.RestoreStoreIDField(cmbStoreIDFieldsCustomer, value, "STORE_ID");
            }
        }
        [WizardParamProperty(DefaultValue = ""),
         ResultProperty(LinkedTo = "MarketPenetrationStoreIdAreas")]
        public string AreasStoreIdField
        {
            get { return cmbStoreIDFieldsArea.SelectedFieldName; }
            set { 
                // The name and type results must already exist, and the type must unbox to
                // LayerItemType.
                string layerName = (string)GetResultProperty("MPALayerName");
                LayerItemType layerType = (LayerItemType)GetResultProperty("MPALayertype");
                Variable[] vars = LayerItem.GetVariables(layerType, layerName);

                cmbStoreIDFieldsArea.FieldsFilter = tvComboBoxFieldsFilters.tvcbLongFields;
                cmbStoreIDFieldsArea.Variables = vars; 
                CustomerMarketUtilities.RestoreStoreIDField(cmbStoreIDFieldsArea, value, "STORE_ID");
            }
        }

        public override bool OnNext()
        {
            // The page's own checks run only when the base validation passes.
            bool bResult = base.OnNext();

            if (bResult)
            {
                // The two checks are not chained, so both empty combos give two messages and a
                // false result.
                if (cmbStoreIDFieldsArea.FieldsCount == 0 && cmbStoreIDFieldsArea.Visible)
                {
                    Utilities.ShowMessage(m_application, RMW.GetStr("IDS_AREA_LAYER_DOESNT", this));
                    bResult = false;
                }
                if (cmbStoreIDFieldsCustomer.FieldsCount == 0)
                {
                    Utilities.ShowMessage(m_application, RMW.GetStr("IDS_CUSTOMER_LAYER_DOESNT", this));
                    bResult = false;
                }
            }
            return bResult;
        }


        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            base.Init(application, wizardParams,  resultProperties);
            this.Hint = RMW.GetStr("IDS_MPSTOREFIELDSELECT_HINT", this);
        }

        public MPStoreFieldSelectPage()
        {
            // This runs before InitializeComponent, whose ApplyResources calls load texts for the
            // current UI culture.
            Utilities.InitUICulture();
            InitializeComponent();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MPStoreFieldSelectPage));
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbStoreIDFieldsCustomer = new dalraRa.Controls.GPControls.TVCombobox();
            this.cmbStoreIDFieldsArea = new dalraRa.Controls.GPControls.TVCombobox();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cmbStoreIDFieldsCustomer
            // 
            this.cmbStoreIDFieldsCustomer.CausesValidation = false;
            resources.ApplyResources(this.cmbStoreIDFieldsCustomer, "cmbStoreIDFieldsCustomer");
            this.cmbStoreIDFieldsCustomer.Fields = null;
            this.cmbStoreIDFieldsCustomer.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvcbLongFields;
            this.cmbStoreIDFieldsCustomer.Name = "cmbStoreIDFieldsCustomer";
            this.cmbStoreIDFieldsCustomer.NoneFieldPresent = false;
            this.cmbStoreIDFieldsCustomer.SelectedFieldName = "";
            this.cmbStoreIDFieldsCustomer.SelectedIndex = -1;
            this.cmbStoreIDFieldsCustomer.SelectedName = "";
            this.cmbStoreIDFieldsCustomer.ShowBDSSummarizations = false;
            this.cmbStoreIDFieldsCustomer.ShowSummarizations = false;
            // 
            // cmbStoreIDFieldsArea
            // 
            this.cmbStoreIDFieldsArea.CausesValidation = false;
            resources.ApplyResources(this.cmbStoreIDFieldsArea, "cmbStoreIDFieldsArea");
            this.cmbStoreIDFieldsArea.Fields = null;
            this.cmbStoreIDFieldsArea.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvcbLongFields;
            this.cmbStoreIDFieldsArea.Name = "cmbStoreIDFieldsArea";
            this.cmbStoreIDFieldsArea.NoneFieldPresent = false;
            this.cmbStoreIDFieldsArea.SelectedFieldName = "";
            this.cmbStoreIDFieldsArea.SelectedIndex = -1;
            this.cmbStoreIDFieldsArea.SelectedName = "";
            this.cmbStoreIDFieldsArea.ShowBDSSummarizations = true;
            this.cmbStoreIDFieldsArea.ShowSummarizations = true;
            // 
            // MPStoreFieldSelectPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cmbStoreIDFieldsArea);
            this.Controls.Add(this.cmbStoreIDFieldsCustomer);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Name = "MPStoreFieldSelectPage";
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.cmbStoreIDFieldsCustomer, 0);
            this.Controls.SetChildIndex(this.cmbStoreIDFieldsArea, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
	}
}
