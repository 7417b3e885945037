/*
 * Builds the root-level COM-visible menu holding the extension's commands and submenus in display
 * order. Entries given as literal strings must match the target class's full name exactly, while
 * typeof-based entries stay in step with the type itself.
 */
namespace dalraRa.BAExtension
{
    [System.Runtime.InteropServices.Guid("AD082CB2-F768-4d86-A06A-FCA5ED177639")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BABusinessMenu : Common.BABaseMenu, ESRI.ArcGIS.Framework.IRootLevelMenu
    {
        public BABusinessMenu()
        {
            m_caption = res.localization.IDS_BUSINESS_ANALYST_MENU_CAPTION;
            m_name = "BABusinessMenu";
            AddItem("dalraRa.BAExtension.BAStudyAreaSetupCommand", false); 
            AddItem("dalraRa.BAExtension.BAActiveExtentMenu", false); 
            AddItem("dalraRa.BAExtension.BAStoreSetupCommand", true);
            AddItem("dalraRa.BAExtension.BACustomerSetupCommand", false);
            AddItem("dalraRa.BAExtension.AnalysisLayerSetupCommand", false);
            AddItem(typeof(dalraRa.BAExtension.BAABLMenu).FullName, false);
            AddItem("dalraRa.BAExtension.BATradeAreaCommand", true);
            AddItem("dalraRa.BAExtension.AnalysisCommand", false);
            AddItem(typeof(BAReportsMenu).FullName, false); 
            AddItem("dalraRa.BAExtension.BAMapsMenu", false);
            AddItem("dalraRa.BAExtension.ModelingCommand", true);
            AddItem("dalraRa.BAExtension.SegmentationMenu", false);
            AddItem("dalraRa.BAExtension.BAFavoritesMenu", true);
            AddItem("dalraRa.BAExtension.BAProjectsExtentMenu", false);
            AddItem("dalraRa.BAExtension.BAPreferencesCommand", false);

            // The scenario player command is appended last, and only when EnableScenarios is on at
            // the time the menu is constructed.
            if(Common.GlobalProperties.EnableScenarios)
            {
                AddItem(typeof(dalraRa.BAExtension.ScenarioPlayer.ShowPlayerCommand).FullName, true);
            }


        }
    }
}
