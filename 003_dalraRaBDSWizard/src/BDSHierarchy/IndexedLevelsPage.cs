/*
 * Edits the index file name, build time, disk space and indexed geography levels of the shared
 * hierarchy model. OnLoad fetches the model from the result properties and applies any serialized
 * hierarchy the wizard supplied. It then binds the hosted WPF view to the model and copies three
 * block parameters into the WinForms controls. Leaving the page, or reading SerializedHierarchy,
 * copies the control values back into the model.
 */
using System.Windows;
using System.Windows.Controls;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;
using dalraRa.CommonPages;

namespace dalraRa.BDSWizard.BDSHierarchy
{
    public partial class IndexedLevelsPage : BaseStaticTextImagePage
    {
        HierarchyInfoViewModel model;
        string m_hierarchyPathFromWizardParams = null;
        string m_serializedModelString = "";

        #region Common Wizard Pages

        public IndexedLevelsPage()
        {
            InitializeComponent();
            // The view is created along with the page's fields, so it is hosted once here and only
            // its DataContext changes on each load.
            this.elementHost1.Child = this.view;
        }

        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            base.Init(application, wizardParams, resultProperties);
            Hint = RMW.GetStr("IDS_WIZARD_HIERARCHY_INDEXED_LEVELS", this);
        }

        public override bool OnLoad()
        {
            // Called when user moves to next page.
            bool success = base.OnLoad();

            HierarchyInfoViewModel modelSave = null;
            model = GetResultProperty("GLvlsModel") as HierarchyInfoViewModel;
            // Handle editing of items coming in from the wizard:
            bool? priorEditingOfModel = GetResultProperty("EditingBDSHierarchyFlag") as bool?;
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
                // The shared model's levels are replaced, not merged: only restored levels that
                // AppliesToModel accepts are kept, so three restored levels with one rejected
                // leave two.
                model.GeographyLevelInfos.Clear();
                foreach (GeographyLevelInfo geoLevel in modelSave.GeographyLevelInfos)
                {
                    if (geoLevel.AppliesToModel(model))
                    {
                        model.GeographyLevelInfos.Add(geoLevel);
                    }
                }
            }

            view.DataContext = model;
            m_textBoxIndexedFileName.Text = model.BDIParams.IndexFileName;
            // NumericUpDown throws if Value falls outside Minimum and Maximum; build time keeps
            // the default range of 0 to 100, and disk space allows 0 to 100000.
            m_numericUpDownTimeToBuild.Value = (decimal)model.BDIParams.TimeToBuild;
            m_numericUpDownDiskSpaceRequired.Value = (decimal)model.BDIParams.DiskSpaceRequired;

            return success;
        }

        // Method to handle any final page processing. Called when user leaves page.
        protected override void WriteResults()
        {
            base.WriteResults();
            UpdateModel();
        }

        private void UpdateModel()
        {
            model.BDIParams.IndexFileName = m_textBoxIndexedFileName.Text;
            // Casting the decimal to int drops any fraction; with the default of zero decimal
            // places the value is already whole.
            model.BDIParams.TimeToBuild = (int)m_numericUpDownTimeToBuild.Value;
            model.BDIParams.DiskSpaceRequired = (int)m_numericUpDownDiskSpaceRequired.Value;
        }

        [WizardParamProperty]
        public string SerializedHierarchy
        {
            get
            {
                // Pulling the control values first makes the serialized text reflect edits made on
                // this page even before WriteResults runs.
                UpdateModel();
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
