namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// Named places the map can jump to (the "Jump To" submenu).
    /// </summary>
    public interface IJumpToLocation
    {
        int LocationCount { get; }
        string get_LocationCaption(int i);
        void JumpToLocation(int i);
    }
}
