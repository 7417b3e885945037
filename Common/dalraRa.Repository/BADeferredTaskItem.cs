using System;
using System.IO;
using System.Xml.Linq;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.BAInterfaces;
using dalraRa.Common;

namespace dalraRa.Repository
{
    /// <summary>
    /// A job saved to be run later: the project's Tasks folder holds one directory per task with
    /// item.xml (name, comments) and task.xml: the kind of task, the component that made it, the
    /// item it makes, its tools (GP functions with their parameter values as text), the
    /// dependencies between the tools' parameters and the outputs to show when it has run.
    /// </summary>
    public class BADeferredTaskItem : BAFolderItem, IBADeferredTaskItem
    {
        public const string TasksFolderName = "Tasks";
        public const string TaskFileName = "task.xml";

        private readonly XElement m_task = new XElement("Task");

        public BADeferredTaskItem(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
            string taskPath = Path.Combine(fullPath, TaskFileName);
            if (File.Exists(taskPath))
                m_task = XDocument.Load(taskPath).Root;
        }

        /// <summary>
        /// A new task of the project (an existing task of that name is replaced when replace is
        /// set, else the new one gets a free name).
        /// </summary>
        public static BADeferredTaskItem Create(IBAProject project, string taskName, bool replace)
        {
            BAProject baProject = (BAProject)project;
            string folder = Path.Combine(baProject.FullPath, TasksFolderName);
            string name = string.IsNullOrEmpty(taskName) ? "Task" : taskName;
            string path = Path.Combine(folder, name);
            if (Directory.Exists(path))
            {
                if (replace)
                {
                    Directory.Delete(path, true);
                }
                else
                {
                    for (int i = 1; Directory.Exists(path); i++)
                        path = Path.Combine(folder, name + " " + i);
                }
            }
            EnsureDirectory(path);
            return new BADeferredTaskItem(path, baProject);
        }

        public string TaskType
        {
            get { return (string)m_task.Attribute("Type"); }
            set { m_task.SetAttributeValue("Type", value); }
        }

        /// <summary>GUID of the component class that made the task.</summary>
        public string ComponentGuid
        {
            get { return (string)m_task.Attribute("Component"); }
            set { m_task.SetAttributeValue("Component", value); }
        }

        /// <summary>The project item the task makes.</summary>
        public string ItemName
        {
            get { return (string)m_task.Attribute("Item"); }
            set { m_task.SetAttributeValue("Item", value); }
        }

        public void AddTool(object function, object parameters, string toolName)
        {
            IGPFunction gpFunction = function as IGPFunction;
            XElement tool = new XElement("Tool",
                new XAttribute("Name", toolName),
                new XAttribute("Function", gpFunction != null ? gpFunction.Name : Convert.ToString(function)),
                new XAttribute("Type", function != null ? function.GetType().FullName : ""));
            IArray array = parameters as IArray;
            for (int i = 0; array != null && i < array.Count; i++)
            {
                IGPParameter parameter = array.get_Element(i) as IGPParameter;
                if (parameter == null)
                    continue;
                string value = parameter.Value != null ? parameter.Value.GetAsText() : "";
                tool.Add(new XElement("Parameter", new XAttribute("Name", parameter.Name), value ?? ""));
            }
            m_task.Add(tool);
            SaveTask();
        }

        public void AddDependencyToParam(string sourceTool, string sourceParam, string targetTool, string targetParam)
        {
            m_task.Add(new XElement("Dependency",
                new XAttribute("SourceTool", sourceTool), new XAttribute("SourceParameter", sourceParam),
                new XAttribute("TargetTool", targetTool), new XAttribute("TargetParameter", targetParam)));
            SaveTask();
        }

        public void AddDependency(string sourceTool, string sourceParam, string targetTool)
        {
            m_task.Add(new XElement("Dependency",
                new XAttribute("SourceTool", sourceTool), new XAttribute("SourceParameter", sourceParam),
                new XAttribute("TargetTool", targetTool)));
            SaveTask();
        }

        public void AddOutputToDisplay(string toolName, string paramName)
        {
            m_task.Add(new XElement("Output", new XAttribute("Tool", toolName), new XAttribute("Parameter", paramName)));
            SaveTask();
        }

        public override void Save()
        {
            base.Save();
            SaveTask();
        }

        private void SaveTask()
        {
            EnsureDirectory(FullPath);
            new XDocument(m_task).Save(Path.Combine(FullPath, TaskFileName));
        }
    }
}
