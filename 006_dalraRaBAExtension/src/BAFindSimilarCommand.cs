/*
 * Defines the find-similar command with icons loaded from embedded resources and localized texts.
 * Its main component is a FindSimilarComponent, and its result properties name the output with the
 * tooltip string.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using BAInterfaces;
using dalraRa.Common;
using dalraRa.Repository;
using dalraRa.Analysis;



namespace dalraRa.BAExtension
{
    [ComVisible(true)]
    [Guid("D15C0BBF-1BF1-49be-A0BF-36DA6ADDE79C")]
    public class BAFindSimilarCommand : BaseCommand
    {
        public BAFindSimilarCommand()
        {
            Bitmap bitmap = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessFindSimilar16.png"));
            m_bitmap = bitmap.GetHbitmap();

            Bitmap largeBitmap = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessFindSimilar32.png"));
            m_largeBitmap = largeBitmap.GetHbitmap();

            m_caption = RMW.GetStr("IDS_FIND3", this);
            m_message = RMW.GetStr("IDS_CREATES_FIND_SIMILAR", this);
            m_name = "FindSimilarWizard";
            m_tooltip = RMW.GetStr("IDS_FIND4", this);
        }


        protected override IBA9Component MainComponent
        {
            // A fresh component is created on each read, with FromWizard set to false.
            get { return new FindSimilarComponent() { FromWizard = false }; }
        }


        protected override ESRI.ArcGIS.esriSystem.IPropertySet ResultProperties
        {
            get
            {
                // A new property set is built on each read, with DefaultName set to the same
                // string as the tooltip.
                ESRI.ArcGIS.esriSystem.IPropertySet pr = new ESRI.ArcGIS.esriSystem.PropertySetClass();
                pr.SetProperty("DefaultName", RMW.GetStr("IDS_FIND4", this));
                return pr;
            }
        }
    }
}
