using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Geodatabase;

using BACommonInterfacesLib;
using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Update data collections (no parameters): after the in-process cache was cleared, rebuilds
	/// the list of data collections, those of the installed data set (the sub-tasks of its
	/// "DataCollections" task), if any, and each custom BDS layer's "Data Collections\*.xml", and
	/// rereads their variables. With no data set installed only the custom ones are listed.
	/// </summary>
	[Guid("3B8E5D21-7C4A-4F19-9A6E-52D0C8B7E413")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPUpdateDataCollections : BaseGPFunction
	{
		public const string GPNAME = "UpdateDataCollections";

		public GPUpdateDataCollections()
		{
			m_name = GPNAME;
			m_displayName = "Update Data Collections";
			m_description = "Rebuilds the list of data collections of the data set and of the custom BDS layers.";
			m_helpContext = 0;
		}

		protected override void ExecuteFunction(IGPMessages messages)
		{
			base.ExecuteFunction(messages);

			List<string> collections = new List<string>();
			IDSDataset dataset = DatasetUtilities.CurrentDataset;
			IDSTask task = dataset == null || dataset.Tasks == null ? null : dataset.Tasks.FindTaskByID("DataCollections");
			for (int i = 0; task != null && task.SubTasks != null && i < task.SubTasks.Count; i++)
				collections.Add(task.SubTasks.get_Task(i).ID);
			if (Directory.Exists(DataCollectionHelper.DataCollectionsPath))
				collections.AddRange(Directory.GetFiles(DataCollectionHelper.DataCollectionsPath, "*.xml").Select(Path.GetFileNameWithoutExtension));
			DataCollectionHelper.DataCollections = collections;
			messages.AddMessage(string.Format("{0}: {1} data collections, {2} variables.",
				m_displayName, collections.Count, DataCollectionHelper.GetVariables().Count()));
		}
	}
}
