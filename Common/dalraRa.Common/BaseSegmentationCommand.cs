namespace dalraRa.Common
{
    /// <summary>
    /// Base of the segmentation commands: enabled only while both the extension and the
    /// segmentation module are licensed.
    /// </summary>
    public abstract class BaseSegmentationCommand : BaseCommand
    {
        protected BaseSegmentationCommand()
        {
            m_category = "BA Segmentation";
        }

        public override bool Enabled
        {
            get { return base.Enabled && Utilities.IsSegmentationExtensionLicenseCheckedOut(); }
        }
    }
}
