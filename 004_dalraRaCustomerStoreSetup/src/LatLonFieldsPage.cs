/*
 * A wizard page that lets the user choose the latitude and longitude fields of the dataset picked
 * earlier in the wizard. OnLoad reads the "BaseDataset" result property into m_table and binds
 * both field combo boxes to it. After that, the LatFieldName and LonFieldName setters can look up
 * names in those fields. Each setter selects a field and then turns the wizard's Next button on or
 * off. SetupType decides which hint is shown, and OnLoad uses it to choose the label texts.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;

using dalraRa.CommonControls;
using BAInterfaces;
using dalraRa.Controls;
using dalraRa.Controls.GPControls;
using dalraRa.Common;

namespace dalraRa.CustomerStoreSetup
{
	/// <summary>
	/// Summary description for LatLonFieldsPage.
	/// </summary>
	[Guid("3FD14B20-03B2-4923-9A82-33A36F5A0555")]
	[ClassInterface(ClassInterfaceType.None)]
	public class LatLonFieldsPage : CommonPages.BaseStaticTextImagePage
	{
		public LatLonFieldsPage()
		{
			//
			// Required for Windows Form Designer support
			//
			Utilities.InitUICulture();
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private TVCombobox cmbLatField; 
		private TVCombobox cmbLonField;
		/// <summary>
		/// Set from the "BaseDataset" result in OnLoad, or null if reading it throws; the name
		/// setters read its fields.
		/// </summary>
		protected IDisplayTable m_table;
		protected Common.SetupTypes m_setupType = Common.SetupTypes.BA_SETUP_UNDEFINED;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The value is linked to the shared result "CS_LatitudeField", so other pages can read the
		/// chosen field by that name.
		/// </summary>
		[SharedResultProperty(LinkedTo = "CS_LatitudeField")]
		[WizardParamProperty]
		public string LatFieldName
		{
			get { return cmbLatField.SelectedFieldName; }
			set 
			{
				// A name that exists in the bound fields is used as given; a null, empty or
				// unknown name falls back to a search by common latitude names.
				if (value != null && value!= "" && cmbLatField.Fields.FindField(value) >= 0)
					cmbLatField.SelectedFieldName = value;
				else
				{
					ArrayList csLatfields = new ArrayList();
					csLatfields.Add("Latitude");
					csLatfields.Add("Lat_std");
					csLatfields.Add("Lat");

					cmbLatField.SelectedFieldName = DBUtilitiesDesktop.FindSimilarField((m_table as ITable).Fields, csLatfields);
				}

				// When the combo has fields but nothing is selected, the first entry is picked so
				// Next never enables with an empty choice.
				if (cmbLatField.FieldsCount > 0)
				{
					if (cmbLatField.SelectedIndex < 0) cmbLatField.SelectedIndex = 0;
					// Both setters call EnableNext, so the button's state follows whichever setter
					// ran last.
					Wizard.EnableNext(true);
				}
				else
					Wizard.EnableNext(false);

			}
		}
		[WizardParamProperty]
		[SharedResultProperty(LinkedTo = "CS_LongitudeField")]
		public string LonFieldName
		{
			get { return cmbLonField.SelectedFieldName; }
			set 
			{
				// Same rule as LatFieldName, with longitude candidates "Longitude", "Lon_std" and
				// "Lon".
				if (value != null && value!= "" && cmbLonField.Fields.FindField(value) >= 0)
					cmbLonField.SelectedFieldName = value;
				else
				{
					ArrayList csLongfields = new ArrayList();
					csLongfields.Add("Longitude");
					csLongfields.Add("Lon_std");
					csLongfields.Add("Lon");

					cmbLonField.SelectedFieldName = DBUtilitiesDesktop.FindSimilarField((m_table as ITable).Fields, csLongfields);
				}

				if (cmbLonField.FieldsCount > 0)
				{
					if (cmbLonField.SelectedIndex < 0) cmbLonField.SelectedIndex = 0;
					Wizard.EnableNext(true);
				}
				else
					Wizard.EnableNext(false);
			}
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LatLonFieldsPage));
            this.label1 = new System.Windows.Forms.Label();
            this.cmbLatField = new dalraRa.Controls.GPControls.TVCombobox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbLonField = new dalraRa.Controls.GPControls.TVCombobox();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cmbLatField
            // 
            this.cmbLatField.CausesValidation = false;
            resources.ApplyResources(this.cmbLatField, "cmbLatField");
            this.cmbLatField.Fields = null;
            this.cmbLatField.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.SHOW_NUMERICS;
            this.cmbLatField.Name = "cmbLatField";
            this.cmbLatField.NoneFieldPresent = false;
            this.cmbLatField.SelectedFieldName = "";
            this.cmbLatField.SelectedIndex = -1;
            this.cmbLatField.SelectedName = "";
            this.cmbLatField.ShowBDSSummarizations = false;
            this.cmbLatField.ShowSummarizations = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cmbLonField
            // 
            this.cmbLonField.CausesValidation = false;
            resources.ApplyResources(this.cmbLonField, "cmbLonField");
            this.cmbLonField.Fields = null;
            this.cmbLonField.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.SHOW_NUMERICS;
            this.cmbLonField.Name = "cmbLonField";
            this.cmbLonField.NoneFieldPresent = false;
            this.cmbLonField.SelectedFieldName = "";
            this.cmbLonField.SelectedIndex = -1;
            this.cmbLonField.SelectedName = "";
            this.cmbLonField.ShowBDSSummarizations = false;
            this.cmbLonField.ShowSummarizations = false;
            // 
            // LatLonFieldsPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cmbLatField);
            this.Controls.Add(this.cmbLonField);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "LatLonFieldsPage";
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.cmbLonField, 0);
            this.Controls.SetChildIndex(this.cmbLatField, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region Interfaces methods and properties implementation

		public Common.SetupTypes SetupType
		{
			get { return m_setupType; }
			set 
			{
				m_setupType = value;
				// Only customer and store setups set a hint; any other value leaves the previous
				// hint in place.
				if (m_setupType == Common.SetupTypes.BA_SETUP_CUSTOMER)
					Hint = RMW.GetStr("IDS_LAT_LONG_CUSTOMER_HINT", this);
				else if (m_setupType == Common.SetupTypes.BA_SETUP_STORE)
					Hint = RMW.GetStr("IDS_LAT_LONG_STORE_HINT", this);
			}
		}
		
		public override bool OnLoad()
		{
			// Get the table
			try
			{
				m_table = (IDisplayTable)GetResultProperty("BaseDataset");
			}
			catch
			{
				m_table = null;
			}
			// Set the filter
			cmbLatField.FieldsFilter = tvComboBoxFieldsFilters.SHOW_NUMERICS | tvComboBoxFieldsFilters.SHOW_TEXTS;
			cmbLatField.NoneFieldPresent = false;
			// The combos are filled here, before base.OnLoad, because the name setters look names
			// up in these fields.
			cmbLatField.Fields = m_table as ITableFields;
			cmbLonField.FieldsFilter = tvComboBoxFieldsFilters.SHOW_NUMERICS | tvComboBoxFieldsFilters.SHOW_TEXTS;
			cmbLonField.NoneFieldPresent = false;
			cmbLonField.Fields = m_table as ITableFields;

			bool retVal = base.OnLoad();

			// Label texts depend on the setup type; for an undefined setup the labels keep their
			// resource text.
			switch (m_setupType)
			{
				case Common.SetupTypes.BA_SETUP_CUSTOMER:
					label1.Text = RMW.GetStr("IDS_CUSTLATLABEL", this);
					label2.Text = RMW.GetStr("IDS_CUSTLONLABEL", this);
					break;
				case Common.SetupTypes.BA_SETUP_STORE:
					label1.Text = RMW.GetStr("IDS_STORELATLABEL", this);
					label2.Text = RMW.GetStr("IDS_STORELONLABEL", this);
					break;
			}

			return retVal;
		}
		#endregion
	}
}
