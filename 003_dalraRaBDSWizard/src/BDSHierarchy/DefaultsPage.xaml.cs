/*
 * Hosts the WPF DefaultsView in a WinForms wizard page and binds it to the Defaults of the shared
 * hierarchy model stored under the "GLvlsModel" result property. The wizard pushes a serialized
 * hierarchy and a folder path through the WizardParamProperty setters. On load, unless an edit is
 * in progress, that text is parsed into a temporary model and only its Defaults are copied into
 * the shared model.
 */
using ESRI.ArcGIS.esriSystem;
using dalraRa.CommonPages;
using dalraRa.Common;
using BDSHierarchy.WPF;

namespace dalraRa.BDSWizard.BDSHierarchy
{
	internal class DefaultsPage : BaseStaticTextImagePage
	{
		private System.Windows.Forms.Integration.ElementHost elementHost1;

		private HierarchyInfoViewModel model;
		private string m_hierarchyPathFromWizardParams;
		private DefaultsView _view = new DefaultsView();
		private string m_serializedModelString = "";

		public DefaultsPage()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			this.elementHost1.Child = _view;
		}

		public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
			base.Init(application, wizardParams, resultProperties);
			this.Hint = RMW.GetStr("IDS_WIZARD_HIERARCHY_DEFAULTS", this);
		}


		public override bool OnLoad()
		{
			bool result = base.OnLoad();
			this.model = GetResultProperty("GLvlsModel") as HierarchyInfoViewModel;
			
			HierarchyInfoViewModel loadedModel = null;
			// A missing or false editing flag both count as not editing. Clearing the stored text
			// afterwards makes the import happen once, so later visits keep the user's changes.
			if (((GetResultProperty("EditingBDSHierarchyFlag") as bool?) == null || (GetResultProperty("EditingBDSHierarchyFlag") as bool?) == false) && !string.IsNullOrEmpty(m_serializedModelString))
			{
				loadedModel = new HierarchyInfoViewModel();
				loadedModel.BDSDirectory = m_hierarchyPathFromWizardParams;
				loadedModel.SetHierarchyAsText(m_serializedModelString);
				loadedModel.OnGeoLevelsChanged();
				m_serializedModelString = "";
			}

			if (loadedModel != null)
			{
				this.model.Defaults.CopyFrom(loadedModel.Defaults);
			}

			_view.DataContext = this.model.Defaults;
			return result;
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
			this.SuspendLayout();
			// 
			// elementHost1
			// 
			this.elementHost1.Location = new System.Drawing.Point(203, 10);
			this.elementHost1.Name = "elementHost1";
			this.elementHost1.Size = new System.Drawing.Size(329, 314);
			this.elementHost1.TabIndex = 18;
			this.elementHost1.Text = "elementHost1";
			this.elementHost1.Child = null;
			// 
			// DefaultsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.elementHost1);
			this.Name = "DefaultsPage";
			this.Controls.SetChildIndex(this.elementHost1, 0);
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		[WizardParamProperty]
		public string SerializedHierarchy
		{
			get { return this.model.GetHierarchyAsText(); }
			set
			{
				// Empty values are ignored so a blank parameter cannot erase a pending import.
				if(!string.IsNullOrEmpty(value))
					m_serializedModelString = value;
			}
		}

		[WizardParamProperty]
		public string HierarchyFolderPath
		{
			get { return this.model.BDSDirectory; }
			set{ this.m_hierarchyPathFromWizardParams = value;}
		}
		
	}
}
