/*
 * Provides a segmentation study item that holds a company profile control, adds two wizard pages
 * and supplies a geoprocessing report function with its parameters. The constructor sets the
 * display fields and creates the control. Init adds the company profile page, then the report name
 * page chained after it. When the function from CreateGPFunction is run, CreateGPParameters starts
 * from the base parameter array and fills in the company profile file name taken from the result
 * properties.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using BAInterfaces;
using dalraRa.Common;

namespace dalraRa.BA9Segmentation
{
    /// <summary>
    /// Container for the company profile control 
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("03575F85-2716-4fb2-8421-E801F6BC0F81")]
    public class CompanyProfileStudyItem : SegStudyReportBase
    {
        public CompanyProfileStudyItem()
        {
            INDEX = 0;
            NAME = "CompanyProfilePage";
            HINT = RMW.GetStr("IDS_SEG_COMPANY_PROFILE_COMPONENT_HINT", this);
            CAPTION = RMW.GetStr("IDS_SEG_COMPANY_PROFILE_COMPONENT_CAPTION", this);
            BITMAP_ID = "";
            m_control = new CompanyProfileControl();
        }
        #region Overrides of StudyItemBase
        public override int LoadBitmap
        {
            get
            {
                string resPath = @"dalraRa.BA9Segmentation.res.CompanyProfileStudyItemWiz.bmp";
                // The bitmap comes from a resource embedded in this assembly, and a new GDI bitmap
                // handle is returned as an int.
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream(resPath));
                return bitmap.GetHbitmap().ToInt32();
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
        #endregion
        public override int Init(object Application, IPropertySet propertySet)
        {
            base.Init(Application, propertySet);
            string wizname = RMW.GetStr("IDS_SEGMENTATION_WIZARD", this);
            IBA9WizardPage first = AddPage(new CompanyProfileSegItemPage(), null, wizname);
            // Passing the first page as the predecessor places the report name page after the
            // company profile page in the same wizard.
            AddPage(new AdvancedSegmentationReportNamePage(), first, wizname);
            return 0;
        }

        #region IBA9StudyAlgorithm

        protected override ESRI.ArcGIS.esriSystem.IArray CreateGPParameters(IPropertySet resultProperties)
        {
            IArray args = base.CreateGPParameters(resultProperties);
            // The cast assumes the property holds a string; any other type throws
            // InvalidCastException.
            string name = (string)resultProperties.GetProperty("CompanyProfileFile");
            for (int i = 0; i < args.Count; i++)
            {
                IGPParameter3 loopParam = (IGPParameter3)args.get_Element(i);
                switch (loopParam.Name)
                {
                    // Only the parameter named CompanyProfileFileName gets a new value; every
                    // other parameter keeps what the base class set.
                    case "CompanyProfileFileName":
                        loopParam.Value.SetAsText(name);
                        break;

                }
            }
            return args;
        }
        protected override ESRI.ArcGIS.Geoprocessing.IGPFunction CreateGPFunction()
        {
            return new GPCompanyProfileReport();
        }
        #endregion

    }
}
