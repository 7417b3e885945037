/*
 * Hosts a WPF SelectFieldView inside a WinForms ElementHost so the user can pick the total market
 * count either as a field of the layer chosen earlier in the wizard or as a data collection
 * variable. Init creates the view model and binds it to the view, so it must run before OnLoad or
 * any result property is touched. OnLoad reads the layer name and type from the owner's properties
 * and rebuilds the field list only when either one has changed. The result properties read from
 * and write to that same view model.
 */
using System;
using System.Windows.Forms.Integration;
using System.Linq;
using System.Windows.Controls;

using dalraRa.Controls.Controls;

using dalraRa.Controls.GPControls;
using dalraRa.Common;
using dalraRa.CommonPages;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.TradeArea
{
	public class SelectTMCFieldPage : BaseStaticTextImagePage
	{
		/// <summary>
		/// Created in Init; until then every result property accessor throws a
		/// NullReferenceException.
		/// </summary>
		private SelectFieldViewModel _model;
		/// <summary>
		/// Together with _previousLayerName, remembers the layer last loaded so that returning to
		/// the page with the same layer keeps the user's selection.
		/// </summary>
		private LayerItemType _previousLayerType;
		private string _previousLayerName = string.Empty;
		/// <summary>
		/// Stored by the TMCFieldName setter and applied in OnLoad, because the layer's fields are
		/// only known once the layer is read.
		/// </summary>
		private string _TMCFieldName;

		private System.ComponentModel.IContainer components;
		private ElementHost elementHost1;
		private SelectFieldView m_selectFieldView;

		public SelectTMCFieldPage()
		{
			this.InitializeComponent();
		}

		public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
			Utilities.InitUICulture();

			base.Init(application, wizardParams, resultProperties);

			_model = new SelectFieldViewModel();
			// Online data is shown only when both the account check and the preference are true.
			_model.ShowOnline = AGOUtilities.SignedInWithOrganizationalLevel2Account && GlobalProperties.PreferOnlineData;

			m_selectFieldView.DataContext = _model;
		}

		public string DefaultTMCSummarizationName
		{
			get;
			set;
		}

		public override bool OnLoad()
		{
			var result = base.OnLoad();

			string layerName;
			string layerItemTypeString;
			LayerItemType previousLayerType;
			// Fails if either property is missing or the type string does not parse as a
			// LayerItemType.
			if (!((BaseComponent)Owner).TryGetProperty<string>("MPALayerName", out layerName) ||
				!((BaseComponent)Owner).TryGetProperty<string>("MPALayerType", out layerItemTypeString) ||
				!Enum.TryParse(layerItemTypeString, out previousLayerType))
			{
				throw new BAException("MPALayer isn't found");
			}

			if (layerName == _previousLayerName && previousLayerType == _previousLayerType)
				return result;

			_previousLayerName = layerName;
			_previousLayerType = previousLayerType;

			Variable[] variables = null;
			// Only a local layer supplies fields; Online and Service get an empty array, and any
			// other enum value leaves variables null.
			switch (previousLayerType)
			{
				case LayerItemType.Online:
					variables = new Variable[] {};
					break;
				case LayerItemType.Local:
					var layerReference = new LayerReference { Uri = layerName };
					var layerItem = LayerItemLocal.CreateLayerItemLocal(layerReference.FeatureLayer);
					variables = layerItem.Fields;
					break;
				case LayerItemType.Service:
					variables = new Variable[] {};
					break;
			}
			_model.ShowLayerVariables = previousLayerType == LayerItemType.Local;
			_model.LayerVariables = variables;
			// Preselects the stored name, or falls back to the first variable; e.g. a stored "POP"
			// with fields [A, B] selects A.
			if (!string.IsNullOrEmpty(_TMCFieldName))
			{
				var variable = _model.LayerVariables.FirstOrDefault(x => x.Name == _TMCFieldName);
				if (!variable.IsValid())
				{
					variable = _model.LayerVariables.FirstOrDefault();
				}
				_model.SelectedLayerVariable = variable;
			}
			
			return result;
		}

		#region Result Properties
		[WizardParamProperty]
		[ResultProperty(LinkedTo = "TMCUsesFieldNotSummarization")]
		public bool TMCUsesFieldNotSummarization
		{
			set
			{
				// True maps to SelectionWay.FromLayer and false to FromDataCollection; the getter
				// reverses the mapping.
				_model.FieldSelectionWay = value ? SelectionWay.FromLayer : SelectionWay.FromDataCollection;
			}
			get
			{
				return _model.FieldSelectionWay == SelectionWay.FromLayer;
			}
		}

		[ResultProperty(LinkedTo = "TMCFieldName"), WizardParamProperty(DefaultValue = "")]
		public string TMCFieldName
		{
			set { 
				_TMCFieldName = value;
			}
			get
			{
				// Returns the model's current selection, not the stored _TMCFieldName.
				return _model.SelectedLayerVariable.Name;
			}
		}

		[WizardParamProperty(DefaultValue = ""), ResultProperty(LinkedTo = "TMCSummarizationName")]
		public string TMCSummarizationName
		{
			set
			{
				// A name not found among the variables is ignored, and the previous selection
				// stays.
				var variable = _model.DataCollectionVariables.FirstOrDefault(x => x.Name == value);
				if (variable.IsValid())
				{
					_model.SelectedDataCollectionVariable = variable;
				}
			}
			get
			{
				return _model.SelectedDataCollectionVariable.Name;
			}
		}
		#endregion Result Properties

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectTMCFieldPage));
			this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
			this.m_selectFieldView = new dalraRa.TradeArea.SelectFieldView();
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
			this.SuspendLayout();
			// 
			// elementHost1
			// 
			resources.ApplyResources(this.elementHost1, "elementHost1");
			this.elementHost1.Name = "elementHost1";
			this.elementHost1.Child = this.m_selectFieldView;
			// 
			// SelectTMCFieldPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.elementHost1);
			this.Name = "SelectTMCFieldPage";
			this.Controls.SetChildIndex(this.elementHost1, 0);
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion Component Designer generated code
	}
}
