/*
 * Core and developmental segments analysis, exposed as a COM study item. The constructor sets its
 * name, index, hint and caption. The class also provides the wizard bitmap from an embedded
 * resource and creates the GPCoreDevelopmentalSegments function. The wizard and parameter filling
 * come from ProfileComparisonStudyItemBase.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using BAInterfaces;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.GpFunctions;

namespace dalraRa.BA9Segmentation
{
    /// <summary>
    /// Study item for the Core and Developmental Segments analysis
    /// </summary>
    [Guid("28FB2F5F-01BD-460c-8B88-B03456C86E37")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CoreDevSegmentsStudyItem : ProfileComparisonStudyItemBase
    {
        /// <summary>
        /// Uses the base defaults: thresholds page shown, volume info not checked.
        /// </summary>
        public CoreDevSegmentsStudyItem()
                    : base()
        {
            HINT = GPCoreDevelopmentalSegments.GetTemplateSourceFromDataset;
            INDEX = 5;

            NAME = "CoreDevSegmentsStudyItem";
            HINT = RMW.GetStr("IDS_SEG_CORE_DEV_SEGMENTS_COMPONENT_HINT", this);
            CAPTION = RMW.GetStr("IDS_SEG_CORE_DEV_SEGMENTS_COMPONENT_CAPTION", this);
            
        }

        public override int LoadBitmap
        {
            get
            {
                // Each read builds a new bitmap from the embedded resource and returns a new GDI
                // handle as an int.
                string RES = "dalraRa.BA9Segmentation.res.CoreDevSegmentsWiz.bmp";
                System.Drawing.Bitmap PICTURE = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream(RES));
                return PICTURE.GetHbitmap().ToInt32();
            }
        }

        public override uint Index
        {
            get { return INDEX; }
        }
        
        /// <summary>
        /// The geoprocessing function this study item runs.
        /// </summary>
        protected override ESRI.ArcGIS.Geoprocessing.IGPFunction CreateGPFunction()
        {
            return new GPCoreDevelopmentalSegments();
        }
        
    }
}
