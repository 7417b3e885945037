namespace dalraRa.BAOClient
{
    /// <summary>How boundaries are simplified before they are sent: MaxDeviation = the largest
    /// distance (in the output units) a dropped vertex may lie from the kept line; 0 = none dropped.</summary>
    public class GeneralizationOptions
    {
        public double MaxDeviation { get; set; }

        /// <summary>Every vertex is kept.</summary>
        public static GeneralizationOptions Default
        {
            get { return new GeneralizationOptions(); }
        }
    }
}
