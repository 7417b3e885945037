/*
 * Study item for target customers that uses the first template from the GPMRIquestions list and
 * creates a TargetCustomersControl. It builds a two-page wizard: the additional MRI group page
 * comes first, and the page inherited from the base comes second. When parameters are built, the
 * chosen group goes into 'AdditionalMRIGroup', with the control's NO_GROUP value turned into empty
 * text.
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

	[Guid("0CCE2CA7-B230-44b0-9511-B07B8B5B809C")]
	[ClassInterface(ClassInterfaceType.None)]
	public class TargetCustomersStudyItem : MRIQuestionStudyItemBase
	{
		/// <summary>
		/// Index 0 selects the first entry of the template list. MarketingStrategiesStudyItem uses
		/// index 1.
		/// </summary>
		public TargetCustomersStudyItem()
			: base(GPMRIquestions.GetTemplatesSourceFromDataset[0])
		{
			INDEX = 7; // The same index as in the old GUI
			NAME = "TargetCustomersStudyItem";
			CAPTION = RMW.GetStr("IDS_SEG_TARGET_CUSTS_COMPONENT_CAPTION", this);
			HINT = DatasetUtilities.ReadSegmentationUIValue("IDS_SEG_TARGET_CUSTS_COMPONENT_HINT");
			BITMAP_ID = "";

			m_control = new TargetCustomersControl();
		}

		#region DBA9StudyComponentBase

		protected override IArray CreateGPParameters(IPropertySet resultProperties)
		{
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
					{
						string AdditonalMRIGroup = (string)resultProperties.GetProperty(TargetCustomersControl.sPropAdditionalGroup);
						// Example: if the stored group equals NO_GROUP, the parameter is set to
						// empty text. Any other string is passed unchanged.
						if (AdditonalMRIGroup != TargetCustomersControl.NO_GROUP)
							param.Value.SetAsText(AdditonalMRIGroup);
						else
							param.Value.SetAsText("");
					}
				  	break;
					// A parameter whose name equals the property key gets the stored group as it
					// is, with no NO_GROUP conversion.
					case TargetCustomersControl.sPropAdditionalGroup:
					{
						string addGroup = (string)resultProperties.GetProperty(TargetCustomersControl.sPropAdditionalGroup);
						param.Value.SetAsText(addGroup);
					}
						break;
				
				}
			}

			return paramArray;
		}

		public override int Init(object Application,IPropertySet propertySet)
		{
			base.Init(Application,propertySet);

			string strBAGISSegmentationWizard = RMW.GetStr("IDS_SEGMENTATION_WIZARD", this);
			AddMRIGroupPage wizpgAdd = new AddMRIGroupPage();
			// m_firstWizardPage comes from the base class and is placed second here.
			BAInterfaces.IBA9WizardPage wizpg1st = m_firstWizardPage;

			//
			// there are two pages in th wizard: 
			// - first page is customized
			// - second page is the same as firset page for MarketingStrategiesStudyItem

			base.AddPage(wizpgAdd, null, strBAGISSegmentationWizard);

			// Passing wizpgAdd as the predecessor puts the inherited page after the group page.
			base.AddPage(wizpg1st, wizpgAdd, strBAGISSegmentationWizard);

			return 0;
		}

		public override int LoadBitmap
		{
			get
			{
				string Path = "dalraRa.BA9Segmentation.res.TargetCustomersWiz.bmp";
				System.Drawing.Bitmap bi = 
					new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream(Path));
				// The bitmap is loaded from the embedded resource named above. A wrong name makes
				// the stream null and the constructor throw.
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

		public override bool Createable
		{

			get
			{
				// Reports true every time, so this item can always be created.
				return true;
			}
		}
		#endregion
	}
}
