/*
 * A wizard page that lets the user choose whether trade area percentages are computed from the
 * number of customers or from a numeric weight field of the customers layer. Init sets the UI
 * culture and builds the controls before the base page initializes. OnLoad fills the field list
 * from the "CustomersLayer" result property and restores the saved choice. The radio button
 * handlers keep m_percentageWay, the enabled state and the hint in step. The property-set
 * overrides save that choice under PageName-prefixed keys and publish it as UseCustomerWeight and
 * CustomerWeightField.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

using dalraRa.Controls.GPControls;
using dalraRa.Common;

namespace dalraRa.TradeArea
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("D2A469E5-FED7-4d50-82DD-2AF180A35580")]
	public class PercentageWayPage : dalraRa.CommonPages.BaseStaticTextImagePage
	{
		/// <summary>
		/// Stored as a short; WriteToPropertySet saves the enum value, and ReadFromPropertySet
		/// casts it back.
		/// </summary>
		public enum PercentageCalculationWay : short
		{
			ByNumber=0,
			ByWeightField=1,
		}
		private System.Windows.Forms.RadioButton	optByNumber;
		private System.Windows.Forms.RadioButton	optByWeight;
		private System.Windows.Forms.Label			label1;
		private System.Windows.Forms.Label			label2;
		private System.Windows.Forms.Label			label3;
		private System.Windows.Forms.Label			label4;
		private dalraRa.Controls.GPControls.TVCombobox cmbWeightField;

		private Container components=null;

		protected override void Dispose(bool disposing)
		{
			if(disposing && components!=null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PercentageWayPage));
			this.optByNumber = new System.Windows.Forms.RadioButton();
			this.optByWeight = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.cmbWeightField = new dalraRa.Controls.GPControls.TVCombobox();
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
			this.SuspendLayout();
			// 
			// optByNumber
			// 
			resources.ApplyResources(this.optByNumber, "optByNumber");
			this.optByNumber.Name = "optByNumber";
			this.optByNumber.CheckedChanged += new System.EventHandler(this.optByNumber_CheckedChanged);
			// 
			// optByWeight
			// 
			resources.ApplyResources(this.optByWeight, "optByWeight");
			this.optByWeight.Name = "optByWeight";
			this.optByWeight.CheckedChanged += new System.EventHandler(this.optByWeight_CheckedChanged);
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
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// cmbWeightField
			// 
			resources.ApplyResources(this.cmbWeightField, "cmbWeightField");
			this.cmbWeightField.Fields = null;
			this.cmbWeightField.FieldsFilter = ((dalraRa.BAInterfaces.tvComboBoxFieldsFilters)(2));
			this.cmbWeightField.Name = "cmbWeightField";
			this.cmbWeightField.NoneFieldPresent = false;
			this.cmbWeightField.SelectedFieldName = "";
			this.cmbWeightField.SelectedIndex = -1;
			this.cmbWeightField.SelectedName = "";
			this.cmbWeightField.ShowBDSSummarizations = false;
			this.cmbWeightField.ShowSummarizations = false;
			// 
			// PercentageWayPage
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.optByNumber);
			this.Controls.Add(this.optByWeight);
			this.Controls.Add(this.cmbWeightField);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Name = "PercentageWayPage";
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.label3, 0);
			this.Controls.SetChildIndex(this.label4, 0);
			this.Controls.SetChildIndex(this.cmbWeightField, 0);
			this.Controls.SetChildIndex(this.optByWeight, 0);
			this.Controls.SetChildIndex(this.optByNumber, 0);
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Set by ReadFromPropertySet, OnLoad and the radio handlers, and read by WriteResults.
		/// </summary>
		private PercentageCalculationWay m_percentageWay;
		/// <summary>
		/// Empty means no field was saved, so OnLoad leaves the combo's selection alone.
		/// </summary>
		private string m_weightField="";

		public PercentageWayPage()
		{
		}

		#region Overridable page methods
		public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
			Common.Utilities.InitUICulture();

			// Controls are created here rather than in the constructor, after
			// Utilities.InitUICulture and before base Init.
			InitializeComponent();
			// base
			base.Init (application, wizardParams, resultProperties);
		}
		public override bool OnLoad()
		{
			bool bRes=base.OnLoad();

			// Only integer and numeric fields are offered as weights.
			cmbWeightField.FieldsFilter=dalraRa.BAInterfaces.tvComboBoxFieldsFilters.tvcbff_Integers|
				dalraRa.BAInterfaces.tvComboBoxFieldsFilters.tvcbff_Numerics;
			cmbWeightField.NoneFieldPresent=false;
			ESRI.ArcGIS.Carto.IGeoFeatureLayer customersLayer=null;
			// Any failure of the lookup is swallowed and leaves customersLayer null.
			try
			{
				customersLayer=GetResultProperty("CustomersLayer") as ESRI.ArcGIS.Carto.IGeoFeatureLayer;
			}
			catch
			{}
			this.cmbWeightField.Fields=customersLayer as ITableFields;
			if(m_weightField!="")
			{
				cmbWeightField.SelectedFieldName=m_weightField;
			}
			// With no candidate fields the weight option is disabled, and a saved ByWeightField
			// choice is overridden with ByNumber.
			if(cmbWeightField.Fields.FieldCount<=0)
			{
				optByWeight.Enabled=false;
				m_percentageWay=PercentageCalculationWay.ByNumber;
			}

			// Setting Checked can raise CheckedChanged, whose handler sets the same mode and hint.
			if(m_percentageWay==PercentageCalculationWay.ByNumber)
			{
				optByNumber.Checked=true;
				Hint=RMW.GetStr("IDS_PERCENTAGEBYNUMBER_HINT", this);
			}
			else
			{
				optByWeight.Checked=true;
				Hint=RMW.GetStr("IDS_PERCENTAGEBYWEIGHTEDVAL_HINT", this);
			}
			UpdateEnabledStatus();

			return bRes;
		}
		#endregion

		#region Overridable property page methods

		protected override void ReadFromPropertySet(IPropertySet propertySet)
		{
			if(propertySet==null)
				return;

			try
			{
				// A missing property or one of the wrong type falls back to ByNumber.
				m_percentageWay=(PercentageCalculationWay)propertySet.GetProperty(PageName+".PercentageCalculationWay");
			}
			catch
			{
				m_percentageWay=PercentageCalculationWay.ByNumber;
			}
			try
			{
				m_weightField=(string)propertySet.GetProperty(PageName+".WeightField");
			}
			catch
			{
				m_weightField="";
			}
		}

		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
			if(propertySet==null)
				return;

			// m_weightField is refreshed from the combo only here, so WriteResults publishes the
			// field chosen at the last save.
			m_weightField=cmbWeightField.SelectedFieldName;
			propertySet.SetProperty(PageName+".PercentageCalculationWay",m_percentageWay);
			propertySet.SetProperty(PageName+".WeightField",m_weightField);
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			if(propertySet==null)
				return;

			bool useWeight=m_percentageWay==PercentageCalculationWay.ByWeightField;
			propertySet.SetProperty("UseCustomerWeight",useWeight);
			// In ByNumber mode CustomerWeightField is not written, and any earlier value stays in
			// the set.
			if(useWeight)
			{
				propertySet.SetProperty("CustomerWeightField",m_weightField);
			}
		}

		#endregion

		/// <summary>
		/// label4 is enabled and disabled together with the weight combo.
		/// </summary>
		private void UpdateEnabledStatus()
		{
			if(m_percentageWay==PercentageCalculationWay.ByNumber)
			{
				cmbWeightField.Enabled=false;
				label4.Enabled=false;
			}
			else if(m_percentageWay==PercentageCalculationWay.ByWeightField)
			{
				cmbWeightField.Enabled=true;
				label4.Enabled=true;
			}
		}
		/// <summary>
		/// The handler does not test the sender's Checked state; every change sets ByNumber,
		/// refreshes the enabled state and resets the hint.
		/// </summary>
		private void optByNumber_CheckedChanged(object sender, System.EventArgs e)
		{
			m_percentageWay=PercentageCalculationWay.ByNumber;
			UpdateEnabledStatus();
			Hint=RMW.GetStr("IDS_PERCENTAGEBYNUMBER_HINT", this);
		}
		private void optByWeight_CheckedChanged(object sender, System.EventArgs e)
		{
			m_percentageWay=PercentageCalculationWay.ByWeightField;
			UpdateEnabledStatus();
			Hint=RMW.GetStr("IDS_PERCENTAGEBYWEIGHTEDVAL_HINT", this);
		}
	}
}
