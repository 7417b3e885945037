using System;
using System.Runtime.InteropServices;
using BAInterfaces;
using dalraRa.Common;
using dalraRa.Analysis;



namespace dalraRa.BAExtension
{
    /// <summary>
    /// Tools menu command that runs the market ranking wizard: the features of a layer ranked by a
    /// numeric field. It has no icon of its own.
    /// </summary>
    [ComVisible(true)]
    [Guid("5E8B1D3F-7A29-4C64-9F0B-2D6A8C4E1B37")]
    public class MarketRankingCommand : BaseCommand
    {
        public MarketRankingCommand()
        {
            m_caption = RMW.GetStr("IDS_MARKET_RANKING", this);
            m_message = RMW.GetStr("IDS_CREATES_MARKET_RANKING", this);
            m_name = "MarketRankingWizard";
            m_tooltip = RMW.GetStr("IDS_MARKET_RANKING2", this);
        }


        protected override IBA9Component MainComponent
        {
            // Each read creates a new component, flagged as not started from a wizard.
            get { return new MarketRankingComponent() { FromWizard = false }; }
        }


        protected override ESRI.ArcGIS.esriSystem.IPropertySet ResultProperties
        {
            get
            {
                ESRI.ArcGIS.esriSystem.IPropertySet pr = new ESRI.ArcGIS.esriSystem.PropertySetClass();
                // The default result name is the command's tooltip.
                pr.SetProperty("DefaultName", RMW.GetStr("IDS_MARKET_RANKING2", this));
                return pr;
            }
        }
    }
}
