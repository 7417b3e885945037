/*
 * Hosts the scenario player in a WPF window that runs on its own STA thread with its own
 * dispatcher. ShowAsync passes the calling thread's dispatcher to a new Player, so scenario
 * actions run on that thread while the window stays responsive. A static field keeps a single
 * window: a second ShowAsync only activates it. Static converters map the player's State and
 * properties to enabled flags and display text, and player events update the status line. Closing
 * the window shuts down its dispatcher, which ends the thread and clears the static field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using dalraRa.Common;

namespace dalraRa.BAExtension.ScenarioPlayer
{
    /// <summary>
    /// Interaction logic for PlayerWindow.xaml
    /// </summary>
    public partial class PlayerWindow : Window
    {
        #region Static Fields

        /// <summary>
        /// Set on the window's thread in Start and cleared there when its dispatcher stops;
        /// ShowAsync reads it to decide between activating and creating.
        /// </summary>
        private static PlayerWindow window;

        #endregion


        #region Private Fields

        /// <summary>
        /// Also set as DataContext, so the player's properties are the binding source.
        /// </summary>
        private Player player;

        #endregion


        #region Constructors

        public PlayerWindow()
        {
            InitializeComponent();
        }

        #endregion


        #region Public Properties

        /// <summary>
        /// Each getter returns a new converter wrapping one of the CanPlay, CanPause or CanStop
        /// rules below.
        /// </summary>
        public static IValueConverter CanPlayConverter
        {
            get
            {
                return new StateToBoolConverter(CanPlay);
            }
        }

        public static IValueConverter CanPauseConverter
        {
            get
            {
                return new StateToBoolConverter(CanPause);
            }
        }

        public static IValueConverter CanStopConverter
        {
            get
            {
                return new StateToBoolConverter(CanStop);
            }
        }

        public static IValueConverter ChooseFileConverter
        {
            get
            {
                // Shows the prompt text when the bound string is null or empty.
                return new EmptyStringConverter("Choose scenario file");
            }
        }

        public static IValueConverter IsNotNullConverter
        {
            get
            {
                // With nullValue false, this yields false for null and true for any other value.
                return new NullToBoolConverter(false);
            }
        }

        #endregion


        #region Public Methods

        public static void ShowAsync()
        {
            // The window belongs to another thread, so Activate is posted to its dispatcher;
            // Func<bool> matches Activate's bool return.
            if (PlayerWindow.window != null)
            {
                PlayerWindow.window.Dispatcher.BeginInvoke(new Func<bool>(PlayerWindow.window.Activate));
            }
            else
            {
                // WPF windows need an STA thread. CurrentDispatcher returns the caller's
                // dispatcher, creating one if that thread has none, and it becomes the Player's
                // ArcMap dispatcher.
                System.Threading.Thread thread = new System.Threading.Thread(Start);
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.Start(System.Windows.Threading.Dispatcher.CurrentDispatcher);
            }
        }

        #endregion


        #region Private Methods

        private static void Start(object arcMapDispatcher)
        {
            try
            {
                // The player is created on this thread, so its dispatcher affinity is the
                // window's, and events raised from the worker are posted here.
                PlayerWindow.window = new PlayerWindow();
                PlayerWindow.window.player = new Player((Dispatcher)arcMapDispatcher);
                PlayerWindow.window.player.Completed += PlayerWindow.window.player_Completed;
                PlayerWindow.window.player.PropertyChanged += PlayerWindow.window.player_PropertyChanged;
                PlayerWindow.window.DataContext = PlayerWindow.window.player;
                PlayerWindow.window.Show();
                // Blocks until OnClosed calls InvokeShutdown.
                System.Windows.Threading.Dispatcher.Run();
            }
            catch (Exception ex)
            {
                MsgUtilities.ShowErrorDlg(Win32.GetActiveWindow(), ex);
            }
            finally
            {
                // Clearing the field lets the next ShowAsync create a fresh window and thread.
                PlayerWindow.window = null;
            }
        }

        private void player_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only State changes update the status. Idle has no case, so the text written by
            // player_Completed, which arrives after the switch to Idle, stays visible.
            if (e.PropertyName == "State")
                switch (this.player.State)
                {
                    case PlayerState.Running:
                        SetStatus("Running...");
                        break;
                    case PlayerState.Paused:
                        SetStatus("Paused...");
                        break;
                    case PlayerState.PendingPause:
                        SetStatus("Pending pause...");
                        break;
                    case PlayerState.PendingStop:
                        SetStatus("Pending stop...");
                        break;
                }
        }

        private void player_Completed(object sender, CompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Exception ex = e.Error;
                // Finds the first BAUserInfoException in the inner-exception chain, so one wrapped
                // in a TargetInvocationException by CheckException is still shown as a plain stop
                // message.
                while (!(ex is BAUserInfoException) && ex.InnerException != null)
                    ex = ex.InnerException;
                if (ex is BAUserInfoException)
                    SetStatus(string.Format("Stopped ({0})", ex.Message));
                else
                {
                    SetStatus("Error");
                    WindowInteropHelper interopHelper = new WindowInteropHelper(this);
                    // Any other error is shown in a dialog owned by this window, with the full
                    // outer exception.
                    MsgUtilities.ShowErrorDlg(interopHelper.Handle, e.Error);
                }
            }
            else if (e.Stopped)
                SetStatus("Stopped");
            else
                SetStatus("Done");
        }

        private void SetStatus(string status)
        {
            this.statusTextBlock.Text = status;
        }

        /// <summary>
        /// Matches the two states in which Player.Play acts.
        /// </summary>
        private static bool CanPlay(PlayerState state)
        {
            switch (state)
            {
                case PlayerState.Idle:
                case PlayerState.Paused:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Pause is enabled only while running; Stop is enabled while running or paused.
        /// </summary>
        private static bool CanPause(PlayerState state)
        {
            switch (state)
            {
                case PlayerState.Running:
                    return true;

                default:
                    return false;
            }
        }

        private static bool CanStop(PlayerState state)
        {
            switch (state)
            {
                case PlayerState.Running:
                case PlayerState.Paused:
                    return true;

                default:
                    return false;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Stops the Dispatcher.Run loop in Start, which lets the window thread finish.
            this.Dispatcher.InvokeShutdown();
        }

        private void playButton_Click(object sender, RoutedEventArgs e)
        {
            this.player.Play();
        }

        private void pauseButton_Click(object sender, RoutedEventArgs e)
        {
            this.player.Pause();
        }

        private void stopButton_Click(object sender, RoutedEventArgs e)
        {
            this.player.Stop();
        }

        private void choseFileTextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.DefaultExt = "bascenario";
            dlg.Filter = "Business Analyst scenario files|*.bascenario";
            // Play runs right after a file is chosen; it starts a run only from Idle and resumes
            // from Paused.
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.player.ScenarioFile = dlg.FileName;
                this.player.Play();
            }
        }

        #endregion


        private class StateToBoolConverter : System.Windows.Data.IValueConverter
        {
            public StateToBoolConverter(Func<PlayerState, bool> converter)
            {
                this.converter = converter;
            }

            private Func<PlayerState, bool> converter;

            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return this.converter((PlayerState)value);
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        private class EmptyStringConverter : System.Windows.Data.IValueConverter
        {
            public EmptyStringConverter(string fallbackString)
            {
                this.fallbackString = fallbackString;
            }

            private string fallbackString;

            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // A null or empty string gets the fallback text; any other string is returned
                // unchanged.
                if (!string.IsNullOrEmpty((string)value))
                    return value;
                return this.fallbackString;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        private class NullToBoolConverter : System.Windows.Data.IValueConverter
        {
            public NullToBoolConverter(bool nullValue)
            {
                this.nullValue = nullValue;
            }

            private bool nullValue;

            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Returns nullValue for null and its negation otherwise, e.g. with false: null
                // gives true ^ true = false.
                return (value == null) ^ !this.nullValue;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}
