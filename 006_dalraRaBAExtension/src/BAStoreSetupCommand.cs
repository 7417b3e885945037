/*
 * Defines the command that opens the store setup wizard. It loads small and large icons from
 * embedded resources, along with localized caption, message and tooltip strings. It records the
 * store aliases when constructed, and each read of Caption reloads the strings once the aliases
 * differ from those records. The command is enabled when signed in with an organizational level 2
 * account, or otherwise whenever the base command is enabled.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace dalraRa.BAExtension
{
    [ComVisible(true)]
    [Guid("84388ED9-CCA3-4873-A33C-ADDC0461E1CD")]
    public class BAStoreSetupCommand : Common.BaseCommand
    {
        private string StoreAlias;
        private string PluralStoreAlias;

        public BAStoreSetupCommand()
        {
            Bitmap bm = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessStoreSetup16.png"));
            m_bitmap = bm.GetHbitmap();

            Bitmap lg = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessStoreSetup32.png"));
            m_largeBitmap = lg.GetHbitmap();

            m_caption = Common.RMW.GetStr("IDS_STORE", this);
            m_message = Common.RMW.GetStr("IDS_WIZARD_TO_STEP_YOU3", this);
            m_name = "BA9StoreSetup";
            m_tooltip = Common.RMW.GetStr("IDS_SETUP_STORE", this);

            // Captured so Refresh can tell whether the store term has changed since
            // construction.
            StoreAlias = Common.RMW.StoreAlias;
            PluralStoreAlias = Common.RMW.PluralStoreAlias;
        }

        private void Refresh()
        {
            // The recorded aliases are not updated here, so once they differ the strings are
            // reloaded on every Caption read.
            if (string.Compare(StoreAlias, Common.RMW.StoreAlias) == 0 && string.Compare(PluralStoreAlias, Common.RMW.PluralStoreAlias) == 0)
                return;
            m_caption = Common.RMW.GetStr("IDS_STORE", this);
            m_message = Common.RMW.GetStr("IDS_WIZARD_TO_STEP_YOU3", this);
            m_tooltip = Common.RMW.GetStr("IDS_SETUP_STORE", this);
        }
        public override string Caption
        {
            get
            {
                // Refreshing on each read lets the caption follow a store term the user changed
                // later.
                Refresh();
                return base.Caption;
            }
        }

        public override bool Enabled
        {
            get
            {
                // A level 2 organizational sign-in enables the command regardless of base.Enabled.
                return Common.AGOUtilities.SignedInWithOrganizationalLevel2Account || base.Enabled;
            }
        }

        /// <summary>
        /// Each read creates a new StoreSetupComponent.
        /// </summary>
        override protected BAInterfaces.IBA9Component MainComponent => new CustomerStoreSetup.StoreSetupComponent();
    }
}
