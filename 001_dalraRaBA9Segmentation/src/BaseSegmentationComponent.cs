using dalraRa.Common;

namespace dalraRa.BA9Segmentation
{
    /// <summary>
    /// Base of the segmentation components that the segmentation commands run (the study books'
    /// wizard): a component whose sub-components (m_components) are the chapters it makes.
    /// </summary>
    public abstract class BaseSegmentationComponent : BaseComponent
    {
        protected BaseSegmentationComponent()
        {
        }
    }
}
