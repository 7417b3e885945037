namespace dalraRa.Common.RepositoryResources
{
    /// <summary>
    /// Category names that project items carry (IBACategorizedItem.ItemTypeCategory), as the
    /// trade-area components set them on the items they create.
    /// </summary>
    public static class RepositoryItemCategories
    {
        public const string PopularTradeAreas = "Popular Trade Areas";
    }
}
