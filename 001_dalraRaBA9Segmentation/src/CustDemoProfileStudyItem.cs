/*
 * Registers the customer demographic profile report as a segmentation study item: the constructor
 * sets its index, name, localized caption and hint and creates the CustDemoProfileControl used for
 * customization. Init adds a customer and geography-level layer page followed by a report name
 * page. When the geoprocessing run is built, CreateGPParameters copies the chosen layers and the
 * use-selected flag from the result properties into the matching parameters of the
 * GPCustDemoProfile function that CreateGPFunction supplies.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;


using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Carto;

using dalraRa;
using dalraRa.Controls.Controls;
using dalraRa.CommonPages;
using dalraRa.Common;
using ESRI.ArcGIS.Framework;
using dalraRa.BDS;
using dalraRa.GpFunctions;

using dalraRa.Controls;


namespace dalraRa.BA9Segmentation
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("555E0CF6-05BC-49ed-9631-92E0876465E9")]
    public class CustDemoProfileStudyItem : SegStudyReportBase
    {
        public CustDemoProfileStudyItem()
        {
            HINT = GPCustDemoProfile.GetTemplateSourceFromDataset;
            INDEX = 2;
            NAME = "CustomerDemographicProfileReport";

            HINT = RMW.GetStr("IDS_SEG_CUST_DEMO_PROFILE_COMPONENT_HINT", this);
            CAPTION = RMW.GetStr("IDS_SEG_CUST_DEMO_PROFILE_COMPONENT_CAPTION", this);
            
            BITMAP_ID = "";
            m_control = new CustDemoProfileControl();
        }

        public override int LoadBitmap
        {
            get
            {
                string sRes;
                sRes = "dalraRa.BA9Segmentation.res.CustDemoProfileWiz.bmp";
                System.Drawing.Bitmap bmp;
                // Loads the embedded bitmap by its manifest resource name and returns its GDI
                // bitmap handle as an int; each read of the property creates a new handle.
                bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream(sRes));
                return bmp.GetHbitmap().ToInt32();
            }
        }

        public override uint Index
        {
            get { return INDEX; }
        }

        public override int Init(object app, ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
        {
            int retCode = base.Init(app, propertySet);

            string segWizardTitle = RMW.GetStr("IDS_SEGMENTATION_WIZARD", this);
            
            CustAndGLlayersSelectionPage custPage = (CustAndGLlayersSelectionPage)AddPage(new CustAndGLlayersSelectionPage(), null, segWizardTitle);
            // The customer combo on this page offers no "none" entry, so a customer layer must be
            // picked.
            custPage.UseNoneValueInCustomerCmb = false;
            // Geography-level layers on this page are checked with the same GPCustDemoProfile
            // routine that the customization control uses as its GL filter.
            custPage.CheckGLFeatureClass += new GLLayersSelectionPage.CheckGLFeatureClassHandler(GPCustDemoProfile.CheckGLAndGetErrMessage);
            custPage.TopText = RMW.GetStr("IDS_CDPR_LAYER_PAGE_TEXT", this);

            AddPage(new AdvancedSegmentationReportNamePage(), custPage, segWizardTitle);

            return retCode;
        }


        protected override ESRI.ArcGIS.esriSystem.IArray CreateGPParameters(ESRI.ArcGIS.esriSystem.IPropertySet resultProperties)
        {
            ESRI.ArcGIS.esriSystem.IArray retArray;

            retArray = base.CreateGPParameters(resultProperties);

            IFeatureLayer flayer;
            bool bUseSelected_1;

            // Only parameters named CustomerLayer, UseSelectedFeatures and InputGeographyLevel are
            // filled, and all others keep what the base class set. The keys read here match those
            // the customization control writes with SetResult, and each cast throws if the stored
            // value has another type.
            for (int i = 0; i < retArray.Count; i++)
            {
                IGPParameter param = (IGPParameter)retArray.get_Element(i);

                switch (param.Name)
                {
                    case "CustomerLayer":
                        flayer = (IFeatureLayer)resultProperties.GetProperty("SSCustLayer");
                        GPFunctionUtilities.SetFeatureLayer(flayer, param);
                        break;
                    case "UseSelectedFeatures":
                        bUseSelected_1 = (bool)resultProperties.GetProperty("SSCustUseSelected");
                        GPFunctionUtilities.SetUseSelectedCustomers(bUseSelected_1, param);
                        break;
                    case "InputGeographyLevel":
                        flayer = (IFeatureLayer)resultProperties.GetProperty("SSGeographyLevelLayer");
                        GPFunctionUtilities.SetFeatureLayer(flayer, param);
                        break;

                    default:
                        break;
                }
            }

            return retArray;
        }

        protected override IGPFunction CreateGPFunction()
        {
            return new GPCustDemoProfile();
        }

    }
}
