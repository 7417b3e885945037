namespace dalraRa.Common
{
    /// <summary>The button a message box was closed with (the value Utilities.ShowMessage returns).</summary>
    public enum MsgResponse
    {
        msgOK = 1,
        msgCancel = 2,
        msgYes = 6,
        msgNo = 7
    }
}
