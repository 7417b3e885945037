namespace dalraRa.Common
{
    /// <summary>
    /// The kinds of message box Utilities.ShowMessage shows (its flags: icon and buttons); a
    /// question asks Yes or No.
    /// </summary>
    public enum MsgIcon
    {
        msgIconError = 0x10,
        msgIconQuestion = 0x20 | 0x04,
        msgIconWarning = 0x30,
        msgIconInformation = 0x40
    }
}
