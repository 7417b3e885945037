using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// The segmentation profile creator that the extension provides to the by-table setup
	/// functions (SegmentationProfileCreatorProvider). A profile spreads the customers over their
	/// segments: each segment's share (percent) of the customers, or with a volume field the sum of
	/// the customers' volume per segment (volumetric data).
	/// </summary>
	public class GPCreateSegProfileByTableGeocoding : ISegmentationProfileCreator
	{
		public ProfileDataClass CreateProfile(ITable customers, string segmentField, string volumeField, string profileBase, string profileFolder)
		{
			int segmentIndex = customers.FindField(segmentField);
			if (segmentIndex < 0)
				throw new BAUserInfoException("The customers have no field " + segmentField + ".");
			bool volumes = !string.IsNullOrEmpty(volumeField);
			int volumeIndex = volumes ? customers.FindField(volumeField) : -1;
			if (volumes && volumeIndex < 0)
				throw new BAUserInfoException("The customers have no field " + volumeField + ".");

			SortedDictionary<string, double> weights = new SortedDictionary<string, double>(StringComparer.Ordinal);
			double total = 0;
			ICursor cursor = customers.Search(null, false);
			for (IRow row = cursor.NextRow(); row != null; row = cursor.NextRow())
			{
				object code = row.get_Value(segmentIndex);
				string id = code == null || code is DBNull ? "" : Convert.ToString(code, CultureInfo.InvariantCulture).Trim();
				// A customer without a segment code isn't counted.
				if (id.Length == 0)
					continue;
				object volume = volumes ? row.get_Value(volumeIndex) : 1;
				double weight = volume == null || volume is DBNull ? 0 : Convert.ToDouble(volume, CultureInfo.InvariantCulture);
				double sum;
				weights.TryGetValue(id, out sum);
				weights[id] = sum + weight;
				total += weight;
			}
			if (total <= 0)
				throw new BAUserInfoException("No customer has a segment code: the profile would be empty.");

			ProfileDataClass profile = new ProfileDataClass { Base = profileBase, HasVolumetricData = volumes };
			foreach (KeyValuePair<string, double> pair in weights)
				profile.Clusters.Add(new ProfileDataClass.ClusterDataClass { ID = pair.Key, Weight = volumes ? pair.Value : pair.Value / total * 100 });

			Directory.CreateDirectory(profileFolder);
			profile.SerializeToFile(Path.Combine(profileFolder, SegProfileMetadataClass.ProfileFileName));
			File.WriteAllText(Path.Combine(profileFolder, SegProfileMetadataClass.SystemTagFileName),
				DatasetUtilities.ReadSegmentationUIValue("SegmentationSystemTag"));
			return profile;
		}
	}
}
