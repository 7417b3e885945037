/*
 * Defines the manage-projects command with icons loaded from embedded resources and localized
 * texts. It is enabled only while the extension license is checked out, and each read of its main
 * component creates a new BAManageProjectsComponent.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;



namespace dalraRa.BAExtension
{
    [Guid("1D521541-3617-4e68-84A6-2E1A8249CC64")]
    [ComVisible(true)]
    public class BAManageProjectsCommand : dalraRa.Common.BaseCommand
    {
        public BAManageProjectsCommand()
        {
            Bitmap bitmap = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessProjectsManage16.png"));
            m_bitmap = bitmap.GetHbitmap();

            Bitmap largeBitmap = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessProjectsManage32.png"));
            m_largeBitmap = largeBitmap.GetHbitmap();

            m_caption = Common.RMW.GetStr("IDS_MANAGE", this);
            m_message = Common.RMW.GetStr("IDS_ACTIVATE_RENAME_AND", this);
            m_name = "BA9ManageProjects";
            m_tooltip = Common.RMW.GetStr("IDS_MANAGE2", this);
        }

        public override bool Enabled
        {
            get { return Common.Utilities.IsBAExtensionLicenseCheckedOut(); }
        }

        protected override BAInterfaces.IBA9Component MainComponent
        {
            get { return new BAManageProjectsComponent(); }
        }
    }
}
