/*
 * A COM-visible menu whose only item is the active-extent multi-item, which expands into the list
 * of analysis extent choices.
 */
using BAInterfaces;
using dalraRa.Common;

namespace dalraRa.BAExtension
{
    [System.Runtime.InteropServices.Guid("6AB0F061-8CE6-47b4-BA46-79C461BFD461")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BAActiveExtentMenu : Common.BABaseMenu
    {
        #region DalraRaMenu
      public BAActiveExtentMenu()
      {
         m_caption = RMW.GetStr("IDS_SET_ANALYSIS", this);
         m_name = "SetAnalysisExtent";
         AddItem("dalraRa.BAExtension.BAActiveExtentMultiItem", false);
      }
      #endregion
   }
}
