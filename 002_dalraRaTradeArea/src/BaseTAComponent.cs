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
	/// Base of the trade-area components: the name page that ends their wizards, the values it
	/// collects (name, comments, deferring, report), the trade-area item that receives the output
	/// layer, and the report options handed to the trade-area report component.
	/// </summary>
	[ComVisible(true)]
	public abstract class BaseTAComponent : BaseComponent
	{
		/// <summary>
		/// Adds the name page after the given page; the page may offer to defer the job as a task
		/// and to create a report on the new trade areas.
		/// </summary>
		protected IBA9WizardPage AddTANamePage(IBA9WizardPage prevPage, bool allowTaskDeferring,
			bool allowCreatingReport, string caption)
		{
			return AddTANamePage(prevPage, allowTaskDeferring, allowCreatingReport, false, caption);
		}

		/// <summary>
		/// As above; allowReportActions adds the choice of what to do with the report once made
		/// (view, export, print).
		/// </summary>
		protected IBA9WizardPage AddTANamePage(IBA9WizardPage prevPage, bool allowTaskDeferring,
			bool allowCreatingReport, bool allowReportActions, string caption)
		{
			TANamePage namePage = new TANamePage();
			namePage.AllowTaskDeferring = allowTaskDeferring;
			namePage.AllowCreatingReport = allowCreatingReport;
			namePage.AllowReportActions = allowReportActions;
			return AddPage(namePage, prevPage, caption);
		}

		/// <summary>
		/// The values of the name page: item name and comments, whether to defer the job as a task
		/// and under which task name, and whether to create a report.
		/// </summary>
		protected void GetBaseTAParams(IPropertySet resultProperties, out string name, out string comments,
			out bool defer, out string taskName, out bool createReport)
		{
			GetBaseParams(resultProperties, out name, out comments);

			object value = GetProperty(TANamePage.DEFER_TASK, resultProperties);
			defer = value is bool && (bool)value;

			taskName = GetProperty(TANamePage.DEFER_TASK_NAME, resultProperties) as string;
			if (string.IsNullOrEmpty(taskName))
				taskName = name;

			value = GetProperty(TANamePage.CREATE_REPORTS, resultProperties);
			createReport = value is bool && (bool)value;
		}

		/// <summary>
		/// Creates the trade-area item of the given name in the folder; an item of that name is
		/// replaced (the name page has asked the user already).
		/// </summary>
		protected IBAFolderItem CreateTAItem(string name, IBAFolder folder)
		{
			if (folder.ItemExists(name, ""))
			{
				folder.DeleteItem(name, "");
			}
			IBAFolderItem item = folder.CreateItem(name, "");
			if (item == null)
			{
				throw new BAException("Failed to create the trade area item " + name);
			}
			return item;
		}

		/// <summary>
		/// Runs a component's job under the wait cursor; a cancel passes through, any other failure
		/// is reported as the component's.
		/// </summary>
		protected void ExecuteWithWaitCursor(Action job)
		{
			IMouseCursor cursor = new MouseCursorClass();
			cursor.SetCursor(2);
			try
			{
				job();
			}
			catch (CancelException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new BAException("Failed to execute " + Name, ex);
			}
			finally
			{
				cursor.SetCursor(0);
			}
		}

		/// <summary>
		/// Hands the report choices of the name page to the trade-area report component: report
		/// name and title and what to do with the report once it is made.
		/// </summary>
		protected void SetSummarizationOptionToTAReportsComponent(TAReportsComponent reports,
			IPropertySet resultProperties)
		{
			reports.ReportName = GetProperty(TANamePage.REPORT_NAME, resultProperties) as string;
			reports.ReportTitle = GetProperty(TANamePage.REPORT_TITLE, resultProperties) as string;

			object actions = GetProperty(TANamePage.REPORT_CREATION_ACTIONS, resultProperties);
			reports.CreationActions = actions is int ? (int)actions : 0;
		}

		/// <summary>
		/// A deferred job makes its report when the task runs: the report is named after the task
		/// unless the name page gave a name, and it is only viewed then, not exported or printed now.
		/// </summary>
		protected void SetReportValuesForDeferExecution(string deferredTaskName,
			IPropertySet resultProperties, bool createReport)
		{
			resultProperties.SetProperty(TANamePage.CREATE_REPORTS, createReport);
			string reportName = WizardUtilities.GetPropertyOrNull(resultProperties, TANamePage.REPORT_NAME) as string;
			if (string.IsNullOrEmpty(reportName))
			{
				resultProperties.SetProperty(TANamePage.REPORT_NAME, deferredTaskName);
			}
			resultProperties.SetProperty(TANamePage.REPORT_CREATION_ACTIONS, (int)CreationAction.ActionCreateDeferred);
		}
	}
}
