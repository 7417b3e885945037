/*
 * Study item that produces the conclusions section of a segmentation report. The constructor sets
 * the name, the localized hint and caption, and a ReportControl, and Init adds the report-name
 * wizard page. The inherited Execute runs the GPConclusionReport returned by CreateGPFunction.
 * Parameters come only from the base CreateGPParameters, because this class sets no customer
 * alias.
 */
using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.BA9Segmentation
{
    [Guid("06DEEED6-EA0A-4460-A0C4-5F81E4841AF6"),
	ClassInterface(ClassInterfaceType.None)]
	public class ConclusionsStudyItem : SegStudyReportBase 
	{
        public ConclusionsStudyItem()
        {
            INDEX = 0;
            NAME = "ConclusionsPage";
            HINT = RMW.GetStr("IDS_SEG_CONCLUSIONS_COMPONENT_HINT", this);
            CAPTION = RMW.GetStr("IDS_SEG_CONCLUSIONS_COMPONENT_CAPTION", this);

            BITMAP_ID = "";
            m_control = new ReportControl();
            ((ReportControl)m_control).Caption = RMW.GetStr("IDS_BOILER_PLATE", this) + ":";
            ((ReportControl)m_control).ReportName = CAPTION;
        }

        #region Class Override Members - Property Methods
      
        #region Data Properties

        /// <summary>
        /// Loads the embedded wizard bitmap and returns its GDI bitmap handle as an int.
        /// </summary>
        public override int LoadBitmap
        {
            get
            {
                string bitmapName = "dalraRa.BA9Segmentation.res.ConclusionsStudyItemWiz.bmp";

                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream(bitmapName));
                return bmp.GetHbitmap().ToInt32();
            }
        }

        public override string DefaultItemName
        {
            get { return null; }
        }

        public override bool Createable
        {
            get { return false; }
        }

        /// <summary>
        /// Adds the single report-name page after the base Init, and returns 0.
        /// </summary>
        public override int Init(object Application, IPropertySet propertySet)
        {
            base.Init(Application, propertySet);

            string wizTitle = dalraRa.Common.RMW.GetStr("IDS_SEGMENTATION_WIZARD", this);

            base.AddPage(new AdvancedSegmentationReportNamePage(),
                                null, wizTitle);

            return 0;
        }

        /// <summary>
        /// Execute checks that this function derives from GPSegStudyReportsBase before building its
        /// parameters.
        /// </summary>
        protected override IGPFunction CreateGPFunction()
        {
            return new GPConclusionReport();
        }
        #endregion

        #endregion
   }
}
