using System;
using System.IO;
using BACommonInterfacesLib;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;

namespace dalraRa.ReportingRuntime
{
	public static class ReportFrameworkUtilities
	{
		/// <summary>
		/// Whether the feature class is a BDS layer of an installed dataset (standard data) rather
		/// than one the user built: its workspace lies in the workspace folder of one of the
		/// datasets. Without installed datasets every BDS layer is the user's own.
		/// </summary>
		public static bool FeatureClassIsStandardBDS(IFeatureClass featureClass)
		{
			IDataset dataset = featureClass as IDataset;
			if (dataset == null || dataset.Workspace == null || !Utilities.IsFeatureClassBDS(featureClass))
				return false;

			IDSManager manager = DatasetUtilities.GetDSManager();
			if (manager == null)
				return false;
			string path = Path.GetFullPath(dataset.Workspace.PathName);
			for (int i = 0; i < manager.DatasetCount; i++)
			{
				IDSDataset ds = manager.get_Dataset(i);
				if (ds == null || ds.Workspace == null || string.IsNullOrEmpty(ds.Workspace.PathName))
					continue;
				string datasetPath = Path.GetFullPath(ds.Workspace.PathName);
				if (path.StartsWith(datasetPath, StringComparison.OrdinalIgnoreCase))
					return true;
			}
			return false;
		}
	}
}
