/*
 * Defines the find-route command with an icon and localized texts. It supplies no main component,
 * and its result properties name the output with the same localized string used for the tooltip.
 * The COM registration hooks are empty.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using dalraRa.Common;
using BAInterfaces;
using dalraRa.Repository;



namespace dalraRa.BAExtension
{
    [ComVisible(true)]
    [Guid("4EF7E70D-33EE-4add-869B-97ADB6184EBA")]
    public class BAFindRouteCommand : BaseCommand
    {
        public BAFindRouteCommand()
        {
            Bitmap bitmap = new Bitmap(this.GetType().Assembly.
                    GetManifestResourceStream("dalraRa.BAExtension.res.FindRoute.ico"));
            m_bitmap = bitmap.GetHbitmap();
            m_caption = RMW.GetStr("IDS_FIND", this);
            m_message = RMW.GetStr("IDS_FIND_AND_DISPLAY_ROUTES", this);
            m_name = "FindRouteWizard";
            m_tooltip = RMW.GetStr("IDS_FIND2", this);
        }


        protected override IBA9Component MainComponent
        {
            get { return null; }
        }


        protected override IPropertySet ResultProperties
        {
            get
            {
                // A new property set is built on each read, so every caller gets its own instance.
                IPropertySet pr = new PropertySetClass();
                pr.SetProperty("DefaultName", RMW.GetStr("IDS_FIND2", this));
                return pr;
            }
        }

        #region COM Registration Function(s)
        [ComRegisterFunction()]
        [ComVisible(false)]
        public static void RegisterFunction(Type t)
        {
        }

        [ComUnregisterFunction()]
        [ComVisible(false)]
        public static void UnregisterFunction(Type t)
        {
        }
        #endregion
    }
}
