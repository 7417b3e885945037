using System.Collections.Generic;
using System.Threading.Tasks;
using BDSLib;

namespace dalraRa.Shared
{
    /// <summary>
    /// The BDS layers of the desktop's data: the default one is the standard BDS layer of the current
    /// data set (none when no data set is installed), and its summarizations are the variables that
    /// an index can be based on.
    /// </summary>
    public class DesktopBdsService
    {
        private class BdsReference : IBdsReference
        {
            public string Path { get; set; }
        }

        /// <summary>The standard BDS layer of the current data set, or null.</summary>
        public Task<IBdsReference> GetDefaultBds()
        {
            IBdsReference reference = null;
            BACommonInterfacesLib.IDSDataset dataset = dalraRa.Common.DatasetUtilities.CurrentDataset;
            if (dataset != null)
            {
                // The data set's first layer that is a BDS layer.
                BACommonInterfacesLib.IDataQuery query = dalraRa.Common.DatasetUtilities.GetBADataQuery();
                for (int i = 0; i < dataset.Layers.Count && reference == null; i++)
                {
                    ESRI.ArcGIS.Geodatabase.IFeatureClass featureClass = query.get_FeatureClass(dataset.Layers.get_Layer(i).ID, dataset.ID);
                    if (featureClass != null && dalraRa.Common.Utilities.IsFeatureClassBDS(featureClass))
                        reference = new BdsReference { Path = dalraRa.Common.Utilities.GetBDSPath(featureClass) };
                }
            }
            return Task.FromResult(reference);
        }

        /// <summary>The variables of the BDS layer (none for no layer).</summary>
        public Task<IList<IBDSVariable>> GetSummarizations(IBdsReference reference)
        {
            IList<IBDSVariable> variables = new List<IBDSVariable>();
            IBDSReader reader = reference == null ? null : new BDSReaderProvider().GetBDSReader(reference.Path);
            if (reader != null)
                for (int i = 0; i < reader.Summarizations.Count; i++)
                    variables.Add(new BDSVariableSummarization(reader.Summarizations.GetSum(i)));
            return Task.FromResult(variables);
        }
    }
}
