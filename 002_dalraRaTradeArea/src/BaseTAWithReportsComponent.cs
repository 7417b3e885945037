using System;
using System.Runtime.InteropServices;

using BAInterfaces;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;

using dalraRa.Common;
using dalraRa.Reports;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Base of the trade-area components that run either in the foreground (the GP function is
	/// executed here and the new layer added to the map) or in the background (a script handed to
	/// the extension's component processor). PreExecutionActions reads the name page and creates
	/// the trade-area item; PostExecutionActions adds the result to the map and makes the report.
	/// </summary>
	[ComVisible(true)]
	public abstract class BaseTAWithReportsComponent : BaseTAComponent
	{
		/// <summary>The active project and the trade-area item that receives the output.</summary>
		protected IBAProject project;
		protected dalraRa.Repository.BAMultiLayerItem item;

		/// <summary>The name page's values, read by PreExecutionActions.</summary>
		protected string itemName;
		protected string comments;
		protected bool defer;
		protected string deferredTaskName;
		protected bool createRep;

		/// <summary>Makes the report on the new trade areas when createRep is set.</summary>
		public TAReportsComponent ReportsComponent;

		/// <summary>Parameters of the GP tool that makes the trade areas, and the script's arguments for a background run.</summary>
		protected IArray gpToolParameters;
		protected IVariantArray scriptParameters;

		private bool m_backgroundAllowed = true;

		/// <summary>False when this run must not go to background geoprocessing (e.g. a deferred report).</summary>
		public bool IsGeoprocessingBackgroundAllowed
		{
			get { return m_backgroundAllowed; }
			set { m_backgroundAllowed = value; }
		}

		public abstract void ExecuteInForeground(IPropertySet resultProperties, IPropertySet wizardParams);

		public abstract void ExecuteInBackground(IPropertySet resultProperties, IPropertySet wizardParams);

		/// <summary>
		/// The GP function the component would run with its parameters, for callers that run it
		/// themselves; null when the component has no single function.
		/// </summary>
		public virtual object GetFunction(IPropertySet resultProperties, IPropertySet wizardParams,
			out IArray functionParameters)
		{
			functionParameters = null;
			return null;
		}

		/// <summary>Background geoprocessing is used when the host has it on and this run allows it.</summary>
		protected bool EnableBackgroundExecution()
		{
			return IsGeoprocessingBackgroundAllowed && UtilitiesDesktop.IsGeoprocessingBackgroundEnabled;
		}

		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			if (EnableBackgroundExecution())
			{
				ExecuteInBackground(resultProperties, wizardParams);
			}
			else
			{
				ExecuteInForeground(resultProperties, wizardParams);
			}
		}

		/// <summary>
		/// Reads the name page's values and creates the trade-area item in the active project.
		/// </summary>
		protected virtual void PreExecutionActions(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			GetBaseTAParams(resultProperties, out itemName, out comments, out defer,
				out deferredTaskName, out createRep);

			project = Utilities.GetActiveProject(m_application);
			if (project == null)
			{
				throw new BAException("There is no active project");
			}
			item = (dalraRa.Repository.BAMultiLayerItem)CreateTAItem(itemName, project.TradeAreasFolder);
		}

		/// <summary>
		/// After the job: on success the item keeps the wizard's values, is saved and added to the
		/// map, and the report is made when asked for; on failure the item is removed.
		/// </summary>
		protected virtual void PostExecutionActions(IPropertySet resultProperties, IPropertySet wizardParams,
			IArray parameters, esriJobStatus jobStatus)
		{
			if (jobStatus != esriJobStatus.esriJobSucceeded)
			{
				if (item != null && project != null)
				{
					MultiLayerItemUtilities.DeleteItem(item.Name, project.TradeAreasFolder, m_application);
				}
				return;
			}

			SaveItem(item, project.TradeAreasFolder, wizardParams, comments, "Failed to create Trade Area");

			if (createRep)
			{
				TAReportsComponent reports = ReportsComponent ?? new TAReportsComponent(true);
				SetupReportsComponent(ref reports, resultProperties, parameters, m_application);
				SetSummarizationOptionToTAReportsComponent(reports, resultProperties);
				reports.Execute(resultProperties, wizardParams);
			}
		}

		/// <summary>
		/// Points the report component at the new trade areas: the item's feature class, made by
		/// the tool with the given parameters, with its area, store and ring fields.
		/// </summary>
		protected void SetupReportsComponent(ref TAReportsComponent reports, IPropertySet resultProperties,
			IArray parameters, IApplication application)
		{
			if (reports == null)
				reports = new TAReportsComponent(true);
			reports.Application = application;
			reports.TAParams = parameters;
			reports.InPath = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(item.MainLayerPath);
			reports.AreaIDTag = "AREA_ID";
			reports.StoreIDTag = GetProperty("StoresIDField", resultProperties) as string;
			reports.RingIDTag = "RING";
		}
	}
}
