/*
 * Defines the market-area gap analysis study item. It uses the parameterless base constructor, so
 * the report type is GapAnalysis. It sets the item's identity and gap thematic fields, creates a
 * MarketAreaAnalysisControl with those fields, and supplies GPMarketAreaAnalysis as its
 * geoprocessing function.
 */
using System;

using dalraRa.Common;

using dalraRa.GpFunctions;  
using ESRI.ArcGIS.Geoprocessing;

using System.Runtime.InteropServices;

namespace dalraRa.BA9Segmentation
{
    [Guid("E91399D9-9641-44e1-B432-C9D7496CD676")]
    [ClassInterface(ClassInterfaceType.None)]
    public class MarketAreaAnalysisStudyItem : MakerMarketAreaAnalysisStudyItem
    {
        public MarketAreaAnalysisStudyItem()
        {
            HINT = GPMarketAnalysisReportBase.GetTemplateSourceFromDataset("GapAnalysisReport");
            
            INDEX = 11;
            NAME = "MarketAreaAnalysisStudyItem";
            CAPTION = RMW.GetStr("IDS_SEG_MARKET_AREA_COMPONENT_CAPTION", this);
            HINT = RMW.GetStr("IDS_SEG_MARKET_AREA_COMPONENT_HINT", this);
            BITMAP_ID = "";


            // The same arrays reach the base's thematic page in Init and the control below.
            m_strsThematicKeys = ThematicFieldsKeysAndValues.GAP_FIELD_KEYS;
            m_strsThematicValues = ThematicFieldsKeysAndValues.GAP_FIELD_VALUES;


            MarketAreaAnalysisControl mac = new MarketAreaAnalysisControl();
            mac.SetThematicFields(m_strsThematicKeys, m_strsThematicValues);

            m_control = mac;
        }

        /// <summary>
        /// Returns a new function instance on each call.
        /// </summary>
        protected override IGPFunction CreateGPFunction()
        {
            return new GPMarketAreaAnalysis();
        }
    }
}
