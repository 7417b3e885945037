/*
 * A COM-visible menu that groups two commands, added by their full type names, under a localized
 * caption.
 */
namespace dalraRa.BAExtension
{
   [System.Runtime.InteropServices.Guid("F015CCC4-53DF-432E-B00A-4D1FD962B783")]
   [System.Runtime.InteropServices.ComVisible(true)]
   public class BAABLMenu : Common.BABaseMenu
   {
      #region DalraRaMenu
      public BAABLMenu()
      {
         m_name = "BAABLMenu";
         m_caption = res.localization.IDS_ADD_BUSINESS;
         AddItem(typeof(dalraRa.BAExtension.AddBusinessListingsCommand).FullName, false);
         AddItem(typeof(dalraRa.BAExtension.ABLCustomDataCommand).FullName, false);
      }
      #endregion
   }
}
