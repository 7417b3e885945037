/*
 * Runs a trade-area wizard that builds weighted (data-driven) rings around stores from a numeric
 * field. DataDrivenRingFieldPage reads the stores layer from the "StoresLayer" result property,
 * collects a field, a value per distance unit, the units and an optional exponent, and writes them
 * out as a RingsDefinition, "MeasureUnits" and the "DataDrivenExp" linked value.
 * DataDrivenRingsComponent chains the store-layer page, this page and a name page in Init. Its
 * Execute reads those same keys back to fill the GPDataDrivenRings parameters. It then either runs
 * the tool and adds the result to the map, or saves it as a deferred task, optionally with a
 * reports tool.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using dalraRa.Common;
using dalraRa.GpFunctions;
using BAInterfaces;
using dalraRa.Controls.Controls;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.Controls.GPControls;
using dalraRa.Controls;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Wizard page holding the ring settings in protected fields, so they survive between OnLoad,
	/// the property-set read and write methods and the control handlers.
	/// </summary>
	[Guid("78AF4099-FBD9-4b6f-94F5-32730BC01B00")]
	[ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class DataDrivenRingFieldPage : BaseWizardPage
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox unitsCombo;
		private System.Windows.Forms.TextBox propValueText;
		private dalraRa.Controls.Controls.FieldStatisticCtrl fieldStatistic;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button btnUpdate;
		private System.Windows.Forms.Button btAdvanced;
		private System.Windows.Forms.CheckBox cbCustExp;
		private System.Windows.Forms.TextBox tbExpVal;
		private System.Windows.Forms.TrackBar trbExpVal;
		private System.Windows.Forms.Label lblAdv;
		private dalraRa.Controls.GPControls.TVCombobox fieldCombo;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Null when "StoresLayer" is missing or not a feature layer; the field combo is then left
		/// empty and CheckPropValue ignores the field count.
		/// </summary>
		protected IFeatureLayer m_FL;

		/// <summary>
		/// Miles only until ReadFromPropertySet replaces it with the stored units.
		/// </summary>
		protected ESRI.ArcGIS.esriSystem.esriUnits m_units = ESRI.ArcGIS.esriSystem.esriUnits.esriMiles;
		protected string m_fieldName;
		/// <summary>
		/// Value per distance unit; CheckPropValue treats zero, including a text that fails to
		/// parse, as invalid and disables Next.
		/// </summary>
		protected double m_propValue;
		protected bool m_advOpened = false;
		protected bool m_expChecked = false;
		/// <summary>
		/// Half of the trackbar maximum, set in OnLoad; with the range 1 to 20 it is 10, so a
		/// trackbar value of 15 maps to an exponent of 1.5.
		/// </summary>
		protected int m_center;
		/// <summary>
		/// Kept in the range above 0 and up to 2; OnLoad and tbExpVal_TextChanged reset anything
		/// outside it to 1.
		/// </summary>
		protected double m_expVal;

		private bool m_init = false;

		/// <summary>
		/// Designer layout, called from Init rather than the constructor, so no control exists
		/// before Init runs; it also sets the trackbar range of 1 to 20 with 10 as the starting
		/// value.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataDrivenRingFieldPage));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.unitsCombo = new System.Windows.Forms.ComboBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.btnUpdate = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.fieldCombo = new dalraRa.Controls.GPControls.TVCombobox();
			this.propValueText = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.fieldStatistic = new dalraRa.Controls.Controls.FieldStatisticCtrl();
			this.btAdvanced = new System.Windows.Forms.Button();
			this.tbExpVal = new System.Windows.Forms.TextBox();
			this.cbCustExp = new System.Windows.Forms.CheckBox();
			this.trbExpVal = new System.Windows.Forms.TrackBar();
			this.lblAdv = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trbExpVal)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.unitsCombo);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// unitsCombo
			// 
			this.unitsCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.unitsCombo, "unitsCombo");
			this.unitsCombo.Items.AddRange(new object[] {
																										 resources.GetString("unitsCombo.Items"),
																										 resources.GetString("unitsCombo.Items1")});
			this.unitsCombo.Name = "unitsCombo";
			this.unitsCombo.SelectedValueChanged += new System.EventHandler(this.unitsCombo_SelectedValueChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.btnUpdate);
			this.groupBox3.Controls.Add(this.label3);
			this.groupBox3.Controls.Add(this.fieldCombo);
			this.groupBox3.Controls.Add(this.propValueText);
			this.groupBox3.Controls.Add(this.label2);
			this.groupBox3.Controls.Add(this.label1);
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// btnUpdate
			// 
			resources.ApplyResources(this.btnUpdate, "btnUpdate");
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// fieldCombo
			// 
			this.fieldCombo.CausesValidation = false;
			resources.ApplyResources(this.fieldCombo, "fieldCombo");
			this.fieldCombo.Fields = null;
			this.fieldCombo.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.TABLE_FIELDS_ALL;
			this.fieldCombo.Name = "fieldCombo";
			this.fieldCombo.NoneFieldPresent = false;
			this.fieldCombo.SelectedFieldName = "";
			this.fieldCombo.SelectedIndex = -1;
			this.fieldCombo.SelectedName = "";
			this.fieldCombo.ShowBDSSummarizations = false;
			this.fieldCombo.ShowSummarizations = false;
			this.fieldCombo.OnSelectedFieldChanged += new dalraRa.Controls.GPControls.TVCombobox.SelectedFieldChanged(this.fieldCombo_OnSelectedFieldChanged);
			// 
			// propValueText
			// 
			resources.ApplyResources(this.propValueText, "propValueText");
			this.propValueText.Name = "propValueText";
			this.propValueText.TextChanged += new System.EventHandler(this.propValueText_TextChanged);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// fieldStatistic
			// 
			resources.ApplyResources(this.fieldStatistic, "fieldStatistic");
			this.fieldStatistic.Name = "fieldStatistic";
			this.fieldStatistic.ShowUpdateButton = true;
			// 
			// btAdvanced
			// 
			resources.ApplyResources(this.btAdvanced, "btAdvanced");
			this.btAdvanced.Name = "btAdvanced";
			this.btAdvanced.Click += new System.EventHandler(this.btAdvanced_Click);
			// 
			// tbExpVal
			// 
			resources.ApplyResources(this.tbExpVal, "tbExpVal");
			this.tbExpVal.Name = "tbExpVal";
			this.tbExpVal.TextChanged += new System.EventHandler(this.tbExpVal_TextChanged);
			// 
			// cbCustExp
			// 
			resources.ApplyResources(this.cbCustExp, "cbCustExp");
			this.cbCustExp.Name = "cbCustExp";
			this.cbCustExp.CheckedChanged += new System.EventHandler(this.cbCustExp_CheckedChanged);
			// 
			// trbExpVal
			// 
			resources.ApplyResources(this.trbExpVal, "trbExpVal");
			this.trbExpVal.Maximum = 20;
			this.trbExpVal.Minimum = 1;
			this.trbExpVal.Name = "trbExpVal";
			this.trbExpVal.Value = 10;
			this.trbExpVal.Scroll += new System.EventHandler(this.trbExpVal_Scroll);
			// 
			// lblAdv
			// 
			resources.ApplyResources(this.lblAdv, "lblAdv");
			this.lblAdv.Name = "lblAdv";
			// 
			// DataDrivenRingFieldPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblAdv);
			this.Controls.Add(this.trbExpVal);
			this.Controls.Add(this.cbCustExp);
			this.Controls.Add(this.tbExpVal);
			this.Controls.Add(this.btAdvanced);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.fieldStatistic);
			this.Name = "DataDrivenRingFieldPage";
			this.groupBox1.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trbExpVal)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Wizard Page Overrides

		/// <summary>
		/// Invoked to initialize the page when the page is first displayed.
		/// </summary>
		public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
			// Runs before InitializeComponent so that the ApplyResources calls there pick up the
			// UI culture it sets.
			Utilities.InitUICulture();
			InitializeComponent();
			base.Init(application, wizardParams, resultProperties);
		}

		/// <summary>
		/// Handles the Loaded message.
		/// Step 10. When wizard is loaded get parameters
		/// </summary>
		public override bool OnLoad()
		{
			bool ret = base.OnLoad();

			// Get the current feature layer
			try
			{
				// The "as" cast yields null for a non-feature-layer value, and the catch handles a
				// failing lookup, so both cases end with m_FL null.
				m_FL = GetResultProperty("StoresLayer") as IFeatureLayer;
			}
			catch
			{
				m_FL = null;
			}

			// Init the UI
			if (m_FL != null)
			{
				// Only numeric fields are offered because the chosen field becomes the
				// "RadiusFieldName" parameter in Execute.
				fieldCombo.FieldsFilter = tvComboBoxFieldsFilters.TABLE_FIELDS_NUMERIC_ONLY;
				fieldCombo.Fields = m_FL as ITableFields;

				// A layer with no numeric fields leaves Next disabled; CheckPropValue keeps it
				// disabled for the same reason.
				if (fieldCombo.FieldsCount <= 0)
				{
					Wizard.EnableNext(false);
				}

				if (m_fieldName != "")
				{
					fieldCombo.SelectedFieldName = m_fieldName;
				}

				fieldStatistic.FeatureLayer = m_FL;

				if (fieldCombo.SelectedFieldName != "")
				{
					fieldStatistic.FieldName = fieldCombo.SelectedFieldName;
				}
			}

			fieldStatistic.ShowUpdateButton = false;

			unitsCombo.DataSource = Utilities.DRIVE_TIME_UNITS;
			unitsCombo.DisplayMember = "Name";
			unitsCombo.ValueMember = "Value";
			unitsCombo.SelectedValue = (int)m_units;
			UpdateDistanceUnitLabel((int)m_units);

			// Setting the text raises propValueText_TextChanged, which parses it back into
			// m_propValue and reruns CheckPropValue.
			propValueText.Text = String.Format("{0}", m_propValue);
			// Called directly so the statistics control and the Update button match the field
			// restored above.
			fieldCombo_OnSelectedFieldChanged(this, new EventArgs());

			if ( m_advOpened )
				btAdvanced.Text = RMW.GetStr( "IDS_DATA_DRIV_ADV_CLOSE", this );
			else
                btAdvanced.Text = RMW.GetStr( "IDS_DATA_DRIV_ADV_OPEN", this );
			// The exponent is trackbar value divided by m_center, so m_expVal 1.5 gives a trackbar
			// value of 15 here.
			m_center = trbExpVal.Maximum / 2;
			cbCustExp.Checked = m_expChecked;
			// With the custom exponent off, the exponent falls back to 1; a stored value at or
			// below 0 or above 2 is also reset to 1.
			if ( !m_expChecked )
				m_expVal = 1.0;
			if ( m_expVal <= 0 || m_expVal > 2.0 )
				m_expVal = 1.0;
			trbExpVal.Value = (int)(m_expVal * m_center);
			// Setting this text raises tbExpVal_TextChanged, which parses it and sets the trackbar
			// again from the same value.
			tbExpVal.Text = m_expVal.ToString();
			SetVisibility();

			return ret;
		}
		#endregion


		#region properties

		[WizardParamProperty(DefaultValue=false)]
		public bool IsUseAdvanced
		{
			get { return m_advOpened; }
			set { m_advOpened = value;	}
		}

		[WizardParamProperty(DefaultValue=false)]
		public bool IsCustExpChecked
		{
			get { return m_expChecked; }
			set { m_expChecked = value;	}
		}

		/// <summary>
		/// Published as "DataDrivenExp", which Execute parses; the getter returns 1 unless the
		/// custom exponent box is checked, whatever m_expVal holds.
		/// </summary>
		[ResultProperty(LinkedTo = "DataDrivenExp")]
		[WizardParamProperty(DefaultValue=1)]
		public double ExpValue
		{
			get 
			{
				if ( m_expChecked )
					return m_expVal;
				return 1;
			}
			set 
			{
				try {m_expVal = value;} 
				catch {m_expVal = 1;}
			}
		}

		#endregion



		/// <summary>
		/// Step 11. Get parameters, init p rops etc.
		/// </summary>
		protected override void ReadFromPropertySet(IPropertySet propertySet)
		{
            if (propertySet == null) return;

			try
			{
				// Keys are prefixed with PageName; a missing key or a non-string value leaves the
				// field name empty.
				m_fieldName = (string)propertySet.GetProperty(PageName + ".FieldName");
			}
			catch
			{
				m_fieldName = "";
			}

			try
			{
                // The unboxing cast only succeeds for a stored double; a missing key or any other
                // stored type gives the default of 1.
                m_propValue = (double)propertySet.GetProperty(PageName + ".ProportionalValue");
			}
			catch
			{
				m_propValue = 1;
			}

			// If m_FL is still null here, only the zero-value test decides whether Next is
			// enabled.
			CheckPropValue();

			m_units = WizardUtilities.GetDistanceUnits(m_wizardParams, m_resultProperties, PageName);
		}

		/// <summary>
		/// Step 19. OK pushed at this (last) stage, the parameters are saved
		/// using the property set.
		/// These are used in Execute() function
		/// </summary>
		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
            if (propertySet == null) return;

			// Field and units are taken from the controls here; m_propValue is already current
			// because the text box handler updates it on each edit.
			m_fieldName = fieldCombo.SelectedFieldName;
			m_units = (ESRI.ArcGIS.esriSystem.esriUnits)unitsCombo.SelectedValue;

			propertySet.SetProperty(PageName + ".FieldName", m_fieldName);
			propertySet.SetProperty(PageName + ".ProportionalValue", m_propValue);
			// The units go in as integer text under PageName.DistanceUnits and are also passed to
			// WizardUtilities.SetDistanceUnits.
			propertySet.SetProperty(PageName + ".DistanceUnits", ((int)m_units).ToString());

			WizardUtilities.SetDistanceUnits(propertySet, PageName, m_units);
		}

		/// <summary>
		/// Step 20. Write results - rings definition and distance units
		/// </summary>
		protected override void WriteResults(IPropertySet propertySet)
		{
            if (propertySet == null) return;

			base.WriteResults(propertySet);

			// Store these parameters in the result propertyset
			RingsDefinition ringsDef = new RingsDefinition(m_units, new DataDrivenRings(m_fieldName, m_propValue));
			propertySet.SetProperty("RingsDefinition", ringsDef);


            // Set MeasureUnits for Choose_a_locations component
            try
            {
                // Written to the page's own result properties rather than the argument, because
                // Execute casts "MeasureUnits" from the result properties; a failure here is
                // ignored.
                m_resultProperties.SetProperty("MeasureUnits", m_units);
            }
            catch
            {
            }
		}


		#region control events

		private void fieldCombo_OnSelectedFieldChanged(object sender, EventArgs e)
		{
			fieldStatistic.FieldName = fieldCombo.SelectedFieldName;
			// The Update button is enabled only when the statistics control reports that it can
			// calculate for the selected field.
			btnUpdate.Enabled = fieldStatistic.CanCalculateStatistics;
		}

		private void propValueText_TextChanged(object sender, EventArgs e)
		{
			try
			{
				// Parsing uses the current culture; anything unparsable becomes 0, which
				// CheckPropValue treats as invalid.
				m_propValue = Double.Parse(propValueText.Text);
			}
			catch
			{
				m_propValue = 0;
			}

			CheckPropValue();
		}

		protected void CheckPropValue()
		{
			// Only zero is rejected, so negative values still enable Next.
			if ( m_propValue == 0 || ( m_FL != null && fieldCombo.FieldsCount <= 0 ) )
			{
				Wizard.EnableNext( false );
			}
			else														 
			{
				Wizard.EnableNext( true );
			}
		}

		private void btnUpdate_Click(object sender, EventArgs e)
		{
			fieldStatistic.UpdateFigures();
		}

		private void btAdvanced_Click(object sender, EventArgs e)
		{
			// The button text names the action the next click performs, matching OnLoad: an open
			// panel shows the close text and a closed one shows the open text.
			if ( m_advOpened )
				btAdvanced.Text = RMW.GetStr( "IDS_DATA_DRIV_ADV_OPEN", this );
			else
                btAdvanced.Text = RMW.GetStr( "IDS_DATA_DRIV_ADV_CLOSE", this );
			m_advOpened = !m_advOpened;
			SetVisibility();
		}

		private void SetVisibility()
		{
			// The advanced controls are shown only when the panel is open, while their enabled
			// state follows the checkbox on its own.
			lblAdv.Visible = m_advOpened;
			cbCustExp.Visible = m_advOpened;
			trbExpVal.Visible = m_advOpened;
			tbExpVal.Visible = m_advOpened;
			trbExpVal.Enabled = m_expChecked;
			tbExpVal.Enabled = m_expChecked;
		}

		private void trbExpVal_Scroll(object sender, EventArgs e)
		{
			if ( m_init ) return;
			// The displayed value is value/m_center and the stored one is value*2/Maximum; these
			// agree for an even maximum, so 7 gives 0.7 in both.
			double val = (double)trbExpVal.Value / (double)m_center;
			tbExpVal.Text = val.ToString();
			// The text set above has already raised tbExpVal_TextChanged, which set m_expVal from
			// the parsed text; this line then stores the trackbar-based value.
			m_expVal = (trbExpVal.Value * 2.0) / trbExpVal.Maximum;
		}

		private void tbExpVal_TextChanged(object sender, EventArgs e)
		{
			try
			{
				m_expVal = Double.Parse(tbExpVal.Text);
				// An out-of-range entry is reset to 1 and the text is rewritten, which raises this
				// handler again with the valid text "1".
				if ( m_expVal <= 0 || m_expVal > 2.0 )
				{
					 m_expVal = 1;
					tbExpVal.Text = m_expVal.ToString();
				}
                // The result is truncated, so 1.55 gives 15; values below 0.1 give 0, under the
                // trackbar minimum of 1, so setting Value throws and the catch resets everything
                // to 1.
                trbExpVal.Value = (int)(m_expVal * trbExpVal.Maximum / 2.0);
			}
			catch
			{
				trbExpVal.Value = m_center;
				m_expVal = 1;
				tbExpVal.Text = m_expVal.ToString();
			}
		}

		private void cbCustExp_CheckedChanged(object sender, EventArgs e)
		{
			// This flag decides whether ExpValue returns m_expVal or 1.
			m_expChecked = cbCustExp.Checked;
			trbExpVal.Enabled = cbCustExp.Checked;
			tbExpVal.Enabled = cbCustExp.Checked;
		}
		#endregion

		#region Private Methods

		private void unitsCombo_SelectedValueChanged(object sender, EventArgs e)
		{
			// The selected item is cast to ListItem, and its integer Value is used as the index
			// into the unit-name table.
			UpdateDistanceUnitLabel(((ListItem)unitsCombo.SelectedItem).Value);
		}

        private void UpdateDistanceUnitLabel(int units)
        {
            // Units index a table of singular names; for a null entry, unit 0 falls back to the
            // first drive-time unit's lower-cased singular name and any other unit to the generic
            // "IDS_DISTANCE_UNIT" string.
            object unitName = Utilities.DISTANCE_UNITS_SINGLE_NAMES[units];
            string unitNameString = unitName != null ? ((string)unitName) : (units == 0 ? Utilities.DRIVE_TIME_UNITS[0].NameSingleLowerCased : RMW.GetStr("IDS_DISTANCE_UNIT", this));
            label2.Text = string.Format(RMW.GetStr("IDS_WHAT_VALUE_IS_PROPORTIONAL", this), unitNameString);
        }

		#endregion

	}

	/// <summary>
	/// COM-visible wizard component that builds the page sequence and runs or defers the
	/// data-driven rings tool.
	/// </summary>
	[Guid("02347005-D83F-4c4a-A5EB-1E8BD14F4F60")]
	[ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class DataDrivenRingsComponent : BaseTAComponent
	{
		#region Class members

		private const string CATEGORY = "Trade areas";
		private const string NAME = "Weighted Rings (Data-Driven)";
		private const string SUBCATEGORY = "Other Trade Areas";
		private const string PGUID = "6F2C7648-D40A-40df-A5FE-0C055B9A0305";
		private Bitmap bmp;
		private Bitmap largeBmp;

		private uint INDEX = 6;
		private string HINT = "";
		private string CAPTION = "Weighted Rings (Data-Driven)";

		#endregion Class members
		#region Constructor
		public DataDrivenRingsComponent()
		{
			// Localized strings replace the literal caption and the empty hint set in the field
			// initializers.
			HINT = dalraRa.Common.RMW.GetStr( "IDS_DATADRIVENRINGS_HINT", this );
			CAPTION = dalraRa.Common.RMW.GetStr( "IDS_DATADRIVENRINGS_CAPTION", this );
		}
		#endregion

		#region Registration

		[ComRegisterFunction()]
		[ComVisible(false)]
		public static void RegisterFunction(Type t)
		{
			// Adds the category key under this class's "Implemented Categories" during COM
			// registration, only when that key already exists; UnregisterFunction deletes the same
			// subkey.
			string catID = @"CLSID\{" + t.GUID.ToString() + @"}\Implemented Categories";
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(catID, true);
			if (key != null)
				key.CreateSubKey("{71CDAEFC-90FA-44e5-A16F-129921B32E74}");
		}

		[ComUnregisterFunction()]
		[ComVisible(false)]
		public static void UnregisterFunction(Type t)
		{
			string catID = @"CLSID\{" + t.GUID.ToString() + @"}\Implemented Categories";
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(catID, true);
			if (key != null)
				key.DeleteSubKey("{71CDAEFC-90FA-44e5-A16F-129921B32E74}");
		}

		#endregion

		#region Public properties

		public override int LoadBitmap
		{
			get
			{
				string bmpName = "dalraRa.TradeArea.res.DataDrivenRingsWiz.bmp";
				Bitmap bitmap = new Bitmap( this.GetType().Assembly.GetManifestResourceStream( bmpName ) );
				// A new Bitmap is read from the embedded resource on every get and returned as an
				// HBITMAP handle converted to int.
				return bitmap.GetHbitmap().ToInt32();
			}
		}

		public override string DefaultItemName {get{return null;}}

		public override uint Index
		{
			get{return INDEX;}
		}

		public override string Subcategory
		{
			get{return SUBCATEGORY;}
		}

		public override string Name
		{
			get{return NAME;}
		}

		public override string Category
		{
			get{return CATEGORY;}
		}

		public override string ParentGUID
		{
			get{return PGUID;}
		}

		public override string Caption
		{
			get{return CAPTION;}
		}

		public override string Hint
		{
			get{return HINT;}
		}

		public override int Bitmap
		{
			get
			{
				// The image is loaded once and cached, but GetHbitmap creates a new GDI handle on
				// each get.
				if (bmp == null)
					bmp = LoadImage( "dalraRa.TradeArea.res.BusinessTradeAreaDataDrivenRing16.png" );
				return bmp.GetHbitmap().ToInt32();
			}
		}

		public override int LargeBitmap
		{
			get
			{
				if (largeBmp == null)
					largeBmp = LoadImage( "dalraRa.TradeArea.res.BusinessTradeAreaDataDrivenRing32.png" );
				return largeBmp.GetHbitmap().ToInt32();
			}
		}

		public override bool Enabled{get{return true;}}
		#endregion

		#region Public methods
		public override int Init(object Application, IPropertySet propertySet)
		{
			base.Init (Application, propertySet);

			string caption = RMW.GetStr( "IDS_TRADE_AREA_WIZARD", this );

			IBA9WizardPage stPg = base.AddPage(new BaseWizardPage.LightWeightPageDelegate(typeof(dalraRa.CommonPages.StoreLayerPage)), null, caption);
			// The field page is added with the store-layer page as its second argument, and the
			// name page is then added with the field page, chaining the three pages in that order.
			IBA9WizardPage drPg = base.AddPage(new BaseWizardPage.LightWeightPageDelegate(typeof(DataDrivenRingFieldPage)), stPg, caption);

			base.AddTANamePage(drPg, true, true, caption);

			return 0;
		}

		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			ESRI.ArcGIS.Framework.IMouseCursor mc = new ESRI.ArcGIS.Framework.MouseCursorClass();
			mc.SetCursor(2);

			try
			{
				string name;
				string comment;
				string taDefName;
				bool defer;
				bool report;

				// Fills the item name, comment, defer flag, deferred task name and report flag
				// from the result properties.
				base.GetBaseTAParams(resultProperties, out name, out comment, out defer, out taDefName, out report);

				IBAProject proj = Utilities.GetActiveProject(m_application);
				IBAFolder taFolder = proj.TradeAreasFolder;

				// The trade-area item is created before the tool runs because its main layer path
				// supplies the output feature class.
				IBAFolderItem taItem = CreateTAItem(name, taFolder);

				ESRI.ArcGIS.Geoprocessing.IGPFunction gpFunction = null;
				ESRI.ArcGIS.esriSystem.IArray paramArray= null;

				gpFunction = new GPDataDrivenRings();

				paramArray = gpFunction.ParameterInfo;
				// Parameters are filled by name through this helper into paramArray, which is then
				// validated and either executed or deferred.
				BaseGPFunction.GPParametersSupport helper = ((BaseGPFunction)gpFunction).ParamsSupport;

				IFeatureLayer stores = (IFeatureLayer)base.GetProperty("StoresLayer", resultProperties);
				helper.SetFeatureLayer("InputFeatureLayer", stores);

				string primaryKey = (string)base.GetProperty("StoresIDField", resultProperties);
				helper.SetFieldValue("IDField", primaryKey);
				string KeyType = (string)base.GetProperty("StoresWay", resultProperties);
				string KeyValue = (string)base.GetProperty("StoresIDValue", resultProperties);
				helper.SetSitesFilterValue(KeyType, KeyValue);

				// The unboxing cast relies on WriteResults having stored an esriUnits value under
				// "MeasureUnits".
				esriUnits units = (esriUnits)base.GetProperty("MeasureUnits", resultProperties);
				helper.SetDriveTimeMeasureUnitValue("MeasureUnits", units);
				
				// A missing or wrong-typed definition gives null, and the next line then throws,
				// which ends up wrapped in the BAException below.
				RingsDefinition ringsDef = base.GetProperty("RingsDefinition", resultProperties) as RingsDefinition;
				helper.SetFieldValue("RadiusFieldName", ringsDef.DataDrivenRings.FieldName);
				helper.SetDoubleValue("ValuePerUnit", ringsDef.DataDrivenRings.ValuePerUnit);
				// The exponent defaults to 1 when "DataDrivenExp" is missing or cannot be parsed.
				double val = 1;
				try
				{
					object exp = base.GetProperty("DataDrivenExp", resultProperties);
					val = Double.Parse(exp.ToString());
				}
				catch{}
				helper.SetDoubleValue("ExpValue", val);

				string outputFeatureClassPath = ((IBAMultiLayerItem)taItem).MainLayerPath;
				string outputFeatureClassName = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(outputFeatureClassPath);
				helper.SetDEFeatureClassValue("OutputFeatureClass", outputFeatureClassName);

				// Validate the GPTool
				IGPMessages validateMessages = gpFunction.Validate(paramArray, false, null);
				// Validation runs before both the deferred and the immediate path.
				GPFunctionUtilities.CheckMessages(validateMessages);

				if (defer)
				{
					// This component's own ProgID supplies the GUID stored with the deferred task.
					Type t = Type.GetTypeFromProgID("dalraRa.TradeArea.DataDrivenRingsComponent");

					IBADeferredTaskItem defTask = DeferTask(Utilities.GetActiveProject(m_application), taDefName, name, TaskTypes.TRADE_AREAS, t.GUID.ToString(), gpFunction, paramArray, false);
					defTask.AddOutputToDisplay("CommonFunctionTool", "OutputFeatureClass");

					if (report)
					{
						dalraRa.Reports.TAReportsComponent reports = new dalraRa.Reports.TAReportsComponent(false);
						reports.Application = m_application;
						reports.TAParams = paramArray;
						reports.InPath = outputFeatureClassName;
						reports.AreaIDTag = "AREA_ID";
						reports.StoreIDTag = (string)base.GetProperty("StoresIDField", resultProperties);
						reports.RingIDTag = "RING";

						this.SetSummarizationOptionToTAReportsComponent(reports, resultProperties);

						reports.ValidateParameters(resultProperties);
						defTask.AddTool(reports.OutFunction, reports.OutParameters, "ReportsTool");
						this.SetReportValuesForDeferExecution(defTask.Name, resultProperties, true);
						// The reports tool's input is tied to the rings tool's output, so the
						// reports use the generated trade areas when the task runs.
						defTask.AddDependencyToParam("CommonFunctionTool", "OutputFeatureClass", "ReportsTool", "InputFeatureLayer");
					}
						
					try
					{
						taItem.Parameters = wizardParams;
					}
					catch{}

					((IBACategorizedItem)taItem).ItemTypeCategory = SUBCATEGORY;
					((IBACategorizedItem)taItem).ItemTypeName = NAME;
					taItem.Comments = comment;

					((IBAPersistentItem)taItem).Save();

                    bool forceDefer = false;
                    try
                    {
                        // "FORCE DEFER" only selects which success message is shown; a missing or
                        // non-bool value counts as false.
                        forceDefer = (bool)GetProperty("FORCE DEFER", resultProperties);
                    }
                    catch
                    {
                    }

                    if (!forceDefer)
                    {
					    Utilities.ShowMessage(GPFunctionUtilities.MSG_SUCCESSEFULL_DEFERED);
                    }
                    else
                    {
                        Utilities.ShowMessage(GPFunctionUtilities.MSG_SUCCESSEFULL_MODIFIED_DEFERED);
                    }
				}
				else
				{
					// The cursor is set to 0 while ExecuteGPFunction runs, then set back to the
					// working cursor for the rest of the steps.
					mc.SetCursor(0);
					ExecuteGPFunction(gpFunction, paramArray);
					mc.SetCursor(2);
					try
					{
						taItem.Parameters = wizardParams;
					}
					catch{}

					((IBACategorizedItem)taItem).ItemTypeCategory = SUBCATEGORY;
					((IBACategorizedItem)taItem).ItemTypeName = NAME;
					taItem.Comments = comment;

					((IBAPersistentItem)taItem).Save();

					// If the item cannot be added to the map, it is deleted and the thrown
					// exception is wrapped by the catch below.
					if (!MultiLayerItemUtilities.AddItemToMap(taItem, m_application))
					{
						MultiLayerItemUtilities.DeleteItem(name, taFolder, m_application);
						throw new BAException("Failed to create Trade Area");
					}

					if (report)
					{
						dalraRa.Reports.TAReportsComponent reports = new dalraRa.Reports.TAReportsComponent(false);
						reports.Application = m_application;
						reports.TAParams = paramArray;
						reports.AreaIDTag = "AREA_ID";
						reports.StoreIDTag = (string)base.GetProperty("StoresIDField", resultProperties);
						reports.RingIDTag = "RING";

						this.SetSummarizationOptionToTAReportsComponent(reports, resultProperties);

						reports.Execute(resultProperties, wizardParams);
					}
				}
			}
			catch(CancelException)
			{
				// Cancellation passes through unwrapped; every other exception becomes a
				// BAException naming this component.
				throw;
			}
			catch(Exception e)
			{
				throw new BAException("Failed to execute " + this.Name, e);
			}
			finally
			{
				// Restores the cursor on success, cancellation and failure alike.
				mc.SetCursor(0);
			}
		}
		#endregion
	}
}
