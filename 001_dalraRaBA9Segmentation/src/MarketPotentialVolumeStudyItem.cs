/*
 * Defines the market potential volume study item. It passes MarketPotentialVolume to the base,
 * sets its identity and volume thematic fields, and builds a MarketAreaAnalysisControl with flags
 * false, true. Its function is GPMarketPotentialVolumeReport with automatic segmentation-base
 * selection turned off.
 */
using System;

using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.Repository;
using dalraRa.GeographyQuery;

using dalraRa.GpFunctions;  
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.BA9Segmentation.Reports;

using System.Runtime.InteropServices;


namespace dalraRa.BA9Segmentation
{
    [Guid("68B9AE7F-3BA8-45b7-BC3A-FFE3D16148BB")]
    [ClassInterface(ClassInterfaceType.None)]
    public class MarketPotentialVolumeStudyItem : MakerMarketAreaAnalysisStudyItem
    {
        /// <summary>
        /// MarketPotentialVolume makes the base's second flag true and its first false.
        /// </summary>
        public MarketPotentialVolumeStudyItem() : base(GPMarketAnalysisReportBase.ReportType.MarketPotentialVolume)
        {
            HINT = GPMarketAnalysisReportBase.GetTemplateSourceFromDataset("MarketPotentialVolumeReport");
            
            INDEX = 10;
            NAME = "MarketPotentialVolumeStudyItem";
            CAPTION = RMW.GetStr("IDS_SEG_MARKET_POTANTIAL_VOLUME_COMPONENT_CAPTION", this);
            HINT = RMW.GetStr("IDS_SEG_MARKET_POTANTIAL_VOLUME_COMPONENT_HINT", this);
            BITMAP_ID = "";

            // These arrays feed both the control below and the thematic page in the base's Init.
            m_strsThematicKeys = ThematicFieldsKeysAndValues.POTENTIAL_VOLUME_FIELD_KEYS;
            m_strsThematicValues = ThematicFieldsKeysAndValues.POTENTIAL_VOLUME_FIELD_VALUES;


            // Differs from the market potential item's control only in the second argument, true
            // here.
            MarketAreaAnalysisControl mac = new MarketAreaAnalysisControl(false, true);
            mac.SetThematicFields(m_strsThematicKeys, m_strsThematicValues);

            m_control = mac;
        }

        protected override IGPFunction CreateGPFunction()
        {
            GPMarketPotentialVolumeReport mpv = new GPMarketPotentialVolumeReport();
            // The segmentation base is instead set through the SegmentationBase parameter in the
            // base class's CreateGPParameters.
            mpv.SegmentationBaseAutoSelect = false;
            return mpv;
        }
    }
}
