using System.Windows;

namespace dalraRa.BAExtension.MisconfigurationWarnings
{
    public partial class MissingBABG64WarningWindow : Window
    {
        /// <summary>
        /// Shows the IDS_BA_BG64_WARNING text. The window only informs: there is nothing to remember, so it has
        /// no "do not show again" choice and appears on every start while the component is missing.
        /// </summary>
        public MissingBABG64WarningWindow()
        {
            InitializeComponent();
            Title = res.localization.IDS_BUSINESSANALYST;
            m_warningText.Text = res.localization.IDS_BA_BG64_WARNING;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
