/*
 * Runs the first wizard page, where the user picks one of seven starting tasks: build a new
 * dataset from standard or own data, edit an existing BDS file, create or load a hierarchy, or
 * create or manage a statistical data collection. Boolean fields hold the choice between visits;
 * OnLoad pushes them onto the radio buttons, and the CheckedChanged handlers call UpdateControls
 * and UpdateErrors to refresh the hint, the enabled inputs and the Next button. WriteResults fills
 * the result property set from the choice; for an existing BDS, WriteBDSToPropertySet loads the
 * definition, matches its tables to the focus map and builds field records. OnNext refuses to
 * leave while the chosen BDS is still a map layer, unless the user removes it.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Display;

using esriBAFRType = dalraRa.Common.QBTField.esriBAFRType;

using BDSLib;
using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.BDSWizard.BDSHierarchy;
using dalraRa.BDSWizard.res;

namespace dalraRa.BDSWizard
{
	[System.Runtime.InteropServices.ComVisible (false)]
	public partial class BDSMainPage : BaseStaticTextImagePage
	{
	    private System.Windows.Forms.SaveFileDialog saveFileDialog;
        /// <summary>
        /// Shows validation errors next to the browse buttons and the statistical data collection
        /// option; UpdateErrors clears and sets them.
        /// </summary>
        private System.Windows.Forms.ErrorProvider EP;
        private OpenFileDialog openFileDialog;
        private TextBox txtOpenFileName;
        private Button btnOpenBrowse;
        private RadioButton rbtStdData;
        private RadioButton rbtOpenExisting;
        private Label label1;
        private RadioButton rbtYourOwnData;
        private RadioButton rbtHierarchy;
        private RadioButton rbtLoadHierarchy;
        private Button m_btnOpenHierarchy;
        private TextBox m_textBoxHierarchy;
        private RadioButton rbtManageExistingStatisticalDC;
        private RadioButton rbtCreateNewStatisticalDC;
        private Label label3;
        private Label label2;
        private Label label4;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// These flags keep the selected option while the page is not shown. The property getters
		/// refresh them from the radio buttons, the setters only store them, and OnLoad copies them
		/// back onto the controls.
		/// </summary>
		bool m_stdDataChecked;
		bool m_ownDataChecked;
		bool m_openBDSChecked;
        bool m_createStatisticalDCChecked;
        bool m_manageStatisticalDCChecked;
		
        /// <summary>
        /// File name restored by ReadFromPropertySet; OnLoad puts it into the text box.
        /// </summary>
        string m_openFileName;

        protected Bitmap m_bitmap;
		/// <summary>
		/// Hint texts loaded in Init; UpdateControls shows the one that matches the checked option.
		/// </summary>
		protected string m_hintStdData;
		protected string m_hintCustomData;
		protected string m_hintEditBDS;
        protected string m_hintPublishCustomData;
        protected string m_hintCreateHierarchy;
        protected string m_hintLoadHierarchy;
        /// <summary>
        /// Set when the user declines to add an existing BDS's missing datasets to the map; OnNext
        /// then keeps the wizard on this page.
        /// </summary>
        bool m_cancelNext = false;
        bool m_createHierarchyChecked;
        bool m_loadHierarchyChecked;
        /// <summary>
        /// Paths of additional tables that could not be opened, so each failure is reported once
        /// per wizard run. OnLoad empties it.
        /// </summary>
        private readonly HashSet<string> m_invalidDatasets = new HashSet<string>();

		public BDSMainPage()
		{
            // The UI culture is set before InitializeComponent so the resources applied there use
            // it.
            Utilities.InitUICulture();
			InitializeComponent();

			// Enable Hierarchy options if the reg key says so
			bool enableHierarchyWizard = false;
            // A missing property or a value that is not "True" or "False" leaves
            // enableHierarchyWizard false, because TryParse writes false when it fails.
            object val = BARegistryUtilities.GetGlobalProperty("EnableHierarchyWizard");
            if (val != null)
            {
                // this is a string of "True" or "False"
                bool.TryParse(val.ToString(), out enableHierarchyWizard);
            }

			// All four hierarchy controls are hidden together; the hierarchy choices exist only
			// when the global property enables them.
			this.rbtHierarchy.Visible = enableHierarchyWizard;
            this.rbtLoadHierarchy.Visible = enableHierarchyWizard;
		    this.m_textBoxHierarchy.Visible = enableHierarchyWizard;
            this.m_btnOpenHierarchy.Visible = enableHierarchyWizard;
		}

		#region Overridden Class Methods
        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
            // The base class runs first, so RMW.GetStr and the resources below have the page
            // context they need.
            base.Init(application, wizardParams, resultProperties);

			m_hintStdData					= RMW.GetStr("IDS_STD_DATA_OPTION_HINT", this);
			m_hintCustomData				= RMW.GetStr("IDS_CUSTOM_DATA_OPTION_HINT", this);
			m_hintEditBDS					= RMW.GetStr("IDS_EDIT_BDS_OPTION_HINT", this);
            m_hintPublishCustomData			= RMW.GetStr("IDS_PUBLISH_CUSTOM_DATA_OPTION_HINT", this);
            m_hintCreateHierarchy			= RMW.GetStr("IDS_CREATE_HIERARCHY_OPTION_HINT", this);
            m_hintLoadHierarchy				= RMW.GetStr("IDS_EDIT_HIERARCHY_OPTION_HINT", this);

			// Loaded once per Init from the assembly's embedded resources; OnLoad shows it as the
			// page image.
			m_bitmap = new Bitmap(this.GetType().Assembly.GetManifestResourceStream(
				"dalraRa.BDSWizard.res.Analysis_Layer_Setup.bmp"));
		}

		public override bool OnLoad()
		{
		    // The base result is returned at the end, after the controls have been synchronized.
		    bool onLoad = base.OnLoad();

            // clear invalid datasets so it can be reocount with new wizard run
            m_invalidDatasets.Clear();

			base.Hint = m_hintStdData;
			base.Image = m_bitmap;
			txtOpenFileName.Text = m_openFileName;
            // Without an organizational level 2 sign-in, or when the statistical data collection
            // service is not supported, neither statistical data collection option may stay
            // selected from an earlier visit.
            if ((!Common.AGOUtilities.SignedInWithOrganizationalLevel2Account) ||
                (!GEClient.Geoenrichment.IsStatisticalDataCollectionsSupported))
            {
                m_createStatisticalDCChecked = false;
                m_manageStatisticalDCChecked = false;
            }
			// if nothing is selected, select something
            if (!(m_stdDataChecked || m_ownDataChecked || m_openBDSChecked || m_createHierarchyChecked || m_loadHierarchyChecked || m_createStatisticalDCChecked || m_manageStatisticalDCChecked))
            {
                m_stdDataChecked = true;
            }

            // If no standard dataset is installed, a pending standard-data choice moves to own
            // data; for example, a first run with no dataset ends with own data checked.
            rbtStdData.Enabled = DatasetUtilities.IsDatasetAvailable;
            if (!rbtStdData.Enabled && m_stdDataChecked)
            {
                m_stdDataChecked = false;
                m_ownDataChecked = true;
            }

            // The manage option needs both the sign-in and service support. The create option is
            // disabled only when the user is signed in but the service is unsupported; without a
            // sign-in it stays enabled so that checking it can start a sign-in.
            rbtManageExistingStatisticalDC.Enabled = AGOUtilities.SignedInWithOrganizationalLevel2Account && GEClient.Geoenrichment.IsStatisticalDataCollectionsSupported;
            if (AGOUtilities.SignedInWithOrganizationalLevel2Account && (!GEClient.Geoenrichment.IsStatisticalDataCollectionsSupported))
            {
                rbtCreateNewStatisticalDC.Enabled = false;
            }

			// Setting Checked raises the CheckedChanged handlers, so UpdateControls and
			// UpdateErrors may already run here; the calls below refresh once more after every
			// button has its final state.
			rbtStdData.Checked             = m_stdDataChecked;
			rbtYourOwnData.Checked         = m_ownDataChecked;
			rbtOpenExisting.Checked        = m_openBDSChecked;
            rbtHierarchy.Checked           = m_createHierarchyChecked;
            rbtLoadHierarchy.Checked       = m_loadHierarchyChecked;
            rbtCreateNewStatisticalDC.Checked = m_createStatisticalDCChecked;
            rbtManageExistingStatisticalDC.Checked = m_manageStatisticalDCChecked;

			UpdateControls();
			UpdateErrors();
		    return onLoad;
		}

	    public override bool OnNext()
		{
		    // Both the base result and CheckMapLayers must pass. CheckMapLayers does nothing
		    // unless the existing-BDS option is checked.
		    bool onNext = base.OnNext();
			string sFileName = "";
			sFileName = txtOpenFileName.Text;

		    onNext &= CheckMapLayers(sFileName);

		    // m_cancelNext is only set inside WriteBDSToPropertySet, which runs only for the
		    // existing-BDS option, so the flag matters only with that option.
		    if (m_cancelNext && OpenExistingBDSChecked)
		        return false;

		    return onNext;
		}

		// Read from the propertyset the user properties that were written out in WriteToPropertySet()
		protected override void ReadFromPropertySet(IPropertySet propertySet)
		{
			// The property may be missing, for example on the first run; any failure reading it
			// leaves an empty file name.
			try
			{
                this.m_openFileName = (string)propertySet.GetProperty(this.PageName + ".OpenFileName");
			}
            catch
			{
				m_openFileName = "";
			}
		}

		// Write these properties to the propertyset because the framework can not serialize it as a user property nor figures it out.
		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
			// Uses the same page-scoped key that ReadFromPropertySet reads.
			propertySet.SetProperty(this.PageName + ".OpenFileName", txtOpenFileName.Text);
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			// Both flags are reset at the start, so a choice made on an earlier pass cannot stay
			// in effect; later branches set them again where needed.
			m_cancelNext = false;
			propertySet.SetProperty("EditingBDSHierarchyFlag", false);

			// Only the existing-BDS branch sets this flag to true, inside WriteBDSToPropertySet
			// once the definition has loaded.
			if(!this.rbtOpenExisting.Checked)
				propertySet.SetProperty("BDS.EditExistingBDSFlag", false);

			// Hierarchy creation and the statistical data collection options match none of these
			// branches, so for them only the two flags above are written.
			if (rbtStdData.Checked || rbtYourOwnData.Checked)
			{
				// Standard Data and Custom Data are used to create new BDS's so the supporting tables need to be null
				propertySet.SetProperty("BDS.MainLayer",             null);
				// Empty lists rather than null are written for the additional tables and their ID
				// field names.
				propertySet.SetProperty("BDS.Additional",            new ArrayList());
				propertySet.SetProperty("BDS.AdditionalIDFieldNames",new ArrayList());
				propertySet.SetProperty("BDS.SelectedFields",        null);
				propertySet.SetProperty("BDS.CalcFields",            null);
				propertySet.SetProperty("BDS.ResultFields",          null);
				propertySet.SetProperty("BDS.SelectedFieldRecords",  null);
			}
			else if (this.rbtLoadHierarchy.Checked)
			{
				// We want to open an existing hierarchy and edit that.
                HierarchyInfoViewModel model;

                // We need to clean up the progress bar even if an exception is thrown.
                ITrackCancel pTrackCancel = new CancelTrackerClass();
                // The progress dialog is tied to this page's window handle. StepValue is 1 and
                // cancelling is disabled, so the spiral animation is the only feedback while the
                // hierarchy loads.
                IProgressDialogFactory pProgressDialogFactory = new ProgressDialogFactoryClass();
                IStepProgressor pStepProgressor = pProgressDialogFactory.Create(pTrackCancel, this.Handle.ToInt32());
                pStepProgressor.StepValue = 1;
                IProgressDialog2 pProgressDialog2 = pStepProgressor as IProgressDialog2; 
	        
                pProgressDialog2.Title = "Loading";
                pProgressDialog2.Animation = esriProgressAnimationTypes.esriProgressSpiral;
                pProgressDialog2.CancelEnabled = false;
                
				// First ask if we've already loaded a hierarchy
			    try
			    {
			        // If reading the result property throws, a new model is created and stored
			        // under "GLvlsModel" so later reads find it.
			        model = GetResultProperty("GLvlsModel") as HierarchyInfoViewModel;
			    }
			    catch
			    {
			        model = new HierarchyInfoViewModel();
			        propertySet.SetProperty("GLvlsModel", model);
			    }
			
                // The finally block hides the progressor whether or not loading succeeds; a load
                // exception still leaves this method, and EditingBDSHierarchyFlag is then not set
                // to true.
                try
                {
                    // Point our view model at the hierarchy the user selected so they can edit it.
				    model.LoadHierarchyAndBDSFolder(m_textBoxHierarchy.Text, pTrackCancel);
                }
                finally
                {
                    dalraRa.Common.ProgressorUtilities.HideProgressor(pTrackCancel);
                  
                }
                propertySet.SetProperty("EditingBDSHierarchyFlag", true);	
                

                // Returns before the existing-BDS branch; the options are radio buttons in one
                // container, so only one branch can apply anyway.
                return;
			}
			else if (this.rbtOpenExisting.Checked)
			{
				// The file name is stored before the definition is read, so it is present even if
				// loading fails and WriteBDSToPropertySet returns early.
				propertySet.SetProperty("BDS.FileName", txtOpenFileName.Text);
				WriteBDSToPropertySet(propertySet, m_wizardParams, txtOpenFileName.Text);
			}
		}

	    /// <summary>
	    /// Each option property pairs a getter that refreshes its flag from the radio button with a
	    /// setter that only stores the flag for OnLoad to apply.
	    /// </summary>
	    [WizardParamProperty(DefaultValue = false)]
        [ResultProperty]
		public bool CreateHierarchyChecked
		{
            get
            {
                // Reading the property also updates the flag, so the flag matches the screen after
                // any read.
                m_createHierarchyChecked = rbtHierarchy.Checked;
                return m_createHierarchyChecked;
            }
            set { m_createHierarchyChecked = value; }
		}


        [WizardParamProperty(DefaultValue = false)]
        [ResultProperty]
        public bool LoadHierarchyChecked
        {
            get
            {
                m_loadHierarchyChecked = rbtLoadHierarchy.Checked;
                return m_loadHierarchyChecked;
            }
            set { m_loadHierarchyChecked = value; }
        }

        /// <summary>
        /// Standard data is the only option whose default is true, matching the fallback in OnLoad.
        /// </summary>
        [WizardParamProperty(DefaultValue = true)]
        [ResultProperty]
		public bool CreateStandardChecked
		{
            get
            {
                m_stdDataChecked = rbtStdData.Checked;
                return m_stdDataChecked;
            }
            set { m_stdDataChecked = value; }
		}

        [ResultProperty]
        [WizardParamProperty]
		public bool CreateOwnDataChecked
		{
            get
            {
                m_ownDataChecked = rbtYourOwnData.Checked;
                return m_ownDataChecked;
            }
            set { m_ownDataChecked = value; }
		}


        [WizardParamProperty]
        [ResultProperty]
		public bool OpenExistingBDSChecked
		{
            get
            {
                m_openBDSChecked = rbtOpenExisting.Checked;
                return m_openBDSChecked;
            }
            set { m_openBDSChecked = value; }
		}

        /// <summary>
        /// This choice is shared with the result property named in LinkedTo instead of being a
        /// plain result property of this page.
        /// </summary>
        [WizardParamProperty]
        [SharedResultProperty(LinkedTo = "SDC.CreateNewSDC")]
        public bool CreateStatisticalDCChecked
        {
            get
            {
                m_createStatisticalDCChecked = rbtCreateNewStatisticalDC.Checked;
                return m_createStatisticalDCChecked;
            }
            set
            {
                m_createStatisticalDCChecked = value;
            }
        }

        [WizardParamProperty]
        [ResultProperty]
        public bool ManageStatisticalDCChecked
        {
            get
            {
                m_manageStatisticalDCChecked = rbtManageExistingStatisticalDC.Checked;
                return m_manageStatisticalDCChecked;
            }
            set
            {
                m_manageStatisticalDCChecked = value;
            }
        }

        #endregion Overridden Class Methods

		#region Class Private Methods
        /// <summary>
        /// If the bds to be opened is already in an opened document then we can't open the bds for editting.
        /// </summary>
        /// <param name="bdsFilename"></param>
        /// <returns>True if the file was not open already. False otherwise</returns>
        private bool CheckMapLayers(string bdsFilename)
        {
            // Stays true when the existing-BDS option is not checked or the file name is empty.
            bool ok = true;
            if (OpenExistingBDSChecked)
            {
                IFeatureLayer pFeatureLayer = null;
                if (bdsFilename != "")
                {
                    // Opens the BDS as a feature class and searches the focus map for a layer over
                    // the same class.
                    using (new WaitCursor())
                    {
                        try
                        {
                            // Check if the file dropped into ArcMap is already loaded
                            IFeatureClass pFC = dalraRa.Common.DBUtilitiesDesktop.OpenFeatureClass(bdsFilename);
                            pFeatureLayer = dalraRa.Common.DBUtilitiesDesktop.FindFeatureLayerByFeatureClass(ArcMap.Document.FocusMap, pFC);
                        }
                        catch (Exception)
                        {
                            // A file that cannot be opened is reported and blocks Next;
                            // pFeatureLayer is reset so no removal prompt follows.
                            Utilities.ShowMessage(this.Handle, RMW.GetStr("IDS_ERR_CANT_OPEN", this) + " '" + bdsFilename + "'", (int)MessageBoxButtons.OK | (int)MessageBoxIcon.Exclamation);
                            ok = false;
                            pFeatureLayer = null;

                        }
                    }
                }

                if (pFeatureLayer != null)
                {
                    // The BDS is shown in the map; it may only be opened for editing if the user
                    // agrees to remove that layer first.
                    ok = false;	// cancel this OnNext
                    string msg = RMW.GetStr("IDS_MSG_CANT_OVERWRITE_BDS_IN_MAP", this);
                    // The message template takes the layer name as its only argument, placed at
                    // {0}.
                    msg = String.Format(msg, pFeatureLayer.Name);
                    if (Utilities.ShowMessage(this.Handle, msg, (int)MessageBoxButtons.YesNo | (int)MessageBoxIcon.Exclamation) == (int)DialogResult.Yes)
                    {
                        // After the layer is removed, ok becomes true and the wizard may continue.
                        dalraRa.Common.UtilitiesDesktop.RemoveLayerFromMap(pFeatureLayer);
                        ok = true;
                    }
                    else
                    {
                        // return false to stay with current page
                        return false;
                    }
                }
            }
            return ok;		
        }
        #endregion Class Private Methods

        #region Controls' Change Handlers
        private void btnOpenBrowse_Click(object sender, System.EventArgs e)
		{
			// The chosen file name goes to the text box, whose TextChanged handler calls
			// UpdateErrors.
			if (openFileDialog.ShowDialog () == DialogResult.OK)
			{
				txtOpenFileName.Text = openFileDialog.FileName;
			}
		}

		private void boxOpenFileName_TextChanged(object sender, System.EventArgs e)
		{
			UpdateErrors();
		}

		private void rbtStdData_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControls();
		}

		private void rbtYourOwnData_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControls();
		}

		private void rbtOpenExisting_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControls();
			UpdateErrors();
		}

		private void UpdateErrors()
		{
			// All error marks are cleared and Next is enabled first; each check below can disable
			// Next again and return, so at most one error is shown at a time.
			EP.SetError(btnOpenBrowse, "");
            EP.SetError(m_btnOpenHierarchy, "");
            EP.SetError(rbtCreateNewStatisticalDC, "");
			this.Wizard.EnableNext(true);

			if (OpenExistingBDSChecked)
			{
				// Only the existence of the file is checked here; whether it is a readable BDS is
				// found in CheckMapLayers and WriteBDSToPropertySet.
				if (!File.Exists(txtOpenFileName.Text))
				{
					EP.SetError(btnOpenBrowse, RMW.GetStr("IDS_ERR_FILE_NOT_FOUND", this));
					this.Wizard.EnableNext(false);
                    return;
				}
			}
			if (rbtLoadHierarchy.Checked)
			{
				if (!File.Exists(m_textBoxHierarchy.Text))
				{
					EP.SetError(m_btnOpenHierarchy, RMW.GetStr("IDS_ERR_FILE_NOT_FOUND", this));
                    this.Wizard.EnableNext(false);
                    return;
                }
			}
            if (rbtCreateNewStatisticalDC.Checked)
            {
                // Without a sign-in the option stays checked, but Next is disabled with an error
                // mark until the user signs in.
                if (!AGOUtilities.SignedInWithOrganizationalLevel2Account)
                { 
                    EP.SetError(rbtCreateNewStatisticalDC, RMW.GetStr("IDS_ERR_NOT_LOGGED_IN", this));
                    this.Wizard.EnableNext(false);
                    return;
                }
                if (!GEClient.Geoenrichment.IsStatisticalDataCollectionsSupported)
                {
                    // When the service does not support statistical data collections, the user is
                    // told once, the option is disabled, and the selection moves to standard data,
                    // or to own data if standard data is disabled.
                    MessageBox.Show(localization.IDS_STATISTICAL_DC_ARE_NOT_SUPPORTED_BY_GE,
                        WizardUtilities.BAMessageBoxTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                    rbtCreateNewStatisticalDC.Enabled = false;

                    this.Wizard.EnableNext(false);
                    if (rbtStdData.Enabled)
                    {
                        // The flag is set together with the radio button so the stored choice
                        // matches the screen.
                        rbtStdData.Checked = m_stdDataChecked = true;
                    }
                    else
                    {
                        rbtYourOwnData.Checked = m_ownDataChecked = true;
                    }

                }
            }
		}

		// Read the BDS from an existing XML file and create a corresponding GLvls file.
		private void WriteBDSToPropertySet(IPropertySet resultPropertySet, IPropertySet wizardParams, string file)
		{
			// Working lists: additional datasets, all field records, calculated field records, and
			// a name-to-record lookup shared by the helpers below.
			ArrayList additional = new ArrayList();
			ArrayList selectedFR = new ArrayList();
			ArrayList calcFieldRecords = new ArrayList();
            Hashtable fieldNameToFR = new Hashtable();

            ILayer featureLayer;
            IDataset dataset;
            IMxDocument pMxDocument;
            HashSet<string> bdsDatasetFilesFs;

			// Create a BDS layer to read the XML file 
			BDSLib.IBDSReader BDSReader = new BDSLib.BDSReader();
			
            BDSLib.IBDSTable bdsTable;
		    string datasets = "";
            
            // A definition that fails to load is reported, and the BDS properties stay as they
            // were.
            try
            {
                // A definition that cannot be read shows an error and leaves this method;
                // EditExistingBDSFlag then stays false from WriteResults.
                BDSReader.Load(file);
            }
            catch 
            {
                Utilities.ShowMessage(this.Handle, RMW.GetStr("IDS_ERR_CANT_OPEN", this) + " '" + file + "'", (int)MessageBoxButtons.OK | (int)MessageBoxIcon.Exclamation);
                return;
            }

            ArrayList datasetsToAdd = new ArrayList();

			// Add main layer feature class to the propertyset
			bdsTable = BDSReader.MainLayer;

			// The main layer's ID field name and its path type are stored whether or not its table
			// can be opened.
			resultPropertySet.SetProperty("BDS.MainLayerIDField", ((BDSLib.IBDSDataSourceInfo)bdsTable.DataSourceInfo).IDFieldName);
			// Only the exact text "Relative" turns on StoreRelativePaths; any other value stores
			// false.
			if (((BDSLib.IBDSDataSourceInfo)bdsTable.DataSourceInfo).PathType == "Relative")
				resultPropertySet.SetProperty("StoreRelativePaths", true);
			else
				resultPropertySet.SetProperty("StoreRelativePaths", false);

            // The table is opened with the directory of the BDS file as base, which is where
            // relative paths in the definition are resolved.
            ITable mainTable = ((BDSLib.IBDSDataSourceInfo)bdsTable.DataSourceInfo).OpenAsTable(System.IO.Path.GetDirectoryName(file));

            // May apply the generalized/detailed option flag here
            mainTable = ApplyGeneralizedDataOption(mainTable as IDataset) as ITable;

			if (mainTable != null)
			{
                pMxDocument = m_application.Document as IMxDocument;
			    // A table already in the focus map is used as is; otherwise it is wrapped in a new
			    // layer and queued for adding, and its path is collected for the prompt shown at
			    // the end.
			    featureLayer = FindDSByTable(pMxDocument.FocusMap, mainTable) as ILayer;
                if (featureLayer == null)
				{
                    string datasetPath = DBUtilities.GetDatasetFilePath(mainTable as IDataset);
                    // If the dataset has no file path, the path and dataset name written in the
                    // definition are combined instead.
                    if (string.IsNullOrEmpty(datasetPath))
                        datasetPath = Path.Combine(((BDSLib.IBDSDataSourceInfo)bdsTable.DataSourceInfo).PathName, ((BDSLib.IBDSDataSourceInfo)bdsTable.DataSourceInfo).Dataset);
					datasets = datasetPath + "\n";
                    featureLayer = WrapDataset(mainTable as IDataset) as ILayer;
                    datasetsToAdd.Add(featureLayer);
				}
                resultPropertySet.SetProperty("BDS.MainLayer", featureLayer);

                // The same set is passed to every TableRecord built for this BDS, the main table
                // and each additional table.
                bdsDatasetFilesFs = new HashSet<string>();
                TableRecord mainTableFields = new TableRecord(mainTable as IDataset, bdsDatasetFilesFs);
				AddFieldsFromBDSTable(bdsTable, mainTableFields, mainTable, ref selectedFR, ref fieldNameToFR);
			}
			else
			{
			    // A main layer that cannot be opened is reported unless its path is already in
			    // m_invalidDatasets, and nothing more is written for this BDS.
			    string datasetName = Path.Combine(((BDSLib.IBDSDataSourceInfo) bdsTable.DataSourceInfo).PathName,
			        ((BDSLib.IBDSDataSourceInfo) bdsTable.DataSourceInfo).Dataset);
                
                if (!m_invalidDatasets.Contains(datasetName))
                {
                    string msg = RMW.GetStr("IDS_MSG_CANT_OPEN_MAIN_LAYER", this) + ": ";
                    msg += "'" + datasetName + "'";
                    Utilities.ShowMessage(this.Handle, msg, (int)MessageBoxButtons.OK | (int)MessageBoxIcon.Exclamation);
                }
				return;
			}

			BDSLib.IBDSTables BDSAddTables = BDSReader.AdditionalTables;
            ArrayList additionalLayerIDFieldNames = new ArrayList();
			// Each additional table is opened, found in or queued for the map, and has its fields
			// added. The first table that cannot be opened ends the method before any field or
			// flag properties are written.
			for (int t = 0; t < BDSAddTables.Count; t++)
			{
				bdsTable = BDSAddTables.GetTable(t);
				ITable table = ((BDSLib.IBDSDataSourceInfo)bdsTable.DataSourceInfo).OpenAsTable(System.IO.Path.GetDirectoryName(file));
				if (table == null)
				{
                    string datasetName = Path.Combine(((BDSLib.IBDSDataSourceInfo)bdsTable.DataSourceInfo).PathName, ((BDSLib.IBDSDataSourceInfo)bdsTable.DataSourceInfo).Dataset);
                    
                    // The path is recorded after reporting, so a later pass of the same wizard run
                    // fails silently on that table.
                    if (!m_invalidDatasets.Contains(datasetName))
                    {
                        string msg = RMW.GetStr("IDS_MSG_CANT_OPEN_ADD_TABLE", this) + ": ";
                        msg += "'" + datasetName + "'";
                        Utilities.ShowMessage(this.Handle, msg, (int)MessageBoxButtons.OK | (int)MessageBoxIcon.Exclamation);
                        m_invalidDatasets.Add(datasetName);
                    }
					return;
				}
                // pMxDocument is already set here, because the method returned above when the main
                // table could not be opened.
                dataset = FindDSByTable(pMxDocument.FocusMap, table);
                if (dataset == null)
                {
                    datasets += Path.Combine(((BDSLib.IBDSDataSourceInfo)bdsTable.DataSourceInfo).PathName, ((BDSLib.IBDSDataSourceInfo)bdsTable.DataSourceInfo).Dataset) + "\n";
                    dataset = WrapDataset(table as IDataset);
                    datasetsToAdd.Add(dataset);
                }
				additional.Add(dataset);

                TableRecord tableFields = new TableRecord(table as IDataset, bdsDatasetFilesFs);
				AddFieldsFromBDSTable(bdsTable, tableFields, table, ref selectedFR, ref fieldNameToFR);
				additionalLayerIDFieldNames.Add(((BDSLib.IBDSDataSourceInfo)bdsTable.DataSourceInfo).IDFieldName);
			}
			
            // The template's literal "\n" sequences become line breaks, and the collected dataset
            // paths, one per line, fill {0}.
            if (datasets != "")
            {
                string msg = RMW.GetStr("IDS_MSG_DATA_MUST_BE_ADDED", this);
                msg = msg.Replace("\\n", "\n");
                datasets = String.Format(msg, datasets);

            }

			// Add calculated fields if any
			TableRecord calcFieldTable = new TableRecord();
			calcFieldTable.Name = "Calculated Fields";
			calcFieldTable.DisplayName = RMW.GetStr("IDS_CALCULATED_FIELDS", this);

			FieldRecord fieldRecord;
			BDSLib.IBDSFields calcFields = BDSReader.CalculatedFields;
            BDSLib.IBDSReader baselineBDSReader = null;

            // If the main table is itself a BDS feature class, its own definition is read so its
            // summarizations can be checked below.
            if (Utilities.IsFeatureClassBDS(mainTable as IFeatureClass))
            {
                string baselineBDSPath = Utilities.GetBDSPath(mainTable as IFeatureClass);
                BDSLib.IBDSReaderProvider2 provider = new BDSLib.BDSReaderProviderClass() as BDSLib.IBDSReaderProvider2;
                baselineBDSReader = provider.GetBDSReader2(baselineBDSPath, true);
            }
			for (int i = 0; i < calcFields.Count; i++)
			{
				// A calculated field keeps its type if its name is a real field of the main table
				// or a summarization in that definition; otherwise it is marked custom.
				fieldRecord = new FieldRecord(calcFields.GetField(i), calcFieldTable);
                // If field name is not a real field name, set type to custom
                if (mainTable.FindField(fieldRecord.Name) == -1)
                {
                    if ((baselineBDSReader == null) || (baselineBDSReader.Summarizations.FindSummarization(fieldRecord.Name) == -1))
                    { // make sure this is not a Quick Calc field
                        fieldRecord.FRType = esriBAFRType.esriBAFRCustom;
                    }
                }

				selectedFR.Add(fieldRecord);
                // Names must be unique across table fields and calculated fields; Hashtable.Add
                // throws on a key that is already present.
                fieldNameToFR.Add(fieldRecord.Name, fieldRecord);
                calcFieldRecords.Add(fieldRecord);
			}

			// get additional fields from Summarizations element
			BDSLib.IBDSSummarizations BDSSummarizations = BDSReader.Summarizations;
			for (int i = 0; i < BDSSummarizations.Count; i++)
			{
				// Summarizations are attached to field records by field name. The Hashtable
				// indexer returns null for an unknown key, so a summarization without a matching
				// field is skipped.
				BDSLib.IBDSSummarization BDSsum = BDSSummarizations.GetSum(i);

				SumRecord sumRec = new SumRecord(BDSsum);
				FieldRecord rec = (FieldRecord)fieldNameToFR[BDSsum.FieldName];
				if (rec != null)
				{
    				// In BDS, Summarizations cannot have their own unique field name. It needs to be
    				// the same as the field it summarizes, e.g. <Summ field="MedAge"..
    				// Therefore we add this information after we create our FieldRecords.

    				sumRec.Field = rec;
    				// The record receives the summarization and gives it its alias and category,
    				// then is marked as summarized.
    				rec.Sums.Add(sumRec);
                    // Copy alias and category from field summary to field
                    sumRec.Alias = rec.Alias;
                    sumRec.Category = rec.Category;
					rec.Summarized = true;
				}
			}

			// selectedFR ends with the calculated fields, so only the part before them is copied
			// and the calculated fields are appended once here.
			ArrayList fields = new ArrayList(selectedFR.GetRange(0, selectedFR.Count - calcFieldRecords.Count));
			fields.AddRange(calcFieldRecords);

            // These properties are written only when every table was opened; the early returns
            // above leave them as WriteResults set them.
            resultPropertySet.SetProperty("BDS.EditExistingBDSFlag", true);
			resultPropertySet.SetProperty("BDS.Additional",				 additional);
			resultPropertySet.SetProperty("BDS.SelectedFields",			 fields);
			resultPropertySet.SetProperty("BDS.CalcFields",				 calcFieldRecords);
			resultPropertySet.SetProperty("BDS.AdditionalIDFieldNames",  additionalLayerIDFieldNames);
			resultPropertySet.SetProperty("BDS.ResultFields",		     selectedFR);

			// m_cancelNext is set only when the user declines to add the missing datasets; with
			// nothing to add, no prompt is shown.
			m_cancelNext = false;
            if (datasetsToAdd.Count != 0)
				{
					if (Utilities.ShowMessage (this.Handle, datasets, (int)System.Windows.Forms.MessageBoxButtons.YesNo | (int)System.Windows.Forms.MessageBoxIcon.Information) == (int)System.Windows.Forms.DialogResult.Yes)
					{
						// Accepting adds the wrapped layers and tables to the focus map.
						AddDatasetsToDoc(datasetsToAdd, pMxDocument);
					}
					else
						m_cancelNext = true;                               
				}
		}

	    private void AddFieldsFromBDSTable(
            IBDSTable bdsTable, 
            TableRecord tableRec, 
            ITable table, 
            ref ArrayList selectedFRs, 
            ref Hashtable fieldNameToFR)
        {
            // get summarizations from quick calc table (if it is BDS in geodatabase)
            BDSLib.IBDSFields pBDSFieldsCol = bdsTable.Fields;
            // Stays null unless the table is a BDS feature class; in that case each field takes
            // its alias and category from the matching summarization of that BDS.
            BDSLib.IBDSSummarizations dbSummarizations = null;
            if ((table != null) && Utilities.IsFeatureClassBDS(table as IFeatureClass))
            {
                BDSLib.IBDSReader baselineBDSReader = dalraRa.Common.Utilities.GetBDSReader(table as IFeatureClass);
                dbSummarizations = baselineBDSReader.Summarizations;
            }

            
            BDSLib.IBDSField pBDSField;
            for (int k = 0; k < pBDSFieldsCol.Count; k++)
            {
                pBDSField = pBDSFieldsCol.GetField(k);
                FieldRecord fieldRecord = new FieldRecord(pBDSField, tableRec);
                // update alias and category from summarization in QE table
                if (dbSummarizations != null)
                {
                    int summarizationIndex = dbSummarizations.FindSummarization(fieldRecord.Name);
                    if (summarizationIndex != -1)
                    {
                        BDSLib.IBDSSummarization dbSummarization = dbSummarizations.GetSum(summarizationIndex);
                        fieldRecord.Alias = dbSummarization.Alias;
                        fieldRecord.Category = dbSummarization.Category;
                    }
                }

                // The first table that supplies a field name wins; a later field with the same
                // name is skipped. Each record is keyed both by name and by its BAHashCode value.
                if (!fieldNameToFR.ContainsKey(fieldRecord.Name))
                {
                    selectedFRs.Add(fieldRecord);
                    fieldNameToFR.Add(fieldRecord.Name, fieldRecord);
                    fieldNameToFR.Add(fieldRecord.BAHashCode(), fieldRecord);
                }
            }
        }

		protected IDataset FindDSByTable(IMap map, ITable table)
		{
			// Returns the matching feature layer or standalone table from the map, or null when
			// neither holds the same dataset.
			IDataset dataset = null;
			IEnumLayer layerEnum = null;
			// If the layer query throws, the layer search is skipped and only the standalone
			// tables are searched.
			try
			{
				UID uid = new UIDClass();
				uid.Value = "{E156D7E5-22AF-11D3-9F99-00C04F6BC78E}";
				// The UID filters which layers are listed, and true asks for layers inside group
				// layers as well.
				layerEnum = (IEnumLayer) map.get_Layers(uid, true);
			}
			catch{}
		
			if (layerEnum != null)
			{
				ILayer pLayer = layerEnum.Next();
				// The loop does not stop at a match, so when several feature layers share the
				// dataset the last one found is returned.
				while (pLayer != null)
				{
					IFeatureLayer pFeatureLayer = pLayer as IFeatureLayer;
					if (pFeatureLayer != null)
					{
						IFeatureClass featureClass = pFeatureLayer.FeatureClass;
						if (DBUtilities.IsSameDataset(featureClass as IDataset, table as IDataset))
							dataset = pFeatureLayer as IDataset;
					}
					pLayer = layerEnum.Next();
				}		
			}

			if (dataset == null)
			{
				// Standalone tables are searched only when no feature layer matched; the first
				// matching table is returned.
				IStandaloneTableCollection pSTC = map as IStandaloneTableCollection;
				for (int iTabIndex = 0; iTabIndex < pSTC.StandaloneTableCount; ++iTabIndex)
				{
					ITable pTable = pSTC.get_StandaloneTable(iTabIndex).Table;
					if (DBUtilities.IsSameDataset(table as IDataset, pTable as IDataset))
					{
						dataset = pSTC.get_StandaloneTable(iTabIndex) as IDataset;
						break;
					}
				}
			}
			return dataset;
		}

		private IDataset WrapDataset(IDataset ds)
		{
			// A feature class is tried first because it is also a table; testing ITable first
			// would turn a feature class into a standalone table.
			IFeatureClass fc = ds as IFeatureClass;
			IFeatureLayer fl;

			if (fc != null)
			{
				fl = new FeatureLayerClass();
				fl.FeatureClass = fc;
				fl.Name = ds.Name;
				return fl as IDataset;
			}

			ITable tab = ds as ITable;
		
			if (tab != null)
			{
				IStandaloneTable stand = new StandaloneTableClass();
				stand.Table = tab;
				stand.Name = ds.Name;
				return stand as IDataset;
			}

			// Anything that is neither a feature class nor a table gives null.
			return null;		
		}

		private void AddDatasetsToDoc(ArrayList datasets, IMxDocument mxDoc)
		{
			bool layerAdded = false;
			bool tableAdded = false;

			IMap map = mxDoc.FocusMap;
			IStandaloneTableCollection stc = map as IStandaloneTableCollection;

			// Each entry is handled by the first kind it matches: feature layer, feature class,
			// standalone table, then plain table. Entries matching none, including null, are
			// skipped.
			foreach(object o in datasets)
			{
				IDataset ds = o as IDataset;
				if (ds != null)
				{
					// check if dataset is feature layer
					IFeatureLayer fl = ds as IFeatureLayer;
					if (fl != null)
					{
						// The false argument is passed to AddLayerToDocument unchanged; its
						// meaning is defined by that helper.
						dalraRa.Common.UtilitiesDesktop.AddLayerToDocument(fl, mxDoc, false);
						layerAdded = true;
					}
					else
					{
						// check if dataset is feature class
						IFeatureClass fc = ds as IFeatureClass;
						if (fc != null)
						{
							fl = new FeatureLayerClass();
							fl.FeatureClass = fc;
							fl.Name = ds.Name;
                            dalraRa.Common.UtilitiesDesktop.AddLayerToDocument(fl, mxDoc, false);
							layerAdded = true;
						}
						else
						{
							// check if dataset is standalone table
							IStandaloneTable st = ds as IStandaloneTable;
							if (st != null)
							{
								stc.AddStandaloneTable(st);
								tableAdded = true;
							}
							else
							{
								// check if dataset is table
								ITable table = ds as ITable;
								if (table != null)
								{
									st = new StandaloneTableClass();
									st.Table = table;
									st.Name = ds.Name;
									stc.AddStandaloneTable(st);
									tableAdded = true;
								}
							}
						}
					}
				}
			}

			// The map view is redrawn only when a layer was added; the table of contents is
			// updated when either a layer or a table was added.
			if (layerAdded)
				(map as IActiveView).Refresh();

			if (layerAdded || tableAdded)
				mxDoc.UpdateContents();
		}

		private void UpdateControls()
	    {
		    // The BDS file inputs are enabled only for the existing-BDS option, and the hierarchy
		    // inputs only for loading a hierarchy.
		    if (rbtOpenExisting.Checked)
		    {
			    txtOpenFileName.Enabled	= true;
                btnOpenBrowse.Enabled	= true;
		    }
		    else
            {
			    txtOpenFileName.Enabled	= false;
			    btnOpenBrowse.Enabled	= false;
		    }

            m_textBoxHierarchy.Enabled = rbtLoadHierarchy.Checked;
            m_btnOpenHierarchy.Enabled = rbtLoadHierarchy.Checked;

            // Each checked option sets its own hint. The radio buttons share one container, so
            // only one is checked and the last matching test decides the hint. The manage option
            // has no hint of its own, so the hint shown before remains.
            if (rbtStdData.Checked)
		    {
                base.Hint = m_hintStdData;
		    }
		    if (rbtYourOwnData.Checked)
            {
                base.Hint = m_hintCustomData;
		    }
		    if (rbtOpenExisting.Checked)
		    {
                base.Hint = m_hintEditBDS;
            }
            if (rbtCreateNewStatisticalDC.Checked)
            {
                base.Hint = m_hintPublishCustomData;
            }
            if (rbtHierarchy.Checked)
            {
                this.Hint = m_hintCreateHierarchy;
            }
            if (rbtLoadHierarchy.Checked)
            {
                this.Hint = m_hintLoadHierarchy;
            }
        }

        /// <summary>
        /// Apply an option to use Generalized or Detailed BDS files based on the current setting ( genBDS = true ) if configured.
        /// If the option is not configured (the file is NULL or empty), the original file will be used.
        /// </summary>
        /// <param name="inDS">Selected point FC or Table</param>
        /// <returns>Generalized file based on the configured setting if available. The input file otherwise.</returns>
        private IDataset ApplyGeneralizedDataOption(IDataset inDS)
        {
            // Return the orignial file if it isn't a feature class
            if (!Utilities.IsFeatureClassBDS(inDS as IFeatureClass))
                return inDS;

            // The BDS reader supplies the names of both the detailed and the generalized datasets.
            IBDSReader2 bdsReader = Utilities.GetBDSReader(inDS as IFeatureClass) as IBDSReader2;

            string detailedFileName = bdsReader.DetailedBDSName;
            string generalizedFileName = bdsReader.GeneralizedBDSName;
            bool useGeneralizedData = GlobalProperties.UseGeneralizedData;

            string outputGenOrDetailedBDSDSName = "";

            // Generalized file is defined and useGeneralizedData is true
            if (generalizedFileName != "")
            {
                if (useGeneralizedData)
                    outputGenOrDetailedBDSDSName = generalizedFileName;
            }

            // Detailed file is defined and useGeneralizedData is false
            if (detailedFileName != "")
            {
                if (!useGeneralizedData)
                    outputGenOrDetailedBDSDSName = detailedFileName;
            }

            // Return the orignial file if none of the options is defined (empty string)
            if (outputGenOrDetailedBDSDSName != "")
            {
                IWorkspace inputDSWorkspace = inDS.Workspace;
                try
                {
                    // The chosen name is opened in the same workspace as the input; a cast or open
                    // failure falls back to the input dataset.
                    IFeatureWorkspace workspace = (IFeatureWorkspace) inputDSWorkspace;
                    IFeatureClass fc = workspace.OpenFeatureClass(outputGenOrDetailedBDSDSName);
                    if (fc != null)
                        return fc as IDataset;
                }
                catch
                {
                }
            }

            return inDS;
        }

        #endregion Controls' Change Handlers

        private void rbtHierarchy_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControls();
            UpdateErrors();
        }

        private void rbtLoadHierarchy_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControls();
            UpdateErrors();
        }

        private void m_btnOpenHierarchy_Click(object sender, EventArgs e)
        {
            // A new dialog is created on each click, limited to XML files; a chosen file goes into
            // the text box, whose TextChanged handler calls UpdateErrors.
            OpenFileDialog pOpenFileDialog = new OpenFileDialog();
            pOpenFileDialog.Filter = "Hierarchy Files|*.xml";
            pOpenFileDialog.Title = "Select hierarchy to edit";
            if (pOpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                m_textBoxHierarchy.Text = pOpenFileDialog.FileName;
            }

        }

        private void m_textBoxHierarchy_TextChanged(object sender, EventArgs e)
        {
            UpdateErrors();
        }

        private void rbtCreateNewStatisticalDC_CheckedChanged(object sender, EventArgs e)
        {
            // The sign-in attempt runs before UpdateErrors, so a successful sign-in is already
            // seen by its sign-in check.
            if ((!AGOUtilities.SignedInWithOrganizationalLevel2Account) && (rbtCreateNewStatisticalDC.Checked))
            {
                AGOUtilities.AttemptSignIn(true, true);      
            }
            UpdateControls();      
            UpdateErrors();
        }

        private void rbtManageExistingStatisticalDC_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControls();   
            UpdateErrors();
        }

        bool IsLoggedUnderL2Account
        {
            get { return true; }

        }
	}

}
