/*
 * A COM-visible command that loads 16- and 32-pixel icons from embedded PNG resources, takes its
 * caption, message and tooltip from localized strings, and supplies a new batch tool component as
 * its main component.
 */
using System;
using ESRI.ArcGIS.Framework;
using dalraRa.Batching;
using BAInterfaces;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.ArcMapUI;
using System.Runtime.InteropServices;


namespace dalraRa.BAExtension
{
    [System.Runtime.InteropServices.Guid("D78B9011-7639-4ec9-B50C-CAB5FD83E054")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BatchTasksCommand : Common.BaseCommand
    {

        public BatchTasksCommand()
        {
            // Images are embedded resources named "dalraRa.BAExtension.res." followed by the file
            // name. A missing one gives a null stream, and the Bitmap constructor throws.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(
               this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res." + "BusinessBatchTasks16.png"));
            // GetHbitmap returns a separate GDI handle for the base class field, so the local
            // Bitmap variable can then be reused for the large icon.
            m_bitmap = bitmap.GetHbitmap();

            bitmap = new System.Drawing.Bitmap(
               this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res." + "BusinessBatchTasks32.png"));
            m_largeBitmap = bitmap.GetHbitmap();

            m_caption = dalraRa.Common.RMW.GetStr("IDS_BATCH", this);
            m_message = dalraRa.Common.RMW.GetStr("IDS_OPEN_EDIT_AND_RUN_BATCH", this);
            m_name = "BA9BatchTasks";
            m_tooltip = dalraRa.Common.RMW.GetStr("IDS_BATCH2", this);
        }

        protected override IBA9Component MainComponent
        {
            get
            {
                // Each read of this property returns a new component instance.
                return new BABatchToolComponent();
            }
        }

    }
}
