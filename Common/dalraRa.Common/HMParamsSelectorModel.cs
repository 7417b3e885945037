namespace dalraRa.Common
{
    /// <summary>
    /// Where the parameters of a Huff model come from: entered on the page, or taken from a
    /// calibrated model (an item of the project's Models Parameters folder).
    /// </summary>
    public class HMParamsSelectorModel
    {
        public bool UseParamsFromCalibratedModel { get; set; }

        /// <summary>Name of the calibrated model's item; empty when none is chosen.</summary>
        public string CalibratedHuffModel { get; set; }
    }
}
