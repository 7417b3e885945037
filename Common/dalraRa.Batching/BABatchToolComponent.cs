using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.Reports;
using dalraRa.Repository;

namespace dalraRa.Batching
{
	/// <summary>
	/// Runs the deferred tasks of the active project (`Tasks/&lt;name&gt;/task.xml`, written by
	/// BADeferredTaskItem): for each task chosen on its page, every tool's GP function is created
	/// by name and given its saved parameter values, the tools run in the order of their
	/// dependencies (a dependency hands a tool's output value on to a later tool's input), the
	/// report tool makes its report, and the outputs to display are added to the map through the
	/// project item the task makes.
	/// </summary>
	[ComVisible(true)]
	[Guid("6B1D2E47-8C3A-4F59-9E21-3A7C5D0B8F64")]
	public class BABatchToolComponent : BaseComponent
	{
		/// <summary>Result property: the names of the tasks to run (string[]).</summary>
		public const string TASKS = "BatchTasks";

		public override int Init(object Application, IPropertySet propertySet)
		{
			base.Init(Application, propertySet);
			AddPage(new BABatchTasksPage(), null, "Batch Tasks");
			return HR_OK;
		}

		public override string Caption
		{
			get { return "Batch Tasks"; }
		}

		/// <summary>The names of the project's tasks, in name order; none without a project.</summary>
		public static string[] GetTaskNames(IBAProject project)
		{
			BAProject baProject = project as BAProject;
			string folder = baProject == null ? null : Path.Combine(baProject.FullPath, BADeferredTaskItem.TasksFolderName);
			if (folder == null || !Directory.Exists(folder))
				return new string[0];
			return Directory.GetDirectories(folder)
				.Where(d => File.Exists(Path.Combine(d, BADeferredTaskItem.TaskFileName)))
				.Select(Path.GetFileName).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray();
		}

		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			IBAProject project = Utilities.GetActiveProject(m_application);
			if (project == null)
				throw new BAUserInfoException("There is no active project.");
			string[] tasks = GetProperty(TASKS, resultProperties) as string[] ?? new string[0];
			foreach (string task in tasks)
				RunTask(project, task);
		}

		/// <summary>Runs one task's tools in dependency order and shows its outputs.</summary>
		private void RunTask(IBAProject project, string taskName)
		{
			string path = Path.Combine(((BAProject)project).FullPath, BADeferredTaskItem.TasksFolderName, taskName, BADeferredTaskItem.TaskFileName);
			if (!File.Exists(path))
				throw new BAUserInfoException("The task " + taskName + " doesn't exist.");
			XElement task = XDocument.Load(path).Root;
			List<XElement> tools = task.Elements("Tool").ToList();
			List<XElement> dependencies = task.Elements("Dependency").ToList();
			// The parameter values of the tools that have run, as text.
			Dictionary<string, Dictionary<string, string>> done = new Dictionary<string, Dictionary<string, string>>();
			while (done.Count < tools.Count)
			{
				// The next tool whose source tools have all run.
				XElement tool = tools.FirstOrDefault(t => !done.ContainsKey((string)t.Attribute("Name"))
					&& dependencies.Where(d => (string)d.Attribute("TargetTool") == (string)t.Attribute("Name"))
						.All(d => done.ContainsKey((string)d.Attribute("SourceTool"))));
				if (tool == null)
					throw new BAException("The tools of the task " + taskName + " depend on each other in a circle.");
				string toolName = (string)tool.Attribute("Name");
				Dictionary<string, string> values = tool.Elements("Parameter").ToDictionary(p => (string)p.Attribute("Name"), p => p.Value);
				foreach (XElement dependency in dependencies.Where(d => (string)d.Attribute("TargetTool") == toolName && d.Attribute("TargetParameter") != null))
				{
					string value;
					done[(string)dependency.Attribute("SourceTool")].TryGetValue((string)dependency.Attribute("SourceParameter"), out value);
					values[(string)dependency.Attribute("TargetParameter")] = value ?? "";
				}
				done[toolName] = RunTool(tool, values, taskName);
			}
			foreach (XElement output in task.Elements("Output"))
			{
				Dictionary<string, string> values;
				string value = null;
				if (done.TryGetValue((string)output.Attribute("Tool"), out values))
					values.TryGetValue((string)output.Attribute("Parameter"), out value);
				if (!string.IsNullOrEmpty(value))
					ShowOutput(project, (string)task.Attribute("Item"), value);
			}
		}

		/// <summary>
		/// Runs a tool with the parameter values; returns the values after the run. The report of
		/// the trade areas (a TAReportsComponent tool) is made as its component makes it, named
		/// after the task.
		/// </summary>
		private Dictionary<string, string> RunTool(XElement tool, Dictionary<string, string> values, string taskName)
		{
			if ((string)tool.Attribute("Type") == typeof(TAReportsComponent).FullName)
			{
				string value;
				TAReportsComponent report = new TAReportsComponent(true) { Application = m_application, ReportName = taskName, ReportTitle = taskName };
				report.InPath = values.TryGetValue("InputFeatureLayer", out value) ? value : null;
				report.StoreIDTag = values.TryGetValue("IDField", out value) ? value : null;
				report.Execute(null, null);
				return values;
			}
			GpFunctions.GPFunctionsRegistration.RegisterAll();
			IGPFunction function = GPFunctionRegistry.Create((string)tool.Attribute("Function"));
			if (function == null)
				throw new BAException("The task " + taskName + " names the unknown function " + (string)tool.Attribute("Function") + ".");
			IArray parameters = function.ParameterInfo;
			foreach (KeyValuePair<string, string> value in values)
				SetValue(parameters, value.Key, value.Value);
			ExecuteGPFunction(null, function, parameters);
			Dictionary<string, string> result = new Dictionary<string, string>();
			for (int i = 0; i < parameters.Count; i++)
			{
				IGPParameter parameter = (IGPParameter)parameters.get_Element(i);
				result[parameter.Name] = parameter.Value == null ? "" : parameter.Value.GetAsText();
			}
			return result;
		}

		private static IGPParameter Find(IArray parameters, string name)
		{
			for (int i = 0; i < parameters.Count; i++)
			{
				IGPParameter parameter = parameters.get_Element(i) as IGPParameter;
				if (parameter != null && parameter.Name == name)
					return parameter;
			}
			return null;
		}

		/// <summary>
		/// Gives the parameter the value the text stands for; a feature layer value named by a
		/// layer of the map carries that layer, as when the job ran from its wizard.
		/// </summary>
		private void SetValue(IArray parameters, string name, string text)
		{
			IGPParameterEdit parameter = Find(parameters, name) as IGPParameterEdit;
			if (parameter == null)
				throw new BAException("The function has no parameter " + name + ".");
			IGPValue value = parameter.Value ?? parameter.DataType.CreateValue("");
			IGPMessage error = value.SetAsText(text);
			if (error != null)
				throw new BAException(name + ": " + error.Description);
			GPFeatureLayer layerValue = value as GPFeatureLayer;
			if (layerValue != null && !string.IsNullOrEmpty(text))
				layerValue.Layer = Utilities.FindLayerInMapByName(text, ((IMxDocument)m_application.Document).FocusMap);
			parameter.Value = value;
		}

		/// <summary>
		/// Adds the output to the map: through the task's item of the project that holds it (as
		/// its component would have), else as a layer of its own.
		/// </summary>
		private void ShowOutput(IBAProject project, string itemName, string outputPath)
		{
			foreach (IBAFolder folder in new[] { project.TradeAreasFolder, project.AnalysesFolder, project.StudyAreasFolder })
			{
				IBAMultiLayerItem item = folder == null || string.IsNullOrEmpty(itemName) ? null : folder.GetItem(itemName, "") as IBAMultiLayerItem;
				if (item != null && string.Equals(Path.GetFullPath(DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(item.MainLayerPath)),
					Path.GetFullPath(outputPath), StringComparison.OrdinalIgnoreCase))
				{
					MultiLayerItemUtilities.AddItemToMap(item, m_application);
					return;
				}
			}
			IFeatureLayer layer = DBUtilities.GetFeatureLayer(new GPFeatureLayerClass { Text = outputPath });
			if (layer != null)
				Utilities.AddLayerToDocument2(layer, (IMxDocument)m_application.Document, true);
		}
	}
}
