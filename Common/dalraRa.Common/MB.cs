namespace dalraRa.Common
{
    /// <summary>Message box flags as MsgUtilities.ShowMessage(application, text, flags) takes them.</summary>
    public static class MB
    {
        public const int MB_ICONEXCLAMATION = 0x30;
    }
}
