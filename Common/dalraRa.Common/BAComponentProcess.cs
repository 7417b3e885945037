using System;
using dalraRa.BAInterfaces;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.Common
{
    /// <summary>
    /// A geoprocessing tool run for a component (given to IBAComponentProcessor.Execute):
    /// the tool's name and parameters; ComponentExecuted tells the component how it went.
    /// A process may insist on the foreground (e.g. its data can't be written from a
    /// background process).
    /// </summary>
    public class BAComponentProcess : IBAComponentProcess2
    {
        public BAComponentProcess(string toolName, IVariantArray parameters)
            : this(toolName, parameters, false)
        {
        }

        public BAComponentProcess(string toolName, IVariantArray parameters, bool forceForeground)
        {
            ToolName = toolName;
            Parameters = parameters;
            ForceForeground = forceForeground;
        }

        public event EventHandler<BAComponentExecutedEventArgs> ComponentExecuted;

        public string ToolName { get; private set; }

        public IVariantArray Parameters { get; private set; }

        public bool ForceForeground { get; private set; }

        public void OnPostToolExecute(IGeoProcessorResult result)
        {
            EventHandler<BAComponentExecutedEventArgs> handler = ComponentExecuted;
            if (handler != null)
                handler(this, new BAComponentExecutedEventArgs(result));
        }
    }
}
