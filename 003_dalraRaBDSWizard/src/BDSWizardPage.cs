/*
 * Declares the grid mode, esriBAFRType and blocks layer source choices, each a two-value
 * enumeration.
 */
namespace dalraRa.BDSWizard
{
    internal enum CustomGridMode { Simple, Advanced }

    public enum esriBAFRType { esriBAFRStandard, esriBAFRCustom };
}

namespace dalraRa.BDSWizard.BDSHierarchy
{
    public enum BlocksLayerSource { BLOCKS_LAYER_SOURCE_STANDARD_LAYER, BLOCKS_LAYER_SOURCE_CUSTOM_BDS }
}
