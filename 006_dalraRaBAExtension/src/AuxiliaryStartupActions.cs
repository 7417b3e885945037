/*
 * Runs the extension's startup steps: it notifies the disabled-UI and message-filter helpers,
 * installs a default segmentation profile creator provider if none is set, and points a reference
 * holder at the repository home path.
 */
using System;

namespace dalraRa.BAExtension
{
   /// <summary>
   /// This class to perform static initialization code specific to the ArcGIS extension 
   /// </summary>
   class AuxiliaryStartupActions
   {
      static public void OnExtensionStartup()
      {
          Common.DisabledUIElements.OnExtensionStartup();
          // Any exception while installing the provider is swallowed, so the later startup steps
          // still run.
          try
          {
              if (GpFunctions.GPCreateByTableBase.SegmentationProfileCreatorProvider == null)
              {
                  GpFunctions.GPCreateByTableBase.SegmentationProfileCreatorProvider = new SegmentationProfileCreatorProvider();
              }
          }
          catch (Exception)
          {
          }
          BDSLib.IBDSReferenceHolder referenceHolder = new BDSLib.BDSReferenceHolderClass();
          referenceHolder.RepositoryPath = Repository.BARepository.HomePath;
          Common.ArcMapMessageFilter.Instance.OnExtensionStartup();
      }

   }
}
