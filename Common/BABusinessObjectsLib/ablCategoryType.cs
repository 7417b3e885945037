namespace BABusinessObjectsLib
{
    /// <summary>
    /// The role a field plays in business listings (ID, company name, address parts, sales,
    /// employees, franchise, place type, business type); fields of no role are "other".
    /// </summary>
    public enum ablCategoryType
    {
        ablCTNone = 0,
        otherCategoryType = ablCTNone,
        ablCTID = 1,
        idCategoryType = ablCTID,
        ablCTName = 2,
        nameCategoryType = ablCTName,
        ablCTState = 3,
        stateCategoryType = ablCTState,
        ablCTCity = 4,
        cityCategoryType = ablCTCity,
        ablCTZip = 5,
        zipCategoryType = ablCTZip,
        ablCTSales = 6,
        salesCategoryType = ablCTSales,
        ablCTNumberOfEmployees = 7,
        employeeCategoryType = ablCTNumberOfEmployees,
        ablCTFranchise = 8,
        franchiseCategoryType = ablCTFranchise,
        ablCTPlaceType = 9,
        placeTypeCategoryType = ablCTPlaceType,
        ablCTType = 10,
        typeCategoryType = ablCTType
    }
}
