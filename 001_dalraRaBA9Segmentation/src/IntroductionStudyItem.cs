/*
 * Study item that produces the introduction section of a segmentation report. The constructor sets
 * the name, the localized hint and caption, and a ReportControl, and Init adds the report-name
 * wizard page. The inherited Execute creates a GPIntroductionReport through CreateGPFunction and
 * then calls the CreateGPParameters override here. That override adds the customer alias to the
 * output folder, title and formats set by the base.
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
	[Guid("84FA535A-88D6-43f8-81F6-0E4788901BD1"),
	ClassInterface(ClassInterfaceType.None)]
	public class IntroductionStudyItem : SegStudyReportBase
	{
		#region Constructor
		public IntroductionStudyItem()
		{
			INDEX = 0;
            NAME = "IntroductionPage";
            HINT = RMW.GetStr("IDS_SEG_INTRODUCTION_COMPONENT_HINT", this);
            CAPTION = RMW.GetStr("IDS_SEG_INTRODUCTION_COMPONENT_CAPTION", this);

            BITMAP_ID = "";
            m_control = new ReportControl();
            ((ReportControl)m_control).Caption = RMW.GetStr("IDS_BOILER_PLATE", this)+":";
            ((ReportControl)m_control).ReportName = CAPTION;
		}
		#endregion

		#region Override Methods & Properties
		#region Property Methods
		#region Data Properties

		/// <summary>
		/// Loads the embedded wizard bitmap and returns its GDI bitmap handle as an int.
		/// </summary>
		public override int LoadBitmap
		{
			get
			{
				string bitmapName = "dalraRa.BA9Segmentation.res.IntroductionStudyItemWiz.bmp";

				System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream(bitmapName));	
				return bmp.GetHbitmap().ToInt32();
			}
		}

		public override string DefaultItemName
		{
			get{return null;}
		}

		public override bool Createable
		{
			get{return false;}
		}

        /// <summary>
        /// The base Init runs first, then the report-name page is added under the segmentation
        /// wizard title. Returns 0.
        /// </summary>
        public override int Init(object Application, IPropertySet propertySet)
        {
			base.Init(Application, propertySet);
			
			string wizTitle = dalraRa.Common.RMW.GetStr("IDS_SEGMENTATION_WIZARD", this);

			base.AddPage(new AdvancedSegmentationReportNamePage(),null, wizTitle);
			
			return 0;
		}
        /// <summary>
        /// Starts from the base parameters and fills in RMW.CustomerAlias. This loop keeps scanning
        /// after a match, so every parameter named CustomerAlias receives the alias.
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
                        break;
                }
            }
            return parameters;
        }

        /// <summary>
        /// Factory called by the inherited Execute before the parameters are built.
        /// </summary>
        protected override IGPFunction CreateGPFunction()
        {
            return new GPIntroductionReport();
        }
        #endregion

        #endregion

        #endregion
    }
}
