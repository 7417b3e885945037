/*
 * A WPF-hosted command that places a 200 by 22 search box in the host and runs a business-listing
 * search for the typed text when the box raises Go. The search runs in a SearchComponent with
 * default options, and any exception it throws is shown in an error dialog. Enabled decides
 * whether the box accepts input, and its answer is cached for one second.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using dalraRa.BAAddBusinessListings;
using dalraRa.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace dalraRa.BAExtension
{
    [Guid("D4BB1557-94D9-47f6-90C8-28F033442456")]
    [ComVisible(true)]
    [ProgId(BASearchCommand.ProgId)]
    public class BASearchCommand : BaseWpfCommand
    {
        public const string ProgId = "dalraRa.BAExtension.VirtualEarthToolCtrl";

        SearchTextBox textBox;

        protected override UIElement CreateControl()
        {
            textBox = new SearchTextBox(true);
            textBox.Width = 200;
            textBox.Height = 22;
            textBox.Go += textBox_Go;
            return textBox;
        }

        protected override IntPtr CreateIcon()
        {
            return Properties.Resources.BusinessBingSearch16.GetHbitmap();
        }

        private void textBox_Go(object sender, EventArgs e)
        {
            var box = (SearchTextBox)sender;
            // BeginInvoke queues Execute on the current thread's dispatcher, so the search starts
            // after the Go handler has returned rather than inside it.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action<string>(Execute), box.Text);
        }

        static void Execute(string query)
        {
            try
            {
                var component = new dalraRa.BAAddBusinessListings.SearchComponent()
                {
                    SearchQuery = query,
                    SearchOptions = SearchOptions.Default
                };
                component.Execute();
            }
            catch (Exception e)
            {
                MsgUtilities.ShowErrorDlg(e);
            }
        }

        public override string Caption { get { return res.localization.IDS_SEARCH_TOOL_CAPTION; } }
        public override string Message { get { return res.localization.IDS_SEARCH_TOOL_MESSAGE; } }
        public override string Name { get { return "BASearchCommand"; } }
        public override string Tooltip { get { return res.localization.IDS_SEARCH_TOOL_CAPTION; } }

        bool? prevEnabled = null;
        long prevEnabledCheckTicks = 0;
        public override bool Enabled
        {
            get
            {
                if (prevEnabled != null)
                {
                    var nowTicks = DateTime.Now.Ticks;
                    // 10,000,000 ticks of 100 ns make one second: a read 0.4 s after the last
                    // check returns the cached value, a read 1.2 s after recomputes. Nothing is
                    // cached until the first computation, while prevEnabled is null.
                    if (nowTicks - prevEnabledCheckTicks < 10000000)
                        return prevEnabled.Value;
                }
                // With business data available the base class decides; otherwise the command is
                // enabled only when the custom business listings folder has children.
                var res = UtilitiesDesktop.BusinessDataIsAvailable() ?
                          base.Enabled :
                          Repository.BARepository.Default.ABLCustomDataFolder.CustomBusinessListings.HasChildren;
                // Before CreateControl has run there is no box, and only the cache is updated.
                if (textBox != null)
                {
                    // Going from enabled to disabled clears the typed text; staying enabled
                    // refreshes the selection instead.
                    if (!res && prevEnabled != null && prevEnabled == true)
                        textBox.ClearText();
                    textBox.IsEnabled = res;
                    if (res && prevEnabled != null && prevEnabled == true)
                        textBox.UpdateSelection();
                }
                prevEnabled = res;
                prevEnabledCheckTicks = DateTime.Now.Ticks;
                return res;
            }
        }
    }
}
