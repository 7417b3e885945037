/*
 * Carries the newly selected item as an untyped object for handlers.
 */
namespace dalraRa.BDSWizard.BDSHierarchy
{
    public class SelectedItemEventArgs
    {
        public object NewItem { get; set; }
    }
}
