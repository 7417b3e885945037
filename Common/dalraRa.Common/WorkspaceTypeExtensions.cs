namespace dalraRa.Common
{
    public static class WorkspaceTypeExtensions
    {
        /// <summary>The extension of the workspace's folder: ".gdb", ".mdb", or "" for a folder of shapefiles.</summary>
        public static string folderExtension(this DBUtilities.WorkspaceType type)
        {
            switch (type)
            {
                case DBUtilities.WorkspaceType.FileGdb:
                    return ".gdb";
                case DBUtilities.WorkspaceType.PersonalGdb:
                    return ".mdb";
                default:
                    return "";
            }
        }
    }
}
