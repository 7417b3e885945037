/*
 * Shared base for study items that compare a base and a target segmentation profile. The
 * constructors record whether a thresholds page is shown and whether volume info is checked, and
 * create a CoreDevSegmentsControl. Init builds the wizard chain: profile selection, then optional
 * thresholds, then optional caller-supplied pages, then a report-name page. CreateGPParameters
 * takes the base class's parameter array and, matching by parameter name, fills it from the
 * wizard's result properties.
 */
using System;
using System.Windows.Forms;

using BAInterfaces;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesFile;

using dalraRa.Common;
using dalraRa.CommonPages;

namespace dalraRa.BA9Segmentation
{
	public abstract class ProfileComparisonStudyItemBase : SegStudyReportBase
	{
        /// <summary>
        /// Passed to ProfilesSelectionPage when Init builds the pages.
        /// </summary>
        protected bool m_bCheckVolumeInfo;

		/// <summary>
		/// Default: thresholds page shown, volume info not checked.
		/// </summary>
		protected ProfileComparisonStudyItemBase()
			: this(true, false)
		{
		}

        protected bool m_bDisplayThresholds = true;
        /// <summary>
        /// When thresholds are not displayed, ProfilesSelectionPage receives true for its first
        /// argument.
        /// </summary>
        protected ProfileComparisonStudyItemBase(bool displayThresholds, bool checkVolumeInfo)
        {
            m_bDisplayThresholds = displayThresholds;
            m_bCheckVolumeInfo = checkVolumeInfo;
            m_control = new CoreDevSegmentsControl();          
        }
       

		/// <summary>
		/// Builds the standard chain with no extra pages.
		/// </summary>
		public override int Init(Object Application, IPropertySet propertySet)
		{
			return InitWithInsertingPages(Application, propertySet, null, null);
		}

        protected override IArray CreateGPParameters(IPropertySet resultProperties)
        {
            IArray inputs = base.CreateGPParameters(resultProperties);

            // Parameters whose names are not listed here keep the values set by the base class.
            for (int i = 0; i < inputs.Count; i++)
            {
                IGPParameter par = inputs.get_Element(i) as IGPParameter;
                switch (par.Name)
                {
                    case "BaseProfile":
                        {
                            string profile = (string)GetProperty("SSBaseProfile", resultProperties);
                            // Profile parameters get the folder that contains the profile data
                            // file, not the file itself. A data file inside folder P gives P.
                            par.Value.SetAsText(System.IO.Path.GetDirectoryName(GetProfileFullPath(profile)));
                        }
                        break;
                    case "TargetProfile":
                        {
                            string profile = (string)GetProperty("SSTargetProfile", resultProperties);
                            par.Value.SetAsText(System.IO.Path.GetDirectoryName(GetProfileFullPath(profile)));
                        }
                        break;

                    case "PenetrationThreshold":
                        {
                            string penTh = (string)GetProperty("SegmentationStudyPenetrationThreshold", resultProperties);
                            // -1 marks a missing or unreadable threshold. Null or non-numeric text
                            // makes Parse throw, the exception is swallowed and -1 stays. "0.5"
                            // gives 0.5.
                            double penThValue = -1;
                            try
                            {
                                penThValue = Double.Parse(penTh);
                            }
                            catch { }
                            // Thresholds are set as a new GPDouble on the editable parameter
                            // rather than through text.
                            IGPDouble doubleNull = new GPDoubleClass();
                            doubleNull.Value = penThValue;
                            (par as IGPParameterEdit).Value = doubleNull as IGPValue;
                        }
                        break;
                    case "IndexThreshold":
                        {
                            string indTh = (string)GetProperty("SegmentationStudyIndexThreshold", resultProperties);
                            double indThValue = -1;
                            try
                            {
                                indThValue = Double.Parse(indTh);
                            }
                            catch { }

                            IGPDouble doubleNull = new GPDoubleClass();
                            doubleNull.Value = indThValue;
                            (par as IGPParameterEdit).Value = doubleNull as IGPValue;
                        }
                        break;
                    // The group and method values are passed through as text, unchanged.
                    case "TargetGroup":
                        {
                            string targetGroup = (string)GetProperty("SegAnalysisTargetGroup", resultProperties);
                            par.Value.SetAsText(targetGroup);
                        }
                        break;
                    case "CoreTarget":
                        {
                            string coreGroup = (string)GetProperty("SegAnalysisCoreTarget", resultProperties);
                            par.Value.SetAsText(coreGroup);
                        }
                        break;
                    case "DevelopmentalTarget":
                        {
                            string devGroup = (string)GetProperty("SegAnalysisDevelopmantalTarget", resultProperties);
                            par.Value.SetAsText(devGroup);
                        }
                        break;
                    case "SegmentMethod":
                        {
                            string devGroup = (string)GetProperty("SegAnalysisSegMethod", resultProperties);
                            par.Value.SetAsText(devGroup);
                        }
                        break;
                }
                
            }

            return inputs;
        }
		

        /// <summary>
        /// Looks up the profile by name in the segmentation profiles folder. The item must exist
        /// and be a segmentation profile item with SegProfileMetadataClass metadata; otherwise the
        /// cast yields null and the member access throws.
        /// </summary>
        protected string GetProfileFullPath(string profileName)
        {
            IBAFolder profilesFolder = SSUtilitiesDesktop.GetSegProfilesFolder();
            IBASegmentationProfileItem profile = profilesFolder.GetItem(profileName, "") as IBASegmentationProfileItem;
            return (profile.Metadata as SegProfileMetadataClass).ProfileDataFile;
        }

		/// <summary>
		/// Pages are added in order, each linked after `previous`.
		/// </summary>
		protected int InitWithInsertingPages(Object Application, IPropertySet propertySet, IBA9WizardPage firstPageInChain, IBA9WizardPage lastPageInChain)
		{
			base.Init(Application, propertySet);

			const string NAMESPACE = "IDS_SEGMENTATION_WIZARD";
			// The profile selection page always comes first.
			IBA9WizardPage page = AddPage(new ProfilesSelectionPage(!m_bDisplayThresholds, m_bCheckVolumeInfo), null, RMW.GetStr(NAMESPACE, this));
            IBA9WizardPage previous = page;
            if (m_bDisplayThresholds)
            {
                previous = AddPage(new ThresholdsPage(), page, RMW.GetStr(NAMESPACE, this));
            }
			if (firstPageInChain != null)
			{
				// `lastPageInChain` is not added here. It only becomes the page after which the
				// report-name page is attached, and only when `firstPageInChain` is given.
				previous = AddPage(firstPageInChain, previous, RMW.GetStr(NAMESPACE, this));
				if (lastPageInChain != null)
					previous = lastPageInChain;
			}
			// The report-name page always ends the chain. The method returns 0 in every case.
			AddPage(new AdvancedSegmentationReportNamePage(), previous, RMW.GetStr(NAMESPACE, this));
			return 0;
		}

	}
}
