/*
 * Lets the user choose, from the base dataset's string fields, a field for store names and either
 * an existing store ID field or a new ID field name, plus picture symbol settings. OnLoad reads
 * the "BaseDataset" result into m_table, gives its fields to both combo boxes, and after
 * base.OnLoad copies the buffered picture symbol values into their control. UpdateControls then
 * sets which inputs are enabled and whether Next is allowed; the radio, text box and picture
 * control events run it again. OnNext rejects a new ID name that already exists in the table, or
 * an existing ID field that holds a repeated value. A StoreLayerNamePage is added as this page's
 * child.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.Controls.GPControls;
using BAInterfaces;

namespace dalraRa.CustomerStoreSetup
{
	/// <summary>
	/// This page is used for choosing (main and optional) fields of a store layer; 
	/// For example:
	///		1. Pick some features from a StoreID field;
	///		2. Select a field used for storing the corresponding name of stores
	/// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("3391532C-6E4C-4b15-9807-AA5003D5FC9A")]
	public class StoreSetupLayerFieldsPage :	BaseStaticTextImagePage
	{
    #region WizardParams and Results
		
    ///<summary>
		/// The name of the field to be populated with names of the stores.
    /// The name should be one of the fields of Exisiting Store Layer.
		///</summary>
    private TVCombobox nameFieldCombo;
    /// <summary>
    /// A non-empty value is selected directly; if the combo does not end up showing that name (for
    /// example, the field is absent) or the value is empty, FindSimilarField picks a field from the
    /// candidates "name", "nme" and "id". The fallback dereferences m_table, so it cannot run
    /// before OnLoad assigns it.
    /// </summary>
    [SharedResultProperty(LinkedTo="CS_NameField")]
    [WizardParamProperty]
    public string NameField
    {
        get
        {
            return nameFieldCombo.SelectedFieldName;
        }
        set
        {
            // Make sure Name isn't empty.
            if(value != null && value != "")
            {
                nameFieldCombo.SelectedFieldName = value;
            }
            if (nameFieldCombo.SelectedFieldName != value || value == "")
            {
                ArrayList similarFieldsList = new ArrayList();
                similarFieldsList.Add("name");
                similarFieldsList.Add("nme");
                similarFieldsList.Add("id");
                
                nameFieldCombo.SelectedFieldName = DBUtilitiesDesktop.FindSimilarField((m_table as ITable).Fields,similarFieldsList);
            }
        }
    }
		
    ///<summary>
		/// The name of the field used for store IDs.
		///</summary>
		///
    private TVCombobox idFieldCombo;
    /// <summary>
    /// Unlike NameField, an empty value starts the candidate search only when the combo's current
    /// selection is not already the empty string; the candidate list here runs from "Storeid" to
    /// "Name".
    /// </summary>
    [WizardParamProperty]
    public string ExistingIDField
    {
        get
        {
            return idFieldCombo.SelectedFieldName;
        }
        set
        {
            // Make sure Value isn't empty.
            if(value != null && value != "")
            {
                idFieldCombo.SelectedFieldName = value;
            }
            if (idFieldCombo.SelectedFieldName != value)
            {
                ArrayList similarFieldsList = new ArrayList();
                similarFieldsList.Add("Storeid");
                similarFieldsList.Add("store");
                similarFieldsList.Add("str_id");
                similarFieldsList.Add("str_");
                similarFieldsList.Add("banewid");
                similarFieldsList.Add("id");
                similarFieldsList.Add("Name");
                idFieldCombo.SelectedFieldName =
                    DBUtilitiesDesktop.FindSimilarField((m_table as ITable).Fields,similarFieldsList);
            }
        }
    }
    
    /// <summary>
    /// Reads and writes the text box directly, so the value shows immediately and TextChanged
    /// triggers UpdateControls.
    /// </summary>
    [WizardParamProperty(DefaultValue="")]
    public string NewIDField
    {
        get
        {
            return idFieldTextBox.Text;
        }
        set
        {
            idFieldTextBox.Text = value;
        }
    }

    [SharedResultProperty(LinkedTo="CS_CreateNewIDField")]
    [WizardParamProperty(DefaultValue=false)]
    public bool CreateNewIDField
    {
      get
      {
          return createNewFieldOption.Checked;
      }
		  // Checking one radio button clears the other, and findFieldOption raises CheckedChanged
		  // in both directions, so either branch leads to UpdateControls unless m_cancelEvents is
		  // set.
		  set
		  {
			  if (value)
			  {
				  createNewFieldOption.Checked=true;
			  }
			  else
			  {
          findFieldOption.Checked=true;
			  }
		  }
    }

    /* Returns either the new or the existing ID field name,
     * depending on CreateNewIDField.*/
    [SharedResultProperty(LinkedTo="CS_IDField")]
    public string IDField
    {
      // Example: with CreateNewIDField true and NewIDField "SID", the result is "SID" whatever the
      // ID combo shows.
      get{
        string result;
        result = this.CreateNewIDField ? this.NewIDField : this.ExistingIDField;
        return (result);
      }
    }

    #region Image stuff

    private RadioButton findFieldOption;
    private RadioButton createNewFieldOption;
    private Label label1;
    private Label label2;
    /// <summary>
    /// Assigned in OnLoad; it is used as ITable for field matching, as ITableFields for the combos,
    /// and through DisplayTable for lookups and searches.
    /// </summary>
    protected ESRI.ArcGIS.Carto.IDisplayTable m_table;
		
    // Suppresses control events while the controls are being adjusted
    protected bool							m_cancelEvents;
    private ErrorProvider errorProvider1;
    private TextBox idFieldTextBox;
    private System.ComponentModel.IContainer components;
    private PictureSymbolParamsCtrl pictureSymbolParamsCtrl1;
    /// <summary>
    /// These three fields buffer values given to the picture symbol setters until OnLoad copies
    /// them into pictureSymbolParamsCtrl1; the getters read the control, so a value that was set is
    /// not reported until after OnLoad.
    /// </summary>
    private bool m_usePictureSymbol;
    private string m_imageFilePath;
    private int m_pictureSymbolSize;

    [WizardParamProperty(DefaultValue=false)]
    [ResultProperty(LinkedTo="CS_UsePictureSymbol")]
    public bool UsePictureSymbol
    {
        get { return pictureSymbolParamsCtrl1.UsePictureSymbol; }
        set
        {
            m_usePictureSymbol = value;
        }
    }

    [WizardParamProperty(DefaultValue="")]
    [ResultProperty(LinkedTo="CS_ImageFilePath")]
    public string ImageFile
    {
        get
        {
            return pictureSymbolParamsCtrl1.ImageFilePath;
        }
        set
        {
            m_imageFilePath = value;
        }
    }

    /// <summary>
    /// Defaults to 32, while InitializeComponent starts the control at 0; the buffered value
    /// replaces that 0 in OnLoad.
    /// </summary>
    [WizardParamProperty(DefaultValue=32)]
    [ResultProperty(LinkedTo="CS_PictureSymbolSize")]
    public int PictureSymbolSize
    {
        get { return pictureSymbolParamsCtrl1.PictureSymbolSize; }
        set
        {
            m_pictureSymbolSize = value;
        }
    }

    #endregion
    #endregion WizardParams and Results

    /// <summary>
    /// Constructor
    /// </summary>
    public StoreSetupLayerFieldsPage()
    {
    }

		/// <summary>
		/// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if( components != null )
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Event Handlers        

    /// <summary>
    /// Event Handler. Called when either the "Find Field" or "Create New Field"
    /// radio buttons is checked.
    /// </summary>
    private void findFieldOption_CheckedChanged(object sender, System.EventArgs e)
    {
      // UpdateControls itself sets createNewFieldOption.Checked, which changes this button too;
      // the flag stops that change from calling UpdateControls again.
      if (m_cancelEvents) return;
      UpdateControls();
    }

    private void idFieldTextBox_TextChanged(object sender, System.EventArgs e)
    {
      if (m_cancelEvents) return;
      UpdateControls();
    }
        
		/// <summary>
		/// Called when the form is initialized. The host (application) and 
		/// the wizards object are provided.
		/// </summary>
		/// <param name="application">A reference to the application being hosted.</param>
    public override void Init(object application, ESRI.ArcGIS.esriSystem.IPropertySet wizardParams,
      ESRI.ArcGIS.esriSystem.IPropertySet resultProperties)
		{
            Utilities.InitUICulture();

            // Controls are created here rather than in the constructor, so any property that
            // touches a control must not be used before Init.
            InitializeComponent();
            if (this.CreateGraphics().DpiY > 96)
            {
                // Create diagonal text images are calibrated assuming that
                // there are 96 pixels per inch (ie normal resolution).
                // At high resolutions, such as 120 dpi, the image will
                // be off center and then image will be clipped on the right side
				// Find a safe distance for existing controls from dialog border
				const int SAFE_DISTANCE = 8; // Based on VS2005 designer gap
				// Example: if findFieldOption.Left is 20, the picture control moves to Left 12; if
				// it is below 8, the control is left where it is.
				int maxLeft = findFieldOption.Left - SAFE_DISTANCE;
				if (maxLeft >= 0)
				{
					this.pictureSymbolParamsCtrl1.Left = maxLeft;
				}
            }
            base.Init(application, wizardParams, resultProperties);
        }
        

        public override bool OnLoad()
        {
            // An object that is not an IDisplayTable makes this cast throw; both combos then list
            // only fields that pass the ciStringOnly filter.
            m_table = (IDisplayTable)GetResultProperty("BaseDataset");

            nameFieldCombo.Fields = m_table as ITableFields;
            idFieldCombo.Fields = m_table as ITableFields;
            
            // m_table and the combo fields are set before base.OnLoad, and the buffered picture
            // values are copied after it.
            bool returnvalue = base.OnLoad();
            pictureSymbolParamsCtrl1.UsePictureSymbol = m_usePictureSymbol;
            pictureSymbolParamsCtrl1.ImageFilePath = m_imageFilePath;
            pictureSymbolParamsCtrl1.PictureSymbolSize = m_pictureSymbolSize;
            // Runs after loading so that the enabled states and the Next button match the loaded
            // values.
            UpdateControls();
            return returnvalue;
        }

        public override bool OnNext()
        {
          base.OnNext ();
          // Ensure that if the unique field is new it doesn't already exist
          string newname = idFieldTextBox.Text;
          // FindField returns -1 when no field has that name, so any index of 0 or more means the
          // new name is already taken.
          if (createNewFieldOption.Checked && m_table.DisplayTable.FindField(newname)>=0)
          {
            Utilities.ShowMessage(RMW.GetStr("IDS_FIELDNAMED", this)+newname+
              RMW.GetStr("IDS_ALREADYEXISTS", this));
            return false;
          }

          // Only an existing field is scanned for repeats; a new field has no values yet.
          if (createNewFieldOption.Checked==false)
          {
            if (HasDuplicates(this.ExistingIDField))
            {
              Utilities.ShowMessage(RMW.GetStr("IDS_STOREID_HAS_DUPLICATES", this));
              return false;
            }
          }
          return true;
        }
        
        /// <summary>
        /// Reads only the chosen field through a cursor and stores each value in a Hashtable; it
        /// returns true at the first value already seen. The finally block hides the progressor and
        /// releases the cursor on every exit path, including the early return.
        /// </summary>
        private bool HasDuplicates(string idFieldName)
        {
          ICursor cursor = null;
          ITrackCancel trackCancel = null;
          try
          {
            ITable table = m_table.DisplayTable;
            int recordCount = table.RowCount(null);
        
            trackCancel = ProgressorUtilities.CreateStepProgressor (m_application, RMW.GetStr("IDS_PROCESSING", this),0, (recordCount / 100));
            ProgressorUtilities.ShowProgressor(trackCancel);
        

            trackCancel.Progressor.Message = RMW.GetStr("IDS_SEARCHINGFORDUPLICATES", this);
            int fieldIndex = table.FindField(idFieldName);
            Hashtable table2 = new Hashtable();
            IQueryFilter queryFilter = new QueryFilterClass();
            queryFilter.SubFields = idFieldName;
            cursor = table.Search(queryFilter,true);
            IRow row = cursor.NextRow();
            int count=0;
            while (row != null)
            {
              object val = row.get_Value(fieldIndex);
              if (table2.ContainsKey(val))
              {
                return true;
              }
              else
              {
                table2[val] = val;
              }
              row = cursor.NextRow();
              if (++count % 100 == 0) ProgressorUtilities.DoStep((IStepProgressor) trackCancel);
            }
          }
          finally
          {
            if (trackCancel!=null) ProgressorUtilities.HideProgressor(trackCancel);
            if(cursor!=null) Marshal.ReleaseComObject (cursor);
          }
          return false;
        }

    #endregion Event Handlers

    #region Private Methods

    /// <summary>
    /// Ensures that the dialog's controls display the correct states.
    /// </summary>
    private void UpdateControls()
    {
      m_cancelEvents = true;// Prevent events while adjusting controls
      bool problemFound = false;
      // With no string field to choose from, the page forces new-field mode and disables the find
      // option.
      if (this.idFieldCombo.FieldsCount == 0)
      {
        this.createNewFieldOption.Checked = true;
        this.findFieldOption.Enabled = false;
      }
      if (createNewFieldOption.Checked)
      {
        idFieldTextBox.Enabled = true;
        idFieldCombo.Enabled = false;
        // An empty new name blocks Next; the existing-field choice is not checked here but in
        // OnNext.
        if (idFieldTextBox.Text == null || idFieldTextBox.Text==""){
          problemFound = true;
        }
      }
      else
      {
        idFieldTextBox.Enabled = false;
        idFieldCombo.Enabled = true;
      }
      if (!pictureSymbolParamsCtrl1.ParamsAreOK)
      {
          problemFound = true;
      }
      // Next depends both on the ID input and on the picture control's ParamsAreOK.
      Wizard.EnableNext(!problemFound);

      m_cancelEvents = false;
    }

    #endregion Private Methods

        #region derivated from BaseParamsPage class
    /// <summary>
    /// Adds the store layer name page after base loading, which matches HasChildPages returning
    /// true.
    /// </summary>
    protected override void DefferedSubTreeLoading()
    {
      base.DefferedSubTreeLoading();
      AddPageInternally(new StoreLayerNamePage(), "", "");
    }
    
    #endregion derivated from BaseParamsPage class

        public override bool HasChildPages()
        {
          return true;
        }

        /// <summary>
        /// Each SetChildIndex(x, 0) moves x to the front, so the last call leaves
        /// pictureSymbolParamsCtrl1 frontmost, followed by nameFieldCombo, findFieldOption and so
        /// on back to label1.
        /// </summary>
        private void InitializeComponent()
        {
          this.components = new System.ComponentModel.Container();
          System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StoreSetupLayerFieldsPage));
          this.label1 = new System.Windows.Forms.Label();
          this.nameFieldCombo = new dalraRa.Controls.GPControls.TVCombobox();
          this.label2 = new System.Windows.Forms.Label();
          this.findFieldOption = new System.Windows.Forms.RadioButton();
          this.createNewFieldOption = new System.Windows.Forms.RadioButton();
          this.idFieldCombo = new dalraRa.Controls.GPControls.TVCombobox();
          this.idFieldTextBox = new System.Windows.Forms.TextBox();
          this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
          this.pictureSymbolParamsCtrl1 = new PictureSymbolParamsCtrl();
          ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
          this.SuspendLayout();
          //
          // hintLabel
          //
          resources.ApplyResources(this.hintLabel, "hintLabel");
          //
          // label1
          //
          resources.ApplyResources(this.label1, "label1");
          this.label1.Name = "label1";
          //
          // nameFieldCcombo
          // 
          this.nameFieldCombo.CausesValidation = false;
          resources.ApplyResources(this.nameFieldCombo, "nameFieldCombo");
          this.nameFieldCombo.Fields = null;
          this.nameFieldCombo.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.ciStringOnly;
          this.nameFieldCombo.Name = "nameFieldCombo";
          this.nameFieldCombo.NoneFieldPresent = false;
          this.nameFieldCombo.SelectedFieldName = "";
          this.nameFieldCombo.SelectedIndex = -1;
          this.nameFieldCombo.SelectedName = "";
          this.nameFieldCombo.ShowBDSSummarizations = false;
          this.nameFieldCombo.ShowSummarizations = false;
          // 
          // label2
          // 
          resources.ApplyResources(this.label2, "label2");
          this.label2.Name = "label2";
          // 
          // findFieldOption
          // 
          resources.ApplyResources(this.findFieldOption, "findFieldOption");
          this.findFieldOption.Name = "findFieldOption";
          this.findFieldOption.CheckedChanged += new EventHandler(findFieldOption_CheckedChanged);
          // 
          // createNewFieldOption
          // 
          resources.ApplyResources(this.createNewFieldOption, "createNewFieldOption");
          this.createNewFieldOption.Name = "createNewFieldOption";
          // 
          // idFieldCombo
          // 
          this.idFieldCombo.CausesValidation = false;
          resources.ApplyResources(this.idFieldCombo, "idFieldCombo");
          this.idFieldCombo.Fields = null;
          this.idFieldCombo.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.ciStringOnly;
          this.idFieldCombo.Name = "idFieldCombo";
          this.idFieldCombo.NoneFieldPresent = false;
          this.idFieldCombo.SelectedFieldName = "";
          this.idFieldCombo.SelectedIndex = -1;
          this.idFieldCombo.SelectedName = "";
          this.idFieldCombo.ShowBDSSummarizations = false;
          this.idFieldCombo.ShowSummarizations = false;
          // 
          // idFieldTextBox
          // 
          resources.ApplyResources(this.idFieldTextBox, "idFieldTextBox");
          this.idFieldTextBox.Name = "idFieldTextBox";
          this.idFieldTextBox.TextChanged += new EventHandler(this.idFieldTextBox_TextChanged);
          // 
          // errorProvider1
          // 
          this.errorProvider1.ContainerControl = this;
          // 
          // pictureSymbolParamsCtrl1
          // 
          this.pictureSymbolParamsCtrl1.ImageFilePath = "";
          resources.ApplyResources(this.pictureSymbolParamsCtrl1, "pictureSymbolParamsCtrl1");
          this.pictureSymbolParamsCtrl1.Name = "pictureSymbolParamsCtrl1";
          this.pictureSymbolParamsCtrl1.PictureSymbolSize = 0;
          this.pictureSymbolParamsCtrl1.UsePictureSymbol = false;
          this.pictureSymbolParamsCtrl1.StateChanged += new dalraRa.CustomerStoreSetup.PictureSymbolParamsCtrl.OnStateChanged(this.pictureSymbolParamsCtrl1_StateChanged);
          // 
          // $this
          // 
          resources.ApplyResources(this, "$this");
          this.Controls.Add(this.pictureSymbolParamsCtrl1);
          this.Controls.Add(this.nameFieldCombo);
          this.Controls.Add(this.findFieldOption);
          this.Controls.Add(this.idFieldCombo);
          this.Controls.Add(this.createNewFieldOption);
          this.Controls.Add(this.idFieldTextBox);
          this.Controls.Add(this.label2);
          this.Controls.Add(this.label1);
          this.Name = "StoreSetupLayerFieldsPage";
          this.Controls.SetChildIndex(this.label1, 0);
          this.Controls.SetChildIndex(this.label2, 0);
          this.Controls.SetChildIndex(this.idFieldTextBox, 0);
          this.Controls.SetChildIndex(this.createNewFieldOption, 0);
          this.Controls.SetChildIndex(this.idFieldCombo, 0);
          this.Controls.SetChildIndex(this.findFieldOption, 0);
          this.Controls.SetChildIndex(this.nameFieldCombo, 0);
          this.Controls.SetChildIndex(this.pictureSymbolParamsCtrl1, 0);
          ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
          this.ResumeLayout(false);
          this.PerformLayout();

        }

        /// <summary>
        /// This handler does not check m_cancelEvents, so every picture state change runs
        /// UpdateControls again.
        /// </summary>
        private void pictureSymbolParamsCtrl1_StateChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }    
  }
}
