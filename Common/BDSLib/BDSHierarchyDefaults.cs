using System.Collections.Generic;

namespace BDSLib
{
    /// <summary>
    /// How a BDS hierarchy computes a geography level's values from the blocks by default: one
    /// method per level, each up to a threshold area (the last one for every larger area).
    /// </summary>
    public class BDSHierarchyDefaults
    {
        private readonly List<BDSCalculationMethodInfo> m_methods = new List<BDSCalculationMethodInfo>();

        /// <summary>The methods, in order.</summary>
        public List<BDSCalculationMethodInfo> Method
        {
            get { return m_methods; }
        }

        public int MethodCount
        {
            get { return m_methods.Count; }
        }
    }

    /// <summary>
    /// One default method: the geography level's layer name, the routine ("BlockApportion" or
    /// "CentroidsInPolygon") and the threshold area up to which it applies (a number as text, or
    /// dalraRa.Common.PublicResources.SpecialThreshold_Larger for all larger areas).
    /// </summary>
    public class BDSCalculationMethodInfo
    {
        public string LayerName { get; set; }
        public string CalculationType { get; set; }
        public string ThresholdArea { get; set; }
    }
}
