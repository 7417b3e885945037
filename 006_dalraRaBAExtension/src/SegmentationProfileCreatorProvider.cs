/*
 * Supplies a segmentation profile creator: the table-geocoding creator is made on first request,
 * and later calls on the same provider return that instance.
 */
namespace dalraRa.BAExtension
{
    internal class SegmentationProfileCreatorProvider : GpFunctions.ISegmentationProfileCreatorProvider
    {
        private GpFunctions.ISegmentationProfileCreator m_segmentationProfileCreator;

        public GpFunctions.ISegmentationProfileCreator GetSegmentationProfileCreator()
        {
            if (m_segmentationProfileCreator == null)
            {
                m_segmentationProfileCreator = new GpFunctions.GPCreateSegProfileByTableGeocoding();
            }
            return m_segmentationProfileCreator;
        }
    }
}
