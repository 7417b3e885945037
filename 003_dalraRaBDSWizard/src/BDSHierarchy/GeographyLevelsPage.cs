/*
 * Wizard page that edits the geography levels of a hierarchy model in a hosted WPF view and shows
 * the selected level in a property grid. OnLoad takes the model from the result property
 * "GLvlsModel". Unless the wizard is editing an existing hierarchy, levels parsed once from the
 * serialized hierarchy text replace the model's own, keeping only those that apply to it. The
 * model is then assigned through the model property, which wires up the view and the change
 * handler. OnNext and the SerializedHierarchy getter both call OnGeoLevelsChanged before the model
 * is used further.
 */
using ESRI.ArcGIS.esriSystem;
using System.Windows.Forms;
using dalraRa.CommonPages;
using dalraRa.BDSWizard.BDSHierarchy;
using dalraRa.Common;
using System.ComponentModel;

namespace dalraRa.BDSWizard.BDSHierarchy
{
	public partial class GeographyLevelsPage : BaseStaticTextImagePage
	{
		HierarchyInfoViewModel __model;
		[WizardParamProperty(CustomName="GLvlsModel")]
		HierarchyInfoViewModel model
		{
			get
			{
				return __model;
			}
			set
			{
				// Only a different instance is wired up, so assigning the same model on a later
				// load does not subscribe model_PropertyChanged a second time.
				if (__model != value)
				{
					__model = value;
					view.DataContext = model;
					view.Init(model);
					model.PropertyChanged += new PropertyChangedEventHandler(model_PropertyChanged);
				}
			}
		}
		
		
		GeographyLevelInfosView view = new GeographyLevelInfosView();

		public GeographyLevelsPage()
		{
			InitializeComponent();
			elementHost2.Child = view;
		}

		public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
			base.Init(application, wizardParams, resultProperties);
			Hint = RMW.GetStr("IDS_WIZARD_HIERARCHY_GEOGRAPHY_LEVELS", this);

		}	

		void model_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only SelectedInfo changes update the grid; all other property changes are ignored.
			if (e.PropertyName == "SelectedInfo")
				propertyGrid1.SelectedObject = model.SelectedInfo;
		}

		string m_hierarchyPathFromWizardParams;
		private string m_serializedModelString = "";

		public override bool OnLoad()
		{
			bool returnValue = base.OnLoad();

			HierarchyInfoViewModel resultModel = GetResultProperty("GLvlsModel") as HierarchyInfoViewModel;

			bool? editingBDSHierarchyFlag = GetResultProperty("EditingBDSHierarchyFlag") as bool?;

			if (editingBDSHierarchyFlag == null || !editingBDSHierarchyFlag.Value)
			{
				if (!string.IsNullOrEmpty(m_serializedModelString))
				{
					HierarchyInfoViewModel viewModelFromDisk = new HierarchyInfoViewModel();
					viewModelFromDisk.BDSDirectory = this.m_hierarchyPathFromWizardParams;
					viewModelFromDisk.SetHierarchyAsText(m_serializedModelString);
					m_serializedModelString = "";
					// Replaces the levels rather than merging; levels from the text that do not
					// apply to resultModel are dropped.
					resultModel.GeographyLevelInfos.Clear();
					foreach (GeographyLevelInfo geoLevelInfo in viewModelFromDisk.GeographyLevelInfos)
					{
						if (geoLevelInfo.AppliesToModel(resultModel))
							resultModel.GeographyLevelInfos.Add(geoLevelInfo);
					}
				}				
			}
			model = resultModel;
			return returnValue;
		}

		public override bool OnNext()
		{
			__model.OnGeoLevelsChanged();
			return base.OnNext();
		}

		[WizardParamProperty]
		public string SerializedHierarchy
		{
			get
			{
				model.OnGeoLevelsChanged();
				return model.GetHierarchyAsText();
			}
			set
			{
				// This string will be used at least in OnLoad
				if (!string.IsNullOrEmpty(value))
					m_serializedModelString = value; 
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
	}
}
