using System.Windows;
using System.Windows.Forms;
using dalraRa.Common; using BAInterfaces;
using dalraRa.Common.CommonData;
using Microsoft.Win32;

using dalraRa.Common.Controls;
using dalraRa.BAExtension.ProjectSharing;
using System.Runtime.Remoting.Messaging;
using BAAnalysis;

namespace dalraRa.BAExtension.ProjectSharing
{
    /// <summary>
    /// Ways of selecting a project for sharing
    /// </summary>
    public enum ProjectSelectionWay
    {
        /// <summary>
        /// Only one selection way is defined, so any switch over this enum has just this case.
        /// </summary>
        CreateNewProject
    };
}
