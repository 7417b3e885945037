using System;

namespace dalraRa.Common
{
    /// <summary>
    /// Kinds of dataset that a dataset chooser offers. The parts name the same kinds in several
    /// ways, so each kind has its aliases; kinds combine as flags.
    /// </summary>
    [Flags]
    public enum DatasetTypes
    {
        /// <summary>Feature layers and feature classes.</summary>
        Feature = 1,
        FeatureClass = Feature,
        FeatureLayers = Feature,
        Layer = Feature,
        Layers = Feature,
        LayerOnly = Feature,
        dsFC = Feature,
        dtFeatureClass = Feature,
        dtFeatureLayer = Feature,
        esriDTFeatureClass = Feature,
        esriGeomFeatureLayer = Feature,
        bavectorLayer = Feature,
        BA9_DATASET_TYPE_LAYER = Feature,

        /// <summary>Tables and standalone tables.</summary>
        Table = 2,
        DTTable = Table,
        SimpleTable = Table,
        Standalone = Table,
        dtTable = Table,
        esriDTTable = Table,
        esriGeomTableLayer = Table,
        BA9_DATASET_TYPE_TABLE = Table,
        Customer = Table,

        /// <summary>Datasets chosen from a file.</summary>
        File = 4,

        dtFeatureDataset = 8,
        dtRelQueryTable = 16,
        MultiLayer = 32,

        /// <summary>Any kind of dataset.</summary>
        All = Feature | Table | dtFeatureDataset | dtRelQueryTable | MultiLayer,
        Any = All,
        Auto = All,
        dtAll = All,
        Datasets = All,
        Customize = All
    }
}
