using System;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.Common
{
    /// <summary>
    /// The result of a component process's tool run.
    /// </summary>
    public class BAComponentExecutedEventArgs : EventArgs
    {
        public BAComponentExecutedEventArgs(IGeoProcessorResult result)
        {
            GPResult = result;
        }

        public IGeoProcessorResult GPResult { get; private set; }
    }
}
