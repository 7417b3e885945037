namespace BACommonInterfacesLib
{
    /// <summary>
    /// Street network datasets of increasing extent (local streets, then highways ...): which one a
    /// drive time of the given size is computed on.
    /// </summary>
    public interface IBANetworkDatasetHierarchy
    {
        /// <summary>Index of the dataset that serves a drive time of the given size (in the given esriUnits code).</summary>
        int FindDatasetByThreshold(int units, double threshold);
    }
}
