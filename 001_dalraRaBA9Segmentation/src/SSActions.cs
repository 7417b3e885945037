namespace dalraRa.BA9Segmentation
{
    /// <summary>
    /// What the segmentation study wizard's main page chose. The code names the choices in several
    /// ways, so each has its aliases.
    /// </summary>
    public enum SSActions
    {
        /// <summary>Create a new study book from a template.</summary>
        Create = 0,
        ACTION_CREATENEW = Create,
        NewSegmentationBook = Create,

        /// <summary>Open an existing study book.</summary>
        Open = 1,
        OpenSegmentationBook = Open,

        /// <summary>Manage the project's study books (recompute, open, print, rename, delete).</summary>
        Manage = 2,
        ACTION_MANAGE = Manage,

        /// <summary>Manage the custom study templates (rename, delete).</summary>
        ManageCustom = 3,
        ACTION_MANAGECUSTOM = ManageCustom,

        /// <summary>Create a study book from a template chosen elsewhere (the book opens when made).</summary>
        ACTION_CREATEFROMTEMPLATE = 4
    }
}
