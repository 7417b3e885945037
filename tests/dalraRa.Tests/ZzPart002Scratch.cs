using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using dalraRa.Common;
using Xunit;
using Xunit.Abstractions;
namespace dalraRa.Tests
{
    [Collection("Repository")]
    public class ZzPart002Scratch
    {
        private readonly ITestOutputHelper o;
        public ZzPart002Scratch(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Probe()
        {
            BARegistryUtilities.SetGlobalProperty("RepositoryPath", Path.Combine(Path.GetTempPath(), "zz" + Guid.NewGuid().ToString("N")));
            var app = new AppRef();
            var all = new CategoryServer().GetAllOptions(dalraRa.BAInterfaces.ba9CategoryType.Analysis, true);
            o.WriteLine("count " + all.Count);
            for (int i = 0; i < all.Count; i++) o.WriteLine(" - " + all.get_Element(i));
            var component = new dalraRa.Analysis.AnalysisMainComponent();
            var wp = new PropertySetClass();
            component.Init(app, wp);
            using (var wizard = new BAManagedWizardImpl(component, app, wp, new PropertySetClass()))
            {
                wizard.Start();
                var page = (Control)wizard.CurrentPage;
                var tv = (TreeView)page.Controls.Find("tvComponents", true)[0];
                o.WriteLine("nodes " + tv.Nodes.Count + " " + tv.GetNodeCount(true));
                foreach (TreeNode n in tv.Nodes) o.WriteLine(" node " + n.Text + " " + n.Nodes.Count);
            }
        }
    }
}
