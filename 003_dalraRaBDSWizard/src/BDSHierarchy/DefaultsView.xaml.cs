/*
 * Code-behind for a WPF user control whose layout and bindings are defined in its XAML. The only
 * code here is the constructor, which builds that layout by calling InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using dalraRa.UI.Common;
using dalraRa.Common;
using dalraRa.BDS.Common;
using dalraRa.BDS.Wizard;
//using dalraRa.BDSWizard.Common;
using System.Data.SqlClient;
using dalraRa.Metadata;
using System.Windows.Threading;
using esriBA.UI;
using System.Windows.Controls.Primitives;
using BDSLib;

namespace dalraRa.BDSWizard.BDSHierarchy
{
    /// <summary>
    /// Interaction logic for DefaultsView.xaml
    /// </summary>
    public partial class DefaultsView : UserControl
    {
        public DefaultsView()
        {
            InitializeComponent();
        }
    }

}
