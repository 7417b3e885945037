/*
 * Wizard page that shows the base types of the hierarchy model taken from the result property
 * "GLvlsModel" in a hosted WPF view, and edits the selected type in a property grid. On load,
 * unless the wizard is editing an existing hierarchy, a hierarchy passed in as text through
 * SerializedHierarchy is parsed once. Its base types that apply to the shared model then replace
 * the model's own. SerializedHierarchy and HierarchyFolderPath read from that model, so both need
 * OnLoad to have run first.
 */
using ESRI.ArcGIS.esriSystem;
using dalraRa.CommonPages;
using dalraRa.Common;

namespace dalraRa.BDSWizard.BDSHierarchy
{
	class BaseTypesPage : BaseStaticTextImagePage
	{
		BaseTypesView _view = new BaseTypesView();
		HierarchyInfoViewModel model;
		/// <summary>
		/// Holds the text from the SerializedHierarchy setter until OnLoad consumes it; OnLoad
		/// resets it to empty so the text is applied only once.
		/// </summary>
		private string m_serializedModelString = "";

		public BaseTypesPage()
		{
			InitializeComponent();
			elementHost1.Child = _view;
			_view.SelectedItemChanged += new SelectedItemEventHandler(_view_SelectedItemChanged);
		}

		/// <summary>
		/// Shows whichever base type the view reports as selected; a null NewItem clears the grid.
		/// </summary>
		void _view_SelectedItemChanged(object sender, SelectedItemEventArgs args)
		{
			propertyGrid1.SelectedObject = args.NewItem;
		}

		public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
			base.Init(application, wizardParams, resultProperties);
			Hint = RMW.GetStr("IDS_WIZARD_HIERARCHY_BASE_TYPES", this);
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			base.WriteResults(propertySet);
		}

		string m_hierarchyPathFromWizardParams;
		
		public override bool OnLoad()
		{
			bool returnValue = base.OnLoad();
			object modelObject = m_resultProperties.GetProperty("GLvlsModel");
			model = modelObject as HierarchyInfoViewModel;

			HierarchyInfoViewModel viewModelFromDisk = null;

			bool? editingBDSHierarchyFlag = GetResultProperty("EditingBDSHierarchyFlag") as bool?;
			// A missing flag counts as not editing, so only a true flag skips loading from the
			// serialized text.
			if (editingBDSHierarchyFlag == null || !editingBDSHierarchyFlag.Value)
			{
				if (!string.IsNullOrEmpty(m_serializedModelString))
				{
					viewModelFromDisk = new HierarchyInfoViewModel();
					viewModelFromDisk.BDSDirectory = this.m_hierarchyPathFromWizardParams;
					viewModelFromDisk.SetHierarchyAsText(m_serializedModelString);
					viewModelFromDisk.OnGeoLevelsChanged();
					m_serializedModelString = "";
				}
			}
			
			if(viewModelFromDisk != null)
			{
				// Replaces rather than merges, so if no type in the text applies, the model is
				// left with no base types.
				model.BaseTypes.Clear();
				foreach (BaseTypeInfo baseTypeInfo in viewModelFromDisk.BaseTypes)
				{
					if(baseTypeInfo.AppliesToModel(model))
						model.BaseTypes.Add(baseTypeInfo);
				}
			}
			// Set on every load, even when nothing was read from text, so the view always shows
			// the current shared model.
			_view.DataContext = model;
			return returnValue;
		}
		
		
		private void InitializeComponent()
		{
			this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.label1 = new System.Windows.Forms.Label();
			 ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
			this.SuspendLayout();
			// 
			// elementHost1
			// 
			this.elementHost1.Location = new System.Drawing.Point(206, 16);
			this.elementHost1.Name = "elementHost1";
			this.elementHost1.Size = new System.Drawing.Size(316, 144);
			this.elementHost1.TabIndex = 18;
			this.elementHost1.Text = "elementHost1";
			this.elementHost1.Child = null;
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.Location = new System.Drawing.Point(206, 166);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.Size = new System.Drawing.Size(316, 159);
			this.propertyGrid1.TabIndex = 19;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(206, -1);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(59, 13);
			this.label1.TabIndex = 20;
			this.label1.Text = "Base types";
			// 
			// BaseTypesPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.propertyGrid1);
			this.Controls.Add(this.elementHost1);
			this.Name = "BaseTypesPage";
			this.Controls.SetChildIndex(this.elementHost1, 0);
			this.Controls.SetChildIndex(this.propertyGrid1, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			 ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		
		private System.Windows.Forms.PropertyGrid propertyGrid1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Integration.ElementHost elementHost1;
		
		[WizardParamProperty]
		public string SerializedHierarchy
		{
			get
			{
				return model.GetHierarchyAsText();
			}
			// Empty or null values are ignored, so they never clear text still waiting for OnLoad.
			set
			{
				// Is being used in OnLoad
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
