using System;
using System.Drawing;
using System.Text;
using dalraRa.BAInterfaces;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;

namespace dalraRa.Common
{
    /// <summary>
    /// Helpers that need the running desktop application: the application and its document,
    /// the extension's window and project explorer, the active project.
    /// </summary>
    public static class UtilitiesDesktop
    {
        /// <summary>The extension's dockable window, once a command has created it.</summary>
        public static IDockableWindow DockableBAWindow { get; set; }

        /// <summary>The project explorer tab of the extension's window, once it exists.</summary>
        public static IProjectExplorer ProjectExplorer { get; set; }

        public static IApplication GetApplication()
        {
            return ArcGIS.Application;
        }

        /// <summary>
        /// Whether the extension is enabled in the application: it is loaded and its licence is
        /// checked out.
        /// </summary>
        public static bool IsBAExtensionEnabled(IApplication application)
        {
            return application != null && Utilities.GetBAExtension(application) != null && Utilities.IsBAExtensionLicenseCheckedOut();
        }

        public static bool IsBAExtensionEnabled()
        {
            return IsBAExtensionEnabled(GetApplication());
        }

        /// <summary>
        /// Whether geoprocessing tools run in the background. The host here runs every tool in
        /// the foreground.
        /// </summary>
        public static bool IsGeoprocessingBackgroundEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// Makes the project the active project of the application's document.
        /// </summary>
        public static void SetProjectProperty(IApplication application, string projectName)
        {
            IBA9Properties properties = Utilities.GetBAExtension(application) as IBA9Properties;
            if (properties != null && properties.PersistentProperties != null)
                properties.PersistentProperties.SetProperty(Utilities.ProjectPropertyName, projectName);
        }

        /// <summary>
        /// Stores a value with the document (the extension's persistent properties).
        /// </summary>
        public static void SetPersistProperty(IApplication application, string name, object value)
        {
            IBA9Properties properties = Utilities.GetBAExtension(application) as IBA9Properties;
            if (properties != null && properties.PersistentProperties != null)
                properties.PersistentProperties.SetProperty(name, value);
        }

        /// <summary>
        /// The message of the exception followed by those of its inner exceptions, one a line.
        /// </summary>
        public static string GetErrorMessage(Exception exception)
        {
            StringBuilder message = new StringBuilder();
            for (Exception e = exception; e != null; e = e.InnerException)
            {
                if (message.Length > 0)
                    message.AppendLine();
                message.Append(e.Message);
            }
            return message.ToString();
        }

        /// <summary>
        /// A picture for a wizard page, embedded in the assembly of the page under the name.
        /// </summary>
        public static Bitmap GetWizardPageImage(object page, string resourceName)
        {
            Type type = page as Type ?? page.GetType();
            using (System.IO.Stream stream = type.Assembly.GetManifestResourceStream(resourceName))
            {
                return stream == null ? null : new Bitmap(stream);
            }
        }

        /// <summary>
        /// Whether business listings can be searched in the installed data (the current data
        /// set has a business listings task).
        /// </summary>
        public static bool BusinessDataIsAvailable()
        {
            BACommonInterfacesLib.IDSDataset dataset = DatasetUtilities.CurrentDataset;
            return dataset != null && dataset.Tasks.FindTaskByType("BusinessListings") != null;
        }
    }
}
