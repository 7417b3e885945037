using ESRI.ArcGIS.esriSystem;

namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// Lists the components registered in a component category.
    /// </summary>
    public interface IBA9CategoryInfo
    {
        /// <summary>New instances of the category's components of the given subcategory, in Index order.</summary>
        IArray GetCategoryOptions(ba9CategoryType category, string subcategory);

        /// <summary>New instances of all the category's components and category objects, in Index order.</summary>
        IArray GetAllOptions(ba9CategoryType category);
    }
}
