using System.Collections.Generic;
using BACommonInterfacesLib;
using dalraRa.Common;

namespace dalraRa.ReportingRuntime
{
    /// <summary>
    /// The segmentation bases (the populations profiles count, e.g. households) of the current
    /// data set's segmentation system, first the default one. Without segmentation data there is
    /// one, empty, base.
    /// </summary>
    public static class SegmentationBasesFieldsProvider
    {
        public static string[] Bases
        {
            get
            {
                List<string> bases = new List<string>();
                try
                {
                    IDSDataset dataset = DatasetUtilities.CurrentDataset;
                    IDSTask task = dataset == null ? null : dataset.Tasks.FindTaskByID("Segmentation");
                    IDSArrayProperty array = task == null ? null : task.ArrayProperties.GetPropertyByName("Bases");
                    if (array != null)
                    {
                        for (int i = 0; i < array.Count; i++)
                            bases.Add(array.GetProperty(i).Name);
                    }
                }
                catch (System.Exception ex)
                {
                    Logger.Trace("Segmentation bases: " + ex.Message);
                }
                if (bases.Count == 0)
                    bases.Add("");
                return bases.ToArray();
            }
        }
    }
}
