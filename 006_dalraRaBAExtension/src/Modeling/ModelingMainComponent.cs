using System;
using System.Runtime.InteropServices;

using BAInterfaces;
using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.GpFunctions;
using dalraRa.TradeArea;

namespace dalraRa.Modeling
{
	/// <summary>
	/// Modeling (ModelingCommand): saves the parameters of a Huff model, as the predictor
	/// variables page gives them for a store layer, under a name as an item of the project's Models
	/// Parameters folder (item parameter HuffModelVariables), at once or when the task it is
	/// deferred as runs. The Huff trade areas list the saved models and take their parameters
	/// from the one chosen.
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

		/// <summary>A model is an item of the project's Models Parameters folder.</summary>
		public override IBAFolder ItemsFolder(IBAProject project)
		{
			return project.ModelsParametersFolder;
		}

		/// <summary>A model has no report.</summary>
		public override bool MakesReports
		{
			get { return false; }
		}

		/// <summary>Saves the model (GPSaveHuffModel) now or, deferred, as a task that saves it when it runs.</summary>
		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			string name, comments;
			GetBaseParams(resultProperties, out name, out comments);
			HuffModelVariables variables = (HuffModelVariables)GetProperty("PredictorVariables", resultProperties);

			GPSaveHuffModel function = new GPSaveHuffModel();
			IArray parameters = function.ParameterInfo;
			function.ParamsSupport.SetStringValue(GPSaveHuffModel.MODEL_NAME, name);
			function.ParamsSupport.SetStringValue(GPSaveHuffModel.COMMENTS, comments);
			function.ParamsSupport.SetStringValue(GPSaveHuffModel.VARIABLES, variables.GetAsText());
			object defer = GetProperty(TANamePage.DEFER_TASK, resultProperties);
			if (defer is bool && (bool)defer)
				DeferTask(Utilities.GetActiveProject(m_application), GetProperty(TANamePage.DEFER_TASK_NAME, resultProperties) as string,
					name, TaskTypes.BAExecuteFunction, GetType().GUID.ToString(), function, parameters, true);
			else
				ExecuteGPFunction(function, parameters);
		}
	}
}
