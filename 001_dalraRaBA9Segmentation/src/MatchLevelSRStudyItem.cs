/*
 * Study item for the match level summary report, run through the GPMatchLevelSR geoprocessing
 * function. It creates a MatchLevelSRControl, registers a customer layer page followed by a report
 * name page, and maps the layer, the selected-features flag and the description into the matching
 * parameters. Those values are read from the result properties under the control's key constants.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Carto;

using dalraRa.GpFunctions;
using dalraRa.ReportingRuntime;
using dalraRa.Common;

namespace dalraRa.BA9Segmentation
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("81D05C44-CA98-4c11-97FD-EF3830634363")]
	public class MatchLevelSRStudyItem : SegStudyReportBase
	{
		public MatchLevelSRStudyItem() : base()
		{
			HINT = GPMatchLevelSR.GetTemplateSourceFromDataset;
			// Index 0 is the value this item returns from Index.
			INDEX = 0; // The same index as in the old GUI
			NAME = "MatchLevelSummaryReport";
			CAPTION = RMW.GetStr("IDS_SEG_MATCH_LEVEL_COMPONENT_CAPTION", this);
			HINT = RMW.GetStr("IDS_SEG_MATCH_LEVEL_COMPONENT_HINT", this);
			BITMAP_ID = "";

			m_control = new MatchLevelSRControl();
		}

		#region Component overrided methods

		public override int LoadBitmap
		{
			get
			{
				string Path = "dalraRa.BA9Segmentation.res.MatchLevelSRWiz.bmp";
				System.Drawing.Bitmap bi = 
					new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream(Path));
				int LB = bi.GetHbitmap().ToInt32();
				return LB;
			}
		}

		public override uint Index { get { return INDEX; } }

		#endregion Component overrided methods

		#region IBA9WizardComponent
		/// <summary>
		/// A wizard component should provide a list of IBA9Wizard Pages .
		/// </summary>
		public override int Init(object Application,IPropertySet propertySet)
		{
			// The base initialisation runs first, before any pages are added.
			base.Init(Application,propertySet);

			string strBAGISSegmentationWizard = RMW.GetStr("IDS_SEGMENTATION_WIZARD", this);

			// This page is added with no page before it, and its returned page is passed as the
			// predecessor of the name page. The order of these two calls therefore fixes the page
			// order.
			BAInterfaces.IBA9WizardPage wizpg1st = 
				base.AddPage(new CustomerLayerSelectionPage(), null, strBAGISSegmentationWizard);

			base.AddPage(new AdvancedSegmentationReportNamePage(), 
									  wizpg1st, strBAGISSegmentationWizard);

			// Returns 0 whatever the base Init did.
			return 0;
		}
		#endregion

		#region DBA9StudyComponentBase
		protected override IArray CreateGPParameters(IPropertySet resultProperties)
		{
			IArray paramArray = base.CreateGPParameters(resultProperties);

			//
			//Update 'CustomerLayer'
			//
			for (int i = 0; i < paramArray.Count; i++)
			{
				IGPParameter param = (IGPParameter)paramArray.get_Element(i);

				switch (param.Name)
				{
					case "CustomerLayer":
						// The stored value is cast to a feature layer. A null layer is passed on
						// to SetFeatureLayer unchanged.
						IFeatureLayer customerLayer = (IFeatureLayer)resultProperties.GetProperty(MatchLevelSRControl.sPropSSCustomersLayer);
						GPFunctionUtilities.SetFeatureLayer(customerLayer, param);
						break;
					case "UseSelectedFeatures":
						// Unboxing to bool throws if the flag was never stored under this key.
						bool bUseSelected = (bool)resultProperties.GetProperty(MatchLevelSRControl.sPropSSCustUseSelected);
						GPFunctionUtilities.SetUseSelectedCustomers(bUseSelected, param);
						break;
					case "CustomerLayerDescr":
						// The description is passed as text. MatchLevelSRControl reports empty
						// text as an error on its page.
						string customDescr = (string)resultProperties.GetProperty(MatchLevelSRControl.sPropSSCustLayerDescr);
						param.Value.SetAsText(customDescr);
						break;
				}
			}

			return paramArray;
		}

		protected override IGPFunction CreateGPFunction()
		{
			return new GPMatchLevelSR();
		}
		#endregion DBA9StudyComponentBase
	}
}
