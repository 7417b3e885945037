/*
 * Wizard page control where the user picks a customer feature layer, can limit it to selected
 * features, and types a description. OnLoad restores these values from stored properties and then
 * calls both validation handlers, which put messages on the ErrorProvider. OnDeactivate reads
 * those messages to decide whether leaving the page succeeds, and writes the values back both as
 * parameters and as results. The selected-features box is enabled only while the chosen layer has
 * a non-empty selection.
 */
namespace dalraRa.BA9Segmentation
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	using dalraRa.Controls.Controls;
	using dalraRa.Common;
	using dalraRa.Controls;
	using dalraRa.Common.SelectedLayers;
	using ESRI.ArcGIS.Carto;
	using ESRI.ArcGIS.Geodatabase;

	[Guid("FCD1F213-660D-4849-8D6C-63245AF55B40")]
	[ClassInterface(ClassInterfaceType.None)]
	public class MatchLevelSRControl : CustomizationControlBase
	{
		/// <summary>
		/// MatchLevelSRStudyItem reads the saved results under these keys. The literal strings in
		/// OnLoad and OnDeactivate repeat the same values, so both must change together.
		/// </summary>
		public const string sPropSSCustomersLayer = "SSCustLayer", sPropSSCustUseSelected = "SSCustUseSelected", sPropSSCustLayerDescr = "SSCustLayerDescr";
		private LayersComboboxCtrl cbCustomers;
		private CheckBox cbUseSelected;
		private Label label1;
		private TextBox txtDescr;
		/// <summary>
		/// A non-empty message on a control marks that control invalid. OnDeactivate checks these
		/// messages.
		/// </summary>
		private ErrorProvider EP;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Label label2;

		public MatchLevelSRControl() : base()
		{
			Utilities.InitUICulture();
			InitializeComponent();
		}

		#region Class methods

		public override bool OnLoad()
		{
			bool bRes = base.OnLoad();
			
			string strNewVal;
			//
			//Customers
			//
			if (cbCustomers.DatasetType == DatasetTypes.Datasets)
			{
				LayersComboboxCtrl cb = cbCustomers;
				cb.Application = m_application;
				cb.DatasetType = DatasetTypes.FeatureLayers;
				cb.ExpandGroupLayers = true;
				cb.Filter = FilterTypes.HasFieldLocName |
							FilterTypes.HasFieldGeoLevel;
			}
			object objPropVal = null;

			string strPropCustomers = "";
			objPropVal = GetProperty("SSCustLayer", "CustomersLayerFile");
			if (objPropVal != null)
				strPropCustomers = (string)objPropVal;

			// If the saved name is not in the combo, the selection differs after this assignment.
			// That difference is used to detect a saved layer that is no longer available. An
			// empty saved name is never reported.
			cbCustomers.SelectedName = strPropCustomers;

			if (cbCustomers.SelectedName != strPropCustomers && strPropCustomers != "")
			{
				strNewVal = RMW.GetStr("IDS_ERR_RESTORE_CUST_LAYER", this);
				strNewVal = strNewVal.Replace("@CUST_LYR@", strPropCustomers);
				Utilities.ShowMessage(base.Handle, strNewVal);
				// the layer was saved in metadata, but the layer has been removed since that moment
			}
			//
			//UseSelectedFeatures
			//
			objPropVal = GetProperty("SSCustUseSelected", "CustomersLayerUseSelected");
			if (objPropVal != null)
				cbUseSelected.Checked = (bool)objPropVal;
			// Runs after the saved check state is restored, so a saved true is cleared when the
			// current layer has no selection.
			UpDateCheckBoxUseSelected();
			//
			//OutputTableName
			//
			string strOutputTableName = (string)GetProperty("SSCustLayerDescr");
			// A missing description becomes empty text, and the validation call below then flags
			// it as an error.
			if (strOutputTableName == null)
				strOutputTableName = "";
			txtDescr.Text = strOutputTableName;
			//
			// validation
			//
			cbCustomers_OnSelectedDatasetChanged(cbCustomers, new EventArgs());
			txtDescr_TextChanged(txtDescr, new EventArgs());

			return bRes;
		}

		public override bool OnDeactivate()
		{
			bool bRes = base.OnDeactivate();
		
			// Any error message on either control makes the result false, but the values below are
			// still saved.
			if (EP.GetError(cbCustomers) != "" || EP.GetError(txtDescr) != "")
			{
				bRes = false; // the customer layer isn't specified or some values are wrong
			}
			//
			//Customers
			//
			SetParameter("SSCustLayer", "CustomersLayerFile", cbCustomers.SelectedName);
			//
			//UseSelectedFeatures
			//
			try
			{
				// A COM exception from these parameter and result calls makes deactivation return
				// false.
				SetParameter("SSCustUseSelected", "CustomersLayerUseSelected", cbUseSelected.Checked);
				//
				//Description
				//
				SetParameter("SSCustLayerDescr", txtDescr.Text);

				//
				//Settings for export to metadata
				//
				//Customers
				SetResult("SSCustLayer", cbCustomers.SelectedDataset);
				//UseSelectedFeatures
				SetResult("SSCustUseSelected", cbUseSelected.Checked);
				//Description
				SetResult("SSCustLayerDescr", txtDescr.Text);
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				bRes = false;
			}

			return bRes;
		}

		private void txtDescr_TextChanged(object sender, System.EventArgs e)
		{
			// Only completely empty text is an error; text made only of spaces passes.
			if (txtDescr.Text == "")
			{
				EP.SetError(txtDescr, RMW.GetStr("IDS_ERR_DESCR_FOR_CUST_LYR", this));
			}
			else
				EP.SetError(txtDescr, "");
		}

		private void cbCustomers_OnSelectedDatasetChanged(object sender, EventArgs e)
		{
			if (cbCustomers.SelectedName == "" || cbCustomers.SelectedName == null)
			{
				EP.SetError(cbCustomers, RMW.GetStr("IDS_ERR_SPECIFY_CUST_LYR", this));
			}
			else
			{
				//
				//check an availability of fields Loc_name or GEOLEVEL
				//
				try
				{
					// Loc_name is checked first and GEOLEVEL only if Loc_name is absent. Either
					// field is enough to clear the error.
					IFeatureClass featureClass = ((IFeatureLayer)(cbCustomers.SelectedDataset)).FeatureClass;
					int iFieldIndex = featureClass.Fields.FindField("Loc_name");
					if (iFieldIndex == -1)
						iFieldIndex = featureClass.Fields.FindField("GEOLEVEL");
					if (iFieldIndex == -1)
					{
						EP.SetError(cbCustomers, RMW.GetStr("IDS_ERR_CANT_FIND_FIELD", this) + ": Loc_name/GEOLEVEL");
					}
					else
						EP.SetError(cbCustomers, "");
				}
				catch (System.InvalidCastException)
				{
					// A selection that is not a feature layer fails the cast. A null dataset or
					// feature class throws on access. Both cases become an error message instead
					// of an exception.
					EP.SetError(cbCustomers, "Can't cast to Feature Class");
				}
				catch (System.NullReferenceException)
				{
					EP.SetError(cbCustomers, "Can't get Feature Class");
				}
			}
			// Runs after every selection change so the check box follows the newly selected layer.
			UpDateCheckBoxUseSelected();
		}

		private void UpDateCheckBoxUseSelected()
		{
			if (cbCustomers.SelectedDataset != null)
			{
				// Assumes the selected dataset supports IFeatureSelection. Example: a layer with 0
				// selected features disables the box, and a layer with 3 selected features enables
				// it.
				cbUseSelected.Enabled = (((IFeatureSelection)(cbCustomers.SelectedDataset)).SelectionSet != null &&
					((IFeatureSelection)(cbCustomers.SelectedDataset)).SelectionSet.Count > 0);
			}
			else
			{
				cbUseSelected.Enabled = false;
			}

			// Unchecking a disabled box keeps a true value from reaching OnDeactivate when it can
			// no longer apply.
			if (! cbUseSelected.Enabled)
				cbUseSelected.Checked = false;
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// The combo starts with DatasetType Datasets, which OnLoad uses as its first-load test.
		/// Both validation handlers are attached here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(MatchLevelSRControl));
            this.cbCustomers = new LayersComboboxCtrl();
			this.label2 = new System.Windows.Forms.Label();
			this.cbUseSelected = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.txtDescr = new System.Windows.Forms.TextBox();
			this.EP = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.EP)).BeginInit();
			this.SuspendLayout();
			// 
			// cbCustomers
			// 
			this.cbCustomers.BDSOnTop = false;
			this.cbCustomers.CanOpenFromFile = true;
			this.cbCustomers.DatasetType = dalraRa.Common.DatasetTypes.Datasets;
			this.cbCustomers.ExclusionItems = null;
			this.cbCustomers.ExpandGroupLayers = true;
			this.cbCustomers.FileType = dalraRa.Common.FileSelectorTypes.ShapeFile;
			this.cbCustomers.Filter = dalraRa.Controls.Controls.FilterTypes.AllFileNames;
			this.cbCustomers.HelpID = 0;
			EP.SetIconAlignment(this.cbCustomers, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cbCustomers.IconAlignment"))));
			this.cbCustomers.LayerComboName = null;
            resources.ApplyResources(this.cbCustomers, "cbCustomers");
            this.cbCustomers.Name = "cbCustomers";
			this.cbCustomers.NoneItemText = null;
			this.cbCustomers.SelectedIndex = -1;
			this.cbCustomers.SelectedPath = null;
			this.cbCustomers.ShowNoneValue = false;
			this.cbCustomers.OnSelectedDatasetChanged += new dalraRa.Controls.Controls.LayersComboboxCtrl.SelectedDatasetChanged(this.cbCustomers_OnSelectedDatasetChanged);
			// 
			// label2
			// 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
			// 
			// cbUseSelected
			// 
            resources.ApplyResources(this.cbUseSelected, "cbUseSelected");
            this.cbUseSelected.Name = "cbUseSelected";
			// 
			// label1
			// 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
			// 
			// txtDescr
			// 
			EP.SetIconAlignment(this.txtDescr, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtDescr.IconAlignment"))));
            resources.ApplyResources(this.txtDescr, "txtDescr");
            this.txtDescr.Name = "txtDescr";
			this.txtDescr.TextChanged += new System.EventHandler(this.txtDescr_TextChanged);
			// 
			// EP
			// 
			this.EP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.EP.ContainerControl = this;
            resources.ApplyResources(this.EP, "EP");
            // 
			// MatchLevelSRControl
			//             
			resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.txtDescr);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cbUseSelected);
			this.Controls.Add(this.cbCustomers);
			this.Controls.Add(this.label2);
			this.Name = "MatchLevelSRControl";
			((System.ComponentModel.ISupportInitialize)(this.EP)).EndInit();
			this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}
}
