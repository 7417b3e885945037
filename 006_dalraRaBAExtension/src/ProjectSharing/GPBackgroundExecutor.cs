/*
 * Wraps an ArcGIS Geoprocessor so that background tool runs can be awaited as tasks. Each public
 * call gives a TaskCompletionSource's SetResult to the core method as its callback. The core
 * method starts the tool and either completes at once or stores the callback under the result ID.
 * It completes at once on failure, on a null result, or when the job is not in the waiting state.
 * The ToolExecuted handler is attached only while callbacks are pending, and each completion
 * removes its entry.
 */
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.esriSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace dalraRa.BAExtension.ProjectSharing {
    internal class GPBackgroundExecutor {
        private Dispatcher _dispatcher;

        public Geoprocessor GP { get; protected set; }
        bool _registered = false;
        /// <summary>
        /// Pending completions keyed by the geoprocessor's result ID; a second job reporting the
        /// same ID would replace the earlier callback.
        /// </summary>
        private Dictionary<string, Action<IGeoProcessorResult>> _callbacks = new Dictionary<string, Action<IGeoProcessorResult>>();
        public GPBackgroundExecutor() {
            // OverwriteOutput lets repeated runs replace existing outputs instead of failing.
            this.GP = new Geoprocessor() {
                OverwriteOutput = true
            };
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Results whose ID has no pending entry are ignored, so jobs already completed immediately
        /// are not reported twice.
        /// </summary>
        private void GPToolExecuted(object sender, ToolExecutedEventArgs e) {
            string id = e.GPResult.ResultID;
            if (_callbacks.ContainsKey(id)) {
                _callbacks[id](e.GPResult);
                _callbacks.Remove(id);
                UnregisterHandler();
            }
            
        }
        
        private void UnregisterHandler() {
            if (!_callbacks.Any() && _registered) {
                GP.ToolExecuted -= GPToolExecuted;
                _registered = false;
            }
        }
        private void RegisterHandler() {
            if (_callbacks.Any() && _registered == false) {
                GP.ToolExecuted += GPToolExecuted;
                _registered = true;
            }
            
        }

        private void ExecuteAsync(string toolName, IVariantArray parameters, Action<IGeoProcessorResult> callback) {
            ExecuteAsync(() => GP.ExecuteAsync(toolName, parameters), callback);
        }

        private void ExecuteAsync(IGPProcess gpProcess, Action<IGeoProcessorResult> callback) {
            ExecuteAsync(() => GP.ExecuteAsync(gpProcess), callback);
        }

        private void ExecuteAsync(Func<IGeoProcessorResult> executeFunc, Action<IGeoProcessorResult> callback) {
            if (callback == null) {
                // Defaults to a no-op so the later calls need no null checks.
                callback = x => { };
            }
            IGeoProcessorResult result = null;

            try {
                try {
                    result = executeFunc();
                }
                catch {
                    // occasionally fails for no reason
                }
                // A throwing or null first attempt gets one retry after a one-second pause; if the
                // retry throws, the outer catch completes with null.
                if (result == null) {
                    Thread.Sleep(1000);
                    result = executeFunc();
                }
                
            }
            catch {
                UnregisterHandler();

                callback(result);
                return;
            }

            // Only a job still waiting in the background queue is deferred; any other status,
            // including a failure, is handed back straight away.
            if (result == null || result.Status != esriJobStatus.esriJobWaiting) {
                callback(result);
            } else {
                _callbacks[result.ResultID] = callback;
            }

            // Runs after the callback is stored; with no pending entries it attaches nothing.
            RegisterHandler();
        }

        public Task<IGeoProcessorResult> ExecuteAsync(string toolName, ESRI.ArcGIS.esriSystem.IVariantArray toolParameters) {
            Action<Action<IGeoProcessorResult>> executeAsync = (callback) => this.ExecuteAsync(toolName, toolParameters, callback);
            return ExecuteAsync(executeAsync);
        }

        public Task<IGeoProcessorResult> ExecuteAsync(IGPProcess process) {
            Action<Action<IGeoProcessorResult>> executeAsync = (callback) => {
                this.ExecuteAsync(() => GP.ExecuteAsync(process), callback);
            };
            return ExecuteAsync(executeAsync);
        }

        /// <summary>
        /// The task never faults: failures arrive as a null or unsuccessful result that the caller
        /// must check.
        /// </summary>
        private Task<IGeoProcessorResult> ExecuteAsync(Action<Action<IGeoProcessorResult>> executeAsync) {
            TaskCompletionSource<IGeoProcessorResult> source = new TaskCompletionSource<IGeoProcessorResult>();
            executeAsync(source.SetResult);
            return source.Task;
        }

    }
}
