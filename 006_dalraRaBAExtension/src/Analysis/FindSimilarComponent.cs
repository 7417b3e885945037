using System;
using System.Runtime.InteropServices;

using BAInterfaces;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;
using dalraRa.GpFunctions;

namespace dalraRa.Analysis
{
	/// <summary>
	/// Find similar (BAFindSimilarCommand): a layer, one of its features as the reference and
	/// numeric fields give the layer's other features ranked by likeness to the reference
	/// (GPFindSimilar), as a new layer item of the project's analyses.
	/// </summary>
	[ComVisible(true)]
	[Guid("4F1C8A2E-9D36-4B57-8E0A-C2D4F6B8A013")]
	[ClassInterface(ClassInterfaceType.None)]
	public class FindSimilarComponent : BaseAnalysisComponent
	{
		public override string Name
		{
			get { return "Find Similar"; }
		}

		public override string Caption
		{
			get { return "Find Similar"; }
		}

		public override string Subcategory
		{
			get { return "Tools"; }
		}

		public override string DefaultItemName
		{
			get
			{
				string name = GetProperty("DefaultName") as string;
				return string.IsNullOrEmpty(name) ? Caption : name;
			}
		}

		/// <summary>Whether the page asks for a reference feature and the fields to compare.</summary>
		protected virtual bool FindSimilar
		{
			get { return true; }
		}

		public override int Init(object Application, IPropertySet propertySet)
		{
			base.Init(Application, propertySet);

			string caption = RMW.GetStr("IDS_ANALYSISWIZARD", typeof(BaseAnalysisComponent));
			IBA9WizardPage layerPage = AddPage(new RankingLayerPage { FindSimilar = FindSimilar }, null, caption);
			AddNamePage(layerPage, false, true, false, caption);
			return 0;
		}

		/// <summary>The function that ranks the features, its parameters filled from the page's results.</summary>
		protected virtual IGPFunction CreateFunction(IPropertySet resultProperties, string outputPath, out IArray parameters)
		{
			GPFindSimilar function = new GPFindSimilar();
			parameters = function.ParameterInfo;
			BaseGPFunction.GPParametersSupport support = function.ParamsSupport;
			support.SetFeatureLayer(GPFindSimilar.INPUT_LAYER, (IFeatureLayer)GetProperty("RankingLayer", resultProperties));
			support.SetValueAsText(GPFindSimilar.REFERENCE_FEATURE, Convert.ToString(GetProperty("RankingReferenceID", resultProperties)));
			support.SetMultiValue(GPFindSimilar.FIELDS, new GPStringTypeClass(), (string[])GetProperty("RankingFields", resultProperties));
			support.SetDEFeatureClassValue(GPFindSimilar.OUTPUT_FEATURE_CLASS, outputPath);
			return function;
		}

		/// <summary>Makes the analysis item, runs the function into its layer and puts the item on the map.</summary>
		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			string name, comments;
			GetBaseParams(resultProperties, out name, out comments);

			IBAProject project = Utilities.GetActiveProject(m_application);
			IBAFolder folder = project.AnalysesFolder;
			IBAFolderItem item = Repository.BA9RepositoryUtilities.CreateItem(m_application, name, folder);
			string fcPath = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(((IBAMultiLayerItem)item).MainLayerPath);

			IArray parameters;
			IGPFunction function = CreateFunction(resultProperties, fcPath, out parameters);
			try
			{
				ExecuteGPFunction(function, parameters);
			}
			catch
			{
				MultiLayerItemUtilities.DeleteItem(name, folder, m_application);
				throw;
			}

			SaveItem(item, folder, wizardParams, comments, "Failed to create " + Caption);
		}
	}
}
