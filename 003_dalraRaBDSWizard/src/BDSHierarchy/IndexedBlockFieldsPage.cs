/*
 * Shows and edits the indexed block field settings of the shared hierarchy model in a hosted WPF
 * view, with a property grid for the selected field. The wizard can first hand in a serialized
 * hierarchy and a folder path through the two parameter properties. OnLoad then rebuilds a
 * temporary model from them and copies its block parameters into the shared model it fetches from
 * the result properties. The view is bound to those block parameters, and a change of the selected
 * field refreshes the property grid.
 */
using System.Windows;
using System.Windows.Controls;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;
using dalraRa.CommonPages;

namespace dalraRa.BDSWizard.BDSHierarchy
{
    public partial class IndexedBlockFieldsPage : BaseStaticTextImagePage
    {
        HierarchyInfoViewModel model;
        IndexedBlockFieldsView view;
        /// <summary>
        /// Folder path and serialized text stored by the wizard setters and consumed by OnLoad; an
        /// empty text means nothing is waiting to be applied.
        /// </summary>
        string m_hierarchyPathFromWizardParams = null;
        string m_serializedModelString = "";

        #region Common Wizard Pages

        public IndexedBlockFieldsPage()
        {
            InitializeComponent();
        }

        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            base.Init(application, wizardParams, resultProperties);
            Hint = RMW.GetStr("IDS_WIZARD_HIERARCHY_INDEXED_BLOCK_FIELDS", this);
        }

        public override bool OnLoad()
        {
            // Called when user moves to next page.
            bool success = base.OnLoad();

            model = GetResultProperty("GLvlsModel") as HierarchyInfoViewModel;
            HierarchyInfoViewModel modelSave = null;
            // Handle editing of items coming in from the wizard:
            bool? priorEditingOfModel = GetResultProperty("EditingBDSHierarchyFlag") as bool?;
            // A missing flag and a false flag both pass, so stored wizard text is applied unless
            // the hierarchy is already being edited. Clearing the text afterward means it is
            // applied only on the first load that sees it.
            if ((priorEditingOfModel != true) && (!string.IsNullOrEmpty(m_serializedModelString)))
            {
                modelSave = new HierarchyInfoViewModel();
                modelSave.BDSDirectory = m_hierarchyPathFromWizardParams; ;
                modelSave.SetHierarchyAsText(m_serializedModelString);
                modelSave.OnGeoLevelsChanged();
                m_serializedModelString = "";
            }
            if (modelSave != null)
            {   // Set the param from the Wizard:
                model.BDIParams.CopyFrom(modelSave.BDIParams);
            }
            model = GetResultProperty("GLvlsModel") as HierarchyInfoViewModel;

            view = new IndexedBlockFieldsView();
            view.DataContext = model.BDIParams;
            elementHost1.Child = view;

            model.BDIParams.PropertyChanged +=BDIParams_PropertyChanged;

            return success;
        }

        private void BDIParams_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of SelectedBlockField reaches the grid; other property changes are
            // ignored.
            if (e.PropertyName == "SelectedBlockField")
            {
                this.propertyGrid1.SelectedObject = model.BDIParams.SelectedBlockField;
            }
        }

        [WizardParamProperty]
        public string SerializedHierarchy
        {
            get
            {
                return model.GetHierarchyAsText();
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                { m_serializedModelString = value; }
            }
        }

        [WizardParamProperty]
        public string HierarchyFolderPath
        {
            get
            {
                return model.BDSDirectory;
            }
            set
            {
                m_hierarchyPathFromWizardParams = value;
            }
        }

        #endregion
    }
}
