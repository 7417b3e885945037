/*
 * Builds the segmentation title-page item: a two-page wizard (title page, then report name) whose
 * results become parameters for GPTitleSegmentationReport. Createable returns false, and
 * DefaultItemName returns null. CreateGPParameters starts from the base parameter array. It then
 * fills the parameters named TitleParameter and CompanyNameParameter from the Title and
 * CompanyName values that TitleSegItemPage writes.
 */
using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Geodatabase;

using BAInterfaces;
using ESRI.ArcGIS.esriSystem;
using dalraRa.ReportingRuntime;
using dalraRa.Common;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.Reports;
using dalraRa.BABDS;
using dalraRa.GpFunctions;
using dalraRa.CommonPages;

namespace dalraRa.BA9Segmentation
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("293954E6-4177-4e54-941D-19D2936553F8")]
	public class TitleStudyItem
		: SegStudyReportBase
	{
		public TitleStudyItem()
		{
			INDEX = (uint)0;
			NAME = "TitlePage";
			HINT = "Title Page";
			CAPTION = "Title Page";
			BITMAP_ID = "";
			m_control = new TitleControl();
		}

		public override int LoadBitmap
		{
			get 
			{
				string resource = "dalraRa.BA9Segmentation.res.TitleStudyItemWiz.bmp";
				System.Drawing.Bitmap bitmap =
					new System.Drawing.Bitmap( this.GetType().Assembly.GetManifestResourceStream(resource) );
				// Returns the GDI handle of a bitmap loaded from the embedded resource named
				// above, narrowed to an int.
				return bitmap.GetHbitmap().ToInt32();
			}
		}

		public override bool Createable
		{
			get
			{
				return false;
			}
		}

		public override string DefaultItemName
		{
			get
			{
				return null;
			}
		}

        public override int Init(object Application, IPropertySet propertySet)
		{
            base.Init(Application, propertySet);
			
			string caption = "Segmentation Wizard";
			// The title page is kept so it can be passed when adding the report-name page, which
			// links the second page to the first.
			IBA9WizardPage titlePage = AddPage(new TitleSegItemPage(), null, caption);

			AddPage(new AdvancedSegmentationReportNamePage(), titlePage, caption);
			
			return 0;
		}

		protected override ESRI.ArcGIS.esriSystem.IArray CreateGPParameters(
			ESRI.ArcGIS.esriSystem.IPropertySet resultProperties)
		{
			IArray baseParams = base.CreateGPParameters(resultProperties);

			string company = (string)resultProperties.GetProperty("CompanyName");
			string title = (string)resultProperties.GetProperty("Title");


			for (int i = 0; i < baseParams.Count; i++)
			{
				IGPParameter param = (IGPParameter)baseParams.get_Element(i);

				// Parameters with any other name keep the values the base class gave them.
				switch (param.Name)
				{
					case "TitleParameter":
						param.Value.SetAsText(title);
						break;

					case "CompanyNameParameter":
						param.Value.SetAsText(company);
						break;
				} 
			}
			return baseParams;
		}

		protected override ESRI.ArcGIS.Geoprocessing.IGPFunction CreateGPFunction()
		{
			return new GPTitleSegmentationReport();
		}
	}
}
