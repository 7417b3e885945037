namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// The wizard window as its pages see it: the pages switch its buttons on and off, and own
    /// the dialogs they open.
    /// </summary>
    public interface IBA9Wizard : System.Windows.Forms.IWin32Window
    {
        IBA9WizardPage CurrentPage { get; }
        void EnableNext(bool enable);
        void EnableFinish(bool enable);

        /// <summary>true makes Next the default button (Enter), false makes Finish the default.</summary>
        void SetNextDefault(bool nextIsDefault);
    }
}
