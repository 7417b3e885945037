namespace dalraRa.Common
{
    /// <summary>The kind of a message Utilities.ShowMessage shows (its icon; a question asks Yes or No).</summary>
    public enum MsgType
    {
        Error = 0x10,
        Question = 0x20 | 0x04,
        Warning = 0x30,
        Information = 0x40
    }
}
