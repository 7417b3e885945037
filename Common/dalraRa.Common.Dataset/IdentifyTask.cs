using System.Collections.Generic;
using BACommonInterfacesLib;

namespace dalraRa.Common.Dataset
{
    /// <summary>
    /// The data set's identify task ("Identify"): for each layer of the data set that it
    /// describes, the fields of its IDs and names and the hidden field holding the address.
    /// </summary>
    public class IdentifyTask
    {
        public const string TASK_ID = "Identify";

        public class LayerInfo
        {
            public string IDField { get; set; }
            public string NameField { get; set; }
            public string HiddenAddressField { get; set; }
        }

        private readonly List<LayerInfo> m_layerInfoList = new List<LayerInfo>();

        public List<LayerInfo> LayerInfoList
        {
            get { return m_layerInfoList; }
        }

        /// <summary>Reads the task's layers (its subtasks); false when the data set has no identify task.</summary>
        public bool Init(IDSDataset dataset)
        {
            m_layerInfoList.Clear();
            IDSTask task = dataset == null || dataset.Tasks == null ? null : dataset.Tasks.FindTaskByID(TASK_ID);
            if (task == null || task.SubTasks == null)
                return false;
            for (int i = 0; i < task.SubTasks.Count; i++)
            {
                IDSSimpleProperties properties = task.SubTasks.get_Task(i).SimpleProperties;
                m_layerInfoList.Add(new LayerInfo
                {
                    IDField = properties.GetValueByName("IDField"),
                    NameField = properties.GetValueByName("NameField"),
                    HiddenAddressField = properties.GetValueByName("HiddenAddressField")
                });
            }
            return true;
        }
    }
}
