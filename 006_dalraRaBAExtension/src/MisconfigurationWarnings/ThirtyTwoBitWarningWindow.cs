/*
 * A WPF dialog warning about a 32-bit setup. The caller shows it modally and then reads
 * DoNotShowAgain, which starts false and is backed by a dependency property so the window's markup
 * can bind to it.
 */
using System.Windows;
using ESRI.ArcGIS.Geodatabase;
using System.Windows.Forms;
using dalraRa.Common;
using BAInterfaces;

namespace dalraRa.BAExtension.MisconfigurationWarnings
{
    public partial class ThirtyTwoBitWarningWindow : Window
    {
        public ThirtyTwoBitWarningWindow()
        {
            InitializeComponent();
            DoNotShowAgain = false;
        }
        public bool DoNotShowAgain
        {
            get
            {
                return (bool)GetValue(DoNotShowAgainProperty);
            }
            set
            {
                SetValue(DoNotShowAgainProperty, value);
            }
        }
        public static readonly DependencyProperty DoNotShowAgainProperty =
        DependencyProperty.Register("DoNotShowAgain", typeof(bool),
      typeof(ThirtyTwoBitWarningWindow));
        /// <summary>
        /// Closing through this button makes ShowDialog return true.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
