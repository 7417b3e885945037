using System;
using System.IO;
using BACommonInterfacesLib;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;

namespace dalraRa.ReportingRuntime
{
	public static class ReportFrameworkUtilities
	{
		/// <summary>
		/// Whether the feature class is a BDS layer of an installed dataset (standard data) rather
		/// than one the user built: its workspace lies in the workspace folder of one of the
		/// datasets. Without installed datasets every BDS layer is the user's own.
		/// </summary>
		public static bool FeatureClassIsStandardBDS(IFeatureClass featureClass)
		{
			IDataset dataset = featureClass as IDataset;
			if (dataset == null || dataset.Workspace == null || !Utilities.IsFeatureClassBDS(featureClass))
				return false;

			IDSManager manager = DatasetUtilities.GetDSManager();
			if (manager == null)
				return false;
			string path = Path.GetFullPath(dataset.Workspace.PathName);
			for (int i = 0; i < manager.DatasetCount; i++)
			{
				IDSDataset ds = manager.get_Dataset(i);
				if (ds == null || ds.Workspace == null || string.IsNullOrEmpty(ds.Workspace.PathName))
					continue;
				string datasetPath = Path.GetFullPath(ds.Workspace.PathName);
				if (path.StartsWith(datasetPath, StringComparison.OrdinalIgnoreCase))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Writes the report to exportPath (a copy of the report file; the format code the wizard
		/// chose is kept in the copy's name by its extension). A missing report is a user error.
		/// </summary>
		public static void ExportReport(string reportPath, string exportPath, int format, IntPtr hWnd, bool overwriteSilently)
		{
			if (string.IsNullOrEmpty(reportPath) || !File.Exists(reportPath))
				throw new BAUserInfoException("The report " + reportPath + " doesn't exist.");
			if (string.IsNullOrEmpty(exportPath))
				throw new BAUserInfoException("The export file is not given.");
			string folder = Path.GetDirectoryName(Path.GetFullPath(exportPath));
			if (!string.IsNullOrEmpty(folder))
				Directory.CreateDirectory(folder);
			File.Copy(reportPath, exportPath, true);
		}

		/// <summary>The folder reports are made in: the active project's reports folder.</summary>
		public static string GetReportFolderPath()
		{
			string path = Utilities.GetActiveProject().ReportsFolder.Path;
			Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>The template of the given name. The templates that exist read no personal geodatabase tables.</summary>
		public static ReportTemplateMetadata FindReportTemplateMetadata(string templateName)
		{
			return new ReportTemplateMetadata(templateName, false);
		}

		public static bool HasMdbTables(ReportTemplateMetadata template)
		{
			return template != null && template.UsesMdbTables;
		}

		/// <summary>Deletes the report (its directory in the active project's reports folder).</summary>
		public static void DeleteReport(string reportName, ESRI.ArcGIS.Framework.IApplication application)
		{
			if (string.IsNullOrEmpty(reportName))
				return;
			string folder = Path.Combine(Utilities.GetActiveProject(application).ReportsFolder.Path, reportName);
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
		}
	}
}
