/*
 * Serves as a segmentation wizard item for a customer profile report. The constructor sets the
 * item's index, name, caption, hint and control, and Init adds two wizard pages after the base
 * setup. When the item runs, CreateGPFunction supplies the geoprocessing tool, and
 * CreateGPParameters fills the parameter array built by the base class with values from the
 * wizard's result properties, matching each parameter by its name.
 */
using System;
using System.Drawing;

using System.Runtime.InteropServices;

using BAInterfaces;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Carto;

using dalraRa.Common;
using dalraRa.GpFunctions;
 

namespace dalraRa.BA9Segmentation
{
    // ClassInterface(ClassInterfaceType.None) used to prevent default interface generation
    [Guid("DB41658C-55DA-459f-A672-4188750B0F0E")]
	[ClassInterface(ClassInterfaceType.None)]	
	public class CustomerProfileItem : SegStudyReportBase
	{
        public CustomerProfileItem()
		{
            this.HINT = GPCustomerProfileReport.GetTemplateSourceFromDataset;
            // The Index property returns this value.
            this.INDEX = 100;
			this.NAME = "CustomerProfileStudyItem";
            this.HINT = RMW.GetStr("IDS_SEG_CUSTOMER_PROFILE_COMPONENT_HINT", this);
            this.CAPTION = RMW.GetStr("IDS_SEG_CUSTOMER_PROFILE_COMPONENT_CAPTION", this);
            this.m_control = new CustomerProfileControl();
		}

        public override int LoadBitmap
        {
            get
            {
                const string bmpResource = "dalraRa.BA9Segmentation.res.CoreDevSegmentsWiz.bmp";
                // The bitmap is read from a resource embedded in this assembly. If the resource
                // name is not found, GetManifestResourceStream returns null and the Bitmap
                // constructor throws.
                Bitmap bmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream(bmpResource));
                // Each call to this getter creates a new GDI bitmap handle, and the handle is
                // narrowed to a 32-bit int.
                return bmp.GetHbitmap().ToInt32();
            }
        }
        public override string DefaultItemName
        {
            get { return null; }
        }
        public override uint Index
        {
            get { return INDEX; }
        }
        public override bool Createable
        {
            get { return false; }
        }
        public override int Init(object Application, IPropertySet propertySet)
        {
            // The base class must be initialised before any page is added.
            base.Init(Application, propertySet);
            // Add pages to the wizard here (second and subsequent pages)
            string titleString = RMW.GetStr("IDS_SEGMENTATION_WIZARD", this);
            IBA9WizardPage page1 = base.AddPage(new CPSelectCLandGLPage(), null, titleString);
            // Passing page1 as the second argument places the report-name page after the layer
            // selection page.
            IBA9WizardPage page2 = base.AddPage(new AdvancedSegmentationReportNamePage(), page1, titleString);
            return 0;
        }

        protected override IGPFunction CreateGPFunction()
        {
            return new GPCustomerProfileReport();
        }

        protected override IArray CreateGPParameters(IPropertySet resultProperties)
        {
            // Joins need to happen in order in the GP arrays - all target and base then customer data
            IArray parameters = base.CreateGPParameters(resultProperties);

            // You need to check that resulting names from the item matches the parameter names in 
            // the template
            for (int i = 0; i < parameters.Count; i++)
            {
                // Every element is cast to IGPParameter, so any element of another type throws
                // InvalidCastException.
                IGPParameter parameter = (IGPParameter)(parameters.get_Element(i));
                switch (parameter.Name)
                {
                    case "BaseProfile":
                        {
                            string profile = (string)GetProperty("SSBaseProfile", resultProperties);
                            // Inside this switch, continue goes on to the next parameter without
                            // setting a value. For example, an empty SSBaseProfile leaves
                            // BaseProfile with whatever value the base array already holds.
                            if (string.IsNullOrEmpty(profile)) continue;
                            // The stored profile name is expanded to a full path before it is
                            // written as text.
                            parameter.Value.SetAsText(SSUtilitiesDesktop.GetProfileFullPath(profile));
                            break;
                        }
                    case "TargetProfile":
                        {
                            string profile = (string)GetProperty("SSTargetProfile", resultProperties);
                            if (string.IsNullOrEmpty(profile)) continue;
                            parameter.Value.SetAsText(SSUtilitiesDesktop.GetProfileFullPath(profile));
                            break;
                        }
                    case "CustomerLayer":
                        {
                            IFeatureLayer layer = (IFeatureLayer)GetProperty("SSCustLayer", resultProperties);
                            GPFunctionUtilities.SetFeatureLayer(layer, parameter);
                            break;
                        }
                    case "UseSelectedFeatures":
                        {
                            // Unboxing needs the property to hold a bool, so a null or non-bool
                            // value throws here.
                            bool useSelected = (bool)GetProperty("SSCustUseSelected", resultProperties);
                            GPFunctionUtilities.SetUseSelectedCustomers(useSelected, parameter);
                            break;
                        }
                    case "InputGeographyLevel":
                        {
                            // The geography layer is optional. Any exception from the lookup is
                            // swallowed, and a null layer leaves this parameter unchanged.
                            IFeatureLayer layer = null;
                            try
                            {
                                layer = (IFeatureLayer)GetProperty("SSGeographyLevelLayer", resultProperties);
                            }
                            catch { }
                            if (layer != null)
                            {
                                GPFunctionUtilities.SetFeatureLayer(layer, parameter);
                            }
                            break;
                        }
                } // switch
            }
            // Parameters whose names match no case are returned as the base class set them.
            return parameters;
        }
	}
}
