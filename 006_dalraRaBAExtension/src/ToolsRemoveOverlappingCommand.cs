/*
 * Defines a COM-visible command that loads its small and large icons from embedded image resources
 * and fills its caption, message and tooltip from localized string keys. The actual work is
 * delegated through MainComponent to a remove-overlapping component, and ResultProperties supplies
 * a default result name.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Resources;
using System.Reflection;
using dalraRa.Common;
using BAInterfaces;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.BAExtension
{
    [Guid("2616A823-4957-40f4-A47B-134CED9CA486")]
    [ComVisible(true)]
    public class ToolsRemoveOverlappingCommand : BaseCommand
    {
        #region ctor
        public ToolsRemoveOverlappingCommand()
        {
            //resource manager to get strings from _localization.resx file for a specified user culture
            ResourceManager rm = new ResourceManager("dalraRa.BAExtension.res.localization", Assembly.GetExecutingAssembly());

            Bitmap bitmap = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessTradeAreaRemoveOverlapping16.png"));
            // GetHbitmap turns each managed bitmap into a GDI bitmap handle, the form kept in the
            // icon fields.
            m_bitmap = bitmap.GetHbitmap();

            Bitmap largeBitmap = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessTradeAreaRemoveOverlapping32.png"));
            m_largeBitmap = largeBitmap.GetHbitmap();

            m_caption = RMW.GetStr("IDS_REMOVE_OVERLAPPING", this);
            m_message = RMW.GetStr("IDS_REMOVE_OVERLAP_FROM", this);
            m_name = "RemoveOverlappingWizard";
            m_tooltip = RMW.GetStr("IDS_REMOVE_OVERLAPPING2", this);
        }
        #endregion

        #region Component implementation
        protected override IBA9Component MainComponent
        {
            // Each read of this property creates a new component instance rather than reusing one.
            get { return new TradeArea.RemoveOverlappingComponent(); }
        }
        #endregion

        #region Command overrides
        protected override IPropertySet ResultProperties
        {
            get { 
                // A new property set is built on every read, and DefaultName reuses the tooltip's
                // string key.
                IPropertySet ps = new PropertySetClass();
                ps.SetProperty("DefaultName", RMW.GetStr("IDS_REMOVE_OVERLAPPING2", this));
                return ps;
            }
        }
        #endregion
    }
}
