/*
 * Describes the tapestry profile volume report as a segmentation study item: the constructor fills
 * the base class fields (index 4, name, localized hint and caption) and attaches a
 * TapestryProfileVolumeControl, and CreateGPFunction supplies a GPTapestryProfileVolume function
 * for it.
 */
using System;
using System.Runtime.InteropServices;
using dalraRa.Common;
using dalraRa.ReportingRuntime;
using dalraRa.GpFunctions;
using BACommonInterfacesLib;

namespace dalraRa.BA9Segmentation
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("739F791A-DB93-40cf-AD71-A6D8EB04C2AF")]
	public class TapestryProfileVolumeStudyItem : TapestryProfileStudyItemBase
	{
		public TapestryProfileVolumeStudyItem()
			: base(true)
		{
			HINT = GPTapestryProfileVolume.GetTemplateSourceFromDataset;
			INDEX = 4;
			NAME = "TapestryProfileVolumeReport";
			
			
			HINT = DatasetUtilities.ReadSegmentationUIValue("IDS_SEG_TAP_PROFILE_VOL_COMPONENT_HINT");
			// The caption resource is a format string completed with the segmentation
			// classification title.
			CAPTION = string.Format(RMW.GetStr("IDS_SEG_PROFILE_VOLUME_CAPTION", this),
                                    DatasetUtilities.ReadSegmentationUIValue("IDS_SEGMENTATION_CLASSIFICATION_TITLE"));
			
			BITMAP_ID = "";

			m_control = new TapestryProfileVolumeControl();
		}

		protected override ESRI.ArcGIS.Geoprocessing.IGPFunction CreateGPFunction()
		{
			GPTapestryProfileVolume function = new GPTapestryProfileVolume();
			// The function returned here does not fill in profile descriptions automatically.
			function.AutoFillProfilesDescr = false;
			return function;
		}
	}
}
