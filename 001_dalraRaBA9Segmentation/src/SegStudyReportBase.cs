/*
 * Shared run logic for segmentation study items that are produced by a geoprocessing function.
 * Execute asks the subclass for the function and builds its parameters through the overridable
 * CreateGPParameters, which also picks the output folder. It then either queues the work as a
 * deferred project task, or runs it at once, calls the thematic-map hook and, when started from a
 * wizard, opens the result for viewing, printing and export. m_function and m_outputDir carry
 * state between these steps, so CreateGPFunction has to run before CreateGPParameters. On any
 * failure the output folder is deleted and the error rethrown.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using dalraRa.BAInterfaces;
using dalraRa.Common;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.DataSourcesFile;
namespace dalraRa.BA9Segmentation
{
	[ComVisible(false)]
	abstract public class SegStudyReportBase : StudyItemBase
    {
        #region Public Class Members
        protected SegStudyReportBase()
        {
        }

        #endregion

        #region Public Methods
        override public void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
        {
            IMouseCursor cursor = new MouseCursorClass();
            cursor.SetCursor(2);

            try
            {
                m_function = CreateGPFunction();
                // Rejects any function that does not derive from GPSegStudyReportsBase. The
                // exception goes through the same cleanup as other failures.
                if (!(m_function is dalraRa.GpFunctions.GPSegStudyReportsBase))
                {
                    throw new BAException("GPFunction is not GPSegStudyReportsBase");
                }
                // This call has to follow the assignment of m_function, because the base version
                // reads m_function.ParameterInfo. It also sets m_outputDir, which cleanup and the
                // report viewer use below.
                IArray parameters = CreateGPParameters(resultProperties);

                // A missing DeferTask or task name, or a value of the wrong type, is caught and
                // treated as an immediate run with no task name.
                bool deferTask = false;
                string deferTaskName = "";
                try {
                    deferTask = (bool)resultProperties.GetProperty("DeferTask");
                    deferTaskName = (string)GetProperty("Deferred Task Name", resultProperties);
                }
                catch {
                    deferTask = false;
                    deferTaskName = "";
                }

                // Deferred path: the function and its filled parameters are stored in the active
                // project as a SegmentationReport task under the given name and tagged with this
                // class's GUID, and nothing runs now.
                if(deferTask) {
                    Type srcType = this.GetType();
                    IBADeferredTaskItem deferItem = DeferTask(Utilities.GetActiveProject(m_application), deferTaskName,
                                                              deferTaskName, TaskTypes.SegmentationReport, srcType.GUID.ToString(),
                                                              m_function, parameters, true);
                    SetReportValuesForDeferExecution(deferItem.Name, resultProperties, false);
                }
                else {
                    // Restore cursor
                    cursor.SetCursor(0);

                    ExecuteGPFunction(m_function, parameters);

                    // Set cursor in busy state
                    cursor.SetCursor(2);
                    AddThematicMap(m_function);

                    //-------------------- View, Print & Export for all except Profile
                    // check if initiated from a wizard, or from task deferring
                    if (m_firstWizardPage == null) 
                        return;
                    
                    // Reached only when the item was started from the wizard. It builds analysis
                    // metadata from the output folder and the wizard parameters, then hands it to
                    // the desktop view, print and export step.
                    SegAnalysisMetadata metadata = ReportingRuntime.SSUtilities.CreateSegAnalysisMetadata(m_outputDir, wizardParams);
                    SSUtilitiesDesktop.ViewPrintExportReport(metadata, resultProperties, m_outputDir, m_application);
                }
            }
            catch
            {
                // Cleanup errors are swallowed so that the original exception is the one rethrown,
                // and the bare throw keeps its stack trace.
                try
                {
                    DeleteOutput();
                }
                catch { }

                throw;
            }
            finally
            {
                // Restore cursor
                cursor.SetCursor(0);
            }
        }

        abstract protected IGPFunction CreateGPFunction();

        #endregion

        #region Virutal Methods
        /// <summary>
        /// Execute calls this only after the function has run at once, never on the deferred path.
        /// Subclasses can override it; the base version does nothing.
        /// </summary>
        virtual protected void AddThematicMap(IGPFunction function)
        {
            // base class does nothing
            return;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// For a wizard run (m_firstWizardPage set), the title comes from ItemComments and the
        /// output folder is ItemName joined to the active project's segmentation analyses folder,
        /// so the name Study1 gives that folder plus Study1. For a deferred run, the title is the
        /// item caption and the folder is read from SegmentationStudyItemOutputFolder.
        /// </summary>
        virtual protected IArray CreateGPParameters(IPropertySet resultProperties)
        {
            string reportAlias = this.Caption;
            if (m_firstWizardPage != null)
            {
                // report called from wizard
                reportAlias = (string)resultProperties.GetProperty("ItemComments");
                m_reportName = (string)resultProperties.GetProperty("ItemName");
                IBAFolder folder = (IBAFolder)((IBAExtension)Utilities.GetBAExtension()).ActiveProject.SegmentationAnalysesFolder;
                m_outputDir = System.IO.Path.Combine(folder.Path, m_reportName);
            }
            else
            {
                // driven from deferring task
                m_outputDir = (string)resultProperties.GetProperty("SegmentationStudyItemOutputFolder");
            }

            // Walks the function's ParameterInfo and sets three known parameters by name.
            // Parameters with other names are left unchanged.
            IArray parameters = m_function.ParameterInfo;
            for (int i = 0; i < parameters.Count; i++)
            {
                IGPParameter parameter = (IGPParameter)parameters.get_Element(i);
                switch (parameter.Name)
                {
                    case "OutputDirectoryParameterName":
                        parameter.Value.SetAsText(m_outputDir);
                        break;
                    case "TitleParameterName":
                        parameter.Value.SetAsText(reportAlias);
                        break;
                    // A null ReportFormats property falls back to the default formats; any other
                    // value has to be a string array. Each format is wrapped as a GPString in a
                    // multi-value created from the parameter's data type and packed back through
                    // ParamsSupport.
                    case "ReportFormats":
                        BaseGPFunction.GPParametersSupport ps = ((BaseGPFunction)m_function).ParamsSupport;
                        IGPMultiValue repFormats = 
                            (IGPMultiValue)ps.Name2Parameter("ReportFormats").DataType.CreateValue("");
                        object prop = resultProperties.GetProperty("ReportFormats");
                        string[] repFormatsStrs = (prop == null) ? 
                            (ReportingRuntime.ReportFormatDescriptions.DefaultReportFormats) : 
                            (string[])prop;
                        foreach (string item in repFormatsStrs)
                        {
                            IGPValue val = new GPStringClass();
                            val.SetAsText(item);
                            repFormats.AddValue(val);
                        }
                        ps.PackGPValue((IGPValue)repFormats, "ReportFormats");
                        break;
                }
            }
            return parameters;
        }

        #endregion
        
        #region Private Methods
        /// <summary>
        /// Removes the output folder and everything in it if the folder exists. While m_outputDir
        /// is still empty, nothing is deleted.
        /// </summary>
        private void DeleteOutput()
        {
            if (System.IO.Directory.Exists(m_outputDir))
                System.IO.Directory.Delete(m_outputDir, true/*recursive*/);
        }
        
        #endregion

        #region Private Members
        /// <summary>
        /// Set in Execute from CreateGPFunction and read by CreateGPParameters.
        /// </summary>
        private IGPFunction m_function;
        private string m_reportName = "";
        /// <summary>
        /// Output folder chosen by CreateGPParameters and used again by DeleteOutput and the report
        /// viewer.
        /// </summary>
        private string m_outputDir = "";
        #endregion
    }
}
