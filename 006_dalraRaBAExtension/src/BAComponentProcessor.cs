/*
 * Runs geoprocessing tools for BA component processes through this processor's Geoprocessor,
 * either in the foreground with a progress dialog or as an asynchronous background job. Execute
 * turns off adding outputs to the map, turns on overwriting, and loads the supporting toolbox; its
 * finally block restores both settings and unloads the toolbox. Foreground runs call the process's
 * OnPostToolExecute and the GPToolDialogClosed event before returning. Background runs record the
 * process in a dictionary keyed by result ID, so that the ToolExecuted handler can call
 * OnPostToolExecute when the job finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;
using BAInterfaces;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geodatabase;



namespace dalraRa.BAExtension
{
    public class BAComponentProcessor : IBAComponentProcessor, IBAComponentProcessorEvents
    {
        public event Action<IGeoProcessorResult> GPToolDialogClosed;


        /// <summary>
        /// Holds pending background jobs keyed by geoprocessor result ID. Entries are added in
        /// ExecuteInternal and removed in ToolExecuted once the callback has run.
        /// </summary>
        private Dictionary<string, IBAComponentProcess> m_processes = new Dictionary<string, IBAComponentProcess>();

        private Geoprocessor m_gp = new Geoprocessor();


        public BAComponentProcessor()
        {
            // Subscribed once for the processor's lifetime; background jobs report completion only
            // through this event.
            m_gp.ToolExecuted += ToolExecuted;
        }


        /// <summary>
        /// Builds the full path of the supporting toolbox as the configured folder joined with the
        /// toolbox name plus the .tbx extension.
        /// </summary>
        private string SupportingToolboxPath
        {
            get
            {
                string folderPath = Utilities.BASupportingToolboxFolderPath;
                return Path.Combine(folderPath, Utilities.BASupportingToolboxName + ".tbx");
            }
        }


        private void AddBASupportingToolbox()
        {
            // Listing toolboxes by name yields an empty first entry when none is loaded, so the
            // toolbox is added only if it is not already present.
            IGpEnumList gpList = m_gp.ListToolboxes(Utilities.BASupportingToolboxName);
            if (string.IsNullOrEmpty(gpList.Next()))
                m_gp.AddToolbox(SupportingToolboxPath);
        }


        private void RemoveBASupportingToolbox()
        {
            // Mirrors AddBASupportingToolbox by removing the toolbox only when the name lookup
            // finds it loaded.
            IGpEnumList gpList = m_gp.ListToolboxes(Utilities.BASupportingToolboxName);
            if (!string.IsNullOrEmpty(gpList.Next()))
                m_gp.RemoveToolbox(SupportingToolboxPath);
        }


        public IGeoProcessorResult Execute(IBAComponentProcess pVal)
        {
            // The previous settings are captured so the finally block can restore the geoprocessor
            // to its prior state even when the tool throws.
            var prevVal1 = m_gp.AddOutputsToMap;
            var prevVal2 = m_gp.OverwriteOutput;
            try
            {
                m_gp.AddOutputsToMap = false;
                m_gp.OverwriteOutput = true;

                AddBASupportingToolbox();
                
                return ExecuteInternal(pVal);
            }
            finally
            {
                m_gp.AddOutputsToMap = prevVal1;
                m_gp.OverwriteOutput = prevVal2;

                RemoveBASupportingToolbox();
            }
        }

        private IGeoProcessorResult ExecuteInternal(IBAComponentProcess pVal)
        {
            if (pVal == null)
                return null;

            // Only processes that implement IBAComponentProcess2 can demand a foreground run;
            // other processes follow the background-geoprocessing setting.
            bool forceForeground = (pVal is IBAComponentProcess2) ? (pVal as IBAComponentProcess2).ForceForeground : false;

            IGeoProcessorResult result = null;
            // Takes the foreground path, running the tool synchronously, when a foreground run is
            // forced or background geoprocessing is off.
            if (forceForeground || !UtilitiesDesktop.IsGeoprocessingBackgroundEnabled)
            {
                IGPTool tool = UtilitiesDesktop.FindGPTool(pVal.ToolName);

                // Show progressor
                ITrackCancel trackCancel = ProgressorUtilitiesDesktop.CreateStepProgressor(ArcGIS.Application, tool.DisplayName, 0, 0);
                ((trackCancel.Progressor as IProgressDialog2)).Animation = esriProgressAnimationTypes.esriProgressGlobe;
                try
                {
                    // The progressor's tracker is wrapped before it is handed to the tool. Any
                    // exception from Execute becomes a result with failed status, so the
                    // post-execute steps still receive a result.
                    result = m_gp.Execute(pVal.ToolName, pVal.Parameters, new BATrackCancelForPython(trackCancel)) as IGeoProcessorResult;
                }
                catch
                {
                    result = new GeoProcessorResultClass { Status = esriJobStatus.esriJobFailed };
                }
                finally
                {
                    ProgressorUtilities.HideProgressor(trackCancel);

                    // This runs in finally, after the progressor is hidden, so the process and the
                    // GPToolDialogClosed listeners get either the real result or the failed one
                    // built in the catch.
                    pVal.OnPostToolExecute(result);

                    if (GPToolDialogClosed != null)
                        GPToolDialogClosed(result);
                }
            }
            else
            {
                // In the background, OnPostToolExecute runs later from ToolExecuted, for the job
                // registered here before messages are pumped.
                result = m_gp.ExecuteAsync(pVal.ToolName, pVal.Parameters);
                m_processes[result.ResultID] = pVal;

                // Let UI return earlier before ToolValidation result ready
                Application.DoEvents();

                {
                    // Messages already present on the result right after submission are checked
                    // here; a null message list is skipped.
                    IGPMessages msgs = result.GetResultMessages();
                    if (msgs != null)
                        GPFunctionUtilities.CheckMessages(result.GetResultMessages());
                }

                // Jobs not yet finished stay tracked; a job already called back has been removed
                // by ToolExecuted.
                if ((result.Status == esriJobStatus.esriJobWaiting) || 
                    (result.Status == esriJobStatus.esriJobSubmitted) || 
                    (result.Status == esriJobStatus.esriJobExecuting) ||
                    (result.Status == esriJobStatus.esriJobNew))
                    m_processes[result.ResultID] = pVal;

                // The warning is not shown for startup or update tool runs, nor once the user has
                // opted out through the global property.
                string toolName = pVal.ToolName;
                if (!GlobalProperties.DoNotShowBGGPWarning && 
                    toolName != BAExtension.c_startUpToolName &&
                    toolName != BAExtension.c_updateToolName)
                {
                    ShowBackgroundGPWarning();
                }
            }

            return result;
        }

        // A method of its own: a runtime without WPF fails only here, not in every execution.
        private static void ShowBackgroundGPWarning()
        {
            BackgroundGPWarningWindow window = new BackgroundGPWarningWindow();
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(window);
            // The owner is set to the main application window handle before Show, which opens the
            // window modelessly and returns at once.
            helper.Owner = new IntPtr(Utilities.GetApplicationHWHD());

            window.Show();
        }

        /// <summary>
        /// The geoprocessor calls this when a job finishes. Results whose IDs are not in the
        /// dictionary, such as foreground runs, are ignored.
        /// </summary>
        private void ToolExecuted(object sender, ToolExecutedEventArgs e)
        {
            string resultID = e.GPResult.ResultID;
            if (m_processes.ContainsKey(resultID))
            {
                IBAComponentProcess process = m_processes[resultID];

                process.OnPostToolExecute(e.GPResult);
                m_processes.Remove(resultID);
            }
        }


        /// <summary>
        /// Tracking is created per call inside ExecuteInternal, so this getter returns null and the
        /// setter ignores assignments.
        /// </summary>
        public ITrackCancel TrackCancel
        {
            get { return null; }
            set { }
        }


        #region Implementation of ITrackCancel - For Toolbox Python
        /// <summary>
        /// Forwards every ITrackCancel member to the wrapped tracker except the Progressor setter,
        /// which ignores assignments so the progressor created in ExecuteInternal stays in place.
        /// </summary>
        public class BATrackCancelForPython : ITrackCancel
        {
            private ITrackCancel _tc;

            public BATrackCancelForPython(ITrackCancel tc) { _tc = tc; }
            void ITrackCancel.Cancel()
            {
                _tc.Cancel();
            }

            bool ITrackCancel.CancelOnClick
            {
                get { return _tc.CancelOnClick; }
                set { _tc.CancelOnClick = value; }
            }

            bool ITrackCancel.CancelOnKeyPress
            {
                get { return _tc.CancelOnKeyPress; }
                set { _tc.CancelOnKeyPress = value; }
            }

            int ITrackCancel.CheckTime
            {
                get { return _tc.CheckTime; }
                set { _tc.CheckTime = value; }
            }

            bool ITrackCancel.Continue()
            {
                return _tc.Continue();
            }

            bool ITrackCancel.ProcessMessages
            {
                get { return _tc.ProcessMessages; }
                set { _tc.ProcessMessages = value; }
            }

            IProgressor ITrackCancel.Progressor
            {
                get { return _tc.Progressor; }
                set { }
            }

            void ITrackCancel.Reset()
            {
                _tc.Reset();
            }

            void ITrackCancel.StartTimer(int hWnd, int Milliseconds)
            {
                _tc.StartTimer(hWnd, Milliseconds);
            }

            void ITrackCancel.StopTimer()
            {
                _tc.StopTimer();
            }

            bool ITrackCancel.TimerFired
            {
                get { return _tc.TimerFired; }
            }
        }
        #endregion
    }
}
