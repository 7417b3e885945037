using System;
using System.Collections.Generic;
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

		/// <summary>
		/// What the templates' reports read: the names of the fields of their data tables (each once, in the
		/// templates' order), the data tables (ReportTemplateMetadata.ReportTableInfo), the names of the report
		/// variables and the names of the data tables.
		/// </summary>
		public static void CreateReportFieldsCollection(BAInterfaces.IReportTemplateMetadata[] templates,
			out System.Collections.ArrayList reportFields, out System.Collections.ArrayList reportTables,
			out List<string> reportVariables, out List<string> tableNames)
		{
			reportFields = new System.Collections.ArrayList();
			reportTables = new System.Collections.ArrayList();
			reportVariables = new List<string>();
			tableNames = new List<string>();
			foreach (BAInterfaces.IReportTemplateMetadata item in templates)
			{
				ReportTemplateMetadata template = item as ReportTemplateMetadata;
				if (template == null)
					continue;
				foreach (ReportTemplateMetadata.ReportVariableInfo variable in template.ReportVariables)
					if (!reportVariables.Contains(variable.Name))
						reportVariables.Add(variable.Name);
				foreach (ReportTemplateMetadata.ReportTableInfo table in template.DataTableInfos)
				{
					reportTables.Add(table);
					if (!tableNames.Contains(table.ProgName))
						tableNames.Add(table.ProgName);
					foreach (ReportTemplateMetadata.ReportFieldInfo field in table.Fields)
						if (!reportFields.Contains(field.ProgName))
							reportFields.Add(field.ProgName);
				}
			}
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

		/// <summary>
		/// Opens the report file with the report viewer the user set (global property
		/// "ReportViewer": a program given the file), else asks the system to open or print it
		/// with the program it has for that kind of file.
		/// </summary>
		public static void ShellExecute(ReportShellAction action, string reportFile)
		{
			if (!File.Exists(reportFile))
				throw new BAUserInfoException("The report " + reportFile + " doesn't exist.");
			string viewer = BARegistryUtilities.GetGlobalProperty("ReportViewer") as string;
			if (action == ReportShellAction.OpenFile && !string.IsNullOrEmpty(viewer))
			{
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(viewer, "\"" + reportFile + "\"") { UseShellExecute = false });
				return;
			}
			System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(reportFile);
			info.UseShellExecute = true;
			if (action == ReportShellAction.PrintFile)
				info.Verb = "print";
			System.Diagnostics.Process.Start(info);
		}

		/// <summary>
		/// Makes the report folder of a template's report: the folder, its data tables (empty dBASE
		/// tables with the template's fields, which the report function fills; each table info gets
		/// its table and field indexes) and its metadata.xml. outputs lists what was made.
		/// </summary>
		public static IReportMetadata CreateReportFolder(ReportTemplateMetadata template, string outputDir, string reportFileName, string title, out List<object> outputs)
		{
			Directory.CreateDirectory(outputDir);
			ReportMetadata metadata = new ReportMetadata();
			metadata.Report.FileName = reportFileName;
			metadata.Report.Title = string.IsNullOrEmpty(title) ? template.TemplateInfo.Title : title;
			if (template.DataTableInfos.Count > 0)
			{
				IFeatureWorkspace workspace = (IFeatureWorkspace)new ESRI.ArcGIS.DataSourcesFile.ShapefileWorkspaceFactoryClass().OpenFromFile(outputDir, 0);
				foreach (ReportTemplateMetadata.ReportTableInfo table in template.DataTableInfos)
				{
					IFieldsEdit fields = new FieldsClass();
					foreach (ReportTemplateMetadata.ReportFieldInfo field in table.Fields)
					{
						IFieldEdit fieldEdit = new FieldClass();
						fieldEdit.Name_2 = field.ProgName;
						fieldEdit.Type_2 = field.Type;
						if (field.Type == esriFieldType.esriFieldTypeString)
							fieldEdit.Length_2 = 254;
						fields.AddField(fieldEdit);
					}
					ITable dataTable = workspace.CreateTable(table.ProgName, fields, null, null, "");
					table.ITable = dataTable;
					table.FileName = table.ProgName + ".dbf";
					foreach (ReportTemplateMetadata.ReportFieldInfo field in table.Fields)
						field.FieldIndex = dataTable.FindField(field.ProgName);
					metadata.Tables.Add(table);
				}
			}
			metadata.Serialize(outputDir);
			outputs = new List<object> { outputDir };
			return metadata;
		}

		/// <summary>
		/// Writes the report of a report folder in each format (the default formats when none are
		/// given): "&lt;report name&gt;.&lt;format's extension&gt;" holding the title, the template's texts
		/// and its tables' rows. The report's file becomes the first one written.
		/// </summary>
		public static void CreateReport(IReportMetadata report, ReportTemplateMetadata template, out List<object> reports, string[] formats = null)
		{
			if (formats == null || formats.Length == 0)
				formats = ReportFormatDescriptions.DefaultReportFormats;
			reports = new List<object>();
			string baseName = Path.GetFileNameWithoutExtension(report.Report.FileName);
			if (string.IsNullOrEmpty(baseName))
				baseName = "Report";
			string first = null;
			foreach (string formatName in formats)
			{
				FormatDescription format = ReportFormatDescriptions.GetFormatByName(formatName);
				string fileName = baseName + format.FileExtenstion;
				ReportWriter.WriteReport(Path.Combine(report.FolderPath, fileName), format, report.Report.Title, template);
				reports.Add(Path.Combine(report.FolderPath, fileName));
				if (first == null)
					first = fileName;
			}
			report.Report.FileName = first;
			ReportMetadata metadata = report as ReportMetadata;
			if (metadata != null)
				metadata.Serialize(metadata.FolderPath);
		}

		/// <summary>
		/// Joins reports into one book in outputPath: "&lt;fileName&gt;" (SegStudy when empty) in each
		/// format, titled with the book's folder name. A null report stands for the list of
		/// contents (templates[i] then names its template); contentTitles head the reports.
		/// </summary>
		public static void GenerateBaseReport(string outputPath, IReportMetadata[] reports, IReportTemplateMetadata[] templates,
			string sourceName, string fileName, string style, List<string> contentTitles, string[] formats)
		{
			if (formats == null || formats.Length == 0)
				formats = ReportFormatDescriptions.DefaultReportFormats;
			string baseName = Path.GetFileNameWithoutExtension(fileName ?? "");
			if (string.IsNullOrEmpty(baseName))
				baseName = "SegStudy";
			string title = Path.GetFileName(outputPath.TrimEnd('\\', '/'));
			Directory.CreateDirectory(outputPath);
			foreach (string formatName in formats)
			{
				FormatDescription format = ReportFormatDescriptions.GetFormatByName(formatName);
				ReportWriter.WriteBook(Path.Combine(outputPath, baseName + format.FileExtenstion), format, title, reports, contentTitles);
			}
		}
	}
}
