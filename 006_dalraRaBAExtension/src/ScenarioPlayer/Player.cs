/*
 * Plays a scenario file against ArcMap from a worker thread. Play queues Execute on the thread
 * pool, which loads the scenario and runs each action on the ArcMap dispatcher, either
 * synchronously through Invoke or through InvokeCommand, which posts the action and blocks until
 * the dispatcher has run it. The UI thread calls Play, Pause and Stop, and these share the State
 * field with the worker. The worker polls State through CheckState after each action and during
 * wizard delays, and blocks on the pause event while paused. Exceptions raised on the ArcMap
 * dispatcher are captured by a handler and rethrown on the worker by CheckException, and the
 * outcome is reported through Completed, posted to the dispatcher that owns the player.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;
using Microsoft.Xml.Serialization.GeneratedAssembly;

namespace dalraRa.BAExtension.ScenarioPlayer
{
    /// <summary>
    /// State transitions: Play moves Idle to Running and Paused back to Running. Pause sets
    /// PendingPause, which the worker turns into Paused at its next check. Stop sets PendingStop,
    /// which the worker turns into a CancelException. Execute ends every run in Idle.
    /// </summary>
    class Player : DispatcherObject, INotifyPropertyChanged
    {
        #region Public Fields

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised after each run once State is back to Idle. The args carry Stopped when a
        /// CancelException ended the run, Error for any other exception, and neither for a normal
        /// finish.
        /// </summary>
        public event EventHandler<CompletedEventArgs> Completed;

        #endregion


        #region Private Fields

        /// <summary>
        /// Every call into ArcMap is queued at Background priority, so the dispatcher runs it after
        /// pending higher-priority work such as input and rendering.
        /// </summary>
        private const DispatcherPriority invokePriority = DispatcherPriority.Background;
        private object sync = new object();
        /// <summary>
        /// Written by both the UI thread and the worker thread; volatile makes each read see the
        /// latest write.
        /// </summary>
        private volatile PlayerState state;
        /// <summary>
        /// Seconds to wait before each wizard page advance. A double field cannot be declared
        /// volatile, so it is read and written under sync instead.
        /// </summary>
        private double delay = 2;
        private volatile string scenarioFile;
        private volatile bool clickFinish;
        /// <summary>
        /// Signalled means run. Pause resets it, and the worker blocks on it in CheckState until
        /// Play or Stop sets it again.
        /// </summary>
        private ManualResetEvent pause = new ManualResetEvent(true);
        private volatile Dispatcher arcMap;
        /// <summary>
        /// Exception swallowed by arcMap_UnhandledException, held until CheckException rethrows it
        /// on the worker.
        /// </summary>
        private Exception arcMapException;

        #endregion


        #region Constructors

        /// <summary>
        /// arcMap is the dispatcher that every scenario action is run through; a null one is
        /// rejected with ArgumentNullException.
        /// </summary>
        public Player(Dispatcher arcMap)
        {
            if (arcMap == null)
                throw new ArgumentNullException();
            this.arcMap = arcMap;
        }

        #endregion


        #region Public Properties

        public bool ClickFinish
        {
            get
            {
                return this.clickFinish;
            }
            set
            {
                if (this.clickFinish == value)
                    return;
                this.clickFinish = value;
                NotifyPropertyChanged("ClickFinish");
            }
        }

        /// <summary>
        /// Gets or sets a delay, in seconds, between wizard pages.
        /// </summary>
        public double Delay
        {
            get
            {
                lock (this.sync)
                    return this.delay;
            }
            set
            {
                lock (this.sync)
                {
                    // The comparison and write happen under the lock, but the notification is
                    // raised after the lock is released.
                    if (this.delay == value)
                        return;
                    this.delay = value;
                }
                NotifyPropertyChanged("Delay");
            }
        }

        public string ScenarioFile
        {
            get
            {
                return this.scenarioFile;
            }
            set
            {
                this.scenarioFile = value;
                NotifyPropertyChanged("ScenarioFile");
            }
        }

        public PlayerState State
        {
            get
            {
                return this.state;
            }
            private set
            {
                if (this.state == value)
                    return;
                this.state = value;
                NotifyPropertyChanged("State");
            }
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Starts playing the scenario.
        /// </summary>
        /// <exception cref="ObjectDisposedException"></exception>
        /// <exception cref="FileNotFoundException"></exception>
        public void Play()
        {
            // Only Idle starts a new run and only Paused resumes one; Play in Running,
            // PendingPause or PendingStop does nothing. A missing file throws here on the caller's
            // thread rather than being reported through Completed.
            switch (this.State)
            {
                case PlayerState.Idle:
                    if (!File.Exists(ScenarioFile))
                        throw new FileNotFoundException();
                    // State becomes Running before the work item is queued, so a second Play call
                    // falls through the switch instead of queueing another run.
                    this.State = PlayerState.Running;
                    ThreadPool.QueueUserWorkItem(Execute);
                    break;
                case PlayerState.Paused:
                    this.pause.Set();
                    break;
            }
        }

        /// <summary>
        /// Pauses the scenario. The scenario will remain paused until it is played.
        /// This method should be called while the scenario is playing.
        /// </summary>
        /// <exception cref="ObjectDisposedException"></exception>
        public void Pause()
        {
            // The event is reset before the state changes, so by the time the worker sees
            // PendingPause in CheckState its WaitOne will block.
            this.pause.Reset();
            this.State = PlayerState.PendingPause;
        }

        /// <summary>
        /// Stops the scenario.
        /// The scenario playing will be completed after the current page.
        /// This is guarantee for asynchronous invoke, but it does not guarantee for syncronous invoke.
        /// This method can called while the scenario is playing or has been paused.
        /// </summary>
        /// <exception cref="ObjectDisposedException"></exception>
        public void Stop()
        {
            // PendingStop is set before signalling, so a worker waking from WaitOne in CheckState
            // sees PendingStop and throws CancelException. A worker that is not paused sees it at
            // its next CheckState.
            this.State = PlayerState.PendingStop;
            this.pause.Set();
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// The method which playing the scenario. This method should be executed in a separated thread.
        /// </summary>
        /// <param name="arg"></param>
        private void Execute(object arg)
        {
            CompletedEventArgs eventArgs;
            try
            {
                this.arcMapException = null;
                // The handler is attached only for the duration of the run and removed in the
                // finally block.
                this.arcMap.UnhandledException += arcMap_UnhandledException;
                // Signals the pause event in case a Pause during the previous run left it reset.
                this.pause.Set();
                // Any open wizard is cancelled on the ArcMap thread before the scenario is loaded.
                Invoke(this.arcMap, (Action)CloseWizard);
                Scenario scenario = (Scenario)Invoke(this.arcMap, (Func<Scenario>)LoadScenario);
                // Extents run synchronously, commands and shortcut components run through
                // InvokeCommand, and wizard steps drive the wizard from this thread. Actions of
                // any other type are skipped.
                foreach (ScenarioAction action in scenario.Actions)
                {
                    if (action is ScenarioExtent)
                        Invoke(this.arcMap, (Action<ScenarioExtent>)Extent, action);
                    else if (action is ScenarioCommand)
                        InvokeCommand((Action<ScenarioCommand>)Command, action);
                    else if (action is ScenarioWizard)
                        Wizard((ScenarioWizard)action);
                    else if (action is ScenarioShortcutComponent)
                        InvokeCommand((Action<ScenarioShortcutComponent>)ShortcutComponent, action);
                    // Pause and stop requests take effect only here, after the current action has
                    // returned.
                    CheckState();
                }
                // After the last action, Next is pressed once more when ClickFinish is set and the
                // active wizard reports CanFinish. CanFinish throws BAUserInfoException when no
                // wizard is found.
                if (this.ClickFinish && (bool)Invoke(this.arcMap, (Func<bool>)CanFinish))
                    Next();
                eventArgs = new CompletedEventArgs(false);
            }
            catch (CancelException)
            {
                // CancelException comes from CheckState after a Stop, so it is reported as a stop,
                // not an error.
                eventArgs = new CompletedEventArgs(true);
            }
            catch (Exception ex)
            {
                eventArgs = new CompletedEventArgs(ex);
            }
            finally
            {
                // State returns to Idle before Completed is raised, so Completed handlers and the
                // Play button see an idle player.
                this.arcMap.UnhandledException -= arcMap_UnhandledException;
                this.State = PlayerState.Idle;
            }
            EventHandler<CompletedEventArgs> completedEvent = this.Completed;
            if (completedEvent != null)
            {
                // Execute runs on a thread-pool thread, so CheckAccess is false there and the
                // event is posted asynchronously to the dispatcher that created the player.
                if (this.CheckAccess())
                    completedEvent(this, eventArgs);
                else
                    this.Dispatcher.BeginInvoke(completedEvent, this, eventArgs);
            }
        }

        private void CloseWizard()
        {
            BAManagedWizardImpl wizard = GetWizard(false);
            if (wizard != null)
                wizard.Cancel();
        }

        private Scenario LoadScenario()
        {
            ScenarioSerializer serializer = new ScenarioSerializer();
            // The using block closes the file even when deserialization throws. This runs on the
            // ArcMap thread via Invoke.
            using (Stream stream = File.OpenRead(this.ScenarioFile))
                return (Scenario)serializer.Deserialize(stream);
        }

        private void arcMap_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the exception handled keeps the ArcMap dispatcher from rethrowing it on its
            // own thread; the worker learns of it only through CheckException.
            e.Handled = true;
            this.arcMapException = e.Exception;
        }

        /// <summary>
        /// Changes the player's state to Paused immediately and blocks
        /// the current thread until change state to Running or PendingStop.
        /// This method should be called to put the pause in scenario.
        /// </summary>
        private void CheckState()
        {
            switch (this.State)
            {
                case PlayerState.PendingPause:
                    this.State = PlayerState.Paused;
                    this.pause.WaitOne();
                    // Play and Stop both signal the event, and the state is what tells them apart.
                    if (this.State == PlayerState.PendingStop)
                        throw new CancelException();
                    this.State = PlayerState.Running;
                    break;
                case PlayerState.PendingStop:
                    throw new CancelException();
            }
        }

        private void Extent(ScenarioExtent extent)
        {
            Scenarios.CurrentExtent = extent.Value;
        }

        private void InvokeCommand(Delegate method, params object[] args)
        {
            // The command is posted rather than invoked. A second item that sets finished is then
            // posted at the same priority, and because the dispatcher runs equal-priority items in
            // order, finished is set only after the command has returned or thrown.
            using (ManualResetEvent finished = new ManualResetEvent(false))
            {
                this.arcMap.BeginInvoke(method, invokePriority, args);
                //later
                this.arcMap.BeginInvoke(new Func<bool>(finished.Set), invokePriority);
                // wait when the command will be finished
                finished.WaitOne();
            }
            // A command that threw reached arcMap_UnhandledException, which marked it handled so
            // the finishing item still ran; it is rethrown here.
            CheckException();
        }

        private void Command(ScenarioCommand scenarioCommand)
        {
            UID uid = new UIDClass();
            string guidString = scenarioCommand.GuidString;
            uid.Value = guidString;
            // The command is looked up by its GUID in ArcMap's command bars; an unknown GUID
            // throws ArgumentException.
            ESRI.ArcGIS.Framework.ICommandItem commandItem = ArcGIS.Document.CommandBars.Find(uid, false, false);
            if (commandItem == null)
                throw new ArgumentException(string.Format("Command was not found: {0}", guidString));
            ESRI.ArcGIS.SystemUI.ICommand command = commandItem.Command;
            BaseCommand baseCommand = command as BaseCommand;
            // Scenario parameters are handed to a BaseCommand before it is activated or invoked.
            if (baseCommand != null)
                baseCommand.SessionProperties = scenarioCommand.Parameters;
            if (scenarioCommand is ScenarioTool)
            {
                ESRI.ArcGIS.Framework.ICommandItem currentTool = ArcGIS.Application.CurrentTool;
                // A tool is made the current tool only if it is not current already.
                if (currentTool == null || currentTool.Command != command)
                    ArcGIS.Application.CurrentTool = commandItem;
            }
            else if (baseCommand != null)
                baseCommand.Invoke();
            else
                command.OnClick();
            // For a tool, a mouse down is simulated with the recorded button and point. A tool
            // that is not a BaseTool throws after it has already been made current.
            if (scenarioCommand is ScenarioTool)
            {
                ScenarioTool tool = (ScenarioTool)scenarioCommand;
                if (command is BaseTool)
                    ((BaseTool)command).OnMouseDown(tool.Button, tool.Point);
                else
                    throw new InvalidOperationException(string.Format("The tool was not a BA tool: {0}", guidString));
            }
        }

        /// <summary>
        /// Moves to target wizard page. If page is not specified moves to next page.
        /// </summary>
        /// <param name="scenarioWizard">Provide pages info.</param>
        private void Wizard(ScenarioWizard scenarioWizard)
        {
            // Presses Next until the current page name equals TargetPage. With a TargetPage, a
            // missing wizard throws BAUserInfoException. With no TargetPage the lookups do not
            // throw, and Next repeats until no wizard or page is found.
            string targetPage = scenarioWizard.TargetPage;
            for (; ; )
            {
                bool throwOnNull = targetPage != null;
                string currentPage = (string)Invoke(this.arcMap, (Func<bool, string>)GetCurrentPage, throwOnNull);
                if (currentPage == targetPage)
                    break;
                // The wizard is present but has no current page. Stop sets PendingStop, so a
                // CheckState inside the following Next throws CancelException and ends the run as
                // stopped.
                if (currentPage == null)
                    Stop();
                Next();
            }
        }

        private BAManagedWizardImpl GetWizard(bool throwOnNull)
        {
            BAManagedWizardImpl wizard = BAManagedWizardImpl.ActiveWizard;
            // If ActiveWizard is null, the search starts at the active window and follows the
            // chain GetWindow returns for each handle until it reaches a zero handle, checking
            // each one for a wizard form. GetActiveWindow reports the calling thread's active
            // window, and every caller here runs on the ArcMap dispatcher.
            if (wizard == null)
                for (IntPtr window = Win32.GetActiveWindow(); window != System.IntPtr.Zero; window = Win32.GetWindow(window, 0x00000004))
                {
                    wizard = System.Windows.Forms.Control.FromHandle(window) as BAManagedWizardImpl;
                    if (wizard != null)
                        break;
                }
            if (throwOnNull && wizard == null)
                throw new BAUserInfoException("Active Business Analyst wizard was not found");
            return wizard;
        }

        private string GetCurrentPage(bool throwOnNull)
        {
            BAManagedWizardImpl wizard = GetWizard(throwOnNull);
            // Null comes back only when throwOnNull is false or the wizard has no current page.
            if (wizard == null)
                return null;
            BAInterfaces.IBA9WizardPage currentPage = wizard.CurrentPage;
            if (currentPage == null)
                return null;
            return currentPage.PageName;
        }

        private void WaitDelay()
        {
            // A zero or negative delay advances pages with no wait.
            if (this.Delay <= 0)
                return;
            DateTime startTime = DateTime.Now;
            // The delay is polled in 100 ms steps, with CheckState on each step, so pause and stop
            // act within about 100 ms. With Delay 2, that is about 20 steps. Delay is reread each
            // step, so changing it takes effect mid-wait.
            while (DateTime.Now < startTime + TimeSpan.FromSeconds(this.Delay))
            {
                Thread.Sleep(100);
                CheckState();
            }
        }

        /// <summary>
        /// Moves to the next wizard page.
        /// </summary>
        private void Next()
        {
            // The order is: wait first, then press Next on the ArcMap thread, then honour any
            // pause or stop requested during that page.
            WaitDelay();
            Invoke(this.arcMap, (Action)ExecuteNext);
            CheckState();
        }

        /// <summary>
        /// Moves to the next wizard page. This method should be executed in the main thread.
        /// </summary>
        private void ExecuteNext()
        {
            GetWizard(true).Next();
        }

        private bool CanFinish()
        {
            return GetWizard(true).CanFinish;
        }

        /// <summary>
        /// Invokes the specified delegate synchronously in context of the current dispatcher.
        /// </summary>
        /// <param name="dispatcher">This dispatcher context in which the delegate will be invoked.</param>
        /// <param name="method">A delegate to a method that takes parameters of the same number and type
        /// that are contained in the args parameter.</param>
        /// <param name="args">An array of objects to pass as arguments to the given method.</param>
        /// <returns>The return value from the delegate being invoked or null if the delegate has no return value.</returns>
        /// <exception cref="TimeoutException"></exception>
        /// <exception cref="ObjectDisposedException"></exception>
        private object Invoke(Dispatcher dispatcher, Delegate method, params object[] args)
        {
            // Blocks the worker until the delegate has run on the dispatcher.
            object result = dispatcher.Invoke(method, invokePriority, args);
            CheckException();
            return result;
        }

        /// <summary>
        /// Checks the exceptions. Should be executed after calling arcmap methods.
        /// </summary>
        private void CheckException()
        {
            // The field is cleared before throwing, so each captured exception is rethrown once.
            // PlayerWindow unwraps the TargetInvocationException by walking its inner exceptions.
            if (this.arcMapException != null)
            {
                Exception exception = this.arcMapException;
                this.arcMapException = null;
                throw new TargetInvocationException(exception);
            }
        }

        private void ShortcutComponent(ScenarioShortcutComponent component)
        {
            // The component is addressed by its id, subtype and category and executed with the
            // scenario's parameters. It runs on the ArcMap thread through InvokeCommand.
            CommandItemWrapper itemWrapper = new CommandItemWrapper(new BAID(component.Id, component.SubType), component.Category);
            itemWrapper.SessionProperties = component.Parameters;
            itemWrapper.Execute();
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            var eventHandler = this.PropertyChanged;
            if (eventHandler != null)
            {
                // State and other properties change on the worker thread, so the notification is
                // posted to the owning dispatcher whenever the caller is not on it.
                if (this.CheckAccess())
                    eventHandler(this, new PropertyChangedEventArgs(propertyName));
                else
                    this.Dispatcher.BeginInvoke(eventHandler, this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }

    /// <summary>
    /// Only one constructor runs per instance, so Error set means Stopped is false, and Stopped
    /// true means Error is null.
    /// </summary>
    class CompletedEventArgs : EventArgs
    {
        #region Constructors

        public CompletedEventArgs(bool stopped)
        {
            this.Stopped = stopped;
        }

        public CompletedEventArgs(Exception error)
        {
            this.Error = error;
        }

        #endregion


        #region Public Properties

        public Exception Error { get; private set; }

        public bool Stopped { get; private set; }

        #endregion
    }
}
