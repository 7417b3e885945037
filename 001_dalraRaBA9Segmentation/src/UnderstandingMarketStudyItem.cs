/*
 * Defines the understanding-market segmentation item, built on an MRI-question base whose template
 * source is read from the "UnderstandingMarketReport" dataset. Init builds a two-page wizard: an
 * MRI group page followed by a report-name page linked to it. CreateGPParameters takes the base
 * parameter array and overwrites four grouping and sorting parameters with values from the
 * wizard's result properties. It turns the sort flag into upper-case text along the way. The item
 * can be created, and its runs use GPUnderstandingMarket.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Geodatabase;

using BAInterfaces;
using ESRI.ArcGIS.esriSystem;
using dalraRa.ReportingRuntime;
using dalraRa.Common;
using dalraRa.Reports;
using dalraRa.BABDS;
using dalraRa.CommonPages;
using dalraRa.GpFunctions;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.BA9Segmentation
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("4D1D43B1-4B4E-40e5-9150-6177212F1AFF")]
	public class UnderstandingMarketStudyItem
		: MRIQuestionStudyItemBase
	{
		public UnderstandingMarketStudyItem()
			: base(ReportingRuntime.SSUtilities.GetTemplateSourceFromDataset("UnderstandingMarketReport"))
		{
			// The Index override below returns this value.
			INDEX = (uint)6;
			NAME = "UnderstandingMarketStudyItem";
			CAPTION = Common.RMW.GetStr("IDS_SEG_TARGET_MARKET_COMPONENT_CAPTION", this);
			// The caption comes from localized resources, while the hint is read from the
			// segmentation UI values in the dataset.
			HINT = Common.DatasetUtilities.ReadSegmentationUIValue("IDS_SEG_UNDERSTAND_MARKET_COMPONENT_HINT");
			BITMAP_ID = "";
			m_control = new ProfilesMRIGroupControl();
		}


        public override int Init(object Application, IPropertySet propertySet)
        {
            base.Init(Application, propertySet);

            string caption = RMW.GetStr("IDS_SEGMENTATION_WIZARD", this);
            ProfilesMRIGroupPage mriGroupPage = new ProfilesMRIGroupPage();

            AddPage(mriGroupPage, null, caption);
            // The group page passed as the second argument links the report-name page to it.
            AddPage(new Reports.AdvancedReportNamePage(), mriGroupPage, caption);
			return 0;
		}

		public override int LoadBitmap
		{
			get 
			{
				string resource = "dalraRa.BA9Segmentation.res.TargetCustomersWiz.bmp";
				System.Drawing.Bitmap bitmap =
					new System.Drawing.Bitmap( this.GetType().Assembly.GetManifestResourceStream(resource) );
				return bitmap.GetHbitmap().ToInt32();
			}
		}

		public override uint Index
		{
			get
			{
				return INDEX;
			}
		}

        protected override ESRI.ArcGIS.esriSystem.IArray CreateGPParameters(
            ESRI.ArcGIS.esriSystem.IPropertySet resultProperties)
        {
            IArray baseParams = base.CreateGPParameters(resultProperties);

            for (int i = 0; i < baseParams.Count; i++)
            {
                IGPParameter param = (IGPParameter)baseParams.get_Element(i);

                switch (param.Name)
                {
                    case "SSAdditionalGroup":
                        // Each result property is read only when a parameter with the matching
                        // name is present.
                        string additionalGroup = (string)resultProperties.GetProperty("SSAdditionalGroup");
                        param.Value.SetAsText(additionalGroup);
                        break;
                    case "SSSortSegments":
                        // The stored value must be a boxed bool; unboxing any other type throws
                        // InvalidCastException. For example, true becomes "True" and is then
                        // written as "TRUE".
                        bool sortSegmets =(bool)resultProperties.GetProperty("SSSortSegments");
                        param.Value.SetAsText(sortSegmets.ToString().ToUpper());
                        break;
                    case "SSSortWay":
                        string sortWay = (string)resultProperties.GetProperty("SSSortWay");
                        param.Value.SetAsText(sortWay);
                        break;
                    case "SSSortField":
                        string sortField = (string)resultProperties.GetProperty("SSSortField");
                        param.Value.SetAsText(sortField);
                        break;
                }
            }

            return baseParams;
        }

        public override bool Createable
		{
			get
			{
				return true;
			}
		}

		#region overrides 

		protected override IGPFunction CreateGPFunction()
		{
			return new GPUnderstandingMarket();
		}

		#endregion
	}
}
