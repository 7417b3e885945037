/*
 * Backs a warning window whose DoNotShowAgain flag is a WPF dependency property that starts false.
 * The button handler sets the global suppression setting to true when the flag is set, then closes
 * the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace dalraRa.BAExtension
{
    /// <summary>
    /// Interaction logic for BackgroundGPWarning.xaml
    /// </summary>
    public partial class BackgroundGPWarningWindow : Window
    {
        public BackgroundGPWarningWindow() {
            InitializeComponent();
            DoNotShowAgain = false;
        }

        public bool DoNotShowAgain
        {
            get { return (bool) GetValue(DoNotShowAgainProperty); }
            set { SetValue(DoNotShowAgainProperty, value); }
        }
        public static readonly DependencyProperty DoNotShowAgainProperty =
            DependencyProperty.Register("DoNotShowAgain", typeof(bool), typeof(BackgroundGPWarningWindow));

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // A cleared flag leaves the global setting untouched instead of writing false.
            if (DoNotShowAgain)
            {
                Common.GlobalProperties.DoNotShowBGGPWarning = true;
            }

            this.Close();
        }
    }
}
