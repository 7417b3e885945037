using System;
using System.Runtime.InteropServices;

using BAInterfaces;
using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.TradeArea;

namespace dalraRa.Modeling
{
	/// <summary>
	/// Modeling (ModelingCommand): saves the parameters of a Huff model, as the predictor
	/// variables page gives them for a store layer, under a name as an item of the project's Models
	/// Parameters folder (item parameter HuffModelVariables). The Huff trade areas list the saved
	/// models and take their parameters from the one chosen.
	/// </summary>
	[ComVisible(true)]
	[Guid("E5A7C9B1-3D2F-4E86-A0B4-6C8D1F3A5E72")]
	[ClassInterface(ClassInterfaceType.None)]
	public class ModelingMainComponent : BaseComponent
	{
		public override string Name
		{
			get { return "Huff Model"; }
		}

		public override string Caption
		{
			get { return "Huff Model"; }
		}

		public override string Category
		{
			get { return "Modeling"; }
		}

		public override string DefaultItemName
		{
			get { return "Huff Model"; }
		}

		/// <summary>
		/// The store layer page, then the predictor variables page, which brings its name page.
		/// </summary>
		public override int Init(object Application, IPropertySet propertySet)
		{
			base.Init(Application, propertySet);

			string caption = RMW.GetStr("IDS_MODELING", typeof(ModelingMainComponent));
			IBA9WizardPage storePage = AddPage(new BaseWizardPage.LightWeightPageDelegate(typeof(StoreLayerPage)), null, caption);
			AddPage(new BaseWizardPage.LightWeightPageDelegate(typeof(PredictorVariablesPage)), storePage, caption);
			return 0;
		}

		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			string name, comments;
			GetBaseParams(resultProperties, out name, out comments);
			HuffModelVariables variables = (HuffModelVariables)GetProperty("PredictorVariables", resultProperties);

			IBAFolder folder = Utilities.GetActiveProject(m_application).ModelsParametersFolder;
			if (folder.ItemExists(name, ""))
				folder.DeleteItem(name, "");
			IBAFolderItem item = folder.CreateItem(name, "");
			if (item == null)
				throw new BAException("Failed to create the model " + name);

			IPropertySet parameters = new PropertySetClass();
			parameters.SetProperty(HuffModelUtilities.VariablesParameter, variables.GetAsText());
			item.Parameters = parameters;
			((IBACategorizedItem)item).ItemTypeCategory = Category;
			((IBACategorizedItem)item).ItemTypeName = Name;
			item.Comments = comments;
			((IBAPersistentItem)item).Save();
		}
	}
}
