namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// Descriptive information a component shows in lists and wizards. Bitmaps are GDI bitmap
    /// handles; 0 means none.
    /// </summary>
    public interface IBA9ComponentInfo
    {
        string Name { get; }
        string Caption { get; }
        string Category { get; }
        string Hint { get; }
        int WizardBitmap { get; }
    }

    /// <summary>
    /// Adds the small and large icons that favourites and shortcut lists show.
    /// </summary>
    public interface IBA9ComponentInfo2 : IBA9ComponentInfo
    {
        int Bitmap { get; }
        int LargeBitmap { get; }
    }
}
