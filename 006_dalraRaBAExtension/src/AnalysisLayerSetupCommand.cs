/*
 * A COM-visible command that loads its small and large icons from PNG resources embedded in the
 * assembly and reads its caption, message and tooltip by resource key. It is enabled only while
 * the extension license check returns true, and hands its work to the wizard component returned by
 * MainComponent.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using BAInterfaces;
using dalraRa.Common;
using System.Drawing;
using System.Reflection;

namespace dalraRa.BAExtension
{
	[Guid("2B941328-832E-47f7-84CD-17056E121E1A")]
	[ComVisible(true)]
	public class AnalysisLayerSetupCommand : BaseCommand
	{
		public AnalysisLayerSetupCommand()
		{
            Bitmap b = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessCreateBDS16.png"));
            m_bitmap = b.GetHbitmap();
            Bitmap largeBM = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessCreateBDS32.png"));
            m_largeBitmap = largeBM.GetHbitmap();
            m_caption = RMW.GetStr("IDS_ANALYSIS_LAYER", this);
            m_message = RMW.GetStr("IDS_SETUP_ADDITIONAL_LAYERS", this);
            m_name = "BA9AnalysisLayerSetup";
            m_tooltip = RMW.GetStr("IDS_ANALYSIS_LAYER2", this);
		}

        public override bool Enabled
        {
            get
            {
                return dalraRa.Common.Utilities.IsBAExtensionLicenseCheckedOut();
            }
        }

        protected override IBA9Component MainComponent
        {
            // A new wizard component instance is created on every read of this property.
            get { return new BDSWizard.BDSWizardComponent(); }
        }
	}
}
