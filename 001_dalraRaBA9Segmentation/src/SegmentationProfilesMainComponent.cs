using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.CustomerStoreSetup;
using dalraRa.GpFunctions;

namespace dalraRa.BA9Segmentation
{
    /// <summary>
    /// The wizard of the Segmentation Profiles command: a segmentation profile made from a layer
    /// of customers, each coded with its segment, or the project's profiles managed (renamed,
    /// deleted: SegProfilesManagePage). Its pages for a new profile ask the customer layer and its segment
    /// field, the profile base and volume field (SegProfilesVolumeInfoAndProfileBasePage) and the
    /// profile's name; the profile creator writes it as the project's "Segmentation
    /// Profiles/&lt;name&gt;".
    /// </summary>
    [ComVisible(true)]
    [Guid("A4D6C1E2-3B5F-4A78-9C0D-1E2F3A4B5C61")]
    [ClassInterface(ClassInterfaceType.None)]
    public class SegmentationProfilesMainComponent : BaseComponent
    {
        public override string Caption
        {
            get { return "Segmentation Profiles"; }
        }

        public override string DefaultItemName
        {
            get { return "Customer Profile"; }
        }

        public override int Init(object Application, IPropertySet propertySet)
        {
            base.Init(Application, propertySet);
            SegProfilesMainPage mainPage = new SegProfilesMainPage();
            AddPage(mainPage, null, Caption);
            AddPage(new SegProfilesManagePage(), mainPage, Caption, mainPage.PageName + ".Way", ItemActions.ManageExistingItems);
            IBA9WizardPage customersPage = AddPage(new SegProfileCustomersPage(), mainPage, Caption, mainPage.PageName + ".Way", ItemActions.CreateNewItem);
            IBA9WizardPage basePage = AddPage(new SegProfileBasePage(), customersPage, Caption);
            AddPage(new SegProfileNamePage(), basePage, Caption);
            return 0;
        }

        public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
        {
            string name, comments;
            GetBaseParams(resultProperties, out name, out comments);
            IFeatureLayer layer = (IFeatureLayer)GetProperty("SegmentationProfilesCustomersLayer", resultProperties);
            string segmentField = (string)GetProperty("SegmentationProfilesSegmentField", resultProperties);
            string volumeField = GetProperty("SegmentationProfilesVolumeInfoField", resultProperties) as string;
            string profileBase = GetProperty("SegmentationProfilesBaseName", resultProperties) as string;

            IBAFolder folder = (IBAFolder)Utilities.GetActiveProject(m_application).SegmentationProfilesFolder;
            string path = Path.Combine(folder.Path, name);
            // The name page asked before an existing profile of the name is replaced.
            if (Directory.Exists(path))
                Directory.Delete(path, true);
            ISegmentationProfileCreatorProvider provider = GPCreateByTableBase.SegmentationProfileCreatorProvider;
            ISegmentationProfileCreator creator = provider != null ? provider.GetSegmentationProfileCreator() : new GPCreateSegProfileByTableGeocoding();
            creator.CreateProfile((ITable)layer.FeatureClass, segmentField, volumeField, profileBase, path);

            dalraRa.Repository.BAFolderItem item = (dalraRa.Repository.BAFolderItem)folder.GetItem(name, "");
            item.Comments = comments;
            item.Save();
        }
    }

    /// <summary>The first choice: a new profile, or the project's profiles managed.</summary>
    [ComVisible(false)]
    public class SegProfilesMainPage : BaseMainPage
    {
        protected override void SpecializeDialog()
        {
            Label1 = "Make a segmentation profile from your customers, or manage the profiles of the project.";
            OptCreate = "Create a new profile";
            OptManage = "Manage existing profiles";
            // A profile has nothing to open: its list and choice are left out.
            Controls["optView"].Visible = false;
            Controls["lbItems"].Visible = false;
        }

        protected override IBAFolder ItemsFolder
        {
            get { return (IBAFolder)Utilities.GetActiveProject(m_application).SegmentationProfilesFolder; }
        }
    }

    /// <summary>
    /// The profiles of a project, renamed (the profile's folder, where the profile pages and the
    /// study book find it) or deleted at once; an empty name or the name of another profile is
    /// refused with a message.
    /// </summary>
    [ComVisible(false)]
    public class SegProfilesManagePage : BaseManagePage
    {
        public const string MSG_EMPTY_NAME = "The profile name can't be empty.";
        public const string MSG_NAME_IN_USE = "A profile with this name already exists. Choose another name.";

        protected override void SpecializeDialog()
        {
            groupBox1.Text = "Segmentation profiles";
            label1.Text = "Choose the profiles to rename or delete.";
            MSG_ALL_ITEMS_WILL_BE_DELETED = "The selected profiles will be deleted. Do you want to continue?";
        }

        protected override IBAFolder Folder(IBAProject project)
        {
            return (IBAFolder)project.SegmentationProfilesFolder;
        }

        /// <summary>Renaming and deleting are the page's buttons.</summary>
        protected override ManageActionClass[] ItemsActions
        {
            get { return new ManageActionClass[0]; }
        }

        protected override DialogResult ShowRenameDialog(string name, string comments, IBAFolder folder, out string newName, out string newComments)
        {
            DialogResult result = base.ShowRenameDialog(name, comments, folder, out newName, out newComments);
            string message = newName == "" ? MSG_EMPTY_NAME : newName != name && folder.ItemExists(newName, "") ? MSG_NAME_IN_USE : null;
            if (result != DialogResult.OK || message == null)
                return result;
            MsgUtilities.ShowErrorMessage(m_application, message);
            return DialogResult.Cancel;
        }

        protected override void RenameItem(string itemName, string newName, string newComments, string projectName)
        {
            Folder(dalraRa.Repository.BARepository.Default.GetProject(projectName)).GetItem(itemName, "").Name = newName;
            base.RenameItem(itemName, newName, newComments, projectName);
        }
    }

    /// <summary>
    /// The customers of a profile: a point layer of the map and its field holding each customer's
    /// segment code. Results SegmentationProfilesCustomersDataSource (a point layer),
    /// SegmentationProfilesCustomersLayer, SegmentationProfilesSegmentField, and
    /// CS_CreateCustomerProfile (the profile base page follows).
    /// </summary>
    [ComVisible(false)]
    public class SegProfileCustomersPage : BaseWizardPage
    {
        private dalraRa.Controls.Controls.LayersComboboxCtrl cmbLayer;
        private ComboBox cmbSegmentField;

        private void InitializeComponent()
        {
            this.cmbLayer = new dalraRa.Controls.Controls.LayersComboboxCtrl { Name = "cmbLayer", Location = new Point(8, 28), Size = new Size(380, 21) };
            this.cmbSegmentField = new ComboBox { Name = "cmbSegmentField", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(8, 84), Size = new Size(380, 21) };
            this.cmbLayer.OnSelectedDatasetChanged += delegate { FillFields(); };
            this.Controls.Add(new Label { Text = "Which layer holds your customers?", Location = new Point(8, 8), Size = new Size(380, 16) });
            this.Controls.Add(this.cmbLayer);
            this.Controls.Add(new Label { Text = "Which field holds each customer's segment code?", Location = new Point(8, 64), Size = new Size(380, 16) });
            this.Controls.Add(this.cmbSegmentField);
            this.Name = "SegProfileCustomersPage";
            this.Size = new Size(400, 260);
        }

        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            InitializeComponent();
            base.Init(application, wizardParams, resultProperties);
        }

        /// <summary>The point layers of the map.</summary>
        public override bool OnLoad()
        {
            // The layer chosen before stays chosen (going back to the page).
            string chosen = cmbLayer.SelectedName;
            cmbLayer.Filter = dalraRa.Controls.Controls.LayersComboboxCtrl.LayersComboboxFilter.FeaturePoints;
            cmbLayer.Application = m_application;
            cmbLayer.SelectedName = chosen;
            if (cmbLayer.SelectedLayer == null && cmbLayer.ListCount > 0)
                cmbLayer.SelectedIndex = 0;
            return base.OnLoad();
        }

        /// <summary>The text and whole-number fields of the chosen layer.</summary>
        private void FillFields()
        {
            cmbSegmentField.Items.Clear();
            IFeatureLayer layer = Layer;
            IFields fields = layer == null ? null : layer.FeatureClass.Fields;
            for (int i = 0; fields != null && i < fields.FieldCount; i++)
            {
                esriFieldType type = fields.get_Field(i).Type;
                if (type == esriFieldType.esriFieldTypeString || type == esriFieldType.esriFieldTypeInteger || type == esriFieldType.esriFieldTypeSmallInteger)
                    cmbSegmentField.Items.Add(fields.get_Field(i).Name);
            }
        }

        private IFeatureLayer Layer
        {
            get { return cmbLayer.SelectedLayer as IFeatureLayer; }
        }

        public override bool OnNext()
        {
            string error = Layer == null ? "Choose the layer of your customers."
                : cmbSegmentField.SelectedItem == null ? "Choose the field that holds the customers' segment codes." : null;
            if (error != null)
            {
                MsgUtilities.ShowErrorMessage(m_application, error);
                return false;
            }
            return base.OnNext();
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            propertySet.SetProperty("CS_CreateCustomerProfile", true);
            propertySet.SetProperty("SegmentationProfilesCustomersDataSource", CustomersDataSource.POINT_LAYER);
            propertySet.SetProperty("SegmentationProfilesCustomersLayer", Layer);
            propertySet.SetProperty("SegmentationProfilesSegmentField", cmbSegmentField.SelectedItem as string);
        }
    }

    /// <summary>The profile base and volume field page of customer setup, here followed by the profile's name page.</summary>
    [ComVisible(false)]
    public class SegProfileBasePage : SegProfilesVolumeInfoAndProfileBasePage
    {
        public override bool HasChildPages()
        {
            return false;
        }
    }

    /// <summary>The name of the profile, an item of the project's segmentation profiles.</summary>
    [ComVisible(false)]
    public class SegProfileNamePage : BaseNamePage
    {
        protected override void SpecializeDialog()
        {
            label1.Text = "What do you want to name the profile?";
        }

        protected override IBAFolder ItemsFolder(IBAProject project)
        {
            return (IBAFolder)project.SegmentationProfilesFolder;
        }
    }
}
