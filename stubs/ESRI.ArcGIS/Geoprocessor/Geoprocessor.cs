// Stand-in for the host GIS application's API (Geoprocessor): the geoprocessor, which runs a tool by name with a
// list of parameter values. The tool is the function registered under that name in GPFunctionRegistry: the values
// go into its parameters in order, then it is validated and executed. ExecuteAsync runs it later (on the window's
// message loop when there is one, else on a worker thread) and raises ToolExecuted when it is done.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace ESRI.ArcGIS.Geoprocessor
{
    public class ToolExecutedEventArgs : EventArgs
    {
        public ToolExecutedEventArgs(IGeoProcessorResult result)
        {
            GPResult = result;
        }

        public IGeoProcessorResult GPResult { get; private set; }
    }

    public class Geoprocessor
    {
        private static readonly List<string> s_toolboxes = new List<string>();

        /// <summary>
        /// Both settings are only stored in this stub and nothing here reads them, whereas the real
        /// geoprocessor adds a tool's outputs to the map when AddOutputsToMap is set and fails a
        /// tool whose output already exists unless OverwriteOutput is set.
        /// </summary>
        public bool AddOutputsToMap { get; set; }
        public bool OverwriteOutput { get; set; }

        public event EventHandler<ToolExecutedEventArgs> ToolExecuted;

        #region Toolboxes

        public void AddToolbox(string toolbox)
        {
            lock (s_toolboxes)
                if (!s_toolboxes.Exists(t => string.Equals(t, toolbox, StringComparison.OrdinalIgnoreCase)))
                    s_toolboxes.Add(toolbox);
        }

        public void RemoveToolbox(string toolbox)
        {
            lock (s_toolboxes)
                s_toolboxes.RemoveAll(t => string.Equals(t, toolbox, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The added toolboxes whose name (file name without extension) matches the wildcard (* and ? allowed).</summary>
        public IGpEnumList ListToolboxes(string wildCard)
        {
            string pattern = "^" + System.Text.RegularExpressions.Regex.Escape(wildCard ?? "*").Replace("\\*", ".*").Replace("\\?", ".") + "$";
            List<string> names = new List<string>();
            lock (s_toolboxes)
                foreach (string t in s_toolboxes)
                {
                    string name = System.IO.Path.GetFileNameWithoutExtension(t);
                    if (System.Text.RegularExpressions.Regex.IsMatch(name, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                        names.Add(name);
                }
            return new GpEnumList(names);
        }

        #endregion

        #region Execution

        /// <summary>Runs the tool now; returns its IGeoProcessorResult (status esriJobSucceeded or esriJobFailed).</summary>
        public object Execute(string name, IVariantArray parameters, ITrackCancel trackCancel)
        {
            // A failing tool does not throw out of Execute in this stub: a missing tool, a value a
            // parameter cannot read, a failed validation or an exception in the run all end as
            // status esriJobFailed with error messages on the result, whereas the real Execute
            // throws when the tool fails.
            GeoProcessorResultClass result = new GeoProcessorResultClass();
            Run(result, name, parameters, trackCancel);
            return result;
        }

        public object Execute(IGPProcess process, ITrackCancel trackCancel)
        {
            return Execute(process.ToolName, process.ParameterValues, trackCancel);
        }

        /// <summary>Queues the tool: the result comes back at once with status esriJobSubmitted and is completed later,
        /// when ToolExecuted is raised.</summary>
        public IGeoProcessorResult ExecuteAsync(string name, IVariantArray parameters)
        {
            GeoProcessorResultClass result = new GeoProcessorResultClass { Status = esriJobStatus.esriJobSubmitted };
            Action run = () =>
            {
                Run(result, name, parameters, null);
                EventHandler<ToolExecutedEventArgs> handler = ToolExecuted;
                if (handler != null)
                    handler(this, new ToolExecutedEventArgs(result));
            };
            if (SynchronizationContext.Current is System.Windows.Forms.WindowsFormsSynchronizationContext)
            {
                // a short delay, so that the caller has noted the pending result before it completes
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    timer.Dispose();
                    run();
                };
                timer.Start();
            }
            else
                Task.Factory.StartNew(() => { Thread.Sleep(200); run(); });
            return result;
        }

        public IGeoProcessorResult ExecuteAsync(IGPProcess process)
        {
            return ExecuteAsync(process.ToolName, process.ParameterValues);
        }

        private static void Run(GeoProcessorResultClass result, string name, IVariantArray values, ITrackCancel trackCancel)
        {
            result.Status = esriJobStatus.esriJobExecuting;
            IGPMessages messages = result.Messages;
            try
            {
                IGPFunction function = GPFunctionRegistry.Create(name);
                if (function == null)
                {
                    messages.AddError(1, "Tool " + name + " not found.");
                    result.Status = esriJobStatus.esriJobFailed;
                    return;
                }
                IArray parameters = function.ParameterInfo;
                int count = values == null ? 0 : Math.Min(values.Count, parameters.Count);
                for (int i = 0; i < count; i++)
                {
                    IGPMessage error = SetValue(parameters.get_Element(i) as IGPParameter, values.get_Element(i));
                    if (error != null)
                        messages.AddError(error.ErrorCode, ((IGPParameter)parameters.get_Element(i)).Name + ": " + error.Description);
                }
                IGPEnvironmentManager environment = new GPEnvironmentManagerClass();
                if (messages.MaxSeverity < esriGPMessageSeverity.esriGPMessageSeverityError)
                {
                    IGPMessages validation = function.Validate(parameters, true, environment);
                    if (validation != null)
                        for (int i = 0; i < validation.Count; i++)
                            if (validation.GetMessage(i).IsError())
                                messages.Add(validation.GetMessage(i));
                }
                if (messages.MaxSeverity >= esriGPMessageSeverity.esriGPMessageSeverityError)
                {
                    result.Status = esriJobStatus.esriJobFailed;
                    return;
                }
                function.Execute(parameters, trackCancel, environment, messages);
                for (int i = 0; i < parameters.Count; i++)
                {
                    IGPParameter p = parameters.get_Element(i) as IGPParameter;
                    if (p != null && p.Direction == esriGPParameterDirection.esriGPParameterDirectionOutput && p.Value != null)
                        result.AddOutput(p.Value);
                }
                bool cancelled = trackCancel != null && !trackCancel.Continue();
                result.Status = cancelled || messages.MaxSeverity >= esriGPMessageSeverity.esriGPMessageSeverityError
                    ? esriJobStatus.esriJobFailed : esriJobStatus.esriJobSucceeded;
            }
            catch (Exception ex)
            {
                messages.AddError(1, ex.Message);
                result.Status = esriJobStatus.esriJobFailed;
            }
        }

        /// <summary>Puts one value into a parameter: an IGPValue as it is, a layer object into a feature layer value,
        /// anything else as text read by the parameter's data type.</summary>
        private static IGPMessage SetValue(IGPParameter parameter, object value)
        {
            IGPParameterEdit edit = parameter as IGPParameterEdit;
            if (edit == null || value == null)
                return null;
            IGPValue gpValue = value as IGPValue;
            if (gpValue != null)
            {
                edit.Value = gpValue;
                return null;
            }
            if (!(value is string) && !(value is IConvertible))
            {
                GPFeatureLayer layer = (edit.Value as GPFeatureLayer) ?? (edit.DataType is GPFeatureLayerType ? new GPFeatureLayerClass() : null);
                if (layer != null)
                {
                    layer.Layer = value;
                    edit.Value = layer;
                    return null;
                }
            }
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (edit.Value != null)
                return edit.Value.SetAsText(text);
            if (edit.DataType == null)
            {
                edit.Value = new GPStringClass { Value = text };
                return null;
            }
            IGPValue created = edit.DataType.CreateValue(text);
            if (created == null)
                return new GPMessageClass { Type = esriGPMessageType.esriGPMessageTypeError, ErrorCode = 1, Description = "'" + text + "' is not a valid " + edit.DataType.Name };
            edit.Value = created;
            return null;
        }

        #endregion
    }
}
