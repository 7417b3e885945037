/*
 * Provides a COM-visible command that opens the business-listing search dialog. The constructor
 * loads 16- and 32-pixel icons from embedded resources as GDI bitmap handles and takes its texts
 * from localized strings. The command is enabled only while the extension license is checked out.
 * When invoked, it checks three sources of business data and shows a message instead of the dialog
 * when none is available. Any exception along the way is shown in an error dialog rather than
 * propagated.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using BAInterfaces;
using dalraRa.Common;
using dalraRa.Repository;
using dalraRa.BAAddBusinessListings;
using dalraRa.LoadData;
using dalraRa.BDSWizard;



namespace dalraRa.BAExtension
{
    [Guid("4BC82F54-5E1E-464c-BB8D-4FF5C01029FE")]
    [ComVisible(true)]
    public class AddBusinessListingsCommand : BaseCommand
    {
        public AddBusinessListingsCommand()
        {
            Bitmap bitmap = new Bitmap(GetType().Assembly.
                    GetManifestResourceStream("dalraRa.BAExtension.res.BusinessAddBusinesses16.png"));
            m_bitmap = bitmap.GetHbitmap();

            Bitmap largeBitmap = new Bitmap(GetType().Assembly.
                    GetManifestResourceStream("dalraRa.BAExtension.res.BusinessAddBusinesses32.png"));
            m_largeBitmap = largeBitmap.GetHbitmap();

            m_caption = dalraRa.BAExtension.res.localization.IDS_ABL_SEARCH;
            m_message = dalraRa.BAExtension.res.localization.IDS_SEARCH_AND_DISPLAY;
            m_name = "BA9AddBusinessListings";
            m_tooltip = dalraRa.BAExtension.res.localization.IDS_ADD_BUSINESS_LISTINGS;
        }


        protected override IBA9Component MainComponent
        {
            get { return new LoadDataComponent(); }
        }


        public override bool Enabled
        {
            get { return Utilities.IsBAExtensionLicenseCheckedOut(); }
        }


        public override void Invoke()
        {
            try
            {
                bool hasCustomBusinessData = BARepository.Default.ABLCustomDataFolder.CustomBusinessListings.HasChildren;
                // The command stops only when all three sources are absent. Any one of them is
                // enough to open the form, for example custom listings that have children while no
                // local data or online search exists.
                if (!UtilitiesDesktop.BusinessDataIsAvailable() && !hasCustomBusinessData && !SearchFactory.IsOnlineSearchAvailable)
                {
                    MsgUtilities.ShowMessage(dalraRa.BAExtension.res.localization.IDS_BUSINESS_SEARCH_IS_UNAVAILABLE);
                    return;
                }
                // The form gets this command through ClassicCommand and is shown modally over the
                // application window. The using block disposes it once ShowDialog returns.
                using (SearchQueryForm form = new SearchQueryForm { ClassicCommand = this })
                {
                    form.ShowDialog(ArcGIS.Window);
                }
            }
            catch (Exception ex)
            {
                MsgUtilities.ShowErrorDlg(ex);
            }
        }
    }
}
