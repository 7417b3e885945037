using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Controls;

using dalraRa.Common;
using dalraRa.Common.CommonData;
using dalraRa.Common.Controls;
using dalraRa.BAExtension.res;

using System.Windows.Controls;
using BAInterfaces;
using System.Windows;
using BABatch;
using dalraRa.BAExtension.ScenarioPlayer;

namespace dalraRa.BAExtension.ScenarioPlayer
{
    internal enum PlayerState
    {
        Idle,
        Running,
        Paused,
        /// <summary>
        /// Unlike a plain stop, the current scenario finishes before the player reaches Idle.
        /// </summary>
        PendingStop, // smooth stop waits till running scenario has been completed
        /// <summary>
        /// Unlike a plain pause, the current scenario finishes before the player reaches Paused.
        /// </summary>
        PendingPause // smooth pause waits till running scenario has been completed
    }
}
