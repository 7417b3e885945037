using System.IO;
using System.Windows.Forms;

namespace dalraRa.Common
{
    /// <summary>
    /// Context help of pages and dialogs: the topic is the page's full class name, looked up in
    /// the product's help file (Help\BAExtension.chm beside the product's assemblies). When
    /// no help is installed the user is told so.
    /// </summary>
    public static class ContextHelpUtilities
    {
        public static string HelpFilePath
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(ContextHelpUtilities).Assembly.Location), "Help", "BAExtension.chm"); }
        }

        /// <summary>
        /// Shows the help of a topic (a class name, or the page object itself) over the owner.
        /// </summary>
        public static void ShowPageHelp(object topic, object owner)
        {
            string keyword = topic as string ?? (topic == null ? string.Empty : topic.GetType().FullName);
            Control parent = owner as Control;
            if (File.Exists(HelpFilePath) && parent != null)
            {
                Help.ShowHelp(parent, HelpFilePath, HelpNavigator.KeywordIndex, keyword);
                return;
            }
            IWin32Window window = owner as IWin32Window ?? ArcGIS.Window;
            MessageBox.Show(window, "No help is installed for this page (" + keyword + ").", MsgUtilities.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
