/*
 * Study item that produces the community segmentation report. The constructor sets the item's
 * name, hint and caption and creates its ReportControl, and Init adds the report-name wizard page.
 * The run goes through the inherited SegStudyReportBase.Execute. It calls CreateGPFunction to get
 * a GPCommunityReport and then calls this class's CreateGPParameters, which adds the customer
 * alias to the base parameters.
 */
using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Framework;

namespace dalraRa.BA9Segmentation
{
    [Guid("67E1CCDF-0682-4460-A6BF-833D8DB43F30"),
    ClassInterface(ClassInterfaceType.None)]
	public class CommunityStudyItem : SegStudyReportBase
    {
        public CommunityStudyItem()
        {
            HINT = GPCommunityReport.GetTemplateSourceFromDataset;
            INDEX = 0;
            NAME = "CommunityTapestrySegmentation";
            // This hint text comes from the segmentation dataset's UI values and replaces the
            // value assigned to HINT first.
            HINT = DatasetUtilities.ReadSegmentationUIValue("IDS_COMMUNITY_TAP_SEG_COMPONENT_HINT");
            CAPTION = RMW.GetStr("IDS_SEG_COMMUNITY_CAPTION", this);

            BITMAP_ID = "";
            m_control = new ReportControl();
            ((ReportControl)m_control).Caption = RMW.GetStr("IDS_BOILER_PLATE", this) + ":";
            ((ReportControl)m_control).ReportName = CAPTION;
        }

        #region Class Override Members

        /// <summary>
        /// Loads the wizard bitmap embedded in this assembly and returns its GDI bitmap handle as
        /// an int.
        /// </summary>
        public override int LoadBitmap
        {
            get
            {
                string bitmapName = "dalraRa.BA9Segmentation.res.CommunityStudyItemWiz.bmp";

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
        /// The base Init runs first. Then a single wizard page for naming the report is added under
        /// the localized segmentation wizard title, and 0 is returned.
        /// </summary>
        public override int Init(object Application, IPropertySet propertySet)
        {
            base.Init(Application, propertySet);

            string wizTitle = dalraRa.Common.RMW.GetStr("IDS_SEGMENTATION_WIZARD", this);

            base.AddPage(new AdvancedSegmentationReportNamePage(),
                                null, wizTitle);

            return 0;
        }

        #endregion

        #region Class Override Members

        /// <summary>
        /// The base version fills the output folder, title and report formats, and this override
        /// then sets the CustomerAlias parameter to RMW.CustomerAlias. Setting i to
        /// parameters.Count ends the loop after the first parameter with that name.
        /// </summary>
        protected override IArray CreateGPParameters(IPropertySet resultProperties)
        {
            IArray parameters = base.CreateGPParameters(resultProperties);

            string alias = RMW.CustomerAlias;
            
            for (int i = 0; i < parameters.Count; i++)
            {
                IGPParameter parameter = (IGPParameter)parameters.get_Element(i);
                switch (parameter.Name)
                {
                    case "CustomerAlias":
                        parameter.Value.SetAsText(alias);
                        i = parameters.Count;
                        break;
                }
            }
            return parameters;
        }

        /// <summary>
        /// Factory used by the inherited Execute. The result has to derive from
        /// GPSegStudyReportsBase, or Execute throws.
        /// </summary>
        protected override IGPFunction CreateGPFunction()
        {
            return new GPCommunityReport();
        }
        #endregion
    }
}
