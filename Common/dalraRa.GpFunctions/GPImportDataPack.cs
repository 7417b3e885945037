/*
 * Imports a zip data pack in two passes. The first pass reads every entry, groups the entries by
 * data set and computes each file's target path, rejecting any path that would land outside its
 * data set folder. Nothing is written to disk until the whole archive has been checked. The second
 * pass replaces each data set's folder, extracts its files and records the data set under
 * LocalMachine. The data set manager is then refreshed, and the semicolon-separated names of the
 * imported data sets are set as the output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;

using BADatasetsManagerLib;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Imports an add-on data pack: a zip file whose top-level folders are data sets (a pack with
	/// no folder is one data set named after the file). Each data set is unpacked into a folder of
	/// its name under the data folder and registered under the Datasets key (Caption, PresetDataDir)
	/// where the data set manager lists the installed data sets. A data set of the same name is
	/// replaced.
	/// </summary>
	[Guid("9E4C2B7D-51A3-4F08-B6D2-7C3E8A1F5D94")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPImportDataPack : BaseGPFunction
	{
		public const string GPNAME = "ImportDataPack";
		public const string DATA_PACK = "DataPack";
		public const string DATA_FOLDER = "DataFolder";
		public const string IMPORTED_DATASETS = "ImportedDatasets";

		public GPImportDataPack()
		{
			m_name = GPNAME;
			m_displayName = "Import Data Pack";
			m_description = "Unpacks the data sets of an add-on data pack and registers them.";
			m_helpContext = 0;
		}

		public override IArray ParameterInfo
		{
			get
			{
				m_paramsSupport.Clear();
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(DATA_PACK,
					"Data Pack", new DEFileTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(DATA_FOLDER,
					"Data Folder", new DEFolderTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateOutputParam(IMPORTED_DATASETS,
					"Imported Data Sets", new GPStringTypeClass()));
				return m_paramsSupport.Parameters;
			}
		}

		protected override void ExecuteFunction(IGPMessages messages)
		{
			string packPath = m_paramsSupport.GetGPValueAsText(DATA_PACK);
			string dataFolder = m_paramsSupport.GetGPValueAsText(DATA_FOLDER);
			if (string.IsNullOrEmpty(packPath) || !File.Exists(packPath))
				throw new BAException("The data pack is not found: " + packPath);
			if (string.IsNullOrEmpty(dataFolder))
				throw new BAException("The data folder is not set.");

			string packName = Path.GetFileNameWithoutExtension(packPath);
			// The files of each data set, each with the path it is unpacked to.
			Dictionary<string, List<KeyValuePair<ZipArchiveEntry, string>>> datasets =
				new Dictionary<string, List<KeyValuePair<ZipArchiveEntry, string>>>(StringComparer.OrdinalIgnoreCase);
			try
			{
				using (ZipArchive archive = ZipFile.OpenRead(packPath))
				{
					foreach (ZipArchiveEntry entry in archive.Entries)
					{
						// Backslashes are normalized so that archives written with either
						// separator split the same way; directory entries and empty names are
						// skipped.
						string[] parts = entry.FullName.Replace('\\', '/').Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
						if (parts.Length == 0 || entry.FullName.EndsWith("/"))
							continue;
						// A file inside a folder belongs to its first folder, so "Census/a.shp"
						// goes to dataFolder\Census\a.shp; a top-level "a.shp" goes to
						// dataFolder\packName\a.shp.
						string dataset = parts.Length > 1 ? parts[0] : packName;
						string folder = Path.GetFullPath(Path.Combine(dataFolder, dataset));
						string target = Path.GetFullPath(Path.Combine(folder, string.Join(Path.DirectorySeparatorChar.ToString(), parts, parts.Length > 1 ? 1 : 0, parts.Length > 1 ? parts.Length - 1 : 1)));
						// The target is resolved to a full path first, so ".." segments cannot
						// leave the data set folder; such an entry aborts the import before
						// anything is extracted.
						if (!target.StartsWith(folder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
							throw new BAException("The data pack holds a file outside its data sets: " + entry.FullName);
						if (!datasets.ContainsKey(dataset))
							datasets[dataset] = new List<KeyValuePair<ZipArchiveEntry, string>>();
						datasets[dataset].Add(new KeyValuePair<ZipArchiveEntry, string>(entry, target));
					}
					// An archive that contains only directories, or nothing at all, is refused.
					if (datasets.Count == 0)
						throw new BAException("The data pack holds no data.");

					foreach (KeyValuePair<string, List<KeyValuePair<ZipArchiveEntry, string>>> dataset in datasets)
					{
						TradeAreaFunctionUtilities.CheckCancel(m_trackCancel);
						string folder = Path.Combine(dataFolder, dataset.Key);
						// An existing folder with the same name is deleted along with its
						// contents, so files from an older version of the data set do not remain.
						if (Directory.Exists(folder))
							Directory.Delete(folder, true);
						foreach (KeyValuePair<ZipArchiveEntry, string> file in dataset.Value)
						{
							Directory.CreateDirectory(Path.GetDirectoryName(file.Value));
							// Subfolders are created on demand, and existing files are
							// overwritten.
							file.Key.ExtractToFile(file.Value, true);
						}
						string key = BARegistryUtilities.BA_KEY_PATH + "\\" + BARegistryUtilities.BA_DATASETS_KEY_NAME + "\\" + dataset.Key;
						// The data set is registered only after all of its files have been
						// extracted.
						BARegistryUtilities.SetValue(RegistryRoots.LocalMachine, key, "Caption", dataset.Key);
						BARegistryUtilities.SetValue(RegistryRoots.LocalMachine, key, "PresetDataDir", folder);
						messages.AddMessage("Data set imported: " + dataset.Key);
					}
				}
			}
			catch (InvalidDataException ex)
			{
				// ZipFile.OpenRead raises InvalidDataException for a file that is not a zip
				// archive; it is rethrown with the path and the original exception.
				throw new BAException("The file is not a data pack (zip file): " + packPath, ex);
			}
			// The refresh runs once, after every data set has been written, so the manager picks
			// up all of them together.
			DSManagerFactoryClass.Refresh();
			m_paramsSupport.SetValueAsText(IMPORTED_DATASETS, string.Join(";", new List<string>(datasets.Keys).ToArray()));
		}
	}
}
