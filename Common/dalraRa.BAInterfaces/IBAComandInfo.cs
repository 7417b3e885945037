namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// The icons of the extension's own commands as bitmap handles, small (16) and large (32).
    /// The Favorites menu asks for it before falling back to the host's ICommand.Bitmap.
    /// </summary>
    public interface IBAComandInfo
    {
        int SmallBitmap { get; }
        int LargeBitmap { get; }
    }
}
