/*
 * Code-behind for a WPF user control; the constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace dalraRa.BAExtension.SmartMapSearch
{
    public partial class SummarizationsList : UserControl
    {
        public SummarizationsList()
        {
            InitializeComponent();
        }
    }
}
