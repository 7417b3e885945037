namespace BAInterfaces
{
    /// <summary>
    /// Windows of the extension that other components may open.
    /// </summary>
    public interface IGUIManager
    {
        bool ShowQuickStartTutorialDialog(bool show);
        void ShowMessageCenter();
    }
}
