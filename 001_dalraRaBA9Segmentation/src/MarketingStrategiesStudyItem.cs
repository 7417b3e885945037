/*
 * Study item that reuses the MRI-question base with the second template from the GPMRIquestions
 * template list. After the base fills the alias and template, it always sets the
 * 'AdditionalMRIGroup' parameter to empty text. It also gives the hosting wizard an embedded
 * bitmap handle and its index.
 */
namespace dalraRa.BA9Segmentation
{
	using System;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	using ESRI.ArcGIS.esriSystem;
	using ESRI.ArcGIS.Geoprocessing;

	using dalraRa.GpFunctions;
	using dalraRa.ReportingRuntime;
	using dalraRa.Controls;
	using dalraRa.Common;

	[ClassInterface(ClassInterfaceType.None)]
	[Guid("A874C982-82C4-4fa3-B3E4-53AB5E7653C5")]
	public class MarketingStrategiesStudyItem : MRIQuestionStudyItemBase
	{
		/// <summary>
		/// Index 1 selects the second entry of the template list. TargetCustomersStudyItem uses
		/// index 0.
		/// </summary>
		public MarketingStrategiesStudyItem()
			: base(GPMRIquestions.GetTemplatesSourceFromDataset[1])
		{
			INDEX = 8; // The same index as in the old GUI
			NAME = "MarketingStrategiesStudyItem";
			CAPTION = RMW.GetStr("IDS_SEG_MARKETING_STRATEGIES_COMPONENT_CAPTION", this);
			HINT = DatasetUtilities.ReadSegmentationUIValue("IDS_SEG_MARKETING_STRATEGIES_COMPONENT_HINT");
			BITMAP_ID = "";
		}

		#region DBA9StudyComponentBase

		protected override IArray CreateGPParameters(IPropertySet resultProperties)
		{
			// This runs after the base override has set the customer alias and the template, so
			// only 'AdditionalMRIGroup' changes here.
			IArray paramArray = base.CreateGPParameters(resultProperties);

			//
			//Update 'AdditionalMRIGroup'
			//
			for (int i = 0; i < paramArray.Count; i++)
			{
				IGPParameter param = (IGPParameter)paramArray.get_Element(i);

				switch (param.Name)
				{
					case "AdditionalMRIGroup":
						param.Value.SetAsText("");
						break;
				}
			}

			return paramArray;
		}
		#endregion
		#region BA9WizardComponent

		public override int LoadBitmap
		{
			get
			{
				string Path = "dalraRa.BA9Segmentation.res.MarketingStrategiesWiz.bmp";
				// Loads the bitmap from the assembly's manifest resources by its full resource
				// name. If the name does not match an embedded file, the stream is null and the
				// Bitmap constructor throws.
				System.Drawing.Bitmap bi = 
					new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream(Path));
				// The GDI bitmap handle is returned as an int, which is the form LoadBitmap
				// exposes.
				int LB = bi.GetHbitmap().ToInt32();

				return LB;
			}
		}

		public override uint Index
		{
			get
			{

				return INDEX;
			}
		}
		#endregion
	}
}
