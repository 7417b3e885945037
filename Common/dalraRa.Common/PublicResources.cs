namespace dalraRa.Common
{
    /// <summary>Texts that the product stores as values, not only shows.</summary>
    public static class PublicResources
    {
        /// <summary>The threshold of a BDS hierarchy's last default method: every larger area.</summary>
        public const string SpecialThreshold_Larger = "Larger";
    }
}
