/*
 * Wizard page where the user picks the base dataset's string field that holds customer names and
 * the one that links customers to stores, plus segmentation and profile options when the source is
 * a geocode table. OnLoad reads the "BaseDataset" result property and fills both combos from it.
 * It then restores earlier picks or guesses fields by name, and enables or shows the segmentation
 * controls. WriteToPropertySet saves the picks under PageName-prefixed keys and caches both field
 * names, and WriteResults publishes those cached names under "CS_" keys, so it sees the values
 * from the last WriteToPropertySet call. DefferedSubTreeLoading picks the single next page from
 * the creation dataset type.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;

using dalraRa.Controls.GPControls;
using dalraRa.CommonPages;
using dalraRa.Common;
using dalraRa.Repository;

using BAInterfaces;

namespace dalraRa.CustomerStoreSetup
{	
	[Guid("F80166E1-190C-4d00-8DE2-BE291A6E27F5")]
	[ClassInterface(ClassInterfaceType.None)]
    public partial class CustomerSetupLayerFieldsPage : BaseStaticTextImagePage
    {
        private Label label1;
        private Label label3;

        /// <summary>
        /// Null when "BaseDataset" is missing or is not an IDisplayTable; then both combos get null
        /// fields and the field guessing in OnLoad is skipped.
        /// </summary>
        protected IDisplayTable m_table = null;

        private TVCombobox nameFieldCombo;
        private TVCombobox linkFieldCombo;

        /// <summary>
        /// Cached choices, set only in WriteToPropertySet; an empty string means no earlier choice,
        /// so OnLoad falls back to guessing.
        /// </summary>
        protected string m_nameFieldName = "";
        protected string m_linkFieldName = "";
        private CheckBox chbAppendSegmentationCodes;
        private CheckBox chbCreateCustomerProfile;
        private Label labelQuestionAboutProfileName;
        private TextBox tbProfileName;
        private ErrorProvider errorProvider1;
        /// <summary>
        /// Cache for BAProject; it stays null after a failed lookup, so the next get tries again.
        /// </summary>
        private BAInterfaces.IBAProject m_baProject;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomerSetupLayerFieldsPage));
            this.label1 = new System.Windows.Forms.Label();
            this.nameFieldCombo = new dalraRa.Controls.GPControls.TVCombobox();
            this.label3 = new System.Windows.Forms.Label();
            this.linkFieldCombo = new dalraRa.Controls.GPControls.TVCombobox();
            this.chbAppendSegmentationCodes = new System.Windows.Forms.CheckBox();
            this.chbCreateCustomerProfile = new System.Windows.Forms.CheckBox();
            this.labelQuestionAboutProfileName = new System.Windows.Forms.Label();
            this.tbProfileName = new System.Windows.Forms.TextBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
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
            // nameFieldCombo
            // 
            this.nameFieldCombo.CausesValidation = false;
            resources.ApplyResources(this.nameFieldCombo, "nameFieldCombo");
            this.nameFieldCombo.Fields = null;
            this.nameFieldCombo.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.byType_ESRIFIELDTYPESTRING;
            this.nameFieldCombo.Name = "nameFieldCombo";
            this.nameFieldCombo.NoneFieldPresent = false;
            this.nameFieldCombo.SelectedFieldName = "";
            this.nameFieldCombo.SelectedIndex = -1;
            this.nameFieldCombo.SelectedName = "";
            this.nameFieldCombo.ShowBDSSummarizations = false;
            this.nameFieldCombo.ShowSummarizations = false;
            this.nameFieldCombo.Variables = null;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // linkFieldCombo
            // 
            this.linkFieldCombo.CausesValidation = false;
            resources.ApplyResources(this.linkFieldCombo, "linkFieldCombo");
            this.linkFieldCombo.Fields = null;
            this.linkFieldCombo.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.byType_ESRIFIELDTYPESTRING;
            this.linkFieldCombo.Name = "linkFieldCombo";
            this.linkFieldCombo.NoneFieldPresent = true;
            this.linkFieldCombo.SelectedFieldName = "";
            this.linkFieldCombo.SelectedIndex = -1;
            this.linkFieldCombo.SelectedName = "";
            this.linkFieldCombo.ShowBDSSummarizations = false;
            this.linkFieldCombo.ShowSummarizations = false;
            this.linkFieldCombo.Variables = null;
            // 
            // chbAppendSegmentationCodes
            // 
            resources.ApplyResources(this.chbAppendSegmentationCodes, "chbAppendSegmentationCodes");
            this.chbAppendSegmentationCodes.Name = "chbAppendSegmentationCodes";
            this.chbAppendSegmentationCodes.UseVisualStyleBackColor = true;
            // 
            // chbCreateCustomerProfile
            // 
            resources.ApplyResources(this.chbCreateCustomerProfile, "chbCreateCustomerProfile");
            this.chbCreateCustomerProfile.Name = "chbCreateCustomerProfile";
            this.chbCreateCustomerProfile.UseVisualStyleBackColor = true;
            this.chbCreateCustomerProfile.CheckedChanged += new System.EventHandler(this.chbCreateCustomerProfile_CheckedChanged);
            // 
            // labelQuestionAboutProfileName
            // 
            resources.ApplyResources(this.labelQuestionAboutProfileName, "labelQuestionAboutProfileName");
            this.labelQuestionAboutProfileName.Name = "labelQuestionAboutProfileName";
            // 
            // tbProfileName
            // 
            resources.ApplyResources(this.tbProfileName, "tbProfileName");
            this.tbProfileName.Name = "tbProfileName";
            this.tbProfileName.TextChanged += new System.EventHandler(this.tbProfileName_TextChanged);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // CustomerSetupLayerFieldsPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tbProfileName);
            this.Controls.Add(this.labelQuestionAboutProfileName);
            this.Controls.Add(this.chbCreateCustomerProfile);
            this.Controls.Add(this.chbAppendSegmentationCodes);
            this.Controls.Add(this.nameFieldCombo);
            this.Controls.Add(this.linkFieldCombo);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Name = "CustomerSetupLayerFieldsPage";
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.linkFieldCombo, 0);
            this.Controls.SetChildIndex(this.nameFieldCombo, 0);
            this.Controls.SetChildIndex(this.chbAppendSegmentationCodes, 0);
            this.Controls.SetChildIndex(this.chbCreateCustomerProfile, 0);
            this.Controls.SetChildIndex(this.labelQuestionAboutProfileName, 0);
            this.Controls.SetChildIndex(this.tbProfileName, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }


		public CustomerSetupLayerFieldsPage()	
		{
			//
			// Required for Windows Form Designer support
			//
            Utilities.InitUICulture();
			InitializeComponent();
            Caption = RMW.GetStr("IDS_CUSTWIZARD_NAME", this);
			// PageName prefixes every key written by WriteToPropertySet, so changing it changes
			// the stored key names.
			PageName = "BA9CustomerStoreSetup.CustomerSetupLayerFieldsPage";
		}

        #region ICommandPage Members

        public override bool OnLoad()
        {
            // The as-cast yields null rather than throwing when the property holds another type.
            m_table = GetResultProperty("BaseDataset") as IDisplayTable;
            bool result = base.OnLoad();

              // Both combos list the same fields, narrowed to string fields by the FieldsFilter
              // set in InitializeComponent.
              nameFieldCombo.Fields = m_table as ITableFields;
            linkFieldCombo.Fields = m_table as ITableFields;
            
            if (m_table != null)
            {
                // If the saved field no longer exists, the combo keeps a different selection, so
                // the check below sees a mismatch and guesses instead.
                if (m_nameFieldName!="")
                    nameFieldCombo.SelectedFieldName = m_nameFieldName;	
                if ((nameFieldCombo.SelectedFieldName != m_nameFieldName)||
                    (m_nameFieldName == ""))
                {
                    //Try to find a similar one
                    ArrayList perfectMatch = new ArrayList();
                    perfectMatch.Add("name");
                    // The candidate list passed here holds only "name"; how matches are ranked is
                    // decided by FindSimilarField.
                    nameFieldCombo.SelectedFieldName = DBUtilitiesDesktop.FindSimilarField((m_table as ITable).Fields, perfectMatch);
                }

                if (m_linkFieldName!="")
                    linkFieldCombo.SelectedFieldName = m_linkFieldName;	
                if ((linkFieldCombo.SelectedFieldName != m_linkFieldName)||
                    (m_linkFieldName == ""))
                {
                    //Try to find a similar one
                    ArrayList perfectMatch = new ArrayList();
                    // Candidates for the link field are passed in this order, from specific store
                    // identifiers down to the generic "id".
                    perfectMatch.Add("Storeid");
                    perfectMatch.Add("store");
                    perfectMatch.Add("str_id");
                    perfectMatch.Add("str_");
                    perfectMatch.Add("Assign");
                    perfectMatch.Add("id");
                    linkFieldCombo.SelectedFieldName = DBUtilitiesDesktop.FindSimilarField((m_table as ITable).Fields, perfectMatch);
                }
                // The link combo has a none entry (NoneFieldPresent is true), so index -1 is a
                // valid "no link field" choice.
                if ((linkFieldCombo.SelectedIndex < 0)&&(linkFieldCombo.FieldsCount > 0))
                    linkFieldCombo.SelectedIndex = -1;//none in place of the first field
            }

            bool thereIsGeocodeTableToChooseAsadatasource = false;
            // Any exception, such as from reading or unboxing CS_CreationBaseDatasetType, leaves
            // the flag false and hides the segmentation controls.
            try
            {
                thereIsGeocodeTableToChooseAsadatasource = (m_resultProperties != null &&
                    (LayerCreationBaseDataSource)m_resultProperties.GetProperty("CS_CreationBaseDatasetType") == LayerCreationBaseDataSource.GEOCODE_TABLE);
            }
            catch
            {
            }
            bool segmentationTaskExists = DatasetUtilities.SegmentationTaskExists();
            bool segmentationAntensionIsCheckedOut = Utilities.IsSegmentationExtensionLicenseCheckedOut();
            // Enabled needs all three conditions but Visible needs only the first two, so without
            // the checked-out license the controls show greyed out.
            bool thereIsPossibilitiesToCreateProfileFromThis = thereIsGeocodeTableToChooseAsadatasource && segmentationTaskExists && segmentationAntensionIsCheckedOut;
            // could have been disabled (especially for Demand point dataset)

            tbProfileName.Enabled = thereIsPossibilitiesToCreateProfileFromThis;
            chbAppendSegmentationCodes.Enabled = thereIsPossibilitiesToCreateProfileFromThis;
            chbCreateCustomerProfile.Enabled = thereIsPossibilitiesToCreateProfileFromThis;
            labelQuestionAboutProfileName.Enabled = thereIsPossibilitiesToCreateProfileFromThis;
            if (!thereIsPossibilitiesToCreateProfileFromThis)
            {
                // Clearing stops a stale profile name from being written by WriteToPropertySet and
                // WriteResults while the option is unavailable.
                tbProfileName.Clear();
            }

            bool showSegmentationOptions = thereIsGeocodeTableToChooseAsadatasource && segmentationTaskExists;
            tbProfileName.Visible = showSegmentationOptions;
            chbAppendSegmentationCodes.Visible = showSegmentationOptions;
            chbCreateCustomerProfile.Visible = showSegmentationOptions;
            labelQuestionAboutProfileName.Visible = showSegmentationOptions;

            return result;
           
        }

        /// <summary>
        /// Keys look like "BA9CustomerStoreSetup.CustomerSetupLayerFieldsPage.CustomerNameField";
        /// as a side effect the combo selections are copied into m_nameFieldName and
        /// m_linkFieldName for later OnLoad and WriteResults calls.
        /// </summary>
        protected override void WriteToPropertySet(ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
        {
            if (propertySet==null)    return;

            m_nameFieldName = nameFieldCombo.SelectedFieldName;
            m_linkFieldName = linkFieldCombo.SelectedFieldName;

            propertySet.SetProperty(PageName + ".CustomerNameField", (object)m_nameFieldName);
            propertySet.SetProperty(PageName + ".CustomerLinkField", (object)m_linkFieldName);

            propertySet.SetProperty(PageName + ".AppendSegmentationCodes", chbAppendSegmentationCodes.Checked);
            propertySet.SetProperty(PageName + ".CreateCustomerProfile", chbCreateCustomerProfile.Checked);
            propertySet.SetProperty(PageName + ".CustomerProfileName", tbProfileName.Text);
        }

        /// <summary>
        /// Field names come from the cached members rather than the combos, while the checkboxes
        /// and profile text are read live.
        /// </summary>
        protected override void WriteResults(ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
        {
            if (propertySet==null)    return;

            propertySet.SetProperty("CS_NameField", (object)m_nameFieldName);
            propertySet.SetProperty("CS_LinkField", (object)m_linkFieldName);

            propertySet.SetProperty("CS_AppendsegmentationCodes", chbAppendSegmentationCodes.Checked);
            propertySet.SetProperty("CS_CreateCustomerProfile", chbCreateCustomerProfile.Checked);
            propertySet.SetProperty("CS_CustomerProfileName", tbProfileName.Text);
        }

        /// <summary>
        /// For a geocode-table source it first records the customers data source and adds the
        /// segmentation profile page; any exception in those two steps adds the layer name page
        /// instead, as the other branch does.
        /// </summary>
        protected override void DefferedSubTreeLoading()
        {
            base.DefferedSubTreeLoading();
            if (m_resultProperties != null &&
               (int)m_resultProperties.GetProperty("CS_CreationBaseDatasetType") == (int)LayerCreationBaseDataSource.GEOCODE_TABLE)
            {
                try
                {
                    m_resultProperties.SetProperty("SegmentationProfilesCustomersDataSource", CustomersDataSource.GEOCODE_TABLE);
                    this.AddPageInternally(new SegProfilesVolumeInfoAndProfileBasePage(), "", "");
                }
                catch
                {
                    this.AddPageInternally(new CustomerLayerNamePage(), "", "");
                }
            }
            else
            {
                this.AddPageInternally(new CustomerLayerNamePage(), "", "");
            }
        }

        /// <summary>
        /// Always true; DefferedSubTreeLoading adds exactly one child page.
        /// </summary>
        public override bool HasChildPages()
        {
            return true;
        }

        /// <summary>
        /// Tries baseFileName, then "baseFileName 1" up to "baseFileName 999", and returns the
        /// first name with no matching directory under directory; e.g. if "Customers" and
        /// "Customers 1" exist it returns "Customers 2". Only the name is returned, not the
        /// combined path, and baseFileName is returned when all 1000 are taken or an exception
        /// occurs.
        /// </summary>
        public static string GetUniqueFileName(string baseFileName, string directory)
        {
            try
            {
                for (int i = 0; i < 1000; i++)
                {
                    string path = baseFileName + (i > 0 ? " " + i : "");
                    if (!System.IO.Directory.Exists(System.IO.Path.Combine(directory, path)))
                        return path;
                }
            }
            catch { }
            return baseFileName;
        }

        /// <summary>
        /// Resolved on first use from the default repository via the application's project
        /// property; any exception returns null without caching, so the next access retries.
        /// </summary>
        public BAInterfaces.IBAProject BAProject
        {
            get
            {
                try
                {
                    if (m_baProject == null)
                    {
                        ESRI.ArcGIS.Framework.IApplication app = UtilitiesDesktop.GetApplication();

                        IBARepository rep = BARepository.Default;

                        m_baProject = rep.GetProject(Utilities.GetProjectProperty(app));
                    }
                    return m_baProject;
                }
                catch { }
                return null;
            }
        }

        #endregion
    }
}
