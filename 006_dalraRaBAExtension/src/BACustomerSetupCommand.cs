/*
 * Defines a COM-visible customer setup command that takes its small and large icons from embedded
 * PNG resources and its caption, message and tooltip from string lookups. The constructor stores
 * the current customer alias and its plural. Each read of Caption calls Refresh, which fetches the
 * three strings again when either current alias differs from the stored pair. Enabled and
 * MainComponent are computed on every access.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace dalraRa.BAExtension
{
    [ComVisible(true)]
    [Guid("30D0E1C3-2EE4-4332-815C-16F38DE95224")]
    public class BACustomerSetupCommand : Common.BaseCommand
    {
        private string CustomerAlias;
        private string PluralCustomerAlias;

        public BACustomerSetupCommand()
        {
            // GetHbitmap turns each image into a GDI handle held in the base class field, and the
            // Bitmap object itself is not kept.
            Bitmap bm = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessCustomerSetup16.png"));
            m_bitmap = bm.GetHbitmap();

            Bitmap lg = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessCustomerSetup32.png"));
            m_largeBitmap = lg.GetHbitmap();

            m_caption = Common.RMW.GetStr("IDS_CUSTOMER", this);
            m_message = Common.RMW.GetStr("IDS_WIZARD_TO_STEP_YOU2", this);
            m_name = "BA9CustomerSetup";
            m_tooltip = Common.RMW.GetStr("IDS_SETUP_CUSTOMER", this);

            // Refresh compares these constructor-time values against the current aliases.
            CustomerAlias = Common.RMW.CustomerAlias;
            PluralCustomerAlias = Common.RMW.PluralCustomerAlias;
        }

        private void Refresh()
        {
            // string.Compare returns 0 for equal strings, including when both are null, so lookups
            // are skipped unless an alias has changed.
            if (string.Compare(CustomerAlias, Common.RMW.CustomerAlias) == 0 && string.Compare(PluralCustomerAlias, Common.RMW.PluralCustomerAlias) == 0)
                return;
            m_caption = Common.RMW.GetStr("IDS_CUSTOMER", this);
            m_message = Common.RMW.GetStr("IDS_WIZARD_TO_STEP_YOU2", this);
            m_tooltip = Common.RMW.GetStr("IDS_SETUP_CUSTOMER", this);
        }
        public override string Caption
        {
            get
            {
                Refresh();
                return base.Caption;
            }
        }

        public override bool Enabled
        {
            get
            {
                // Either condition is enough, so the account check can enable the command even
                // when the base class reports it disabled.
                return Common.AGOUtilities.SignedInWithOrganizationalLevel2Account || base.Enabled;
            }
        }
        
        /// <summary>
        /// Each read creates a new component instance.
        /// </summary>
        override protected BAInterfaces.IBA9Component MainComponent => new CustomerStoreSetup.CustomerSetupComponent();
    }
}
