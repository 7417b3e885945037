/*
 * Defines a COM-visible command with localized caption, message and tooltip and two icon sizes; it
 * is enabled only while the BAExtension license is checked out, and its work goes to a custom-data
 * component.
 */
using System;

namespace dalraRa.BAExtension
{
   [System.Runtime.InteropServices.Guid("B50A397E-D5CF-43E4-B1CA-76CF96EC763A")]
   [System.Runtime.InteropServices.ComVisible(true)]
   public class ABLCustomDataCommand : Common.BaseCommand
   {
      public ABLCustomDataCommand()
      {
         // Both icons come from the component's bitmap lookup by file name, and the returned
         // handle is cast to IntPtr for the base class fields.
         m_bitmap = (IntPtr)BAAddBusinessListings.ABLCustomDataComponent.GetBitmapHandle("ABLCustomDataIcon16.png");
         m_largeBitmap = (IntPtr)BAAddBusinessListings.ABLCustomDataComponent.GetBitmapHandle("ABLCustomDataIcon32.png");
         m_caption = res.localization.IDS_ABL_CUSTOMIZE;
         m_message = res.localization.IDS_ABL_CUSTOMIZE_MESSAGE;
         m_name = "ABLCustomDataCommand";
         m_tooltip = res.localization.IDS_ABL_CUSTOMIZE_TOOLTIP;
      }

      public override bool Enabled
      {
          get
          {
              return Common.Utilities.IsBAExtensionLicenseCheckedOut();
          }
      }

      protected override BAInterfaces.IBA9Component MainComponent
      {
         get
         {
            return new BAAddBusinessListings.ABLCustomDataComponent();
         }
      }
   }
}
