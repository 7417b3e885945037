/*
 * An ArcMap toolbar command that opens the business modeling component. The constructor fills the
 * base command's icons and localized texts, and the base class works with whatever component
 * MainComponent returns.
 */
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using dalraRa.Common;
using dalraRa.Modeling;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace dalraRa.BAExtension
{
    [Guid("C9CDF21B-00B5-4551-B4EB-A279C2282529")]
    [ComVisible(true)]
    public class ModelingCommand : dalraRa.Common.BaseCommand
    {
        public ModelingCommand()
        {
            // Both icon sizes come from PNGs embedded in this assembly and are handed to the base
            // class as GDI bitmap handles.
            Bitmap resource = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessModeling16.png"));
            base.m_bitmap = resource.GetHbitmap();
            Bitmap bitmap2 = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessModeling32.png"));
            base.m_largeBitmap = bitmap2.GetHbitmap();
            base.m_caption = RMW.GetStr("IDS_MODELING", this);
            base.m_message = RMW.GetStr("IDS_WIZARD_TO_STEP_YOU5", this);
            base.m_name = "BA9Modeling";
            base.m_tooltip = RMW.GetStr("IDS_MODELING2", this);
        }
        protected override BAInterfaces.IBA9Component MainComponent
        {
            get
            {
                // Each read builds a new component instance.
                return new ModelingMainComponent();
            }
        }

        public override bool Enabled
        {
            get
            {
                // Any one of three conditions enables the command, checked in order: the alternate
                // URL setting, a level 2 organizational sign-in, or the base class's own rule.
                if (GlobalProperties.OnlineTasksUseAltURL)
                {
                    return true;
                }
                if (AGOUtilities.SignedInWithOrganizationalLevel2Account || base.Enabled)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
