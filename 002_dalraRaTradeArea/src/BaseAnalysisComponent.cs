using System;
using System.Runtime.InteropServices;

using BAInterfaces;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;
using dalraRa.TradeArea;

namespace dalraRa.Analysis
{
	/// <summary>
	/// Base of the analysis components (category {4A1293D5...}, listed by the analysis wizard):
	/// the name page that ends their wizards and the values it collects.
	/// </summary>
	[ComVisible(true)]
	public abstract class BaseAnalysisComponent : BaseComponent
	{
		public override string Category
		{
			get { return "Analysis"; }
		}

		/// <summary>Every analysis makes an item of the project's Analyses folder.</summary>
		public override IBAFolder ItemsFolder(IBAProject project)
		{
			return project.AnalysesFolder;
		}

		/// <summary>
		/// Adds the name page after the given page. Every analysis makes a project item, so the
		/// page always asks for its name (createsItem is true for all of them).
		/// </summary>
		protected IBA9WizardPage AddNamePage(IBA9WizardPage prevPage, bool allowTaskDeferring, bool createsItem,
			bool allowCreatingReport, string caption)
		{
			TANamePage namePage = new TANamePage();
			namePage.AllowTaskDeferring = allowTaskDeferring;
			namePage.AllowCreatingReport = allowCreatingReport;
			namePage.AllowReportActions = allowCreatingReport;
			return AddPage(namePage, prevPage, caption);
		}

		/// <summary>
		/// The values of the name page: item name and comments, whether to run the analysis now
		/// (not deferred as a task), the report's name and whether to create the report.
		/// </summary>
		protected void GetBaseParams(IPropertySet resultProperties, out string itemName, out string comments,
			out bool applyImmediately, out string reportName, out bool createReports)
		{
			GetBaseParams(resultProperties, out itemName, out comments);

			object value = GetProperty(TANamePage.DEFER_TASK, resultProperties);
			applyImmediately = !(value is bool && (bool)value);

			reportName = GetProperty(TANamePage.REPORT_NAME, resultProperties) as string ?? "";

			value = GetProperty(TANamePage.CREATE_REPORTS, resultProperties);
			createReports = value is bool && (bool)value;
		}

		/// <summary>
		/// The analysis function's parameters with the report values of the name page filled in
		/// (the report title, when a report is asked for); the component fills the rest.
		/// </summary>
		protected IArray FillCommonReportsParameters(IPropertySet resultProperties, IGPFunction function)
		{
			IArray parameters = function.ParameterInfo;
			BaseGPFunction.GPParametersSupport support = ((BaseGPFunction)function).ParamsSupport;

			object createReports = GetProperty(TANamePage.CREATE_REPORTS, resultProperties);
			if (createReports is bool && (bool)createReports && support.Name2Parameter(Constants.c_GPrmReportTitle) != null)
			{
				string title = GetProperty(TANamePage.REPORT_TITLE, resultProperties) as string ?? "";
				support.SetStringValue(Constants.c_GPrmReportTitle, title);
			}
			return parameters;
		}
	}
}
