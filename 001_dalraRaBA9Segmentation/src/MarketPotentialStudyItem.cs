/*
 * Defines the market potential study item. It passes the MarketPotential report type to the base,
 * sets its identity and potential thematic fields, and builds a MarketAreaAnalysisControl with
 * both flags false. Its function is GPMarketPotentialReport with automatic segmentation-base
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
    [Guid("BC716BCD-62E3-4035-B0FF-3B19468FFABF")]
    [ClassInterface(ClassInterfaceType.None)]
    public class MarketPotentialStudyItem : MakerMarketAreaAnalysisStudyItem
    {
        /// <summary>
        /// With MarketPotential, both of the base's flags are false.
        /// </summary>
        public MarketPotentialStudyItem() : base(GPMarketAnalysisReportBase.ReportType.MarketPotential)
        {
            HINT = GPMarketAnalysisReportBase.GetTemplateSourceFromDataset("MarketPotentialReport");
            
            INDEX = 9;
            NAME = "MarketPotentialStudyItem";
            CAPTION = RMW.GetStr("IDS_SEG_MARKET_POTANTIAL_COMPONENT_CAPTION", this);
            HINT = RMW.GetStr("IDS_SEG_MARKET_POTANTIAL_COMPONENT_HINT", this);
            BITMAP_ID = "";

            // These arrays feed both the control below and the thematic page in the base's Init.
            m_strsThematicKeys = ThematicFieldsKeysAndValues.POTENTIAL_FIELD_KEYS;
            m_strsThematicValues = ThematicFieldsKeysAndValues.POTENTIAL_FIELD_VALUES;


            MarketAreaAnalysisControl mac = new MarketAreaAnalysisControl(false, false);
            mac.SetThematicFields(m_strsThematicKeys, m_strsThematicValues);
            
            m_control = mac;
        }

        protected override IGPFunction CreateGPFunction()
        {
            GPMarketPotentialReport mpr = new GPMarketPotentialReport();
            // Automatic selection is off, and the SegmentationBase parameter is filled by the base
            // class's CreateGPParameters from SSProfilesBase, or from the first listed base when
            // that is empty.
            mpr.SegmentationBaseAutoSelect = false;
            return mpr;
        }
    }
}
