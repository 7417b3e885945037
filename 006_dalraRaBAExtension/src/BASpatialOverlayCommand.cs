/*
 * Defines a COM-registered command whose enabled state depends on global and sign-in flags, whose
 * icons and text come from embedded resources, and which gives its base class a new spatial
 * overlay component and a property set holding the default result name.
 */
namespace dalraRa.BAExtension {
    using System;
	using System.Drawing;
    using System.Windows;
	using System.Runtime.InteropServices;
    using ESRI.ArcGIS.ADF;
	using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geometry;
	using dalraRa.Common;
    using dalraRa.Analysis;
				
	/// <summary>
	/// BASpatialOverlayCommand
	/// </summary>
	
    [ComVisible(true)]
    [Guid("5842CEA9-386F-4215-A369-1E330F524A3C")]
    public class BASpatialOverlayCommand : BaseCommand {

        public override Boolean Enabled {
            get {
                // When the alternate URL flag is set, the command is enabled without checking
                // sign-in or the base class's own state.
                if (GlobalProperties.OnlineTasksUseAltURL)
                    return true;
                return (AGOUtilities.SignedInWithOrganizationalLevel2Account || base.Enabled);
            }
        }
		
		public BASpatialOverlayCommand() {
			Bitmap oBitmap16 = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessTradeAreaSpatialOverlay16.png"));
			this.m_bitmap = oBitmap16.GetHbitmap();
			Bitmap oBitmap32 = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessTradeAreaSpatialOverlay32.png"));
			this.m_largeBitmap = oBitmap32.GetHbitmap();

			this.m_caption = RMW.GetStr("IDS_SPATIAL", this);
			this.m_message = RMW.GetStr("IDS_CREATES_SPATIAL", this);
			this.m_name = "BA9SpatialOverlay";
			this.m_tooltip = RMW.GetStr("IDS_DISPLAYS_SPATIAL_OVERLAY", this);
		}

        protected override BAInterfaces.IBA9Component MainComponent {
            // Each read builds a new component, marked as not started from a wizard.
            get { return new BA9SpatialOverlayComponent() { FromWizard = false }; }
        }

        protected override IPropertySet ResultProperties {
            get {
                // Each read builds a new property set holding only the localized default name.
                IPropertySet oProperties = new PropertySetClass();
                oProperties.SetProperty("DefaultName", RMW.GetStr("IDS_SPATIAL2", this));
                return oProperties;
            }
        }
	}
}
